namespace GALRALIX.LordaLin.SingleMalt.Persistence
{
    using System.Collections.Generic;

    /// <summary>
    /// Loads stateful objects from a remote data store.
    /// </summary>
    /// <typeparam name="TCriteria">The type that encapsulates the criteria for retrieving objects from the data store.</typeparam>
    public interface ILoader<TCriteria>
    {
        /// <summary>
        /// Retrieves stateful objects from the database.
        /// </summary>
        /// <param name="criteria">The criteria identifying objects to retrieve from the database.</param>
        /// <param name="options">Options regarding how the objects should be retrieved and what operations should be performed.</param>
        /// <returns>The constructed objects.</returns>
        IEnumerable<object> Load(TCriteria criteria, PersistenceOptions options);
    }
}
