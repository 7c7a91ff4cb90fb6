/*
 * Records one titled material cost against a work order at a location business unit. Equality
 * covers the three IDs plus Title, and hashing uses only MaterialCostID. The Replace methods
 * return renumbered copies and leave this value unchanged. Serialization switches between two name
 * schemes on Versioning.IsServing2011Interface. Only the location and work order names differ
 * between the schemes, and MaterialCostID, Title and Cost are written under the same names in
 * both.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	[Serializable]
	public struct TicketMaterialCost : IEquatable<TicketMaterialCost>, ISerializable
	{
		private readonly int _workOrderID;
		private readonly int _locationBusinessUnitID;
		private readonly int _materialCostID;
		private string _title;
		private decimal _cost;

		public TicketMaterialCost(int workOrderID, int locationBusinessUnitID, int materialCostID, string title, decimal cost)
		{
			_workOrderID = workOrderID;
			_locationBusinessUnitID = locationBusinessUnitID;
			_materialCostID = materialCostID;
			_title = title;
			_cost = cost;
		}

		/// <summary>
		/// If WorkOrderID differs from oldTicketID, the same value is returned. Otherwise a copy
		/// with newTicketID is returned and the other fields are kept.
		/// </summary>
		public TicketMaterialCost ReplaceParentIdentifier(int oldTicketID, int newTicketID)
		{
			return WorkOrderID != oldTicketID ? this : new TicketMaterialCost(newTicketID, LocationBusinessUnitID, MaterialCostID, Title, Cost);
		}
		/// <summary>
		/// The ticket ID and the cost ID are matched independently. For example, a call of (5, 9,
		/// 2, 4) on work order 5 with cost ID 3 yields work order 9 with cost ID 3.
		/// </summary>
		public TicketMaterialCost ReplaceIdentifier(int oldTicketID, int newTicketID, int oldMaterialCostID, int newMaterialCostID)
		{
			return new TicketMaterialCost(WorkOrderID == oldTicketID ? newTicketID : WorkOrderID, LocationBusinessUnitID,
				MaterialCostID == oldMaterialCostID ? newMaterialCostID : MaterialCostID, Title, Cost);
		}

		public int WorkOrderID { get { return _workOrderID; } }
		public int LocationBusinessUnitID { get { return _locationBusinessUnitID; } }
		public int MaterialCostID { get { return _materialCostID; } }
		public string Title { get { return _title; } set { _title = value; } }
		public decimal Cost { get { return _cost; } set { _cost = value; } }

		/// <summary>
		/// MaterialCostID is one of the fields CoreEquals compares, so equal values always hash
		/// alike.
		/// </summary>
		public override int GetHashCode() { return MaterialCostID; }
		public override bool Equals(object obj) { return CoreEquals(obj as TicketMaterialCost?); }
		public bool Equals(TicketMaterialCost other) { return CoreEquals(other); }

		public static bool operator ==(TicketMaterialCost left, TicketMaterialCost right)
			{ return left.CoreEquals(right); }
		public static bool operator !=(TicketMaterialCost left, TicketMaterialCost right)
			{ return !left.CoreEquals(right); }

		/// <summary>
		/// Unlike the log entry, Title takes part in equality, while Cost does not. Two costs that
		/// differ only in amount compare equal.
		/// </summary>
		private bool CoreEquals(TicketMaterialCost? other)
		{
			return other != null && other.Value.LocationBusinessUnitID == LocationBusinessUnitID
			    && other.Value.WorkOrderID == WorkOrderID && other.Value.MaterialCostID == MaterialCostID
			    && other.Value.Title == Title;
		}

		private TicketMaterialCost(SerializationInfo info, StreamingContext context) : this()
		{
			if (info == null) throw new ArgumentNullException("info");
			if (Versioning.IsServing2011Interface)
			{
				// This branch reads plain ints, not nullable ones, so a missing entry is not
				// turned into 0 here.
				_workOrderID = info.GetInt32("WorkOrderID");
				_locationBusinessUnitID = info.GetInt32("LocationBusinessUnitID");
				_materialCostID = info.GetInt32("MaterialCostID");
			}
			else
			{
				// MaterialCostID keeps the same name in both schemes, and only the facility and
				// ticket names change.
				_materialCostID = info.GetInt32("MaterialCostID");
				_locationBusinessUnitID = info.GetInt32("FacilityID");
				_workOrderID = info.GetInt32("TicketID");
			}
			_title = info.GetString("Title");
			_cost = info.GetDecimal("Cost");
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// Each branch must write the same names that the corresponding constructor branch
			// reads.
			if (Versioning.IsServing2011Interface)
			{
				info.AddValue("WorkOrderID", _workOrderID);
				info.AddValue("LocationBusinessUnitID", _locationBusinessUnitID);
				info.AddValue("MaterialCostID", _materialCostID);
			}
			else
			{
				// Outside a cross-AppDomain copy, the stream records MaterialCost as the type to
				// construct; MaterialCost forwards that name back to this struct for the reader.
				if (context.State != StreamingContextStates.CrossAppDomain)
					info.SetType(typeof(MaterialCost));
				info.AddValue("MaterialCostID", _materialCostID);
				info.AddValue("FacilityID", _locationBusinessUnitID);
				info.AddValue("TicketID", _workOrderID);
			}
			// These names are shared by both schemes.
			info.AddValue("Title", _title);
			info.AddValue("Cost", _cost);
		}
	}
}
