namespace GALRALIX.LordaLin.SingleMalt.Lifetime {
	using System;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;

	internal static class EntityFactory<TEntity> {
		private static readonly Object Lock = new Object();

		private static IEntityFactory<TEntity> _factory;

		/// <remarks>
		/// Note: EntityFactory registrations cannot rely upon static constructors because those only execute during
		/// the JIT compile of a static method or when the type is loaded. Do not assume that a direct static constructor
		/// invocation is sufficient. Particularly on iOS, the type doesn't appear to be in its type handle cache even in
		/// subsequent invocations. Callers must root entity registration in a strongly-typed static initialization.
		/// </remarks>
		internal static IEntityFactory<TEntity> Factory {
			// Double-checked lookup: the lock is taken only while no factory is set.
			get {
				// Short-circuit evaluation if field is not null.
				IEntityFactory<TEntity> factory = EntityFactory<TEntity>._factory;
				if (factory != null) {
					return factory;
				}

				// Synchronize out-dated CPU caches.
				lock (EntityFactory<TEntity>.Lock) {
					// Short-circuit evaluation if another thread was blocked on the lock.
					if (EntityFactory<TEntity>._factory != null) {
						return EntityFactory<TEntity>._factory;
					}
					return EntityFactory<TEntity>._factory = EntityFactory<TEntity>.TryCreate();
				}
			}
			set {
				// Synchronize out-dated CPU caches.
				lock (EntityFactory<TEntity>.Lock) {
					EntityFactory<TEntity>._factory = value;
				}
			}
		}

		/// <summary>
		/// Running the entity's static constructor gives that type a chance to register its
		/// factory. Null is returned, and the lookup retried later, if it registers nothing.
		/// </summary>
		private static IEntityFactory<TEntity> TryCreate() {
			Type type = typeof(TEntity);
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			if (EntityFactory<TEntity>._factory != null) {
				return EntityFactory<TEntity>._factory;
			}
			return null;
		}

		[Conditional("DEBUG")]
		private static void Debug(String text) {
		}
	}
}
