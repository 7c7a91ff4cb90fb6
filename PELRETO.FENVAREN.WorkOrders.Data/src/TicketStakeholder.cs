/*
 * Links a stakeholder ID to a location business unit and, optionally, to a work order, since the
 * work order ID may be null. Equality and hashing cover all three fields, and the work order is
 * the only field that can change after construction. Serialization uses one of two name schemes
 * chosen by Versioning.IsServing2011Interface. StakeholderID keeps one name in both schemes, and
 * this struct does not redirect the serialized type.
 */
using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	[Serializable]
	public struct TicketStakeholder : IEquatable<TicketStakeholder>, ISerializable
	{
		/// <summary>
		/// This field is nullable and not readonly, so it can be absent and can be reassigned
		/// through the WorkOrderID setter.
		/// </summary>
		private int? _workOrderID;
		private readonly int _locationBusinessUnitID;
		private readonly int _stakeholderID;

		public TicketStakeholder(int? workOrderID, int locationBusinessUnitID, int stakeholderID)
		{
			_workOrderID = workOrderID;
			_locationBusinessUnitID = locationBusinessUnitID;
			_stakeholderID = stakeholderID;
		}

		public int? WorkOrderID { get { return _workOrderID; } set { _workOrderID = value; } }
		public int LocationBusinessUnitID { get { return _locationBusinessUnitID; } }
		public int StakeholderID { get { return _stakeholderID; } }

		/// <summary>
		/// A null work order hashes as 0, so (null, 3, 5) and (0, 3, 5) share the hash 3^5 = 6 but
		/// do not compare equal.
		/// </summary>
		public override int GetHashCode() { return (WorkOrderID ?? default(int)) ^ LocationBusinessUnitID ^ StakeholderID; }
		public override bool Equals(object obj) { return CoreEquals(obj as TicketStakeholder?); }
		public bool Equals(TicketStakeholder other) { return CoreEquals(other); }

		public static bool operator ==(TicketStakeholder left, TicketStakeholder right)
			{ return left.CoreEquals(right); }
		public static bool operator !=(TicketStakeholder left, TicketStakeholder right)
			{ return !left.CoreEquals(right); }

		/// <summary>
		/// The lifted == on int? treats two nulls as equal and treats null and any number,
		/// including 0, as unequal.
		/// </summary>
		private bool CoreEquals(TicketStakeholder? other)
		{ return other != null && other.Value.WorkOrderID == WorkOrderID && other.Value.LocationBusinessUnitID == LocationBusinessUnitID && other.Value.StakeholderID == StakeholderID; }

		private TicketStakeholder(SerializationInfo info, StreamingContext context) : this()
		{
			if (info == null) throw new ArgumentNullException("info");
			if (Versioning.IsServing2011Interface)
			{
				// Both branches read the work order as nullable, so a null round-trips as null
				// instead of 0.
				_workOrderID = info.GetNullableInt32("WorkOrderID");
				_locationBusinessUnitID = info.GetInt32("LocationBusinessUnitID");
			}
			else
			{
				_locationBusinessUnitID = info.GetInt32("FacilityID");
				_workOrderID = info.GetNullableInt32("TicketID");
			}
			_stakeholderID = info.GetInt32("StakeholderID");
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			if (Versioning.IsServing2011Interface)
			{
				// The int? is boxed when added, so a null work order is stored as a null value.
				info.AddValue("WorkOrderID", _workOrderID);
				info.AddValue("LocationBusinessUnitID", _locationBusinessUnitID);
			}
			else
			{
				info.AddValue("FacilityID", _locationBusinessUnitID);
				info.AddValue("TicketID", _workOrderID);
			}
			// This name is shared by both schemes.
			info.AddValue("StakeholderID", _stakeholderID);
		}
	}
}
