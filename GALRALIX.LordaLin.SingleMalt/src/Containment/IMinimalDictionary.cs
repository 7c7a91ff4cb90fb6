namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A dictionary-like interface that only exposes the indexer property.
    /// </summary>
    /// <remarks><para>
    /// This interface is designed for use when an object is merely serving as a property bag,
    /// and not as a full collection of key-value pairs.</para>
    /// </remarks>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "This interface provides the same basic functionality as a dictionary.")]
    public interface IMinimalDictionary
    {
        /// <summary>
        /// Gets or sets the value associated with the specified name.
        /// </summary>
        /// <value>
        /// The value associated with the specified name.
        /// If the specified key is not found, a get operation returns null, and a set operation inserts a new element with the specified key.
        /// </value>
        /// <param name="key">The name of the property within this instance whose value to get or set.</param>
        object this[string key]
        {
            // A get for a missing key returns null rather than throwing, so null cannot tell a
            // missing key from a stored null.
            get;
            set;
        }
    }
}
