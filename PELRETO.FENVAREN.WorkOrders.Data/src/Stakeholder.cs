/*
 * Identifies a stakeholder by a fixed ID and an e-mail address that can change after construction.
 * Both travel through ISerializable, with matching keys in GetObjectData and the private
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	/// <summary>
	/// An e-mail address kept informed of work orders; new addresses go out with StakeholderID 0
	/// and the server assigns the ID. Equality covers both fields.
	/// </summary>
	[Serializable]
	public struct Stakeholder : IEquatable<Stakeholder>, ISerializable
	{
		private readonly int _stakeholderID;
		private string _emailAddress;

		public Stakeholder(int stakeholderID, string emailAddress)
		{
			_stakeholderID = stakeholderID;
			_emailAddress = emailAddress;
		}

		public int StakeholderID { get { return _stakeholderID; } }
		/// <summary>
		/// Because this is a struct, setting the address changes only the copy it is called on, and
		/// it changes that copy's equality and hash.
		/// </summary>
		public string EmailAddress { get { return _emailAddress; } set { _emailAddress = value; } }

		/// <summary>
		/// A null address hashes like an empty one. Equals still tells them apart, so the two only
		/// share a hash.
		/// </summary>
		public override int GetHashCode() { return StakeholderID ^ (EmailAddress ?? string.Empty).GetHashCode(); }
		public override bool Equals(object obj) { return obj is Stakeholder && Equals((Stakeholder) obj); }
		public bool Equals(Stakeholder other) { return other.StakeholderID == StakeholderID && other.EmailAddress == EmailAddress; }

		private Stakeholder(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			_stakeholderID = info.GetInt32("StakeholderID");
			_emailAddress = info.GetString("EmailAddress");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("StakeholderID", _stakeholderID);
			info.AddValue("EmailAddress", _emailAddress);
		}
	}
}
