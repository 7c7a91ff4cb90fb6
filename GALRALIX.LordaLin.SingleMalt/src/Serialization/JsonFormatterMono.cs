/*
 * Converts object graphs to JSON text and back using System.Json. To serialize, the value is
 * distilled by FundamentalTypeConverter and mapped recursively to JsonObject, JsonArray or
 * JsonPrimitive. Backslashes, quotation marks, nulls and date slashes are written as placeholder
 * characters so that System.Json's own escaping leaves them alone. The text is then post-processed
 * in a fixed order: restore and escape, then null literals, then dates. To deserialize, escaped
 * forward slashes become the slash placeholder before parsing, so date strings keep their marker,
 * and the parsed result is blended back by FundamentalTypeConverter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Json;
using System.Linq;
using System.Text;

namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
  /// <summary>
  /// Serializes and deserializes objects to and from the JavaScript Object Notation (JSON) format.
  /// </summary>
  /// <seealso cref="FormatterBase"/>
  /// <filterpriority>1</filterpriority>
  internal sealed partial class JsonFormatterMono : FormatterBase
  {
    /// <summary>
    /// Keyed by runtime type handle, so a value converts only when its exact type is listed; a
    /// subclass of a listed type finds no entry.
    /// </summary>
    private static readonly IDictionary<IntPtr, Func<object, JsonPrimitive>> Primitives;
    private static readonly DateTimeOffset Epoch;
    /// <summary>
    /// These placeholders are turned back into escapes across the whole output text, so an input
    /// string that already holds one of these characters is emitted as the escape it stands for.
    /// </summary>
    private const char SubstituteBackslash = '\u2216', SubstituteQuotationMark = '\u2225';
    /// <summary>
    /// System.Json writes a null as the quoted placeholder string, which RestoreNullLiterals then
    /// swaps for a bare null; a string value equal to the placeholder is turned into null as well.
    /// </summary>
    private const string SubstituteNullValue = "\u2205", 
                         QuotedSubstituteNullValue = "\"" + SubstituteNullValue + "\"",
                         SubstituteForwardSlash = "\u2215";

    static JsonFormatterMono()
    {
      // Strings and chars get their special characters substituted, and both date types become the
      // placeholder-wrapped Date(milliseconds) form; the remaining types go straight to
      // JsonPrimitive.
      Primitives = new Dictionary<IntPtr, Func<object, JsonPrimitive>>
      {
        { typeof(void).TypeHandle.Value, value => new JsonPrimitive(SubstituteNullValue) },
        { typeof(bool).TypeHandle.Value, value => new JsonPrimitive((bool)value) },
        { typeof(byte).TypeHandle.Value, value => new JsonPrimitive((byte)value) },
        { typeof(sbyte).TypeHandle.Value, value => new JsonPrimitive((sbyte)value) },
        { typeof(uint).TypeHandle.Value, value => new JsonPrimitive((uint)value) },
        { typeof(int).TypeHandle.Value, value => new JsonPrimitive((int)value) },
        { typeof(ushort).TypeHandle.Value, value => new JsonPrimitive((ushort)value) },
        { typeof(short).TypeHandle.Value, value => new JsonPrimitive((short)value) },
        { typeof(ulong).TypeHandle.Value, value => new JsonPrimitive((ulong)value) },
        { typeof(long).TypeHandle.Value, value => new JsonPrimitive((long)value) },
        { typeof(float).TypeHandle.Value, value => new JsonPrimitive((float)value) },
        { typeof(double).TypeHandle.Value, value => new JsonPrimitive((double)value) },
        { typeof(decimal).TypeHandle.Value, value => new JsonPrimitive((decimal)value) },
        { typeof(char).TypeHandle.Value, value => new JsonPrimitive(SubstituteSpecialCharacters(((char)value).ToString(CultureInfo.InvariantCulture))) },
        { typeof(string).TypeHandle.Value, value => new JsonPrimitive(SubstituteSpecialCharacters((string)value)) },
        { typeof(DateTime).TypeHandle.Value, value => new JsonPrimitive(FormatDateConstructorAsString((DateTimeOffset)(DateTime)value)) },
        { typeof(DateTimeOffset).TypeHandle.Value, value => new JsonPrimitive(FormatDateConstructorAsString((DateTimeOffset)value)) },
        { typeof(Guid).TypeHandle.Value, value => new JsonPrimitive((Guid)value) },
        { typeof(TimeSpan).TypeHandle.Value, value => new JsonPrimitive((TimeSpan)value) },
        { typeof(Uri).TypeHandle.Value, value => new JsonPrimitive((Uri)value) }
      };
      // The Unix epoch in UTC, the zero point for the millisecond counts in date strings.
      Epoch = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="JsonFormatterMono"/> class.
    /// </summary>
    /// <seealso cref="JsonFormatterMono"/>
    [Obsolete("This constructor should only be invoked by NUnit dynamically.")] 
    public JsonFormatterMono()
        : this(true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="JsonFormatterMono"/> class.
    /// </summary>
    /// <param name="useTypeMapping">Indicates whether to enable type mapping.</param>
    /// <seealso cref="JsonFormatterMono"/>
    public JsonFormatterMono(bool useTypeMapping) : base(useTypeMapping)
    {
    }

    #region Serializer
    /// <summary>
    /// Serializes the specified data to the JavaScript Object Notation (JSON) format.
    /// </summary>
    /// <param name="value">The data to be serialized.</param>
    /// <returns>A JavaScript Object Notation (JSON) string that represents the data.</returns>
    public override string Serialize(object value)
    {
      // ToString produces text that still holds placeholders; the three restore steps run
      // innermost first.
      return EscapeJavaScriptDates(RestoreNullLiterals(
        RestoreSpecialCharactersAndEscape(ToJsonValue(FundamentalTypeConverter.Distill(value, null)).ToString())));
    }

    /// <summary>
    /// Key/value sequences become objects, other object sequences become arrays, and everything
    /// else must match a primitive converter or a FormatException is thrown.
    /// </summary>
    private JsonValue ToJsonValue(object value)
    {
      var jsonObject = value as IEnumerable<KeyValuePair<string, object>>;
      if (jsonObject != null)
      {
        // Select is lazy, so the recursive conversion of members runs when JsonObject enumerates
        // the pairs.
        var kvps = jsonObject.Select(i => new KeyValuePair<string, JsonValue>(i.Key, ToJsonValue(i.Value)));
        var distilledObject = jsonObject as DistilledObject;
        // Prepending puts "__type" first among the object's keys, ahead of the distilled members.
        if (distilledObject != null)
          kvps = new[] { new KeyValuePair<string, JsonValue>("__type", JsonTypeMoniker.Get(UseTypeMapping).Format(distilledObject.OriginalType)) }.Concat(kvps);
        return new JsonObject(kvps);
      }
      var jsonArray = value as IEnumerable<object>;
      if (jsonArray != null)
        return new JsonArray(jsonArray.Select(ToJsonValue));
      JsonValue primitive;
      if (TryCreateJsonPrimitive(value, out primitive))
        return primitive;
      // value cannot be null here, because null is always matched by the typeof(void) entry.
      var e = new FormatException("An unsupported type was encountered.");
      e.Data.Add("Type", value.GetType());
      throw e;
    }

    private static bool TryCreateJsonPrimitive(object value, out JsonValue primitive)
    {
      // A null value is looked up under typeof(void) and becomes the null placeholder string.
      var type = value == null ? typeof(void) : value.GetType();
      Func<object, JsonPrimitive> f;
      var result = Primitives.TryGetValue(type.TypeHandle.Value, out f);
      primitive = !result ? null : f(value);
      return result;
    }

    #endregion

    #region Deserializer
    /// <summary>
    /// Deserializes the specified JavaScript Object Notation (JSON) string to an object graph.
    /// </summary>
    /// <param name="value">The JavaScript Object Notation (JSON) representation of the object graph.</param>
    /// <returns>A representation of the JavaScript Object Notation (JSON) data.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> contains only whitespace characters.</exception>
    public override object Deserialize(string value)
    {
      if (value == null)
        throw new ArgumentNullException("value");
      if (string.IsNullOrWhiteSpace(value))
        throw new ArgumentOutOfRangeException("value", "The value must not be blank.");

      // Slashes are substituted before parsing so that an escaped "\/Date(...)\/" keeps a marker
      // that survives JsonValue.Parse.
      return FundamentalTypeConverter.Blend(FromJsonValue(JsonValue.Parse(
        ReplaceEscapedForwardSlashes(value))), null);
    }
    #endregion

    #region Character substitution

    /// <summary>
    /// Replaces each character with its placeholder; the escapes are written only after System.Json
    /// has produced the text.
    /// </summary>
    private static string SubstituteSpecialCharacters(string value)
    {
      if (value == null)
        throw new ArgumentNullException("value");
      return value
        .Replace('\\', SubstituteBackslash)
        .Replace('\"', SubstituteQuotationMark);
    }

    /// <summary>
    /// Runs over the complete JSON document, not a single value, so any raw control character left
    /// anywhere in the text is also escaped.
    /// </summary>
    private static string RestoreSpecialCharactersAndEscape(string value)
    {
      if (value == null)
        throw new ArgumentNullException("value");

      var restored = new StringBuilder();

      foreach (var c in value)
        switch (c)
        {
          case SubstituteBackslash:
            restored.Append(@"\\");
            break;
          case SubstituteQuotationMark:
            restored.Append(@"\""");
            break;
          case '\b':
          case '\f':
          case '\n':
          case '\r':
          case '\t':
          case '\x00':
          case '\x01':
          case '\x02':
          case '\x03':
          case '\x04':
          case '\x05':
          case '\x06':
          case '\x07':
          case '\x0b':
          case '\x0e':
          case '\x0f':
          case '\x10':
          case '\x11':
          case '\x12':
          case '\x13':
          case '\x14':
          case '\x15':
          case '\x16':
          case '\x17':
          case '\x18':
          case '\x19':
          case '\x1a':
          case '\x1b':
          case '\x1c':
          case '\x1d':
          case '\x1e':
          case '\x1f':
            restored.AppendFormat(CultureInfo.InvariantCulture, @"\u{0:X4}", (short) c);
            break;
          default:
            restored.Append(c);
            break;
        }

      return restored.ToString();
    }

    private static string RestoreNullLiterals(string jsonText)
    {
      if (jsonText == null)
        throw new ArgumentNullException("jsonText");

      // The quoted form is matched, quotation marks included, so the placeholder character alone
      // elsewhere is not replaced.
      return jsonText.Replace(QuotedSubstituteNullValue, "null");
    }

    #endregion

    #region Date formatting

    /// <summary>
    /// The cast truncates fractional milliseconds; for example, 1970-01-02T00:00Z gives 86400000,
    /// which is written as the slash placeholder, then Date(86400000), then the placeholder again.
    /// </summary>
    private static string FormatDateConstructorAsString(DateTimeOffset dateTime)
    {
      return SubstituteForwardSlash + "Date(" + (long)(dateTime - Epoch).TotalMilliseconds + ")" + SubstituteForwardSlash;
    }

    private static string EscapeJavaScriptDates(string jsonText)
    {
      if (jsonText == null)
        throw new ArgumentNullException("jsonText");
      // Turns each slash placeholder into "\/", producing the "\/Date(...)\/" form.
      return jsonText.Replace(SubstituteForwardSlash, @"\/");
    }

    /// <summary>
    /// Skips 6 leading characters (placeholder plus "Date(") and drops the trailing ")" and
    /// placeholder; for example, Date(1000) wrapped in placeholders yields Epoch plus one second.
    /// Any other shape, or a non-numeric count, returns null.
    /// </summary>
    private static DateTimeOffset? TryParseDateConstructor(string jsonString)
    {
      if (jsonString == null)
        throw new ArgumentNullException("jsonString");

      long ticks;
      return jsonString.StartsWith(SubstituteForwardSlash + "Date(", StringComparison.Ordinal)
        && jsonString.EndsWith(")" + SubstituteForwardSlash, StringComparison.Ordinal)
        && long.TryParse(jsonString.Remove(jsonString.Length - 2).Substring(6), out ticks)
        ? Epoch.AddMilliseconds(ticks)
        : (DateTimeOffset?)null;
    }

    /// <summary>
    /// Walks escape pairs two characters at a time, so in "\\/" the escaped backslash is copied
    /// whole and the following plain slash is left unchanged.
    /// </summary>
    private static string ReplaceEscapedForwardSlashes(string jsonText)
    {
      if (jsonText == null)
        throw new ArgumentNullException("jsonText");

      var replaced = new StringBuilder(jsonText.Length);
      for (var i = 0; i < jsonText.Length; i++)
      {
        // A backslash that is the final character has no pair and is copied as is.
        if (jsonText[i] == '\\' && i + 1 < jsonText.Length)
        {
          // Pre-increment consumes the escaped character so it is not examined again on the next
          // pass.
          var next = jsonText[++i];
          if (next == '/')
            replaced.Append(SubstituteForwardSlash);
          else
            replaced.Append('\\').Append(next);
        }
        else
          replaced.Append(jsonText[i]);
      }
      return replaced.ToString();
    }

    private static string RestoreEscapedForwardSlashes(string jsonText)
    {
      if (jsonText == null)
        throw new ArgumentNullException("jsonText");

      // Turns slash placeholders back into plain "/" characters, reversing
      // ReplaceEscapedForwardSlashes.
      return jsonText.Replace(SubstituteForwardSlash, @"/");
    }
    #endregion
  }
}
