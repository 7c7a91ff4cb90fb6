/*
 * Typed save operation that keeps the identifier as TIdentifier and, when run through Method,
 * passes it with the data and options to its saver.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;
	using System.Collections.Generic;
	using GALRALIX.LordaLin.SingleMalt.Containment;

	internal abstract partial class SaveOperation {
		[Serializable]
		private sealed class GenericSaveOperation<TIdentifier> : SaveOperation {
			private readonly ISaver<TIdentifier> _saver;
			private TIdentifier _identifer;

			public GenericSaveOperation(ISaver<TIdentifier> saver, TIdentifier identifier, ICollection<Object> data, PersistenceOptions options, SaveEventHandler callback)
				: base(data, options, callback) {
				if (saver == null) {
					throw new ArgumentNullException("saver");
				}
				this._saver = saver;
				this._identifer = identifier;
			}

			protected override Object Identifier {
				get { return this._identifer; }
				// The cast throws if a value of another type is assigned through the base class's
				// Identifier.
				set { this._identifer = (TIdentifier)value; }
			}

			private void Invoke() {
				IEnumerable<Object> results = this._saver.Save(this._identifer, this._data, this._options);
				// The callback is skipped when the saver returns null, as well as when no callback
				// was given.
				if (this._callback != null && results != null) {
					this._callback(results, this._options);
				}
			}

			public override Action Method {
				get { return this.Invoke; }
			}
		}
	}
}
