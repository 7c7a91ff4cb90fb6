/*
 * Wraps a building name as a serializable value compared by name, together with a criteria struct
 * that carries a business-unit ID. Each struct defines equality on its single field and a hash
 * consistent with it. Each also has a hand-written ISerializable pair that writes and reads one
 * key.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Customers.Data {
	[Serializable]
	public struct BuildingName : IEquatable<BuildingName>, ISerializable {
		private readonly string _name ;

		public BuildingName( string name )
		{
			_name = name ;
		}//BuildingName

		public string Name {
			get { return _name ; }
		}//Name

		#region IEquatable<BuildingName> members

		/// <summary>
		/// A null name hashes to 0 instead of throwing. Equals treats two null names as equal, so
		/// the shared 0 hash keeps the two consistent.
		/// </summary>
		public override int GetHashCode( )
		{
			return Name == null ? 0 : Name.GetHashCode() ;
		}//GetHashCode

		#region stock implementation

		public override bool Equals( object obj )
		{
			return obj is BuildingName && Equals( (BuildingName)obj ) ;
		}//Equals
	
		public bool Equals( BuildingName other )
		{
			// String == compares contents ordinally, so names that differ only in case are unequal
			// and usually hash differently.
			return other.Name == Name ;
		}//Equals

		public static bool operator == ( BuildingName lhs, BuildingName rhs )
		{
			return lhs.Equals( rhs ) ;
		}//operator ==

		public static bool operator != ( BuildingName lhs, BuildingName rhs )
		{
			return !lhs.Equals( rhs ) ;
		}//operator !=

		#endregion
		#endregion

		#region ISerializable members

		/// <summary>
		/// Must read the same key, Name, that GetObjectData writes; a mismatch makes GetString
		/// throw when deserializing.
		/// </summary>
		BuildingName( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			_name = info.GetString( "Name" ) ;
		}//BuildingName

		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
				throw new ArgumentNullException( "info" ) ;
			info.AddValue( "Name", Name ) ;
		}//GetObjectData

		#endregion

		#region nested types

		/// <summary>
		/// Carries only a business-unit ID. Two criteria with the same ID are equal, and that ID is
		/// also their hash.
		/// </summary>
		[Serializable]
        public struct FromBusinessUnitCriteria : IEquatable<BuildingName.FromBusinessUnitCriteria>, ISerializable {
			private readonly int _businessUnitID ;

			public FromBusinessUnitCriteria( int businessUnitID ) {
				_businessUnitID = businessUnitID ;
				}//FromBusinessUnitCriteria
	
			#region properties

			public int BusinessUnitID {
				get { return _businessUnitID ; }
				}//BusinessUnitID
		
			#endregion
			#region IEquatable<FromBusinessUnitCriteria> implementation

			public override int GetHashCode( )
			{
				return BusinessUnitID ;
			}//GetHashCode

			#region stock implementation

			public override bool Equals( object obj )
			{
				return obj is BuildingName.FromBusinessUnitCriteria && Equals( (BuildingName.FromBusinessUnitCriteria)obj ) ;
			}//Equals
	
			public bool Equals( BuildingName.FromBusinessUnitCriteria other )
			{
				return other.BusinessUnitID == BusinessUnitID ;
			}//Equals

			public static bool operator == ( BuildingName.FromBusinessUnitCriteria lhs, BuildingName.FromBusinessUnitCriteria rhs )
			{
				return lhs.Equals( rhs ) ;
			}//operator ==

			public static bool operator != ( BuildingName.FromBusinessUnitCriteria lhs, BuildingName.FromBusinessUnitCriteria rhs )
			{
				return !lhs.Equals( rhs ) ;
			}//operator !=

			#endregion
			#endregion
			#region ISerializable members

			private FromBusinessUnitCriteria( SerializationInfo info, StreamingContext context )
			{				
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				// The key BusinessUnitID must match the one written in GetObjectData below.
				_businessUnitID=info.GetInt32( "BusinessUnitID" ) ;
			}//FromBusinessUnitCriteria

			void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
			{
				if( info == null )
					throw new ArgumentNullException( "info" ) ;
				info.AddValue( "BusinessUnitID", BusinessUnitID ) ;
			}//GetObjectData

			#endregion
			}//FromBusinessUnitCriteria		

		#endregion		
		}//struct BuildingName	
}//PELRETO.FENVAREN.Customers.Data
