using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Serialization;


namespace PELRETO.FENVAREN.Equipment.Data
{
	/// <summary>
	/// Repair record. Unlike the other types, most fields are mutable, and equality follows
	/// RepairID, which has a setter.
	/// </summary>
	[Serializable]
	public struct Repair : IEquatable<Repair>, ISerializable
	{
		#region Private Fields

		/// <summary>
		/// Serialized as "OldRepairID" and never used by equality or hashing.
		/// </summary>
		private readonly int _oldRepairID;
		/// <summary>
		/// Not readonly because RepairID has a setter. Changing it changes Equals and GetHashCode,
		/// so don't set it while the value is a key in a hash set or dictionary.
		/// </summary>
		private int _repairID;
		private readonly int _assetID;
		private DateTime _when;
		private string _description;
		private Decimal? _cost;
		private string _who;
		private string _warranty;
		private string _notes;
		private byte _statusID;
		private readonly int _entryPersonID;
		private readonly int? _entrySpoofingPersonID;
		private readonly DateTime _entryDate;
		private readonly int? _ticketID;
		private readonly int? _facilityID;

		#endregion Private Fields





		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Repair" /> structure.
		/// </summary>
		public Repair(
			int oldRepairID,
			int repairID,
			int assetID,
			DateTime @when,
			string description,
			Decimal? cost,
			string who,
			string warranty,
			string notes,
			byte statusID,
			int entryPersonID,
			int? entrySpoofingPersonID,
			DateTime entryDate,
			int? ticketID,
			int? facilityID
		) {
			_oldRepairID			= oldRepairID;
			_repairID				= repairID;
			_assetID				= assetID;
			_when					= @when;
			_description			= description;
			_cost					= cost;
			_who					= who;
			_warranty				= warranty;
			_notes					= notes;
			_statusID				= statusID;
			_entryPersonID			= entryPersonID;
			_entrySpoofingPersonID	= entrySpoofingPersonID;
			_entryDate				= entryDate;
			_ticketID				= ticketID;
			_facilityID				= facilityID;
		}

		#endregion Constructors





		#region Identity Members

		/// <value>
		/// A non-negative <see cref="Int32" /> matching Assets.AssetRepair.AssetRepairID.
		/// </value>
		public int OldRepairID
		{
			[DebuggerStepThrough]
			get
			{
				return _oldRepairID;
			}
		}

		/// <value>
		/// A <see cref="System.Int32" /> identifying the repair.
		/// </value>
		public int RepairID
		{
			[DebuggerStepThrough]
			get
			{
				return _repairID;
			}

			[DebuggerNonUserCode]
			set
			{
				// This is a struct, so setting it on a copy leaves the original value unchanged.
				_repairID = value;
			}
		}

		#endregion





		#region Details

		/// <summary>
		/// Gets the unique numeric identifier of the asset being repaired.
		/// </summary>
		/// <value>
		/// An <see cref="System.Int32" /> greater than zero (0).
		/// </value>
		public int AssetID
		{
			[DebuggerStepThrough]
			get
			{
				return _assetID;
			}
		}

		public DateTime When
		{
			[DebuggerStepThrough]
			get
			{
				return _when;
			}

			set
			{
				_when = value;
			}
		}

		/// <value>
		/// A <see cref="String" /> value of matching value 'Assets.AssetRepair.ServiceDescription'
		/// being something, for instance 'Task performed', but not <see langword="null"/> value.
		/// </value>
		public String Description
		{
			[DebuggerStepThrough]
			get
			{
				return _description;
			}

			[DebuggerStepThrough]
			set
			{
				// Only this setter rejects null. The constructor and deserialization store
				// whatever they are given.
				if (value == null)
					throw new ArgumentNullException("value");
				_description = value;
			}
		}

		/// <value>
		/// Copied from data source field matching value
		/// <b>Asset.Repair.ServiceCost</b>, or <see langword="null"/>.
		/// </value>
		public Decimal? Cost
		{
			[DebuggerStepThrough]
			get
			{
				return _cost;
			}

			set
			{
				_cost = value;
			}
		}

		/// <value>
		/// A <see cref="System.String" /> value of matching value 'Assets.AssetRepair.ServiceProvider',
		/// but not <see langword="null"/> value.
		/// </value>
		public String Who
		{
			[DebuggerStepThrough]
			get
			{
				return _who;
			}

			[DebuggerStepThrough]
			set
			{
				// Null is rejected here only; the constructor stores its argument as given.
				if (value == null)
					throw new ArgumentNullException("value");
				_who = value;
			}
		}

		/// <value>
		/// A <see cref="System.String" /> value of either <b>empty</b> or some
		/// string of characters, in either case not <see langword="null"/>,
		/// matching value 'Assets.AssetRepair.Warranty' being some
		/// terms and conditions of warranty.
		/// </value>
		public String Warranty
		{
			[DebuggerStepThrough]
			get
			{
				return _warranty;
			}

			[DebuggerStepThrough]
			set
			{
				// Empty text is accepted; only null throws.
				if (value == null)
					throw new ArgumentNullException("value");
				_warranty = value;
			}
		}

