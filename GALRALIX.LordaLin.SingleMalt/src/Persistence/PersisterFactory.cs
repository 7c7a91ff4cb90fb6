/*
 * Holds the loader and saver used for one criteria type. Both can be set explicitly. When none is
 * set, GetLoader and GetSaver build a fresh default persister on each call: a remote proxy when
 * remoting is enabled, otherwise the provider type named by the criteria assembly's
 * DefaultPersistenceProviderAttribute.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;

	public static class PersisterFactory<TCriteria> {
		private static Object CreateDefaultPersister() {
			if (GALRALIX.LordaLin.SingleMalt.Persistence.Remoting.PersisterProxy.IsEnabled) {
				return new GALRALIX.LordaLin.SingleMalt.Persistence.Remoting.PersisterProxyNet<TCriteria>();
			}
			Type type = typeof(TCriteria);
			// For a nullable criteria such as Int32?, the attribute is looked up on Int32's
			// assembly rather than on Nullable's.
			type = Nullable.GetUnderlyingType(type) ?? type;
			// Throws if the assembly has no such attribute or several, or if the type name cannot
			// be resolved.
			Type providerType = type.Assembly.GetCustomAttribute<DefaultPersistenceProviderAttribute>().ProviderType;
			if (providerType == null) {
				throw new InvalidOperationException("The persistence provider type is missing.");
			}
			Object persister = Activator.CreateInstance(providerType);
			if (persister == null) {
				throw new InvalidOperationException("The persistence provider could not be instantiated.");
			}
			return persister;
		}

		public static IPersister<TCriteria> Persister {
			get {
				// Prefers the saver when it also implements IPersister, otherwise tries the
				// loader; returns null if neither does.
				return PersisterFactory<TCriteria>.Saver as IPersister<TCriteria> ?? PersisterFactory<TCriteria>.Loader as IPersister<TCriteria>;
			}
			set {
				PersisterFactory<TCriteria>.Loader = value;
				PersisterFactory<TCriteria>.Saver = value;
			}
		}

		public static ILoader<TCriteria> Loader { get; set; }
		public static ISaver<TCriteria> Saver { get; set; }

		#region Delay-Loading

		internal static ILoader<TCriteria> GetLoader() {
			if (PersisterFactory<TCriteria>.Loader != null) {
				return PersisterFactory<TCriteria>.Loader;
			}
			// The created instance is not stored, so the next call creates another one.
			Object persister = PersisterFactory<TCriteria>.CreateDefaultPersister();
			ILoader<TCriteria> loader = persister as ILoader<TCriteria>;
			if (loader == null) {
				InvalidOperationException ex = new InvalidOperationException("The persistence provider type does not implement the expected interface.");
				ex.Data.Add("TCriteria", typeof(TCriteria));
				ex.Data.Add("provider", persister.GetType());
				throw ex;
			}
			return loader;
		}

		internal static ISaver<TCriteria> GetSaver() {
			if (PersisterFactory<TCriteria>.Saver != null) {
				return PersisterFactory<TCriteria>.Saver;
			}
			Object persister = PersisterFactory<TCriteria>.CreateDefaultPersister();
			ISaver<TCriteria> saver = persister as ISaver<TCriteria>;
			if (saver == null) {
				InvalidOperationException ex = new InvalidOperationException("The persistence provider type does not implement the expected interface.");
				ex.Data.Add("TIdentifier", typeof(TCriteria));
				ex.Data.Add("provider", persister.GetType());
				throw ex;
			}
			return saver;
		}

		#endregion
	}
}
