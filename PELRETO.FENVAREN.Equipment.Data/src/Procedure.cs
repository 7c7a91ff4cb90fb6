using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	/// <summary>
	/// Series of physical actions performed by FENVAREN to test the operation of equipment.
	/// </summary>
	[Serializable]
	public struct Procedure : IEquatable<Procedure>, ISerializable
	{
		#region Private Fields

		/// <summary>
		/// Primary key, and the only field used by equality and hashing.
		/// </summary>
		private readonly int _procedureID;
		/// <summary>
		/// Null when the procedure belongs to no schedule.
		/// </summary>
		private readonly int? _scheduleID;
		private readonly int _buildingID;
		private readonly byte _statusID;

		#endregion Private Fields





		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Procedure" /> structure.
		/// </summary>
		public Procedure(int procedureID, int? scheduleID, int buildingID, byte statusID)
		{
			_procedureID	= procedureID;
			_scheduleID		= scheduleID;
			_buildingID		= buildingID;
			_statusID		= statusID;
		}

		#endregion Constructors





		#region Identity Members

		/// <summary>
		/// Gets the unique numeric identifier of the entity.
		/// </summary>
		/// <value>
		/// A <see cref="System.Int32" /> identifying a physical procedure performed by FENVAREN to test equipment.
		/// </value>
		public int ProcedureID
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _procedureID;
			}
		}

		/// <summary>
		/// Gets the unique numeric identifier of the schedule to which this procedure belongs.
		/// </summary>
		/// <value>
		/// A <see cref="System.Int32"/>, or <b>null</b> if the procedure is not a member of any schedule.
		/// </value>
		public int? ScheduleID
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _scheduleID;
			}
		}

		#endregion Identity Members





		#region Foreign Reference Members

		/// <summary>
		/// Gets the unique numeric identifier of the building where the procedure is performed.
		/// </summary>
		/// <value>
		/// An <see cref="int" /> locating a fixed area within a facility or site.
		/// </value>
		public int BuildingID
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _buildingID;
			}
		}

		#endregion Foreign Reference Members





		#region Internal State Members

		/// <summary>
		/// Gets the accuracy of the data referencing the procedure.
		/// </summary>
		/// <value>
		/// A <see cref="byte" /> describing how trustworthy the existence of the procedure is.
		/// </value>
		public byte StatusID
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _statusID;
			}
		}

		#endregion





		#region Operator Overloads

		/// <summary>
		/// FENVAREN procedures are best known by their primary keys.
		/// </summary>
		/// <returns>Procedure ID.</returns>
		public override int GetHashCode()
		{
			return ProcedureID;
		}

		/// <summary>
		/// Deems two <see cref="Procedure"/>s equivalent iff their primary keys are the same.
		/// </summary>
		/// <param name="obj">The right hand side of the equal sign.</param>
		/// <returns>
		/// <see langword="true"/> if the left hand side is equivalent to <paramref name="obj"/>; else, <see langword="false" />.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Null, or an object that isn't a boxed Procedure, gives false rather than an
			// exception.
			var other = obj as Procedure?;
			return other != null && Equals(other.GetValueOrDefault());
		}

		/// <summary>
		/// Deems two <see cref="Procedure"/>s equivalent iff their primary keys are the same.
		/// </summary>
		/// <param name="other">The right hand side of the equal sign.</param>
		/// <returns>
		/// <see langword="true"/> if the left hand side is equivalent to <paramref name="other"/>; else, <see langword="false" />.
		/// </returns>
		public bool Equals(Procedure other)
		{
			// Key only: two procedures with the same ID but different buildings or statuses are
			// equal.
			return other.ProcedureID == ProcedureID;
		}

		// No documentation necessary for these common members.
		#pragma warning disable 1591
		public static bool operator ==(Procedure left, Procedure right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Procedure left, Procedure right)
		{
			return !left.Equals(right);
		}
		#pragma warning restore 1591

		#endregion Operator Overloads





		#region Serialization Members

		/// <summary>
		/// The constructor used by <see cref="ISerializable"/> during deserialization.
		/// </summary>
		/// <param name="info">The serialized data.</param>
		/// <param name="context">The source of the serialized stream.</param>
		private Procedure(SerializationInfo info, StreamingContext context) : this()
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Reader and writer must see the same setting. Otherwise "Status" and "StatusID" won't
			// match, and GetByte throws for the missing entry.
			if (Versioning.IsServing2011Interface)
			{
				// Identity
				_procedureID	= info.GetInt32("ProcedureID");
				// The 2011 writer emits the schedule as "LocationItemScheduleGroupID".
				_scheduleID		= info.GetNullableInt32("LocationItemScheduleGroupID");
				// Collections
				_buildingID		= info.GetInt32("BuildingID");
				// Status
				_statusID		= info.GetByte("Status");
			}
			else
			{
				// Identity
				_procedureID	= info.GetInt32("ProcedureID");
				_scheduleID		= info.GetNullableInt32("ScheduleID");
				// Collections
				_buildingID		= info.GetInt32("BuildingID");
				// Status
				_statusID		= info.GetByte("StatusID");
			}
		}

		/// <summary>
		/// Called by the .NET Common Language Runtime to serialize the object. This is invoked by calls such as
		/// <c>formatter.Serialize(stream, procedure)</c>.
		/// </summary>
		/// <param name="info">Receives the serialized data.</param>
		/// <param name="context">The destination of the serialized stream.</param>
		// This must be called from an implementation of `ISerializable`, don't hide the member.
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			if (Versioning.IsServing2011Interface)
			{
				// Properties here and fields in the other branch return the same values, so either
				// choice gives the same output.
				info.AddValue("ProcedureID",						ProcedureID);
				// The nullable is written as held, under a different name from the current
				// "ScheduleID".
				info.AddValue("LocationItemScheduleGroupID",		ScheduleID);
				info.AddValue("BuildingID",							BuildingID);
				info.AddValue("Status",								StatusID);
			}
			else
			{
				info.AddValue("ProcedureID",						_procedureID);
				info.AddValue("ScheduleID",							_scheduleID);
				info.AddValue("BuildingID",							_buildingID);
				info.AddValue("StatusID",							_statusID);
			}
		}

		#endregion Serialization Members
	}   //   end of structure Procedure
}  //   end of namespace Data