		/// <value>
		/// A <see cref="System.String" /> value of either empty or some
		/// string of characters, in either case not <see langword="null"/>, matching
		/// value 'Assets.AssetRepair.Service Notes' being plain text.
		/// </value>
		public String Notes
		{
			[DebuggerStepThrough]
			get
			{
				return _notes;
			}

			[DebuggerStepThrough]
			set
			{
				// As with Warranty, empty is allowed and null throws.
				if (value == null)
					throw new ArgumentNullException("value");
				_notes = value;
			}
		}

		/// <value>
		/// A <see cref="System.Byte" /> value of matching value Assets.AssetRepair.Status.
		/// </value>
		public byte StatusID
		{
			[DebuggerStepThrough]
			get
			{
				return _statusID;
			}

			[DebuggerStepThrough]
			set
			{
				_statusID	=	value;
			}
		}

		/// <value>
		/// An <see cref="Int32" /> identifying the person who entered the repair.
		/// </value>
		public int EntryPersonID
		{
			[DebuggerStepThrough]
			get
			{
				return _entryPersonID;
			}
		}

		/// <value>
		/// An <see cref="Int32" /> identifying the person on whose behalf the repair was entered,
		/// or <see langword="null"/>.
		/// </value>
		public int? EntrySpoofingPersonID
		{
			[DebuggerStepThrough]
			get
			{
				return _entrySpoofingPersonID;
			}
		}

		/// <value>
		/// A <see cref="DateTime" /> value indicating when the repair was entered.
		/// </value>
		public DateTime EntryDate
		{
			[DebuggerStepThrough]
			get
			{
				return _entryDate;
			}
		}

		public int? TicketID
		{
			[DebuggerStepThrough]
			get
			{
				return _ticketID;
			}
		}

		/// <value>
		/// An <see cref="int" /> identifying a facility or site, or <see langword="null"/>.
		/// </value>
		public int? FacilityID
		{
			[DebuggerStepThrough]
			get
			{
				return _facilityID;
			}
		}

		#endregion Details





		#region Object override

		public override bool Equals(object obj)
		{
			// The type test runs before the unboxing cast, so null or another type returns false.
			return obj is Repair && Equals((Repair)obj);
		}

		public bool Equals(Repair other)
		{
			// Only RepairID is compared. Two records with the same ID but different cost or notes
			// are equal.
			return other.RepairID == RepairID;
		}

		public override int GetHashCode()
		{
			// Same value as Repair.Identifier.GetHashCode for the same ID.
			return RepairID;
		}

		#region Operator overloads

		public static bool operator ==(Repair lhs, Repair rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(Repair lhs, Repair rhs)
		{
			return !lhs.Equals(rhs);
		}

		#endregion Operator overloads

		#endregion object override





		#region Serialization members

		/// <summary>
		/// The constructor used by <see cref="ISerializable"/> during deserialization.
		/// </summary>
		/// <param name="info">The serialized data.</param>
		/// <param name="context">The source of the serialized stream.</param>
		private Repair(SerializationInfo info, StreamingContext context) : this()
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Identity
			_repairID							= info.GetInt32("RepairID");
			_assetID							= info.GetInt32("AssetID");
			// Contents
			_when								= new DateTime(info.GetInt64("WhenTicks"));
			_description						= info.GetString("Description");
			_cost								= info.GetNullableDecimal("Cost");
			_who								= info.GetString("Who");
			_warranty							= info.GetString("Warranty");
			_notes								= info.GetString("Notes");
			_statusID							= info.GetByte("StatusID");
			_entryPersonID						= info.GetInt32("EntryPersonID");
			_entrySpoofingPersonID				= info.GetNullableInt32("EntrySpoofingPersonID");
			// Same ticks-only rule as When.
			_entryDate							= new DateTime(info.GetInt64("EntryDateTicks"));
			// Ticket
			_ticketID							= info.GetNullableInt32("TicketID");
			_facilityID							= info.GetNullableInt32("FacilityID");
			// Read last, but lookup is by name, so this order needn't follow the writer's.
			_oldRepairID						= info.GetInt32("OldRepairID");
		}

		/// <summary>
		/// Called by .NET to serialize the object.
		/// </summary>
		/// <param name="info">Receives the serialized data.</param>
		/// <param name="context">The destination of the serialized stream.</param>
		/// <remarks>
		/// Required by the <see cref="ISerializable"/> interface, don't hide it.
		/// </remarks>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Identity
			info.AddValue("RepairID",						_repairID);
			info.AddValue("AssetID",						_assetID);
			// Contents
			info.AddValue("WhenTicks",						_when.Ticks);
			info.AddValue("Description",					_description);
			info.AddValue("Cost",							_cost);
			info.AddValue("Who",							_who);
			info.AddValue("Warranty",						_warranty);
			info.AddValue("Notes",							_notes);
			info.AddValue("StatusID",						_statusID);
			info.AddValue("EntryPersonID",					_entryPersonID);
			// The nullable is written as held; the reader takes it back with GetNullableInt32.
			info.AddValue("EntrySpoofingPersonID",			_entrySpoofingPersonID);
			info.AddValue("EntryDateTicks",					_entryDate.Ticks);
			// Ticket
			info.AddValue("TicketID",						_ticketID);
			info.AddValue("FacilityID",						_facilityID);
			info.AddValue("OldRepairID",					_oldRepairID);
		}

