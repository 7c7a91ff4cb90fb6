/*
 * Signals an invalid persistence operation. It is an InvalidOperationException, so existing
 * handlers for that type catch it, and it offers the standard three constructors plus the one used
 * for deserialization.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.Serialization;

	[Serializable]
	public sealed class PersistenceException : InvalidOperationException {
		public PersistenceException()
			: base("An invalid persistence operation was invoked.") {
		}

		public PersistenceException(String message)
			: base(message) {
		}

		public PersistenceException(String message, Exception inner)
			: base(message, inner) {
		}

		#region Custom (De)Serialization

		private PersistenceException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		#endregion
	}
}
