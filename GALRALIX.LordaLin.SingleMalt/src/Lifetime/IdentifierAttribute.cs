/*
 * Marks an identifier struct with the name of its entity type; the name is kept as text and is
 * resolved through Type.GetType only when EntityType is read.
 */
namespace GALRALIX.LordaLin.SingleMalt.Lifetime {
	using System;

	[AttributeUsage(AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	public sealed class IdentifierAttribute : Attribute {
		private readonly String _entityTypeName;

		public IdentifierAttribute(String entityTypeName) {
			if (entityTypeName == null) {
				throw new ArgumentNullException("entityTypeName");
			}
			// Whitespace-only names such as "   " are rejected, because TrimEnd reduces them to
			// empty.
			if (entityTypeName.TrimEnd() == String.Empty) {
				throw new ArgumentOutOfRangeException("entityTypeName", entityTypeName, "The entity type name must not be blank.");
			}
			this._entityTypeName = entityTypeName;
		}

		public String EntityTypeName {
			get { return this._entityTypeName; }
		}

		public Type EntityType {
			// Throws rather than returning null when the name cannot be resolved.
			get { return Type.GetType(this._entityTypeName, true); }
		}
	}
}
