namespace GALRALIX.LordaLin.SingleMalt.Lifetime
{
    /// <summary>
    /// A stateful type, as <see cref="IStateful"/>,
    /// that has an associated identifier.
    /// </summary>
    /// <typeparam name="TIdentifier">The identifier type. Should be included in the save method on the data store.</typeparam>
    public interface IStateful<TIdentifier> : IStateful
    {
        /// <summary>
        /// Gets the ID property tying an IStateful object to a remote storage container.
        /// </summary>
        /// <value>The ID property of an IStateful object.</value>
        TIdentifier Identifier
        {
            // Only a getter is required, so the identifier may stay fixed for the life of the
            // instance.
            get;
        }
    }
}
