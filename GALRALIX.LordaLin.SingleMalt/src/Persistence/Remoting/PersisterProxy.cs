/*
 * Keeps process-wide remoting state shared by every proxy persister: endpoint, cookie container,
 * user agent, formatter and format. Initialize fills all of it and turns IsEnabled on last.
 * Terminate turns it off first and resets everything except Format, replacing the cookies with an
 * empty container. ParseResult deserializes a server reply into a list, applies the first
 * dictionary in it to the caller's options, and returns the whole list.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence.Remoting {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net;
	using GALRALIX.LordaLin.SingleMalt.Serialization;

	internal abstract class PersisterProxy {
		private static Boolean _isEnabled;

		public static Boolean IsEnabled {
			get { return PersisterProxy._isEnabled; }
			set { PersisterProxy._isEnabled = value; }
		}

		private static Uri RemoteEndpoint { get; set; }

		protected static String RemoteAddress {
			// Read this only between Initialize and Terminate; at any other time the endpoint is
			// null.
			get { return PersisterProxy.RemoteEndpoint.AbsoluteUri; }
		}

		protected internal static CookieContainer CookieContainer { get; private set; }

		protected static String UserAgent { get; private set; }

		protected static FormatterBase Formatter { get; private set; }

		protected static GALRALIX.LordaLin.SingleMalt.Serialization.SerializationFormat Format { get; private set; }

		public static void ClearCookies() {
			PersisterProxy.CookieContainer = new CookieContainer();
		}

		public static void Initialize(Uri remoteEndpoint, String userAgent, GALRALIX.LordaLin.SingleMalt.Serialization.SerializationFormat format) {
			if (remoteEndpoint == null) {
				throw new ArgumentNullException("remoteEndpoint");
			}
			if (userAgent == null) {
				throw new ArgumentNullException("userAgent");
			}
			// Only Json and Xml are accepted, the two formats that ContentType can format.
			if (format != GALRALIX.LordaLin.SingleMalt.Serialization.SerializationFormat.Json && format != GALRALIX.LordaLin.SingleMalt.Serialization.SerializationFormat.Xml) {
				throw new ArgumentOutOfRangeException("format", "An invalid format was specified.");
			}
			PersisterProxy.RemoteEndpoint = remoteEndpoint;
			// Replaces the cookie container, so cookies gathered from any earlier endpoint are
			// dropped.
			PersisterProxy.ClearCookies();
			PersisterProxy.UserAgent = userAgent;
			PersisterProxy.Formatter = FormatterBase.Create(format, true);
			PersisterProxy.Format = format;
			// Set last, after every value above, because PersisterFactory starts creating proxies
			// as soon as this is true.
			PersisterProxy.IsEnabled = true;
		}

		public static void Terminate() {
			// Turned off first, so new persisters fall back to the default provider before the
			// settings are cleared.
			PersisterProxy.IsEnabled = false;
			PersisterProxy.RemoteEndpoint = null;
			PersisterProxy.ClearCookies();
			PersisterProxy.UserAgent = null;
			PersisterProxy.Formatter = null;
		}

		protected static IEnumerable<Object> ParseResult(String serializedData, IDictionary<String, Object> options) {
			if (serializedData == null) {
				throw new ArgumentNullException("serializedData", "A null HTTP response was returned.");
			}
			if (options == null) {
				throw new ArgumentNullException("options");
			}
			return PersisterProxy.ParseResult(PersisterProxy.Formatter.Deserialize<IList<Object>>(serializedData), options);
		}

		protected static IEnumerable<Object> ParseResult(Stream serializedData, IDictionary<String, Object> options) {
			if (serializedData == null) {
				throw new ArgumentNullException("serializedData", "A null HTTP response was returned.");
			}
			if (options == null) {
				throw new ArgumentNullException("options");
			}
			return PersisterProxy.ParseResult(PersisterProxy.Formatter.Deserialize<IList<Object>>(serializedData), options);
		}

		private static IEnumerable<Object> ParseResult(IList<Object> result, IDictionary<String, Object> options) {
			if (result == null) {
				throw new ArgumentNullException("result", "The server returned a null data-transfer collection.");
			}
			if (options == null) {
				throw new ArgumentNullException("options");
			}
			// The first Dictionary<String, Object> in the reply, or null if there is none, is
			// passed to PersistenceOptions.Replace with the caller's options; the returned list
			// still contains that dictionary.
			PersistenceOptions.Replace(options, result.OfType<Dictionary<String, Object>>().FirstOrDefault());
			return result;
		}
	}
}