		/// <summary>
		/// Identity.
		/// </summary>
		[Serializable]
		[IdentifierAttribute("PELRETO.FENVAREN.Equipment.Repair, PELRETO.FENVAREN.Equipment.Assets, Version=0.0.0.0, Culture=neutral, PublicKeyToken=e3dc26dade2d75c8")]
		public struct Identifier : IEquatable<Identifier>, ISerializable
		{
			/// <summary>
			/// The only field, so identifiers compare and hash exactly as Repair does for the same
			/// ID.
			/// </summary>
			private readonly int _repairID;

			/// <summary>
			/// Initializes a new instance of the <see cref="Repair.Identifier" /> structure.
			/// </summary>
			/// <param name="repairID">Primary key value of the repair.</param>
			public Identifier(int repairID)
			{
				_repairID = repairID;
			}

			/// <value>
			/// A <see cref="System.Int32" /> identifying the repair.
			/// </value>
			public int RepairID
			{
				[DebuggerNonUserCode]
				[DebuggerStepThrough]
				get
				{
					return _repairID;
				}
			}

			#pragma warning disable 1591

					#region Equality
			/// <summary>
			/// Gets the hash code for this lookup key.
			/// </summary>
			/// <returns>
			/// A 32-bit signed integer hash code.
			/// </returns>
			/// <seealso cref="Repair" />
			public override int GetHashCode()
			{
				return RepairID;
			}

			/// <summary>
			/// Compares the <see cref="RepairID" /> of two identifiers.
			/// </summary>
			/// <param name="other">Another <see cref="Identifier" />.</param>
			/// <returns>
			/// <see langword="true" /> if the <see cref="RepairID"/> values are equal, else <see langword="false" />.
			/// </returns>
			public bool Equals(Identifier other)
			{
				// Key comparison only, the same rule as Repair.Equals.
				return other.RepairID == RepairID;
			}

			/// <summary>
			/// Compares the <see cref="RepairID" /> of two identifiers.
			/// </summary>
			/// <param name="obj"><see langword="null"/> or an instance of <see cref="Identifier" />.</param>
			/// <returns>
			/// <see langword="true" /> if the <see cref="RepairID" /> values are equal; otherwise, <see langword="false" />.
			/// </returns>
			public override bool Equals(object obj)
			{
				var other = obj as Identifier?;
				return other != null && Equals(other.GetValueOrDefault());
			}

			/// <summary>
			/// Compares the <see cref="RepairID" /> of two identifiers.
			/// </summary>
			/// <param name="left">The left hand side.</param>
			/// <param name="right">The right hand side.</param>
			/// <returns>
			/// <see langword="true" /> if the identifiers are equal; otherwise, <see langword="false" />.
			/// </returns>
			public static bool operator ==(Identifier left, Identifier right)
			{
				return left.Equals(right);
			}

			/// <summary>
			/// Compares the <see cref="RepairID" /> of two identifiers.
			/// </summary>
			/// <param name="left">The left hand side.</param>
			/// <param name="right">The right hand side.</param>
			/// <returns>
			/// <see langword="true" /> if the identifiers differ; otherwise, <see langword="false" />.
			/// </returns>
			public static bool operator !=(Identifier left, Identifier right)
			{
				return !left.Equals(right);
			}

			#endregion equality

			#pragma warning restore 1591


			/// <summary>
			/// The constructor used by <see cref="ISerializable"/> during deserialization.
			/// </summary>
			/// <param name="info">The serialized data.</param>
			/// <param name="context">The source of the serialized stream.</param>
			private Identifier(SerializationInfo info, StreamingContext context)
				: this()
			{
				if (info == null)
				{
					throw new ArgumentNullException("info");
				}

				// Must match the "RepairID" entry written in GetObjectData below.
				_repairID							= info.GetInt32("RepairID");
			}

			/// <summary>
			/// Called by .NET to serialize the object.
			/// </summary>
			/// <param name="info">Receives the serialized data.</param>
			/// <param name="context">The destination of the serialized stream.</param>
			/// <remarks>
			/// Required by the <see cref="ISerializable"/> interface, don't hide it.
			/// </remarks>
			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				if (info == null)
				{
					throw new ArgumentNullException("info");
				}

				// Identity
				info.AddValue("RepairID",						RepairID);
			}
		} // end of new structure
		#endregion serialization members

	}   // end of structure
} // end of namespace
