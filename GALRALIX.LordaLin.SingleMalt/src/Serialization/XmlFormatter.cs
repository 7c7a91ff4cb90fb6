namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Provides serialization to and from an irregular, textual XML format.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The XML format supported is parsed from regular XML, but deviates substantially from typical XML norms.
    /// For instance, all non-nillable elements in regular XML must be present, cannot be empty, and cannot have child elements.
    /// This class breaks these rules in the name of readability and cleanliness:
    /// </para>
    /// <para>
    ///     <list type="bullet">
    ///         <item><description>Properties of an object with primitive values other than dates are attributes; all other properties are child elements.</description></item>
    ///         <item><description>Primtive types - string, number, boolean, DateTime - are plain text.</description></item>
    ///         <item><description>Arrays are a container element; container elements have no prefix - instead they are called &lt;list&gt;.</description></item>
    ///         <item><description>Custom types are also container elements; they get a prefix and they use the type's name.
    ///             A namespace on the prefix is derived from the namespace specified, if any.</description></item>
    ///         <item><description>Null is also a container element instead of representing itself with an xsi:nil attribute.
    ///             The container element is <c>&lt;nil&gt;</c>.</description></item>
    ///     </list>
    /// </para>
    /// <para>
    /// This class does not perform any kind of validation against any kind of schema.
    /// </para>
    /// </remarks>
    internal sealed class XmlFormatter : FormatterBase
    {
        /// <summary>
        /// The round-trip format keeps the offset or kind suffix, so a serialized DateTime parses
        /// back to the same instant.
        /// </summary>
        private const string DateTimeFormatIso8601 = "O"; // .NET O-Round Trip format = ISO 8601 / xsd:dateTime
        private const string GuidFormatCurlyBraces = "B";

        private static class SpecialTypeNames
        {
            public const string Null = "nil";
            public const string Array = "list";
            public const string Struct = "complexType";
        }

        /// <summary>
        /// Char and Guid map to "string", so they come back as strings; DateTimeOffset maps to
        /// "dateTime" and comes back as a DateTime.
        /// </summary>
        private static readonly IDictionary<Type, string> PrimitiveNames = new Dictionary<Type, string>
        {
            { typeof(bool), "boolean" },
            { typeof(sbyte), "byte" },
            { typeof(byte), "unsignedByte" },
            { typeof(Int16), "short" },
            { typeof(UInt16), "unsignedShort" },
            { typeof(Int32), "int" },
            { typeof(UInt32), "unsignedInt" },
            { typeof(Int64), "long" },
            { typeof(UInt64), "unsignedLong" },
            { typeof(decimal), "decimal" },
            { typeof(Single), "float" },
            { typeof(Double), "double" },
            { typeof(Char), "string" },
            { typeof(string), "string" },
            { typeof(DateTime), "dateTime" },
            { typeof(DateTimeOffset), "dateTime" },
            { typeof(Guid), "string" },
            { typeof(Uri), "anyURI" },
        };

        private static readonly IDictionary<string, Func<string, object>> PrimitiveDeserializers
            = new Dictionary<string, Func<string, object>>
        {
            { "boolean", x => bool.Parse(x) },
            { "byte", x => sbyte.Parse(x, CultureInfo.InvariantCulture) },
            { "unsignedByte", x => byte.Parse(x, CultureInfo.InvariantCulture) },
            { "short", x => Int16.Parse(x, CultureInfo.InvariantCulture) },
            { "unsignedShort", x => UInt16.Parse(x, CultureInfo.InvariantCulture) },
            { "int", x => Int32.Parse(x, CultureInfo.InvariantCulture) },
            { "unsignedInt", x => UInt32.Parse(x, CultureInfo.InvariantCulture) },
            { "long", x => Int64.Parse(x, CultureInfo.InvariantCulture) },
            { "unsignedLong", x => UInt64.Parse(x, CultureInfo.InvariantCulture) },
            { "decimal", x => decimal.Parse(x, CultureInfo.InvariantCulture) },
            { "float", x => Single.Parse(x, CultureInfo.InvariantCulture) },
            { "double", x => Double.Parse(x, CultureInfo.InvariantCulture) },
            { "string", x => x },
            { "dateTime", x => DateTime.Parse(x, CultureInfo.InvariantCulture) },
            { "anyURI", x => new Uri(x, UriKind.RelativeOrAbsolute) },
        };
    
        private static readonly IDictionary<Type, Func<object, string>> PrimitiveFormatters
            = new Dictionary<Type, Func<object, string>>
        {
            { typeof(bool), x => ((bool)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(sbyte), x => ((sbyte)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(byte), x => ((byte)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(Int16), x => ((Int16)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(UInt16), x => ((UInt16)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(Int32), x => ((Int32)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(UInt32), x => ((UInt32)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(Int64), x => ((Int64)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(UInt64), x => ((UInt64)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(decimal), x => ((decimal)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(Single), x => ((Single)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(Double), x => ((Double)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(Char), x => ((Char)x).ToString(CultureInfo.InvariantCulture) },
            { typeof(string), x => (string)x },
            { typeof(DateTime), x => ((DateTime)x).ToString(DateTimeFormatIso8601, CultureInfo.InvariantCulture) },
            { typeof(DateTimeOffset), x => ((DateTimeOffset)x).ToString(DateTimeFormatIso8601, CultureInfo.InvariantCulture) },
            { typeof(Guid), x => ((Guid)x).ToString(GuidFormatCurlyBraces, CultureInfo.InvariantCulture) },
            { typeof(Uri), x => x.ToString() },
        };

        /// <summary>
        /// A null resolver stops the parser from fetching external DTDs or entities while loading
        /// the input text.
        /// </summary>
        private readonly XmlDocument _document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlFormatter"/> class.
        /// </summary>
        public XmlFormatter()
            : base(caseSensitive: true)
        {
        }

        /// <summary>
        /// Serializes a value.
        /// </summary>
        /// <param name="value">The value to serialize.</param>
        /// <returns>The serialized value, or an empty string if <paramref name="value"/> is null.</returns>
        /// <seealso cref="Deserialize"/>
        /// <exception cref="FormatException">The type of <paramref name="value"/> is not supported.</exception>
        public override string Serialize(object value)
        {
            if (value == null)
            {
                return String.Empty;
            }

            // The document is reused between calls, so it is cleared first; this also means one
            // instance must not serialize or deserialize on two threads at once.
            _document.RemoveAll();
            _document.AppendChild(BuildXmlNode(FundamentalTypeConverter.Distill(value)));
            return _document.OuterXml;
        }

        /// <summary>
        /// Deserializes a value.
        /// </summary>
        /// <param name="value">The value to deserialize.</param>
        /// <returns>The deserialized value.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
        /// <seealso cref="Serialize"/>
        /// <exception cref="FormatException"><paramref name="value"/> represents a type that is not supported.</exception>
        /// <exception cref="XmlException"><paramref name="value"/> is not a valid XML document.</exception>
        public override object Deserialize(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Empty or whitespace text mirrors Serialize, which returns an empty string for null,
            // so the round trip gives null back.
            if (String.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            _document.LoadXml(value);
            return FundamentalTypeConverter.Blend(ParseXmlElement(_document.DocumentElement));
        }

        private XmlElement BuildXmlNode(object value)
        {
            if (value == null)
            {
                return _document.CreateElement(SpecialTypeNames.Null);
            }

            // This test must run before the IEnumerable<object> test below, because a map is also
            // an enumerable of its pairs and would otherwise be written as a list.
            var asMap = value as IEnumerable<KeyValuePair<string, object>>; // KeyValuePair<TKey, TValue> is a struct, so this will still detect for e.g. DistilledObject
            if (asMap != null)
            {
                var result = CreateElement(asMap);
                foreach (var pair in asMap)
                {
                    var node = BuildXmlNode(pair.Value);
                    // A primitive child becomes an attribute holding only its text, so its element
                    // name, and with it its type, is dropped; on reading, every attribute comes
                    // back as a string. A date stays an element, so that it is read back as a date.
                    if (PrimitiveDeserializers.ContainsKey(node.Name) && node.Name != PrimitiveNames[typeof(DateTime)])
                    {
                        result.SetAttribute(pair.Key, node.InnerText);
                    }
                    else
                    {
                        var propertyElement = _document.CreateElement(pair.Key);
                        propertyElement.AppendChild(node);
                        result.AppendChild(propertyElement);
                    }
                }

                return result;
            }

            // Only reached for values that are not maps, so each item becomes one child element in
            // order; an empty sequence gives an empty list element.
            var asIterable = value as IEnumerable<object>; // object is the most general type possible, so this will only detect for arrays - IEnumerable<> give that away
            if (asIterable != null)
            {
                var result = _document.CreateElement(SpecialTypeNames.Array);
                foreach (var item in asIterable)
                {
                    result.AppendChild(BuildXmlNode(item));
                }

                return result;
            }

            var type = value.GetType();
            string primitiveName;
            Func<object, string> primitiveFormatter;
            // A type must appear in both PrimitiveNames and PrimitiveFormatters; a type missing
            // from either throws rather than being written without a name or text.
            if (!PrimitiveNames.TryGetValue(type, out primitiveName)
             || !PrimitiveFormatters.TryGetValue(type, out primitiveFormatter))
            {
                var ex = new FormatException("An unsupported type was encountered.");
                ex.Data.Add("Type", value.GetType());
                throw ex;
            }

            var primitive = _document.CreateElement(primitiveName);
            primitive.InnerText = primitiveFormatter(value);
            return primitive;
        }

        private XmlElement CreateElement(IEnumerable<KeyValuePair<string, object>> map)
        {
            var distilled = map as DistilledObject;
            if (distilled == null)
            {
                return _document.CreateElement(SpecialTypeNames.Struct);
            }

            var name = TypeMoniker.FromType(distilled.OriginalType);
            // The prefix is the type's namespace, and the namespace URI is built from it, so types
            // from the same namespace share a prefix and URI.
            var nsUri = name.Namespace != null ? "http://schemas.sample.example/2012/" + name.Namespace : null;
            // EncodeName escapes characters not allowed in XML names, such as the angle brackets
            // of generic type names; DecodeName reverses this on reading.
            return _document.CreateElement(name.Namespace, XmlConvert.EncodeName(name.LocalName), nsUri);
        }

        private static object ParseXmlElement(XmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            Func<string, object> primitiveDeserializer;
            // Primitive names are checked before the special names, so a custom type whose local
            // name matches a primitive name such as "int" would be read as that primitive.
            if (PrimitiveDeserializers.TryGetValue(element.Name, out primitiveDeserializer))
            {
                return primitiveDeserializer(element.InnerText);
            }

            switch (element.Name)
            {
                case SpecialTypeNames.Null:
                    return null;

                case SpecialTypeNames.Struct:
                    // Attribute names must be unique in XML, but a child element with the same
                    // name as an attribute, or a repeated child element, makes Add throw on the
                    // duplicate key.
                    var result = element.Attributes
                        .Cast<XmlAttribute>()
                        .ToDictionary(a => a.Name, a => (object)a.Value);
                    foreach (var childElement in element.ChildNodes.OfType<XmlElement>())
                    {
                        // Each property element wraps exactly one value element; an empty property
                        // element has no FirstChild, and the recursive call then throws
                        // ArgumentNullException.
                        result.Add(childElement.Name, ParseXmlElement(childElement.ChildNodes.OfType<XmlElement>().FirstOrDefault()));
                    }

                    return result;

                case SpecialTypeNames.Array:
                    return element.ChildNodes.OfType<XmlElement>().Select(ParseXmlElement).ToList();
            }

            // Any element that is not primitive, nil, a list or a plain struct is treated as a
            // custom type named by its prefix and local name.
            var resultMap = DistilledObject.Create(
                TypeMoniker.FromComponents(
                    XmlConvert.DecodeName(element.Prefix),
                    XmlConvert.DecodeName(element.LocalName)));
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Name == "xmlns" || attribute.Prefix == "xmlns")
                {
                    continue;
                }

                resultMap.Add(attribute.Name, attribute.Value);
            }

            foreach (var childElement in element.ChildNodes.OfType<XmlElement>())
            {
                resultMap.Add(childElement.Name, ParseXmlElement(childElement.ChildNodes.OfType<XmlElement>().FirstOrDefault()));
            }

            return resultMap;
        }
    }
}
