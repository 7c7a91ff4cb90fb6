namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    #region Imports

    using System;
    using System.IO;
    using System.Text;

    #endregion

    /// <summary>
    /// Turns object graphs into text and back; <see cref="Create"/> picks the formatter for a format.
    /// </summary>
    public abstract class FormatterBase
    {
        static readonly Encoding TextEncoding = new UTF8Encoding(false);

        readonly bool _useTypeMapping;

        /// <param name="useTypeMapping">Names types by their registered monikers instead of .NET names.</param>
        /// <param name="caseSensitive">Whether the format's names are case-sensitive (XML).</param>
        protected FormatterBase(bool useTypeMapping = false, bool caseSensitive = false)
        {
            _useTypeMapping = useTypeMapping;
        }

        protected bool UseTypeMapping
        {
            get { return _useTypeMapping; }
        }

        public static FormatterBase Create(SerializationFormat format, bool useTypeMapping = false)
        {
            switch (format)
            {
                case SerializationFormat.Json:
                    return new JsonFormatterMono(useTypeMapping);
                case SerializationFormat.Xml:
                    return new XmlFormatter();
            }
            var ex = new ArgumentOutOfRangeException("format", "An unhandled serialization format was provided.");
            ex.Data.Add("format", format);
            throw ex;
        }

        public abstract string Serialize(object value);

        public abstract object Deserialize(string value);

        /// <summary>
        /// Writes the text as UTF-8; the stream is left open.
        /// </summary>
        public void Serialize(Stream stream, object value)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            using (var writer = new StreamWriter(stream, TextEncoding, 4096, leaveOpen: true))
            {
                writer.Write(Serialize(value));
            }
        }

        public T Deserialize<T>(string value)
        {
            return (T) FundamentalTypeConverter.CoerceValue(Deserialize(value), typeof(T));
        }

        public T Deserialize<T>(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            using (var reader = new StreamReader(stream, TextEncoding, true, 4096, leaveOpen: true))
            {
                return Deserialize<T>(reader.ReadToEnd());
            }
        }
    }
}
