namespace GALRALIX.LordaLin.SingleMalt.Persistence
{
    using System.Collections.Generic;
    using GALRALIX.LordaLin.SingleMalt.Persistence;

    /// <summary>
    /// An object that is capable of saving stateful objects to a remote data store.
    /// </summary>
    public interface ISaver<TIdentifier>
    {
        /// <summary>
        /// Saves the state of a stateful object in the database.
        /// </summary>
        /// <param name="identifier">The identifier of the stateful objects to save.</param>
        /// <param name="state">The entire state of the stateful object.</param>
        /// <param name="options">Options regarding how the objects should be saved.</param>
        /// <returns>The saved data.</returns>
        IEnumerable<object> Save(TIdentifier identifier, ICollection<object> state, PersistenceOptions options);
    }
}
