// Stands in for Mono's System.Json (JsonValue, JsonObject, JsonArray, JsonPrimitive), which no
// package registry serves here. Only the members the project calls; parsing is handed on to
// System.Text.Json, writing keeps non-ASCII text as it is.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.Json
{
	public enum JsonType { String, Number, Object, Array, Boolean }

	public abstract class JsonValue
	{
		public abstract JsonType JsonType { get; }

		public virtual JsonValue this[string key]
		{
			get { throw new InvalidOperationException("The JSON value is not an object."); }
		}

		public static JsonValue Parse(string jsonString)
		{
			if (jsonString == null) throw new ArgumentNullException("jsonString");
			using (var document = Text.Json.JsonDocument.Parse(jsonString))
				return FromElement(document.RootElement);
		}

		private static JsonValue FromElement(Text.Json.JsonElement element)
		{
			switch (element.ValueKind)
			{
				case Text.Json.JsonValueKind.Object:
					return new JsonObject(element.EnumerateObject().Select(p => new KeyValuePair<string, JsonValue>(p.Name, FromElement(p.Value))));
				case Text.Json.JsonValueKind.Array:
					return new JsonArray(element.EnumerateArray().Select(FromElement));
				case Text.Json.JsonValueKind.String:
					return new JsonPrimitive(element.GetString());
				case Text.Json.JsonValueKind.True:
				case Text.Json.JsonValueKind.False:
					return new JsonPrimitive(element.GetBoolean());
				case Text.Json.JsonValueKind.Number:
					return JsonPrimitive.FromNumber(element.GetRawText());
				default:
					return null;
			}
		}

		public static implicit operator JsonValue(string value)
		{
			return value == null ? null : new JsonPrimitive(value);
		}

		public static explicit operator string(JsonValue value)
		{
			return value == null ? null : (string)((JsonPrimitive)value).Value;
		}

		public override string ToString()
		{
			var text = new StringBuilder();
			Write(text);
			return text.ToString();
		}

		internal abstract void Write(StringBuilder text);

		internal static void Write(StringBuilder text, JsonValue value)
		{
			if (value == null) text.Append("null");
			else value.Write(text);
		}
	}

	public class JsonObject : JsonValue, IEnumerable<KeyValuePair<string, JsonValue>>
	{
		/// <summary>
		/// Members stay in the order given, so ToString writes them in that order, whereas Mono's
		/// JsonObject keeps them in a SortedDictionary and writes them sorted by key.
		/// </summary>
		private readonly List<KeyValuePair<string, JsonValue>> _members;

		public JsonObject(IEnumerable<KeyValuePair<string, JsonValue>> items)
		{
			_members = items.ToList();
		}

		public override JsonType JsonType { get { return JsonType.Object; } }

		public override JsonValue this[string key]
		{
			// In this stub a missing key makes First throw InvalidOperationException, whereas
			// Mono's JsonObject reads its dictionary and throws KeyNotFoundException; this stub
			// also has no setter.
			get { return _members.First(m => m.Key == key).Value; }
		}

		public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator() { return _members.GetEnumerator(); }

		Collections.IEnumerator Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal override void Write(StringBuilder text)
		{
			text.Append('{');
			for (var i = 0; i < _members.Count; i++)
			{
				if (i > 0) text.Append(", ");
				JsonPrimitive.WriteString(text, _members[i].Key);
				text.Append(": ");
				Write(text, _members[i].Value);
			}
			text.Append('}');
		}
	}

	public class JsonArray : JsonValue, IEnumerable<JsonValue>
	{
		private readonly List<JsonValue> _items;

		public JsonArray(IEnumerable<JsonValue> items)
		{
			_items = items.ToList();
		}

		public override JsonType JsonType { get { return JsonType.Array; } }

		public IEnumerator<JsonValue> GetEnumerator() { return _items.GetEnumerator(); }

		Collections.IEnumerator Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal override void Write(StringBuilder text)
		{
			text.Append('[');
			for (var i = 0; i < _items.Count; i++)
			{
				if (i > 0) text.Append(", ");
				Write(text, _items[i]);
			}
			text.Append(']');
		}
	}

	public class JsonPrimitive : JsonValue
	{
		private readonly object _value;

		private JsonPrimitive(object value) { _value = value; }
		public JsonPrimitive(bool value) : this((object)value) { }
		public JsonPrimitive(byte value) : this((object)value) { }
		public JsonPrimitive(sbyte value) : this((object)value) { }
		public JsonPrimitive(uint value) : this((object)value) { }
		public JsonPrimitive(int value) : this((object)value) { }
		public JsonPrimitive(ushort value) : this((object)value) { }
		public JsonPrimitive(short value) : this((object)value) { }
		public JsonPrimitive(ulong value) : this((object)value) { }
		public JsonPrimitive(long value) : this((object)value) { }
		public JsonPrimitive(float value) : this((object)value) { }
		public JsonPrimitive(double value) : this((object)value) { }
		public JsonPrimitive(decimal value) : this((object)value) { }
		public JsonPrimitive(string value) : this((object)value) { }
		public JsonPrimitive(Guid value) : this(value.ToString()) { }
		public JsonPrimitive(TimeSpan value) : this(value.ToString()) { }
		public JsonPrimitive(Uri value) : this(value.ToString()) { }

		/// <summary>
		/// The value as read or given: string, bool, or a number as int, long, ulong, decimal or
		/// double, the first that holds the text exactly.
		/// </summary>
		public object Value { get { return _value; } }

		public override JsonType JsonType
		{
			get { return _value is string ? JsonType.String : _value is bool ? JsonType.Boolean : JsonType.Number; }
		}

		internal static JsonPrimitive FromNumber(string text)
		{
			const NumberStyles integer = NumberStyles.AllowLeadingSign;
			var culture = CultureInfo.InvariantCulture;
			int i; long l; ulong u; decimal m;
			if (int.TryParse(text, integer, culture, out i)) return new JsonPrimitive(i);
			if (long.TryParse(text, integer, culture, out l)) return new JsonPrimitive(l);
			if (ulong.TryParse(text, integer, culture, out u)) return new JsonPrimitive(u);
			if (decimal.TryParse(text, NumberStyles.Number, culture, out m)) return new JsonPrimitive(m);
			return new JsonPrimitive(double.Parse(text, NumberStyles.Float, culture));
		}

		internal override void Write(StringBuilder text)
		{
			var s = _value as string;
			if (s != null)
				WriteString(text, s);
			else if (_value is bool)
				text.Append((bool)_value ? "true" : "false");
			else if (_value is double && !double.IsFinite((double)_value) || _value is float && !float.IsFinite((float)_value))
				WriteString(text, ((IFormattable)_value).ToString(null, CultureInfo.InvariantCulture));
			else
				text.Append(((IFormattable)_value).ToString(_value is double || _value is float ? "R" : null, CultureInfo.InvariantCulture));
		}

		internal static void WriteString(StringBuilder text, string value)
		{
			text.Append('"');
			foreach (var c in value)
			{
				if (c == '"' || c == '\\') text.Append('\\').Append(c);
				else if (c < ' ') text.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:X4}", (int)c);
				else text.Append(c);
			}
			text.Append('"');
		}
	}
}
