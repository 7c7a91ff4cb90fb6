/*
 * Holds one person's three e-mail notification flags at one facility, with the IDs fixed at
 * construction and the flags changeable, plus a nested Identifier that keys that pair for loading
 * and saving. Both structs serialize themselves by hand: GetObjectData writes named entries and
 * each private constructor reads them back by the same names.
 */
using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Lifetime;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	/// <summary>
	/// One person's e-mail notification choices at one facility.
	/// </summary>
	[Serializable]
	public struct Preferences : ISerializable
	{
		private readonly int _personID;
		private readonly int _facilityID;
		/// <summary>
		/// The flags are not readonly, unlike the IDs, because their properties have setters; as
		/// this is a struct, a setter changes only the copy it is called on.
		/// </summary>
		private bool _wantsEmailOnAssignment;
		private bool _wantsEmailOnAssignmentUpdate;
		private bool _wantsEmailOnAssignmentClosure;

		public Preferences(int personID, int facilityID, bool wantsEmailOnAssignment, bool wantsEmailOnAssignmentUpdate, bool wantsEmailOnAssignmentClosure)
		{
			_personID = personID;
			_facilityID = facilityID;
			_wantsEmailOnAssignment = wantsEmailOnAssignment;
			_wantsEmailOnAssignmentUpdate = wantsEmailOnAssignmentUpdate;
			_wantsEmailOnAssignmentClosure = wantsEmailOnAssignmentClosure;
		}

		public int PersonID { get { return _personID; } }
		public int FacilityID { get { return _facilityID; } }
		public bool WantsEmailOnAssignment { get { return _wantsEmailOnAssignment; } set { _wantsEmailOnAssignment = value; } }
		public bool WantsEmailOnAssignmentUpdate { get { return _wantsEmailOnAssignmentUpdate; } set { _wantsEmailOnAssignmentUpdate = value; } }
		public bool WantsEmailOnAssignmentClosure { get { return _wantsEmailOnAssignmentClosure; } set { _wantsEmailOnAssignmentClosure = value; } }

		/// <summary>
		/// This is the formatter's entry point; a stream missing any one of the five keys makes the
		/// matching getter throw rather than fall back to zero or false.
		/// </summary>
		private Preferences(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			_personID = info.GetInt32("PersonID");
			_facilityID = info.GetInt32("FacilityID");
			_wantsEmailOnAssignment = info.GetBoolean("WantsEmailOnAssignment");
			_wantsEmailOnAssignmentUpdate = info.GetBoolean("WantsEmailOnAssignmentUpdate");
			_wantsEmailOnAssignmentClosure = info.GetBoolean("WantsEmailOnAssignmentClosure");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("PersonID", _personID);
			info.AddValue("FacilityID", _facilityID);
			info.AddValue("WantsEmailOnAssignment", _wantsEmailOnAssignment);
			info.AddValue("WantsEmailOnAssignmentUpdate", _wantsEmailOnAssignmentUpdate);
			info.AddValue("WantsEmailOnAssignmentClosure", _wantsEmailOnAssignmentClosure);
		}

		/// <summary>The person and facility whose preferences are loaded or saved; person 0 stands for the signed-in user.</summary>
		[Serializable]
		[IdentifierAttribute("PELRETO.FENVAREN.WorkOrders.Preferences, PELRETO.FENVAREN.WorkOrders, Version=0.0.0.0, Culture=neutral, PublicKeyToken=e3dc26dade2d75c8")]
		public struct Identifier : IEquatable<Identifier>, ISerializable
		{
			private readonly int _personID;
			private readonly int _facilityID;

			public Identifier(int personID, int facilityID)
			{
				_personID = personID;
				_facilityID = facilityID;
			}

			public int PersonID { get { return _personID; } }
			public int FacilityID { get { return _facilityID; } }

			/// <summary>
			/// XOR lets swapped pairs collide: person 5 at facility 9 and person 9 at facility 5
			/// both hash to 12, while equal identifiers still always hash alike.
			/// </summary>
			public override int GetHashCode() { return PersonID ^ FacilityID; }
			/// <summary>
			/// A boxed Identifier is unboxed and compared field by field; null or any other type
			/// gives false.
			/// </summary>
			public override bool Equals(object obj) { return obj is Identifier && Equals((Identifier) obj); }
			public bool Equals(Identifier other) { return other.PersonID == PersonID && other.FacilityID == FacilityID; }

			/// <summary>
			/// Reads the same two keys GetObjectData writes, so an Identifier round-trips with both
			/// IDs intact.
			/// </summary>
			private Identifier(SerializationInfo info, StreamingContext context)
			{
				if (info == null) throw new ArgumentNullException("info");
				_personID = info.GetInt32("PersonID");
				_facilityID = info.GetInt32("FacilityID");
			}

			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				if (info == null) throw new ArgumentNullException("info");
				info.AddValue("PersonID", _personID);
				info.AddValue("FacilityID", _facilityID);
			}
		}
	}
}
