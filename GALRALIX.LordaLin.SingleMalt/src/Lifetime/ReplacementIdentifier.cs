namespace GALRALIX.LordaLin.SingleMalt.Lifetime {
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Sent by the server after a save: the identifier it gave a <typeparamref name="T"/> row that
	/// was created offline under an identifier from <see cref="OfflineIdentifier"/>.
	/// </summary>
	[Serializable]
	public sealed class ReplacementIdentifier<T> : ISerializable {
		private readonly Int32 _offlineID;
		private readonly Int32 _onlineID;

		public ReplacementIdentifier(Int32 offlineID, Int32 onlineID) {
			this._offlineID = offlineID;
			this._onlineID = onlineID;
		}

		private ReplacementIdentifier(SerializationInfo info, StreamingContext context)
			: this(info.GetInt32("OfflineID"), info.GetInt32("OnlineID")) {
		}

		public Int32 OfflineID {
			get { return this._offlineID; }
		}

		public Int32 OnlineID {
			get { return this._onlineID; }
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("OfflineID", this._offlineID);
			info.AddValue("OnlineID", this._onlineID);
		}
	}
}
