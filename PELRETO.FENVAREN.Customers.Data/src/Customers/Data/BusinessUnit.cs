/*
 * Models a business unit as an immutable value that may carry dashboard counts. It nests three
 * helper structs: an Identifier that converts to and from int, a name-search criteria and a parent
 * criteria. Equality for BusinessUnit and Identifier rests on the business-unit ID only. Every
 * struct serializes by hand through ISerializable. BusinessUnit switches between two key layouts
 * on Versioning.IsServing2011Interface, testing the flag the same way when reading and writing,
 * while each nested struct has a single layout. FromNameSearchCriteria reads its entries by
 * enumeration, so missing keys fall back to defaults instead of failing.
 */
using System;
using System.Diagnostics.CodeAnalysis ;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Lifetime ;
using GALRALIX.LordaLin.SingleMalt.Serialization ;

namespace PELRETO.FENVAREN.Customers.Data {
	[Serializable]
	public struct BusinessUnit : IEquatable<BusinessUnit>, ISerializable {
		private readonly int    _businessUnitID ;
		private readonly string _name ;
		private readonly byte   _businessUnitTypeID ;
		/// <summary>
		/// Set false by the three-argument constructor and true by the six-argument one. It tells
		/// readers whether the three counts below were supplied or are just the zero defaults.
		/// </summary>
		private readonly bool   _isDashboardDataLoaded ;
		private readonly int    _overdueTaskInstanceCount ;
		private readonly int    _overdueRegulatoryTICount ;
		private readonly int    _facilityCount ;

		/// <summary>
		/// Use this when no dashboard data is at hand: the flag stays false and all three counts
		/// are 0.
		/// </summary>
		public BusinessUnit( int businessUnitID, string name, byte businessUnitTypeID )
		{
			_businessUnitID             = businessUnitID ;
			_name                       = name ;
			_businessUnitTypeID         = businessUnitTypeID ;
			_isDashboardDataLoaded      = false ;
			_overdueTaskInstanceCount   = 0 ;
			_overdueRegulatoryTICount   = 0 ;
			_facilityCount              = 0 ;
		}//BusinessUnit

		/// <summary>
		/// Marks the dashboard data as loaded even when every count passed is 0. Callers can
		/// therefore tell a real zero from an unloaded value through IsDashboardDataLoaded.
		/// </summary>
		public BusinessUnit(
			int businessUnitID,
			string name,
			byte businessUnitTypeID,
			int overdueTaskInstanceCount,
			int overdueRegulatoryTICount,
			int facilityCount)
		{
			_businessUnitID             = businessUnitID ;
			_name                       = name ;
			_businessUnitTypeID         = businessUnitTypeID ;
			_isDashboardDataLoaded      = true ;
			_overdueTaskInstanceCount   = overdueTaskInstanceCount ;
			_overdueRegulatoryTICount   = overdueRegulatoryTICount ;
			_facilityCount              = facilityCount ;
		}//BusinessUnit

		#region properties

		public int BusinessUnitID {
			get { return _businessUnitID ; }
			}//BusinessUnitID		

		public string Name {
			get { return _name ; }
			}//Name		

		public byte BusinessUnitTypeID {
			get { return _businessUnitTypeID ; }
			}//BusinessUnitTypeID

		public bool IsDashboardDataLoaded {
			get { return _isDashboardDataLoaded ; }
			}//IsDashboardDataLoaded

		public int OverdueTaskInstanceCount {
			get { return _overdueTaskInstanceCount ; }
			}//OverdueTaskInstanceCount

		public int OverdueRegulatoryTICount {
			get { return _overdueRegulatoryTICount ; }
			}//OverdueRegulatoryTICount		

		public int FacilityCount {
			get { return _facilityCount ; }
			}//FacilityCount		

		#endregion

		#region IEquatable<BusinessUnit> members

		/// <summary>
		/// The hash is the raw ID, so two units with ID 3 share a bucket whatever their names or
		/// counts. This matches Equals, which ignores every other field too.
		/// </summary>
		public override int GetHashCode( )
		{
			return _businessUnitID ;
		}//GetHashCode

		#region stock implementation

		public override bool Equals( object obj )
		{
			return obj is BusinessUnit && Equals( (BusinessUnit)obj ) ;
		}//Equals
	
		public bool Equals( BusinessUnit other )
		{
			return _businessUnitID == other._businessUnitID ;
		}//Equals

		public static bool operator == ( BusinessUnit lhs, BusinessUnit rhs )
		{
			return lhs.Equals( rhs ) ;
		}//operator ==

