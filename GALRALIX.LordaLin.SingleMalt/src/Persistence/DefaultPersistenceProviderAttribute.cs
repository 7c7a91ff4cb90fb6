/*
 * Names, at assembly level, the persistence provider type to create by default; PersisterFactory
 * reads it from the assembly that contains the criteria type.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;
	using System.Reflection;

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	public sealed class DefaultPersistenceProviderAttribute : Attribute {
		private readonly String _typeName;

		public DefaultPersistenceProviderAttribute(String typeName) {
			if (typeName == null) {
				throw new ArgumentNullException("typeName");
			}
			// Catches empty and whitespace-only names; null was handled above, so it gets
			// ArgumentNullException instead.
			if (String.IsNullOrWhiteSpace(typeName)) {
				throw new ArgumentOutOfRangeException("typeName", typeName, "The type name must not be blank.");
			}
			this._typeName = typeName;
		}

		public String TypeName {
			get { return this._typeName; }
		}

		public Type ProviderType {
			get { return Type.GetType(this._typeName, true); }
		}
	}
}
