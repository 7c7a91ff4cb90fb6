#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace PELRETO.FENVAREN.AccountInfo.Data
{ // BEGIN struct FacilityContact
	/// <summary>
	/// Contact person at a facility. Equality and hash use PersonID only, so the same person listed
	/// for two facilities compares equal. As a set member or dictionary key, the two would collapse
	/// to one entry.
	/// </summary>
	[Serializable]
    public struct FacilityContact : IEquatable<FacilityContact>, ISerializable
    { // BEGIN FacilityContact
		public FacilityContact( int personID, string personName, string jobTitle, string emailAddress, int facilityID )
			{ // BEGIN Constructor
			_personID = personID;
			_personName = personName;
			_jobTitle = jobTitle;
			_emailAddress = emailAddress;
			_facilityID = facilityID;
			} // END Constructor

		public int PersonID
			{ // BEGIN PersonID
			get
				{ // BEGIN get
				return _personID;
				} // END get
			} // END PersonID

		public string PersonName
			{ // BEGIN PersonName
			get
				{ // BEGIN get
				return _personName;
				} // END get
			} // END PersonName

		public string JobTitle
			{ // BEGIN JobTitle
			get
				{ // BEGIN get
				return _jobTitle;
				} // END get
			} // END JobTitle

		public string EmailAddress
			{ // BEGIN EmailAddress
			get
				{ // BEGIN get
				return _emailAddress;
				} // END get
			} // END EmailAddress

		public int FacilityID
			{ // BEGIN FacilityID
			get
				{ // BEGIN get
				return _facilityID;
				} // END get
			} // END FacilityID

		public override bool Equals( object obj )
			{ // BEGIN Equals
			return obj is FacilityContact && Equals( (FacilityContact)obj );
			} // END Equals

		public bool Equals( FacilityContact other )
			{ // BEGIN IEquatable<FacilityContact>.Equals
			return other.PersonID == PersonID;
			} // END IEquatable<FacilityContact>.Equals

		public static bool operator ==( FacilityContact lhs, FacilityContact rhs )
			{ // BEGIN operator ==
			return lhs.Equals( rhs );
			} // END operator ==

		public static bool operator !=( FacilityContact lhs, FacilityContact rhs )
			{ // BEGIN operator !=
			return !( lhs.Equals( rhs ) );
			} // END operator !=

		/// <summary>
		/// The hash is PersonID itself, consistent with Equals.
		/// </summary>
		public override int GetHashCode()
			{ // BEGIN GetHashCode
			return PersonID;
			} // END GetHashCode

		/// <summary>
		/// These keys must match those written by GetObjectData. A missing one makes
		/// SerializationInfo throw SerializationException.
		/// </summary>
		private FacilityContact( SerializationInfo info, StreamingContext context )
			{ // BEGIN Constructor
			if( info == null )
				{ // BEGIN null check
				throw new ArgumentNullException( "info" );
				} // END null check

			_personID = info.GetInt32( "PersonID" );
			_personName = info.GetString( "PersonName" );
			_jobTitle = info.GetString( "JobTitle" );
			_emailAddress = info.GetString( "EmailAddress" );
			_facilityID = info.GetInt32( "FacilityID" );
			} // END Constructor

		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
			{ // BEGIN ISerializable.GetObjectData
			if( info == null )
				{ // BEGIN null check
				throw new ArgumentNullException( "info" );
				} // END null check

			info.AddValue( "PersonID", _personID );
			info.AddValue( "PersonName", _personName );
			info.AddValue( "JobTitle", _jobTitle );
			info.AddValue( "EmailAddress", _emailAddress );
			info.AddValue( "FacilityID", _facilityID );
			} // END ISerializable.GetObjectData

		private readonly int _personID;
		private readonly string _personName;
		private readonly string _jobTitle;
		private readonly string _emailAddress;
		private readonly int _facilityID;
		} // END FacilityConact
	} // END struct FacilityContact
