/*
 * Holds a building as an immutable value of four fields, with equality and hashing based on the
 * building ID alone. A nested Identifier struct carries just that ID. Both structs serialize by
 * hand through ISerializable. Building picks one of two key layouts from
 * Versioning.IsServing2011Interface, and its reading constructor tests the same flag, so writer
 * and reader must see the same flag value for the key names to match.
 */
using System;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Customers.Data {
	[Serializable]
	public struct Building : IEquatable<Building>, ISerializable {
		private readonly int    _buildingID ;
		private readonly int    _facilityID ;
		private readonly byte   _status ;
		private readonly string _name ;

        public Building( int buildingID, int facilityID, byte status, string name )
		{
			_buildingID = buildingID ;
			_facilityID = facilityID ;
			_status     = status ;
			_name       = name ;
		}//Building	

		#region IEquatable<Building> members

		/// <summary>
		/// The ID itself is the hash, in step with Equals comparing only BuildingID: two buildings
		/// with ID 12 but different names or facilities hash alike and compare equal.
		/// </summary>
		public override int GetHashCode( )
		{
			return BuildingID ;
		}//GetHashCode

		#region stock implementation

		public override bool Equals( object obj )
		{
			// The as-cast to Building? gives null for a null argument or any other type, including
			// Building.Identifier, so those cases return false instead of throwing.
			var identifier = obj as Building? ;
			return identifier != null && Equals( identifier.Value ) ;
		}//Equals
	
		public bool Equals( Building other )
		{
			return other.BuildingID == BuildingID ;
		}//Equals

		public static bool operator == ( Building left, Building right )
		{
			return left.Equals( right ) ;
		}//operator ==

		public static bool operator != ( Building left, Building right )
		{
			return !left.Equals( right ) ;
		}//operator !=

		#endregion
		#endregion

		#region properties

		public int BuildingID {
			get { return _buildingID ; }
			}//BuildingID
		public int FacilityID {
			get { return _facilityID ; }
			}//FacilityID		
		public byte Status {
			get { return _status ; }
			}//Status		
		public string Name {
			get { return _name ; }
			}//Name	

		#endregion

		#region ISerializable members

		/// <summary>
		/// The formatter calls this private constructor when deserializing. It must read exactly
		/// the keys that GetObjectData wrote in the same branch.
		/// </summary>
		Building( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			if( Versioning.IsServing2011Interface )
			{
				_buildingID = info.GetInt32( "BuildingID" ) ;
				// In the branch taken when IsServing2011Interface is true, the facility ID travels
				// under the key BusinessUnitID. Any rename must be made here and in GetObjectData
				// together.
				_facilityID = info.GetInt32( "BusinessUnitID" ) ;
				_status     = info.GetByte( "Status" ) ;
				_name       = info.GetString( "Name" ) ;
				return ;
			}//if
			_buildingID = info.GetInt32( "BuildingID" ) ;
			_facilityID = info.GetInt32( "FacilityID" ) ;
			_status     = info.GetByte( "Status" ) ;
			_name       = info.GetString( "Name" ) ;
		}//Building

		/// <summary>
		/// This is an explicit interface implementation, so it is reached only through
		/// ISerializable, as the formatter reaches it. Its key choice mirrors the reading
		/// constructor.
		/// </summary>
		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			if( Versioning.IsServing2011Interface )
			{
				info.AddValue( "BuildingID",      _buildingID ) ;
				info.AddValue( "BusinessUnitID",  _facilityID ) ;
				info.AddValue( "Status",          _status ) ;
				info.AddValue( "Name",            _name ) ;
				return ;
			}//if
			info.AddValue( "BuildingID",      _buildingID ) ;
			info.AddValue( "FacilityID",      _facilityID ) ;
			info.AddValue( "Status",          _status ) ;
			info.AddValue( "Name",            _name ) ;
		}//GetObjectData

        #endregion

        #region nested types

        /// <summary>
        /// Wraps only the building ID. Equality, hashing and serialization all use that one value,
        /// under the key BuildingID with no version switch.
        /// </summary>
        [Serializable]
        public struct Identifier : IEquatable<Building.Identifier>, ISerializable {
			private readonly int _buildingID ;

			public Identifier( int buildingID ) {
				_buildingID = buildingID ;
				}//Identifier		

			#region properties

			public int BuildingID {
				get { return _buildingID ; }
				}//BuildingID
		
			#endregion
			#region IEquatable<Identifier> implementation

			public override int GetHashCode( )
			{
				return BuildingID ;
			}//GetHashCode

			#region stock implementation

			public override bool Equals( object obj )
			{
				return obj is Building.Identifier && Equals( (Building.Identifier)obj ) ;
			}//Equals
	
			public bool Equals( Building.Identifier other )
			{
				return other.BuildingID == BuildingID ;
			}//Equals

			public static bool operator == ( Building.Identifier lhs, Building.Identifier rhs )
			{
				return lhs.Equals( rhs ) ;
			}//operator ==

			public static bool operator != ( Building.Identifier lhs, Building.Identifier rhs )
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
				_buildingID = info.GetInt32( "BuildingID" ) ;
			}//Identifier

			void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
			{
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				info.AddValue( "BuildingID", BuildingID ) ;
			}//GetObjectData

			#endregion
			}//Identifier		

		#endregion		
		}//struct Building	
}//PELRETO.FENVAREN.Customers.Data
