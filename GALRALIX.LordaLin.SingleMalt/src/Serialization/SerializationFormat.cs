namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    /// <summary>
    /// The serialization formats that are directly supported.
    /// </summary>
    public enum SerializationFormat
    {
        /// <summary>
        /// No serialization format.
        /// </summary>
        None,

        /// <summary>
        /// JavaScript Object Notation (JSON).
        /// </summary>
        Json,

        /// <summary>
        /// Extensible Markup Language (XML).
        /// </summary>
        Xml,
    }
}
