namespace GALRALIX.LordaLin.SingleMalt.Lifetime
{
    using System.Collections.Generic;
    using GALRALIX.LordaLin.SingleMalt.Persistence;

    /// <summary>
    /// Provides access to instantiating pre-configured objects from a persistent database.
    /// </summary>
    /// <typeparam name="TEntity">The type of object created by this factory.</typeparam>
    public interface IEntityFactory<TEntity>
    {
        /// <summary>
        /// Constructs a set of objects from the given data.
        /// </summary>
        /// <param name="data">The data to create entities from.</param>
        /// <param name="options">Options regarding how the objects should be retrieved and what operations should be performed.</param>
        /// <returns>The constructed objects.</returns>
        ICollection<TEntity> ConstructAll(IEnumerable<object> data, PersistenceOptions options);
    }
}
