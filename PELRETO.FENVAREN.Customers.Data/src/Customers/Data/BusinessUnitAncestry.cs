/*
 * Describes where a business unit sits in a chain, division, region and facility hierarchy, in
 * three forms. The first is a compact struct of IDs. The second is an obsolete legacy struct
 * holding whole BusinessUnit, Chain and Facility values. The third is a BusinessUnitType value
 * with four predefined instances. The compact struct compares by the deepest ID present, while the
 * legacy one compares its type and four BusinessUnit members. All three serialize by hand through
 * ISerializable, and the legacy writer tags its stream with the compact struct's type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Customers.Data {
	[Serializable]
	public struct BusinessUnitAncestry : IEquatable<BusinessUnitAncestry>, ISerializable {
		/// <summary>
		/// Only the chain ID is required; the division, region and facility IDs may each be null.
		/// </summary>
		private readonly int  _chainID ;
		private readonly int? _divisionID ;
		private readonly int? _regionID ;
		private readonly int? _facilityID ;

		public BusinessUnitAncestry( int chainID, int? divisionID, int? regionID, int? facilityID )
		{
			_chainID    = chainID ;
			_divisionID = divisionID ;
			_regionID   = regionID ;
			_facilityID = facilityID ;
		}//BusinessUnitAncestry	

		#region properties
			
		public int ChainID {
			get { return _chainID ; }
			}//ChainID

		public int? DivisionID {
			get { return _divisionID ; }
			}//DivisionID

		public int? RegionID {
			get { return _regionID ; }
			}//RegionID

		public int? FacilityID {
			get { return _facilityID ; }
			}//FacilityID
				
		/// <summary>
		/// Private; it picks the deepest level that has a value. With chain 5, division 7 and
		/// region and facility null, it gives 7. With all three nullable levels null, it falls back
		/// to the chain ID, 5.
		/// </summary>
		int BusinessUnitID {
			get { return FacilityID ?? RegionID ?? DivisionID ?? ChainID ; }
			}//BusinessUnitID

		#endregion

		#region IEquatable<BusinessUnitAncestry> members

		/// <summary>
		/// Uses the derived ID, so the hash agrees with Equals.
		/// </summary>
		public override int GetHashCode( )
		{
			return BusinessUnitID ;
		}//GetHashCode

		#region stock implementation

		public override bool Equals( object obj )
		{
			// The as-cast gives null for a null argument or another type, so those compare unequal
			// without throwing.
			var identifier = obj as BusinessUnitAncestry? ;
			return identifier != null && Equals( identifier.Value ) ;
		}//Equals
	
		/// <summary>
		/// Compares only the derived deepest ID. Chain 5 with division 7 equals chain 9 with
		/// division 7, and also equals a lone chain 7, since all of them reduce to 7.
		/// </summary>
		public bool Equals( BusinessUnitAncestry other )
		{
			return other.BusinessUnitID == BusinessUnitID ;
		}//Equals

		public static bool operator == ( BusinessUnitAncestry lhs, BusinessUnitAncestry rhs )
		{
			return lhs.Equals( rhs ) ;
		}//operator ==

		public static bool operator != ( BusinessUnitAncestry lhs, BusinessUnitAncestry rhs )
		{
			return !lhs.Equals( rhs ) ;
		}//operator !=

		#endregion
		#endregion

		#region ISerializable members

		BusinessUnitAncestry( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			// The chain ID is read with GetInt32 because it cannot be null. The other three use
			// the library's nullable reader, with the same keys GetObjectData writes.
			_chainID    = info.GetInt32( "ChainID" ) ;
			_divisionID = info.GetNullableInt32( "DivisionID" ) ;
			_regionID   = info.GetNullableInt32( "RegionID" ) ;
			_facilityID = info.GetNullableInt32( "FacilityID" ) ;
		}//BusinessUnitAncestry

		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			info.AddValue( "ChainID", ChainID ) ;
			info.AddValue( "DivisionID", DivisionID ) ;
			info.AddValue( "RegionID", RegionID ) ;
			info.AddValue( "FacilityID", FacilityID ) ;
		}//GetObjectData

		#endregion
		}//BusinessUnitAncestry

	/// <summary>
	/// Keeps a whole BusinessUnit value for each level rather than an ID. Equality and hashing use
	/// Type and the four BusinessUnit members only, so values that differ only in Chain or Location
	/// compare equal.
	/// </summary>
	[Obsolete( "Use the new business-unit-ancestry type instead.  This type is only for backward-compatibility with the old iOS client." )]
	[Serializable]
	public struct LegacyBusinessUnitAncestry : IEquatable<LegacyBusinessUnitAncestry>, ISerializable {
		private readonly byte         _type ;
		private readonly BusinessUnit _chainBU ;
		private readonly Chain        _chain ;
		private readonly BusinessUnit _divisionBU ;
		private readonly BusinessUnit _regionBU ;
		private readonly BusinessUnit _locationBU ;
		private readonly Facility     _location ;

		public LegacyBusinessUnitAncestry(
			byte type,
			BusinessUnit chainBU,
			Chain chain,
			BusinessUnit divisionBU,
			BusinessUnit regionBU,
			BusinessUnit locationBU,
			Facility location )
		{
			_type       = type ;
			_chainBU    = chainBU ;
			_chain      = chain ;
			_divisionBU = divisionBU ;
			_regionBU   = regionBU ;
			_locationBU = locationBU ;
			_location   = location ;
		}//LegacyBusinessUnitAncestry

		#region properties
			
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods" )]
		public byte Type {
			get { return _type ; }
			}//Type	

		public BusinessUnit ChainBU {
			get { return _chainBU ; }
			}//ChainBU		

		public Chain Chain {
			get { return _chain ; }
			}//Chain		

		public BusinessUnit DivisionBU {
			get { return _divisionBU ; }
			}//DivisionBU		

		public BusinessUnit RegionBU {
			get { return _regionBU ; }
			}//RegionBU		

		public BusinessUnit LocationBU {
			get { return _locationBU ; }
			}//LocationBU		

		public Facility Location {
			get { return _location ; }
			}//Location		
		#endregion

		#region IEquatable<LegacyBusinessUnitAncestry> members

		/// <summary>
		/// Each BusinessUnit hash is its ID, shifted left by 24, 16, 8 and 0 bits and XORed
		/// together. For IDs 1, 2, 3 and 4 that gives 16777216 ^ 131072 ^ 768 ^ 4 = 16909060. IDs
		/// of 256 or more spill into the next slot, so distinct ancestries can collide.
		/// </summary>
		public override int GetHashCode( )
		{
			var chainBUID = ChainBU ;
			return (chainBUID.GetHashCode( ) << 24) ^ (DivisionBU.GetHashCode( ) << 16) ^ (RegionBU.GetHashCode( ) << 8) ^ LocationBU.GetHashCode( ) ;
		}//GetHashCode

		#region stock implementation

		public override bool Equals( object obj )
		{
			return obj is LegacyBusinessUnitAncestry && Equals( (LegacyBusinessUnitAncestry)obj ) ;
		}//Equals
	
		public bool Equals( LegacyBusinessUnitAncestry other )
		{
			// BusinessUnit == compares only unit IDs, so members with the same IDs but other names
			// or counts still match.
			return Type == other.Type &&
				   ChainBU == other.ChainBU &&
				   DivisionBU == other.DivisionBU &&
				   RegionBU == other.RegionBU &&
				   LocationBU == other.LocationBU ;
		}//Equals

		public static bool operator == ( LegacyBusinessUnitAncestry lhs, LegacyBusinessUnitAncestry rhs )
		{
			return lhs.Equals( rhs ) ;
		}//operator ==

		public static bool operator != ( LegacyBusinessUnitAncestry lhs, LegacyBusinessUnitAncestry rhs )
		{
			return !lhs.Equals( rhs ) ;
		}//operator !=

		#endregion
		#endregion

		#region ISerializable members

		/// <summary>
		/// Reads each nested struct with GetValue and a cast, using the keys GetObjectData writes.
		/// </summary>
		LegacyBusinessUnitAncestry( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			_type       = info.GetByte( "Type" ) ;
			_chainBU    = (BusinessUnit)info.GetValue( "ChainBU", typeof( BusinessUnit ) ) ;
			_chain      = (Chain)info.GetValue( "Chain", typeof( Chain ) ) ;
			_divisionBU = (BusinessUnit)info.GetValue( "DivisionBU", typeof( BusinessUnit ) ) ;
			_regionBU   = (BusinessUnit)info.GetValue( "RegionBU", typeof( BusinessUnit ) ) ;
			_locationBU = (BusinessUnit)info.GetValue( "LocationBU", typeof( BusinessUnit ) ) ;
			_location   = (Facility)info.GetValue( "Location", typeof( Facility ) ) ;
		}//LegacyBusinessUnitAncestry

		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			// SetType makes the stream record BusinessUnitAncestry, not this struct, as the type
			// to create when the data is read back.
			info.SetType( typeof( BusinessUnitAncestry ) ) ;
			info.AddValue( "Type", _type ) ;
			info.AddValue( "ChainBU", _chainBU ) ;
			info.AddValue( "Chain", _chain ) ;
			info.AddValue( "DivisionBU", _divisionBU ) ;
			info.AddValue( "RegionBU", _regionBU ) ;
			info.AddValue( "LocationBU", _locationBU ) ;
			info.AddValue( "Location", _location ) ;
		}//GetObjectData

		#endregion
		}//LegacyBusinessUnitAncestry

	/// <summary>
	/// A byte ID plus a display name. The four static instances carry IDs 8 to 11.
	/// </summary>
	[Serializable]
	public struct BusinessUnitType : IEquatable<BusinessUnitType>, ISerializable {
		/// <summary>
		/// Filled by the static constructor once the four instances exist, as a read-only list in
		/// the order Chain, Division, Region, Facility.
		/// </summary>
		public static readonly IEnumerable< BusinessUnitType >
			All ;

		public static readonly BusinessUnitType
				Chain    = new BusinessUnitType( 8,  "Chain" ),
				Division = new BusinessUnitType( 9,  "Division" ),
				Region   = new BusinessUnitType( 10, "Region" ),
				Facility = new BusinessUnitType( 11, "Facility" ) ;

		private readonly byte   _businessUnitTypeID ;
		private readonly string _name ;

		/// <summary>
		/// Field initializers run before this body, so Chain through Facility are already set when
		/// the array is built. Building All in its own initializer above them would capture four
		/// default values.
		/// </summary>
		static BusinessUnitType( )
		{
			All = Array.AsReadOnly( new[ ] { Chain, Division, Region, Facility } ) ;
		}//BusinessUnitType

		public BusinessUnitType( byte businessUnitTypeID, string name )
		{
			_businessUnitTypeID = businessUnitTypeID ;
			_name               = name ;
		}//BusinessUnitType

		#region properties

		public byte BusinessUnitTypeID {
			get { return _businessUnitTypeID ; }
			}//BusinessUnitTypeID

		public string Name {
			get { return _name ; }
			}//Name		

		#endregion

		#region IEquatable<BusinessUnitType> members

		/// <summary>
		/// The byte ID widened to int, such as 10 for Region. The name plays no part, so two types
		/// with ID 10 and different names are equal.
		/// </summary>
		public override int GetHashCode( )
		{
			return BusinessUnitTypeID ;
		}//GetHashCode

		#region stock implementation

		/// <summary>
		/// Matches either another BusinessUnitType or a boxed byte, so
		/// Region.Equals((object)(byte)10) is true. A boxed int 10 is not a byte, so its as-cast
		/// gives null and the call returns false.
		/// </summary>
		public override bool Equals( object obj )
		{
			var structure = obj as BusinessUnitType? ;        
			var scalar = obj as byte?;
			return (structure != null && Equals(structure.Value)) || (scalar != null && scalar.Value == BusinessUnitTypeID);
		}//Equals
	
		public bool Equals( BusinessUnitType other )
		{
			return other.BusinessUnitTypeID == BusinessUnitTypeID ;
		}//Equals

		public static bool operator == ( BusinessUnitType left, BusinessUnitType right )
		{
			return left.Equals( right ) ;
		}//operator ==

		public static bool operator != ( BusinessUnitType left, BusinessUnitType right )
		{
			return !left.Equals( right ) ;
		}//operator !=

		#endregion
		#endregion

		#region data conversions

		public byte ToByte( )
		{
			return BusinessUnitTypeID ;
		}//ToByte

		/// <summary>
		/// Implicit, so a BusinessUnitType can be stored or compared wherever a byte is expected;
		/// Facility yields 11.
		/// </summary>
		public static implicit operator byte( BusinessUnitType structure )
		{
			return structure.ToByte( ) ;
		}//operator byte

		#endregion

		#region ISerializable members

		BusinessUnitType( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			_businessUnitTypeID = info.GetByte( "BusinessUnitTypeID" ) ;
			_name               = info.GetString( "Name" ) ;
		}//BusinessUnitType

		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			info.AddValue( "BusinessUnitTypeID", _businessUnitTypeID ) ;
			info.AddValue( "Name", Name ) ;
		}//GetObjectData

		#endregion
		}//BusinessUnitType
}//PELRETO.FENVAREN.Customers.Data