		public static bool operator != ( BusinessUnit lhs, BusinessUnit rhs )
		{
			return !lhs.Equals( rhs ) ;
		}//operator !=

		#endregion
		#endregion

		#region ISerializable members

		/// <summary>
		/// Internal rather than private, so code in this assembly may call it as well. The
		/// formatter reaches it by reflection either way.
		/// </summary>
		internal BusinessUnit( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			if( Versioning.IsServing2011Interface )
			{
				_businessUnitID             = info.GetInt32( "BusinessUnitID" ) ;
				_name                       = info.GetString( "Name" ) ;
				// Under the flag, the type ID is stored as Type and the facility count as
				// LocationCount. The other five keys are the same in both branches.
				_businessUnitTypeID         = info.GetByte( "Type" ) ;
				_isDashboardDataLoaded      = info.GetBoolean( "IsDashboardDataLoaded" ) ;
				_overdueTaskInstanceCount   = info.GetInt32( "OverdueTaskInstanceCount" ) ;
				_overdueRegulatoryTICount   = info.GetInt32( "OverdueRegulatoryTICount" ) ;
				_facilityCount              = info.GetInt32( "LocationCount" ) ;
				return ;
			}//if
			_businessUnitID             = info.GetInt32( "BusinessUnitID" ) ;
			_name                       = info.GetString( "Name" ) ;
			_businessUnitTypeID         = info.GetByte( "BusinessUnitTypeID" ) ;
			_isDashboardDataLoaded      = info.GetBoolean( "IsDashboardDataLoaded" ) ;
			_overdueTaskInstanceCount   = info.GetInt32( "OverdueTaskInstanceCount" ) ;
			_overdueRegulatoryTICount   = info.GetInt32( "OverdueRegulatoryTICount" ) ;
			_facilityCount              = info.GetInt32( "FacilityCount" ) ;
		}//BusinessUnit

		/// <summary>
		/// Both branches write the same seven values and differ in only two key names. Any rename
		/// must be made here and in the reading constructor together.
		/// </summary>
		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			if( Versioning.IsServing2011Interface )
			{
				info.AddValue( "BusinessUnitID",            _businessUnitID ) ;
				info.AddValue( "Name",                      _name ) ;
				info.AddValue( "Type",                      _businessUnitTypeID ) ;
				info.AddValue( "IsDashboardDataLoaded",     _isDashboardDataLoaded ) ;
				info.AddValue( "OverdueTaskInstanceCount",  _overdueTaskInstanceCount ) ;
				info.AddValue( "OverdueRegulatoryTICount",  _overdueRegulatoryTICount ) ;
				info.AddValue( "LocationCount",             _facilityCount ) ;
				return ;
			}//if
			info.AddValue( "BusinessUnitID",            _businessUnitID ) ;
			info.AddValue( "Name",                      _name ) ;
			info.AddValue( "BusinessUnitTypeID",        _businessUnitTypeID ) ;
			info.AddValue( "IsDashboardDataLoaded",     _isDashboardDataLoaded ) ;
			info.AddValue( "OverdueTaskInstanceCount",  _overdueTaskInstanceCount ) ;
			info.AddValue( "OverdueRegulatoryTICount",  _overdueRegulatoryTICount ) ;
			info.AddValue( "FacilityCount",             _facilityCount ) ;
		}//GetObjectData

        #endregion

        #region nested types

        /// <summary>
        /// Holds just the business-unit ID, which is its hash, its sole equality key and its int
        /// form. Serialization writes it under BusinessUnitID.
        /// </summary>
        [Serializable]
		[IdentifierAttribute( "PELRETO.FENVAREN.Customers.BusinessUnit, PELRETO.FENVAREN.Customers, Version=0.0.0.0, Culture=neutral, PublicKeyToken=e3dc26dade2d75c8" )]
		public struct Identifier : IEquatable<BusinessUnit.Identifier>, ISerializable {
			private readonly int _businessUnitID ;

			public Identifier( int businessUnitID )
			{
				_businessUnitID = businessUnitID ;
				}//Identifier		

			#region properties

			public int BusinessUnitID {
				get { return _businessUnitID ; }
				}//BusinessUnitID
		
			#endregion

			#region integer conversions

			public int ToInt32( )
			{
				return BusinessUnitID ;
			}//ToInt32

			public static BusinessUnit.Identifier FromInt32( int businessUnitID )
			{
				return new BusinessUnit.Identifier( businessUnitID ) ;
			}//FromInt32

