#region Using Directives

using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;

#endregion

namespace PELRETO.FENVAREN.Customers.Data
{ // BEGIN LocationContext
	/// <summary>
	/// Selected location plus the include-everything option. Equality and hash use ID only, so two
	/// contexts that differ only in IncludeEverything are equal.
	/// </summary>
	[Serializable]
	public struct LocationContext : ISerializable
	{ // BEGIN LocationContext
		public LocationContext( Facility.Identifier id, bool includeEverything )
			{ // BEGIN Constructor
			_id = id;
			_includeEverything = includeEverything;
			} // END Constructor

		public Facility.Identifier ID
			{ // BEGIN ID
			get
				{ // BEGIN get
				return _id;
				} // END get
			} // END ID

		public bool IncludeEverything
			{ // BEGIN IncludeEverything
			get
				{ // BEGIN get
				return _includeEverything;
				} // END get
			} // END IncludeEverything

		/// <summary>
		/// This value is also the serialization key for the flag. Changing it stops previously
		/// stored state from being read.
		/// </summary>
		public const string OptionIncludeEverything = "IncludeEverything";

		public bool Equals( LocationContext other )
			{ // BEGIN Equals
			return other.ID == ID;
			} // END Equals

		public override bool Equals( object obj )
			{ // BEGIN Equals
			return obj is LocationContext && Equals( (LocationContext)obj );
			} // END Equals

		public static bool operator ==( LocationContext lhs, LocationContext rhs )
			{ // BEGIN ==
			return lhs.Equals( rhs );
			} // END ==

		public static bool operator !=( LocationContext lhs, LocationContext rhs )
			{ // BEGIN !=
			return !( lhs.Equals( rhs ) );
			} // END !=

		public override int GetHashCode()
			{ // BEGIN GetHashCode
			return ID.GetHashCode();
			} // END GetHashCode

		private LocationContext( SerializationInfo info, StreamingContext context )
			{ // BEGIN Constructor
			if( info == null )
				{ // BEGIN null check
				throw new ArgumentNullException( "info" );
				} // END null check

			// The id is stored as a plain int under "ID". The casts here and in GetObjectData rely
			// on Facility.Identifier converting to and from int.
			_id = (Facility.Identifier)info.GetInt32( "ID" );
			_includeEverything = info.GetBoolean( OptionIncludeEverything );
			} // END Constructor

		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
			{ // BEGIN ISerializable.GetObjectData
			if( info == null )
				{ // BEGIN null check
				throw new ArgumentNullException( "info" );
				} // END null check

			info.AddValue( "ID", (int)_id );
			info.AddValue( OptionIncludeEverything, _includeEverything );
			} // END ISerializable.GetObjectData	

		/// <summary>
		/// Location key registered with Converter, so TypeDescriptor-based conversion can build it
		/// from a Facility.Identifier.
		/// </summary>
		[Serializable]
		[TypeConverter( typeof( Converter ) )]
		public struct Identifier : IEquatable<Identifier>, ISerializable
			{ // BEGIN Identifier
			public Identifier( int locationID )
				{ // BEGIN Constructor
				_locationID = locationID;
				} // END Constructor

			public int LocationID
				{ // BEGIN LocationID
				get
					{ // BEGIN get
					return _locationID;
					} // END get
				} // END LocationID

			public override int GetHashCode()
				{ // BEGIN GetHashCode
				return LocationID;
				} // END GetHashCode

			public override bool Equals( object obj )
				{ // BEGIN Equals
				return obj is Identifier && Equals( (Identifier)obj );
				} // END Equals

			public bool Equals( Identifier other )
				{ // BEGIN Equals
				return other.LocationID == LocationID;
				} // END Equals

			public static bool operator ==( Identifier lhs, Identifier rhs )
				{ // BEGIN operator ==
				return lhs.Equals( rhs );
				} // END operator ==

			public static bool operator !=( Identifier lhs, Identifier rhs )
				{ // BEGIN operator !=
				return !( lhs.Equals( rhs ) );
				} // END	operator !=

			private Identifier( SerializationInfo info, StreamingContext context )
				{ // BEGIN Constructor
				if( info == null )
					{ // BEGIN null check
					throw new ArgumentNullException( "info" );
					} // END null check

				_locationID = info.GetInt32( "LocationID" );
				} // END Constructor

			void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
				{ // BEGIN ISerialziable.GetObjectData
				if( info == null )
					{ // BEGIN null check
					throw new ArgumentNullException( "info" );
					} // END null check

				info.AddValue( "LocationID", LocationID );
				} // END ISerialziable.GetObjectData

			/// <summary>
			/// Turns a Facility.Identifier into a location Identifier that carries the same
			/// LocationID number. For example, a facility with LocationID 17 becomes location 17.
			/// Any other source type gets the base TypeConverter behaviour.
			/// </summary>
			private sealed class Converter : TypeConverter
				{ // BEGIN Converter
				public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
					{ // BEGIN CanConvertFrom
					if( sourceType == typeof( Facility.Identifier ) )
						{ // BEGIN compare types
						return true;
						} // END comparte types

					return base.CanConvertFrom( context, sourceType );
					} // END CanConvertFrom

				public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
					{ // BEGIN ConvertFrom
					if( value is Facility.Identifier )
						{ // BEGIN check type
						return new Identifier( ( (Facility.Identifier)value ).LocationID );
						} // END check type

					return base.ConvertFrom( context, culture, value );
					} // END ConvertFrom
				} // END Converter

			private readonly int _locationID;
			} // END Identifier

		private readonly Facility.Identifier _id;
		private readonly bool _includeEverything;
		} // END LocationContext
	} // END LocationContext
