/*
 * Represents a queued save of one identifier with its data and options. Create picks the typed
 * subclass, Method runs the save, and the helpers below rewrite the identifier or the data in
 * place.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GALRALIX.LordaLin.SingleMalt.Containment;

	[Serializable]
	internal abstract partial class SaveOperation {
		private readonly ICollection<Object> _data;
		private readonly PersistenceOptions _options;
		private readonly SaveEventHandler _callback;

		public static SaveOperation Create<TIdentifier>(ISaver<TIdentifier> saver, TIdentifier identifier, ICollection<Object> data, PersistenceOptions options, SaveEventHandler callback) {
			return new SaveOperation.GenericSaveOperation<TIdentifier>(saver, identifier, data, options, callback);
		}

		protected SaveOperation(ICollection<Object> data, PersistenceOptions options, SaveEventHandler callback) {
			if (data == null) {
				throw new ArgumentNullException("data");
			}
			if (options == null) {
				throw new ArgumentNullException("options");
			}
			this._data = data;
			this._options = options;
			this._callback = callback;
		}

		internal Boolean TryReplaceIdentifier<TTargetIdentifier>(TTargetIdentifier offlineID, TTargetIdentifier onlineID) {
			// Object.Equals compares by value, so a boxed -5 matches -5; on a mismatch the
			// operation is left untouched and the method returns false.
			if (!Object.Equals(offlineID, this.Identifier)) {
				return false;
			}
			this.Identifier = onlineID;
			return true;
		}

		/// <summary>
		/// Passes the identifier and every data item of type T through transformer, in place.
		/// </summary>
		internal void Transform<T>(Func<T, T> transformer) {
			// A null identifier fails the "is T" test, so it is left alone.
			if (this.Identifier is T) {
				this.Identifier = transformer((T)this.Identifier);
			}
			// Results are collected into a separate list before clearing, because _data is both
			// the source being read and the collection being refilled.
			List<Object> data = this._data.Select(o => o is T ? transformer((T)o) : o).ToList();
			this._data.Clear();
			data.ForEach(this._data.Add);
		}

		/// <summary>
		/// Returns the live collection, so changes made through it alter what will be saved.
		/// </summary>
		internal ICollection<Object> Data {
			get { return this._data; }
		}

		public abstract Action Method { get; }

		protected abstract Object Identifier { get; set; }
	}
}
