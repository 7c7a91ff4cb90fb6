/*
 * Holds one email address tied to a location and a work order, with value equality over all three
 * fields. Only the work order ID can change after construction. Custom serialization writes and
 * reads the three fields under fixed names, so the writer's names and the private reading
 * constructor's names must stay in step.
 */
using System;
using System.Runtime.Serialization;
namespace PELRETO.FENVAREN.WorkOrders.Data
{
	[Serializable]
	public struct TicketEffectiveStakeholder : IEquatable<TicketEffectiveStakeholder>, ISerializable
	{
		private readonly int _locationID;
		/// <summary>
		/// Not readonly because the WorkOrderID setter writes it; the other two fields are fixed at
		/// construction.
		/// </summary>
		private int _workOrderID;
		private readonly string _emailAddress;

		public TicketEffectiveStakeholder(int locationID, int workOrderID, string emailAddress)
		{
			_locationID = locationID;
			_workOrderID = workOrderID;
			_emailAddress = emailAddress;
		}

		public int LocationID { get { return _locationID; } }
		public int WorkOrderID { get { return _workOrderID; } set { _workOrderID = value; } }
		public string EmailAddress { get { return _emailAddress; } }

		public override bool Equals(object obj)
		{
			// The nullable cast gives null for a null argument or for any other type, so
			// CoreEquals returns false for those.
			return CoreEquals(obj as TicketEffectiveStakeholder?);
		}

		public bool Equals(TicketEffectiveStakeholder other)
		{
			return CoreEquals(other);
		}

		public static bool operator ==(TicketEffectiveStakeholder left, TicketEffectiveStakeholder right)
		{
			return left.CoreEquals(right);
		}

		public static bool operator !=(TicketEffectiveStakeholder left, TicketEffectiveStakeholder right)
		{
			return !left.CoreEquals(right);
		}

		public override int GetHashCode()
		{
			// Fields are combined with XOR, and a null email hashes as the empty string so hashing
			// never throws on it. Example: location 3 and work order 5 give 3^5 = 6, which is then
			// XORed with the email's hash.
			return LocationID ^ WorkOrderID
				^ (EmailAddress ?? string.Empty).GetHashCode();
		}

		private bool CoreEquals(TicketEffectiveStakeholder? other)
		{
			// String == compares by value, and two null emails count as equal.
			return other != null && other.Value.LocationID == LocationID && other.Value.WorkOrderID == WorkOrderID
				&& other.Value.EmailAddress == EmailAddress;
		}
		/// <summary>
		/// Chaining to this() zero-fills every field first, which satisfies the struct's
		/// definite-assignment rule before the serialized values are copied in.
		/// </summary>
		private TicketEffectiveStakeholder(SerializationInfo info, StreamingContext context) : this()
		{
			if (info == null) throw new ArgumentNullException("info");
			_locationID = info.GetInt32("LocationID");
			_workOrderID = info.GetInt32("WorkOrderID");
			_emailAddress = info.GetString("EmailAddress");
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("LocationID", _locationID);
			info.AddValue("WorkOrderID", _workOrderID);
			info.AddValue("EmailAddress", _emailAddress);
		}
	}
}
