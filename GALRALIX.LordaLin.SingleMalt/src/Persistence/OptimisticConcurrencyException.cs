/*
 * Reports a conflicting concurrent edit to one property of one entity, carrying the entity type,
 * its identifier, the property name and the old, winning and losing values. The detailed
 * constructor copies each value both into a read-only field and into the exception's Data
 * dictionary. The serialization pair writes and reads those fields under the same key names, so
 * the details survive a serialization round trip. The class derives from
 * SynchronizationLockException, so handlers that catch that type also catch this one.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;
	using System.Runtime.Serialization;
	using System.Threading;

	[Serializable]
	public sealed class OptimisticConcurrencyException : SynchronizationLockException {
		private readonly Type _entityType;
		private readonly Object _entityIdentifier;
		private readonly String _propertyName;
		private readonly Object _oldValue;
		private readonly Object _winningValue;
		private readonly Object _losingValue;

		public OptimisticConcurrencyException()
			: base("Another user made a conflicting edit to this data.") {
		}

		public OptimisticConcurrencyException(String message)
			: base(message) {
		}

		public OptimisticConcurrencyException(String message, Exception inner)
			: base(message, inner) {
		}

		public OptimisticConcurrencyException(Type entityType, Object entityIdentifier, String propertyName, Object oldValue, Object winningValue, Object losingValue)
			: this() {
			// Type, identifier and property name are required; the old, winning and losing values
			// are not checked and may be null.
			if (entityType == null) {
				throw new ArgumentNullException("entityType");
			}
			if (entityIdentifier == null) {
				throw new ArgumentNullException("entityIdentifier");
			}
			if (propertyName == null) {
				throw new ArgumentNullException("propertyName");
			}
			if (String.IsNullOrWhiteSpace(propertyName)) {
				throw new ArgumentOutOfRangeException("propertyName", "The property name must not be blank.");
			}
			// Each chained assignment stores the value in its field and then in Data under the
			// matching key, so anything that dumps Data shows the conflict details.
			this.Data["EntityType"] = this._entityType = entityType;
			this.Data["EntityIdentifier"] = this._entityIdentifier = entityIdentifier;
			this.Data["PropertyName"] = this._propertyName = propertyName;
			this.Data["OldValue"] = this._oldValue = oldValue;
			this.Data["WinningValue"] = this._winningValue = winningValue;
			this.Data["LosingValue"] = this._losingValue = losingValue;
		}

		public Type EntityType {
			get { return this._entityType; }
		}

		public Object EntityIdentifier {
			get { return this._entityIdentifier; }
		}

		public String PropertyName {
			get { return this._propertyName; }
		}

		public Object OldValue {
			get { return this._oldValue; }
		}

		public Object WinningValue {
			get { return this._winningValue; }
		}

		public Object LosingValue {
			get { return this._losingValue; }
		}

		#region Custom (De)Serialization

		/// <summary>
		/// Only the serializer calls this private constructor; its keys must match the ones written
		/// in GetObjectData.
		/// </summary>
		private OptimisticConcurrencyException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			this._entityType = (Type)info.GetValue("EntityType", typeof(Type));
			this._entityIdentifier = info.GetValue("EntityIdentifier", typeof(Object));
			this._propertyName = info.GetString("PropertyName");
			this._oldValue = info.GetValue("OldValue", typeof(Object));
			this._winningValue = info.GetValue("WinningValue", typeof(Object));
			this._losingValue = info.GetValue("LosingValue", typeof(Object));
		}

		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			// Base data is written first, so the standard exception state is kept alongside the
			// six custom entries.
			base.GetObjectData(info, context);
			info.AddValue("EntityType", this._entityType);
			info.AddValue("EntityIdentifier", this._entityIdentifier);
			info.AddValue("PropertyName", this._propertyName);
			info.AddValue("OldValue", this._oldValue);
			info.AddValue("WinningValue", this._winningValue);
			info.AddValue("LosingValue", this._losingValue);
		}

		#endregion
	}
}
