/*
 * Entry point for per-type entity factories. Register stores a factory in the generic
 * EntityFactory<TEntity> holder, ConstructAll fetches it and builds entities from raw data, and
 * DetermineEntityType maps an identifier struct to its entity type through its
 * IdentifierAttribute.
 */
namespace GALRALIX.LordaLin.SingleMalt.Lifetime {
	using System;
	using System.Collections.Generic;
	using GALRALIX.LordaLin.SingleMalt.Persistence;

	public static class EntityFactory {
		public static void Register<TEntity>(IEntityFactory<TEntity> factory) {
			if (factory == null) {
				throw new ArgumentNullException("factory");
			}
			EntityFactory<TEntity>.Factory = factory;
		}

		internal static ICollection<TEntity> ConstructAll<TEntity>(IEnumerable<Object> data, PersistenceOptions options) {
			if (data == null) {
				throw new ArgumentNullException("data");
			}
			if (options == null) {
				throw new ArgumentNullException("options");
			}
			// When nothing is registered yet, reading Factory first runs TEntity's static
			// constructor so that it can register itself; a null result means no registration
			// happened.
			IEntityFactory<TEntity> factory = EntityFactory<TEntity>.Factory;
			if (factory == null) {
				InvalidOperationException ex = new InvalidOperationException("No factory method has been registered.");
				ex.Data.Add("Type", typeof(TEntity));
				throw ex;
			}
			ICollection<TEntity> entities = factory.ConstructAll(data, options);
			if (entities == null) {
				throw new InvalidOperationException("The entity factory method returned null.");
			}
			return entities;
		}

		internal static Type DetermineEntityType(Type identifierType) {
			if (identifierType == null) {
				throw new ArgumentNullException("identifierType");
			}
			// Inherited attributes are not searched, and anything other than exactly one match
			// throws.
			IdentifierAttribute[] attributes = (IdentifierAttribute[])identifierType.GetCustomAttributes(typeof(IdentifierAttribute), false);
			if (attributes.Length != 1) {
				InvalidOperationException ex = new InvalidOperationException("The entity type is unknown because no identifier attribute was found.");
				ex.Data.Add("identifierType", identifierType);
				throw ex;
			}
			return attributes[0].EntityType;
		}
	}
}
