/*
 * Translates between HTTP content-type headers and SerializationFormat values. Parsing accepts
 * both the application and text variants of JSON and XML in any letter case, and ignores
 * parameters such as charset. Formatting always produces the application variant.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence.Remoting {
	using System;
	using System.Collections.Generic;
	using System.Net.Mime;
	using GALRALIX.LordaLin.SingleMalt.Serialization;

	internal sealed class ContentType : System.Net.Mime.ContentType {
		private static readonly IDictionary<String, SerializationFormat> ParsingMap;
		private static readonly IDictionary<SerializationFormat, String> FormattingMap;

		static ContentType() {
			ContentType.ParsingMap = new Dictionary<String, SerializationFormat>(StringComparer.OrdinalIgnoreCase) {
				{ ContentType.Application.Json, SerializationFormat.Json },
				{ ContentType.Application.Xml, SerializationFormat.Xml },
				{ ContentType.Text.Json, SerializationFormat.Json },
				{ ContentType.Text.Xml, SerializationFormat.Xml },
			};
			// This map has only two entries, so formatting Json gives "application/json" even if
			// the parsed header said "text/json".
			ContentType.FormattingMap = new Dictionary<SerializationFormat, String> {
				{ SerializationFormat.Json, ContentType.Application.Json },
				{ SerializationFormat.Xml, ContentType.Application.Xml },
			};
		}

		/// <summary>
		/// Never throws on input: blank or malformed text yields None, an unmapped media type
		/// yields default(SerializationFormat), and "Text/XML; charset=utf-8" maps to Xml.
		/// </summary>
		public static SerializationFormat TryParse(String contentType) {
			SerializationFormat format = SerializationFormat.None;
			if (String.IsNullOrWhiteSpace(contentType)) {
				return format;
			}
			System.Net.Mime.ContentType type;
			try {
				type = new System.Net.Mime.ContentType(contentType);
			}
			catch (FormatException) {
				return format;
			}
			ContentType.ParsingMap.TryGetValue(type.MediaType, out format);
			return format;
		}

		public static String Format(SerializationFormat format) {
			String content;
			if (ContentType.FormattingMap.TryGetValue(format, out content)) {
				return content;
			}
			// Any format without a mapping, None included, throws with the value attached to Data.
			ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException("format", "An unhandled serialization format was provided.");
			ex.Data.Add("format", format);
			throw ex;
		}

		private static class Application {
			internal const String Json = "application/json";
			internal const String Xml = "application/xml";
		}

		private static class Text {
			internal const String Json = "text/json";
			internal const String Xml = "text/xml";
		}
	}
}