			/// <summary>
			/// Implicit, so an Identifier can go wherever an int is expected without a cast. The
			/// reverse direction below is explicit.
			/// </summary>
			public static implicit operator int( BusinessUnit.Identifier rhs )
			{
				return rhs.ToInt32( ) ;
			}//operator int

			/// <summary>
			/// Lifts the conversion to nullables: a null Identifier? gives a null int?, and
			/// otherwise its ID, so Identifier(42) gives 42.
			/// </summary>
			public static implicit operator int? ( BusinessUnit.Identifier? rhs )
			{
				return !rhs.HasValue ? (int?)null : rhs.Value.ToInt32( ) ;
			}//operator int?

			public static explicit operator BusinessUnit.Identifier( int rhs )
			{
				return FromInt32( rhs ) ;
			}//operator Identifier

			/// <summary>
			/// Mirrors the nullable conversion above: null stays null, and 7 becomes an Identifier
			/// with ID 7 through FromInt32.
			/// </summary>
			public static explicit operator BusinessUnit.Identifier? ( int? rhs )
			{
				return rhs == null ? (BusinessUnit.Identifier?)null : FromInt32( rhs.Value ) ;
			}//operator Identifier?

			#endregion
			#region IEquatable<Identifier> implementation

			public override int GetHashCode( )
			{
				return BusinessUnitID ;
			}//GetHashCode

			#region stock implementation

			public override bool Equals( object obj )
			{
				return obj is BusinessUnit.Identifier && Equals( (BusinessUnit.Identifier)obj ) ;
			}//Equals
	
			public bool Equals( BusinessUnit.Identifier other )
			{
				return BusinessUnitID == other.BusinessUnitID ;
			}//Equals

			public static bool operator == ( BusinessUnit.Identifier lhs, BusinessUnit.Identifier rhs )
			{
				return lhs.Equals( rhs ) ;
			}//operator ==

			public static bool operator != ( BusinessUnit.Identifier lhs, BusinessUnit.Identifier rhs )
			{
				return !lhs.Equals( rhs ) ;
			}//operator !=

			#endregion
			#endregion
			#region ISerializable members

			private Identifier( SerializationInfo info, StreamingContext context )
			{				
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				_businessUnitID = info.GetInt32( "BusinessUnitID" ) ;
			}//Identifier

			void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
			{
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				info.AddValue( "BusinessUnitID", _businessUnitID ) ;
			}//GetObjectData

			#endregion
			}//Identifier		

		/// <summary>
		/// Search criteria made of query text and a flag. The one-argument constructor leaves the
		/// flag false.
		/// </summary>
		[Serializable]
		public struct FromNameSearchCriteria : IEquatable<BusinessUnit.FromNameSearchCriteria>, ISerializable {
			private readonly string _query ;
			private readonly bool   _nameOnlySearch ;

			public FromNameSearchCriteria( string query )
			{
				_query = query ;
				_nameOnlySearch = false ;
			}//FromNameSearchCriteria

			public FromNameSearchCriteria( string query, bool nameOnlySearch )
			{
				_query = query ;
				_nameOnlySearch = nameOnlySearch ;
			}//FromNameSearchCriteria

			#region data conversions

			/// <summary>
			/// Returns the bare query, and the implicit string conversion below uses it too.
			/// Passing the criteria where a string is expected therefore yields the query and drops
			/// NameOnlySearch.
			/// </summary>
			public override string ToString( )
			{			
				return Query ;
			}//ToString

			public static implicit operator string( BusinessUnit.FromNameSearchCriteria value )
			{
				return value.ToString( ) ;
			}//operator string

			#endregion
			#region properties

			public string Query {
				get { return _query ; }
				}//Query
			
			public bool NameOnlySearch {
				get { return _nameOnlySearch ; }
				}//NameOnlySearch
						
			#endregion
			#region IEquatable<FromNameSearchCriteria> implementation

			/// <summary>
			/// Hashes the query alone, though Equals also compares NameOnlySearch. Equal values
			/// still share a hash; criteria that differ only in the flag simply collide.
			/// </summary>
			public override int GetHashCode( )
			{
				return _query == null ? 0 : _query.GetHashCode( ) ;
			}//GetHashCode

			#region stock implementation

			public override bool Equals( object obj )
			{
				return obj is BusinessUnit.FromNameSearchCriteria && Equals( (BusinessUnit.FromNameSearchCriteria)obj ) ;
			}//Equals
	
