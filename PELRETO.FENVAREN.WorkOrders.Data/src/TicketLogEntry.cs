/*
 * Records hours spent by a named person on a work order at a location business unit. Identity is
 * the three IDs, while Who and HoursSpent can be changed and play no part in equality or hashing.
 * The two Replace methods return renumbered copies rather than changing this value. Serialization
 * picks one of two field-name schemes from Versioning.IsServing2011Interface, so a stream reads
 * back correctly only when the flag holds the same value on the writing side and the reading side.
 */
using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	[Serializable]
	public struct TicketLogEntry : IEquatable<TicketLogEntry>, ISerializable
	{
		private readonly int _workOrderID;
		private readonly int _locationBusinessUnitID;
		private readonly int _logEntryID;
		private string _who;
		private decimal _hoursSpent;

		public TicketLogEntry(int workOrderID, int locationBusinessUnitID, int logEntryID, string who, decimal hoursSpent)
		{
			_workOrderID = workOrderID;
			_locationBusinessUnitID = locationBusinessUnitID;
			_logEntryID = logEntryID;
			_who = who;
			_hoursSpent = hoursSpent;
		}

		/// <summary>
		/// Only the parent ID is checked. For example, with WorkOrderID 7,
		/// ReplaceParentIdentifier(7, 42) returns a copy carrying 42, while (8, 42) returns this
		/// value unchanged.
		/// </summary>
		public TicketLogEntry ReplaceParentIdentifier(int oldTicketID, int newTicketID)
		{
			return WorkOrderID != oldTicketID ? this : new TicketLogEntry(newTicketID, LocationBusinessUnitID, LogEntryID, Who, HoursSpent);
		}
		/// <summary>
		/// Each ID is swapped on its own match and a new value is always built. If only the ticket
		/// ID matches, only WorkOrderID changes and LogEntryID is kept.
		/// </summary>
		public TicketLogEntry ReplaceIdentifier(int oldTicketID, int newTicketID, int oldLogEntryID, int newLogEntryID)
		{
			return new TicketLogEntry(WorkOrderID == oldTicketID ? newTicketID : WorkOrderID, LocationBusinessUnitID,
				LogEntryID == oldLogEntryID ? newLogEntryID : LogEntryID, Who, HoursSpent);
		}

		public int WorkOrderID { get { return _workOrderID; } }
		public int LocationBusinessUnitID { get { return _locationBusinessUnitID; } }
		public int LogEntryID { get { return _logEntryID; } }
		public string Who { get { return _who; } set { _who = value; } }
		public decimal HoursSpent { get { return _hoursSpent; } set { _hoursSpent = value; } }

		/// <summary>
		/// Hashing by LogEntryID alone stays consistent with CoreEquals, because equal entries
		/// always share that ID.
		/// </summary>
		public override int GetHashCode() { return LogEntryID; }
		public override bool Equals(object obj) { return CoreEquals(obj as TicketLogEntry?); }
		public bool Equals(TicketLogEntry other) { return CoreEquals(other); }

		public static bool operator ==(TicketLogEntry left, TicketLogEntry right)
		{ return left.CoreEquals(right); }
		public static bool operator !=(TicketLogEntry left, TicketLogEntry right)
		{ return !left.CoreEquals(right); }

		/// <summary>
		/// Who and HoursSpent are not compared, so two entries that differ only in person or hours
		/// are equal.
		/// </summary>
		private bool CoreEquals(TicketLogEntry? other)
		{
			return other != null && other.Value.WorkOrderID == WorkOrderID && other.Value.LocationBusinessUnitID == LocationBusinessUnitID
				  && other.Value.LogEntryID == LogEntryID;
		}

		private TicketLogEntry(SerializationInfo info, StreamingContext context) : this()
		{
			if (info == null) throw new ArgumentNullException("info");
			// The flag is read at deserialization time and must select the same names
			// GetObjectData used when the stream was written.
			if (Versioning.IsServing2011Interface)
			{
				// The nullable read is collapsed with GetValueOrDefault, so a null work order ID
				// or log entry ID becomes 0.
				_workOrderID = info.GetNullableInt32("WorkOrderID").GetValueOrDefault();
				_locationBusinessUnitID = info.GetInt32("LocationBusinessUnitID");
				_logEntryID = info.GetNullableInt32("LogEntryID").GetValueOrDefault();
			}
			else
			{
				// The older names map onto the same three fields.
				_logEntryID = info.GetInt32("TimeLogID");
				_locationBusinessUnitID = info.GetInt32("FacilityID");
				_workOrderID = info.GetInt32("TicketID");
			}
			// These two values use the same names under both schemes.
			_who = info.GetString("Who");
			_hoursSpent = info.GetDecimal("HoursSpent");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// The names written in each branch must match the names read in the corresponding
			// branch of the constructor.
			if (Versioning.IsServing2011Interface)
			{
				info.AddValue("WorkOrderID", _workOrderID);
				info.AddValue("LocationBusinessUnitID", _locationBusinessUnitID);
				info.AddValue("LogEntryID", _logEntryID);
			}
			else
			{
				// Outside a cross-AppDomain copy, the stream records TimeLog as the type to
				// construct; TimeLog forwards that name back to this struct for the reader.
				if(context.State != StreamingContextStates.CrossAppDomain)
					info.SetType(typeof(TimeLog));
				info.AddValue("TimeLogID", _logEntryID);
				info.AddValue("FacilityID", _locationBusinessUnitID);
				info.AddValue("TicketID", _workOrderID);
			}
			info.AddValue("Who", _who);
			info.AddValue("HoursSpent", _hoursSpent);
		}
	}
}
