#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using GALRALIX.LordaLin.SingleMalt.Lifetime;

#endregion

namespace PELRETO.FENVAREN.AccountInfo.Data
{ // BEGIN struct AccountInformation
	/// <summary>
	/// Immutable record of the signed-in user's details and access flags. Its identity is PersonId
	/// alone. Equality and hash ignore every flag and contact field, so an updated copy with
	/// changed access still compares equal to the stale one.
	/// </summary>
	[Serializable]
	public struct AccountInformation : IEquatable<AccountInformation>, ISerializable
	{ // BEGIN AccountInformation
		/// <summary>
		/// Stores every argument exactly as given. The string arguments are not checked, so any of
		/// them may be null.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "9#", Justification = "It's a string" )]
		[SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Fenvaren", Justification = "Name of column" )]
		[SuppressMessage( "Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DEP", Justification = "Name of column" )]
		public AccountInformation( int personId, bool isFenvarenUser, bool hasLPAccess, bool hasDEPAccess, bool hasWOAccess, bool hasMobileAccess, bool hasEquipSelfServiceAccess, string repSignature,
								   string repPhoneNumber, string repImageUrl, string repEmail, string firstName, string lastName, bool workOrdersOnly, bool isLinkedToLocation )
		{ // BEGIN Constructor
			_personId = personId;
			_isFenvarenUser = isFenvarenUser;
			_hasLPAccess = hasLPAccess;
			_hasDEPAccess = hasDEPAccess;
			_hasWOAccess = hasWOAccess;
			_hasMobileAccess = hasMobileAccess;
			_hasEquipSelfServiceAccess = hasEquipSelfServiceAccess;
			_repSignature = repSignature;
			_repPhoneNumber = repPhoneNumber;
			_repImageUrl = repImageUrl;
			_repEmail = repEmail;
			_firstName = firstName;
			_lastName = lastName;
			_workOrdersOnly = workOrdersOnly;
			_isLinkedToLocation = isLinkedToLocation;
		} // END Constructor		

		public int PersonId
			{ // BEGIN PersonId
			get
				{ // BEGIN get
				return _personId;
				} // END get
			} // END PersonId

		[SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Fenvaren", Justification = "Name of column" )]
		public bool IsFenvarenUser
			{ // BEGIN IsFenvarenUser
			get
				{ // BEGIN get
				return _isFenvarenUser;
				} // END get
			} // END IsFenvarenUser

		public bool HasLPAccess
			{ // BEGIN HasLPAccess
			get
				{ // BEGIN get
				return _hasLPAccess;
				} // END get
			} // END HasLPAccess

		[SuppressMessage( "Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DEP", Justification = "Name of column" )]
		public bool HasDEPAccess
			{ // BEGIN HasDEPAccess
			get
				{ // BEGIN get
				return _hasDEPAccess;
				} // END get
			} // END HasDEPAccess

		public bool HasWOAccess
			{ // BEGIN HasWOAccess
			get
				{ // BEGIN get
				return _hasWOAccess;
				} // END get
			} // END HasWOAccess

		public bool HasMobileAccess
			{ // BEGIN HasMobileAccess
			get
				{ // BEGIN get
				return _hasMobileAccess;
				} // END get
			} // END HasMobileAccess

		public bool HasEquipSelfServiceAccess
			{ // BEGIN HasEquipSelfServiceAccess
			get
				{ // BEGIN get
				return _hasEquipSelfServiceAccess;
				} // END get
			} // END HasEquipSelfServiceAccess
		

		public string RepSignature
			{ // BEGIN RepSignature
			get
				{ // BEGIN get
				return _repSignature;
				} // END get
			} // END RepSignature

		public string RepPhoneNumber
			{ // BEGIN RepPhoneNumber
			get
				{ // BEGIN get
				return _repPhoneNumber;
				} // END get
			} // END RepPhoneNumber

		[SuppressMessage( "Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "It's a string" )]
		public string RepImageUrl
			{ // BEGIN RepImageUrl
			get
				{ // BEGIN get
				return _repImageUrl;
				} // END get
			} // END RepImageUrl

		public string RepEmail
			{ // BEGIN RepEmail
			get
				{ // BEGIN get
				return _repEmail;
				} // END get
			} // END RepEmail

		public string FirstName
			{ // BEGIN FirstName
			get
				{ // BEGIN get
				return _firstName;
				} // END get
			} // END FirstName

		public string LastName
			{ // BEGIN LastName
			get
				{  // BEGIN get
				return _lastName;
				} // END get
			} // END LastName

		public bool WorkOrdersOnly
			{ // BEGIN WorkOrdersOnly
			get
				{ // BEGIN get
				return _workOrdersOnly;
				} // END get
			} // END WorkOrdersOnly

		public bool IsLinkedToLocation
			{ // BEGIN IsLinkedToLocation
			get
				{ // BEGIN get
				return _isLinkedToLocation;
				} // END get
			} // END IsLinkedToLocation

		/// <summary>
		/// The formatter calls this when it rebuilds the struct. Each key must match a name written
		/// in GetObjectData. A missing key makes SerializationInfo throw SerializationException, so
		/// renaming a key breaks reading any state saved under the old name.
		/// </summary>
		private AccountInformation( SerializationInfo info, StreamingContext context )
			{ // BEGIN Constructor
			if( info == null )
				{ // BEGIN null check
				throw new ArgumentNullException( "info" );
				} // END null check

			_personId = info.GetInt32( "PersonId" );
			_isFenvarenUser = info.GetBoolean( "IsFenvarenUser" );
			_hasLPAccess = info.GetBoolean( "HasLPAccess" );
			_hasDEPAccess = info.GetBoolean( "HasDEPAccess" );
			_hasWOAccess = info.GetBoolean( "HasWOAccess" );
			_hasMobileAccess = info.GetBoolean( "HasMobileAccess" );
			_hasEquipSelfServiceAccess = info.GetBoolean( "HasEquipSelfServiceAccess" );
			_repSignature = info.GetString( "RepSignature" );
			_repPhoneNumber = info.GetString( "RepPhoneNumber" );
			_repImageUrl = info.GetString( "RepImageUrl" );
			_repEmail = info.GetString( "RepEmail" );
			_firstName = info.GetString( "FirstName" );
			_lastName = info.GetString( "LastName" );
			_workOrdersOnly = info.GetBoolean( "WorkOrdersOnly" );
			_isLinkedToLocation = info.GetBoolean( "IsLinkedToLocation" );
			} // END Constructor

		/// <summary>
		/// Writes one entry per field under a fixed name. Properties can be renamed freely, but
		/// these names are the stored format and must stay in step with the deserializing
		/// constructor.
		/// </summary>
		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
			{ // BEGIN ISerializable.GetObjectData
			if( info == null )
				{ // BEGIN null check
				throw new ArgumentNullException( "info" );
				} // END null check

			info.AddValue( "UserAccountId", 0 );
			info.AddValue( "PersonId", _personId );
			info.AddValue( "IsFenvarenUser", _isFenvarenUser );
			info.AddValue( "HasLPAccess", _hasLPAccess );
			info.AddValue( "HasDEPAccess", _hasDEPAccess );
			info.AddValue( "HasWOAccess", _hasWOAccess );
			info.AddValue( "HasMobileAccess", _hasMobileAccess );
			info.AddValue( "HasEquipSelfServiceAccess", _hasEquipSelfServiceAccess );
			info.AddValue( "RepSignature", _repSignature );
			info.AddValue( "RepPhoneNumber", _repPhoneNumber );
			info.AddValue( "RepImageUrl", _repImageUrl );
			info.AddValue( "RepEmail", _repEmail );
			info.AddValue( "FirstName", _firstName );
			info.AddValue( "LastName", _lastName );
			info.AddValue( "WorkOrdersOnly", _workOrdersOnly );
			info.AddValue( "IsLinkedToLocation", _isLinkedToLocation );
			} // END ISerializable.GetObjectData

		public override bool Equals( object obj )
			{ // BEGIN Equals
			return obj is AccountInformation && Equals( (AccountInformation)obj );
			} // END Equals

		/// <summary>
		/// Only PersonId is compared. A default instance has PersonId 0, so it equals any record
		/// built with id 0.
		/// </summary>
		public bool Equals( AccountInformation other )
			{ // BEGIN IEquatable.Equals
			return other.PersonId == PersonId;
			} // END IEquatable.Equals

		/// <summary>
		/// Both operators delegate to Equals, so == and Equals cannot disagree.
		/// </summary>
		public static bool operator ==( AccountInformation lhs, AccountInformation rhs )
			{ // BEGIN operator ==
			return lhs.Equals( rhs );
			} // END operator ==

		public static bool operator !=( AccountInformation lhs, AccountInformation rhs )
			{ // BEGIN operator !=
			return !( lhs.Equals( rhs ) );
			} // END operator !=

		/// <summary>
		/// Returns PersonId itself, which keeps it consistent with Equals. For example, person 42
		/// hashes to 42.
		/// </summary>
		public override int GetHashCode()
			{ // BEGIN GetHashCode
			return PersonId;
			} // END GetHashCode

		/// <summary>
		/// Serializable key that wraps a single Buid. Equality and hash use Buid only.
		/// </summary>
		[Serializable]
		[IdentifierAttribute( "PELRETO.FENVAREN.AccountInfo.AccountInformation, PELRETO.FENVAREN.Customers.SessionState, Version=0.0.0.0, Culture=neutral, PublicKeyToken=e3dc26dade2d75c8" )]
		public struct Identifier : IEquatable<Identifier>, ISerializable
			{ // BEGIN Identifier
			[SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "buid", Justification = "FUTURE: Rename this property?" )]
			public Identifier( int buid )
				{ // BEGIN Constructor
				_buid = buid;
				} // END Constructor

			[SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Buid", Justification = "FUTURE: Rename this property?" )]
			public int Buid
				{ // BEGIN Buid
				get
					{ // BEGIN get
					return _buid;
					} // END get
				} // END Buid

			public override bool Equals( object obj )
				{ // BEGIN Equals
				return obj is Identifier && Equals( (Identifier)obj );
				} // END Equals

			public bool Equals( Identifier other )
				{ // BEGIN IEquatable.Equals
				return other.Buid == Buid;
				} // END IEquatable.Equals

			public static bool operator ==( Identifier lhs, Identifier rhs )
				{ // BEGIN ==
				return lhs.Equals( rhs );
				} // END ==

			public static bool operator !=( Identifier lhs, Identifier rhs )
				{ // BEGIN !=
				return !( lhs.Equals( rhs ) );
				} // END !=

			public override int GetHashCode()
				{ // BEGIN GetHashCode
				return Buid;
				} // END GetHashCode

			/// <summary>
			/// Reads back the single "Buid" entry written by GetObjectData. The two key names must
			/// stay identical.
			/// </summary>
			private Identifier( SerializationInfo info, StreamingContext context )
				{ // BEGIN Constructor
				if( info == null )
					{ // BEGIN null check
					throw new ArgumentNullException( "info" );
					} // END null check

				_buid = info.GetInt32( "Buid" );
				} // END Constructor

			void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
				{ // BEGIN ISerializeable.GetObjectData
				if( info == null )
					{ // BEGIN null check
					throw new ArgumentNullException( "info" );
					} // END null check

				info.AddValue( "Buid", _buid );
				} // END ISerializeable.GetObjectData

			private readonly int _buid;
			} // END Identifier

		private readonly int _personId;
		private readonly bool _isFenvarenUser;
		private readonly bool _hasLPAccess;
		private readonly bool _hasDEPAccess;
		private readonly bool _hasWOAccess;
		private readonly bool _hasMobileAccess;
		private readonly bool _hasEquipSelfServiceAccess;
		private readonly string _repSignature;
		private readonly string _repPhoneNumber;
		private readonly string _repImageUrl;
		private readonly string _repEmail;
		private readonly string _firstName;
		private readonly string _lastName;
		private readonly bool _workOrdersOnly;
		private readonly bool _isLinkedToLocation;
		} // END AccountInformation
	} // END struct AccountInformation   