			public bool Equals( BusinessUnit.FromNameSearchCriteria other )
			{
				return other.Query == Query &&
					   other.NameOnlySearch == NameOnlySearch ;
			}//Equals

			public static bool operator == ( BusinessUnit.FromNameSearchCriteria lhs, BusinessUnit.FromNameSearchCriteria rhs )
			{
				return lhs.Equals( rhs ) ;
			}//operator ==

			public static bool operator != ( BusinessUnit.FromNameSearchCriteria lhs, BusinessUnit.FromNameSearchCriteria rhs )
			{
				return !lhs.Equals( rhs ) ;
			}//operator !=
			
			#endregion
			#endregion
			#region ISerializable members

			private FromNameSearchCriteria( SerializationInfo info, StreamingContext context )
			{
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				// Defaults are set first so that a stream lacking either key still yields a value.
				// No Query entry gives an empty string, and no NameOnlySearch entry gives false.
				_query          = string.Empty ;
				_nameOnlySearch = false ;
				// Enumerating the entries, rather than calling GetString and GetBoolean, avoids an
				// exception when a key is absent. Unknown keys fall through the switch and are
				// ignored.
				foreach( var entry in info )
					switch( entry.Name )
					{
						case "Query":
							// The casts require a string (or null) under Query and a boxed bool
							// under NameOnlySearch. Any other stored type throws
							// InvalidCastException.
							_query = (string)entry.Value ;
							break ;

						case "NameOnlySearch":
							_nameOnlySearch = (bool)entry.Value ;
							break ;
						}//switch
			}//FromNameSearchCriteria

			void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
			{
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				info.AddValue( "Query", Query ) ;
				info.AddValue( "NameOnlySearch", _nameOnlySearch ) ;
			}//GetObjectData
				
			#endregion
			}//FromNameSearchCriteria		

		[Serializable]
		public struct FromParentCriteria : IEquatable<BusinessUnit.FromParentCriteria>, ISerializable {
			/// <summary>
			/// A null parent ID is a legal value, and for equality it is distinct from 0.
			/// </summary>
			private readonly int? _parentBusinessUnitID ;

			public FromParentCriteria( int? parentBusinessUnitID ) {
				_parentBusinessUnitID = parentBusinessUnitID ;
				}//FromParentCriteria
	
			#region properties

			public int? ParentBusinessUnitID {
				get { return _parentBusinessUnitID ; }
				}//ParentBusinessUnitID
		
			#endregion
			#region output parameters

			/// <summary>
			/// This constant also serves as the serialization key for the parent ID, in both the
			/// reading constructor and GetObjectData.
			/// </summary>
			public const string OutputParentBusinessUnitID = "ParentBusinessUnitID" ;
											
			#endregion
			#region IEquatable<FromParentCriteria> implementation

			/// <summary>
			/// A null parent hashes to 0, the same as parent ID 0. Equals still tells them apart,
			/// because a null int? never equals 0.
			/// </summary>
			public override int GetHashCode( )
			{
				return ParentBusinessUnitID ?? 0 ;
			}//GetHashCode

			#region stock implementation

			public override bool Equals( object obj )
			{
				return obj is BusinessUnit.FromParentCriteria && Equals( (BusinessUnit.FromParentCriteria)obj ) ;
			}//Equals
	
			public bool Equals( BusinessUnit.FromParentCriteria other )
			{
				return other.ParentBusinessUnitID == ParentBusinessUnitID ;
			}//Equals

			public static bool operator == ( BusinessUnit.FromParentCriteria lhs, BusinessUnit.FromParentCriteria rhs )
			{
				return lhs.Equals( rhs ) ;
			}//operator ==

			public static bool operator != ( BusinessUnit.FromParentCriteria lhs, BusinessUnit.FromParentCriteria rhs )
			{
				return !lhs.Equals( rhs ) ;
			}//operator !=

			#endregion
			#endregion
			#region ISerializable members

			private FromParentCriteria( SerializationInfo info, StreamingContext context )
			{				
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				_parentBusinessUnitID = info.GetNullableInt32( OutputParentBusinessUnitID ) ;
			}//FromParentCriteria

			void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
			{
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				info.AddValue( OutputParentBusinessUnitID, ParentBusinessUnitID ) ;
			}//GetObjectData

			#endregion
			}//FromParentCriteria		
			
		#endregion		
		}//struct BusinessUnit	
}//PELRETO.FENVAREN.Customers.Data
