namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GALRALIX.LordaLin.SingleMalt.Containment;
	using GALRALIX.LordaLin.SingleMalt.Lifetime;

	/// <summary>
	/// Loads raw data and saves stateful objects through the persister registered for the criteria
	/// or identifier type. Null options become empty ones.
	/// </summary>
	public static class PersistenceManager {
		public static IEnumerable<Object> LoadData<TCriteria>(TCriteria criteria = default(TCriteria), PersistenceOptions options = null) {
			return PersisterFactory<TCriteria>.GetLoader().Load(criteria, options ?? new PersistenceOptions());
		}

		/// <summary>
		/// The server's reply is fed back into the entity's state.
		/// </summary>
		public static void Save<TIdentifier>(IStateful<TIdentifier> entity, PersistenceOptions options = null) {
			if (entity == null) {
				throw new ArgumentNullException("entity");
			}
			PersistenceManager.Save(entity.Identifier, entity.State.ToList(), (data, o) => entity.State = data, options);
		}

		public static void Save<TIdentifier>(TIdentifier identifier, ICollection<Object> data, SaveEventHandler callback, PersistenceOptions options = null) {
			SynchronizationManager.Save(PersisterFactory<TIdentifier>.GetSaver(), identifier, data, options ?? new PersistenceOptions(), callback);
		}
	}

	/// <summary>
	/// Loads entities: the loaded data is handed to the factory registered for TEntity.
	/// </summary>
	public static class PersistenceManager<TEntity> {
		public static TEntity LoadEntity<TCriteria>(TCriteria criteria, PersistenceOptions options = null) {
			return PersistenceManager<TEntity>.LoadSet(criteria, options).SingleOrDefault();
		}

		public static IEnumerable<TEntity> LoadSet<TCriteria>(TCriteria criteria, PersistenceOptions options = null) {
			options = options ?? new PersistenceOptions();
			return EntityFactory.ConstructAll<TEntity>(PersistenceManager.LoadData(criteria, options), options);
		}
	}
}
