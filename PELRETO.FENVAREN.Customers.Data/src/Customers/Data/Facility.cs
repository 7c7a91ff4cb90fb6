/*
 * Represents one facility's location, contact and last sign-in details as an immutable value keyed
 * by FacilityID. It nests two small key types: Identifier, a serializable wrapper around an
 * integer location ID, and SearchIdentifier, a trimmed search string compared without regard to
 * case. Facility serializes in one of two key layouts chosen by Versioning.IsServing2011Interface,
 * and its reader and writer must agree on that flag. In the layout used when the flag is true,
 * several fields are not read back and come out null. Each of the three structs bases equality and
 * hashing on one value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Customers.Data
{
    /// <summary>
    /// Equality ignores every field except FacilityID, so two snapshots of the same facility with
    /// different sign-in details compare equal.
    /// </summary>
    [Serializable]
    public struct Facility : IEquatable<Facility>, ISerializable
    {
        public const string OptionIsMobile = "IsMobile";

        public const string OptionIncludeWorkItems = "IncludeWorkItems";

        private readonly Int32 _facilityID;
        private readonly String _facilityPlt;
        private readonly String _customerFacilityID;
        private readonly DateTime? _activationDate;
        private readonly DateTime? _rolloutDate;
        private readonly String _city;
        private readonly String _stateCode;
        private readonly String _zipCode;
        private readonly String _phoneAreaCode;
        private readonly String _phoneAfterAreaCode;
        private readonly DateTime? _lastSignInTimestamp;
        private readonly String _lastSignInFirstName;
        private readonly String _lastSignInLastName;

        /// <summary>
        /// Leaves the three last-sign-in fields null; the longer overload below sets them.
        /// </summary>
        public Facility(Int32 facilityID, String facilityPlt, String customerFacilityID, DateTime? activationDate, DateTime? rolloutDate, String city, String stateCode, String zipCode, String phoneAreaCode, String phoneAfterAreaCode)
        {
            _facilityID = facilityID;
            _facilityPlt = facilityPlt;
            _customerFacilityID = customerFacilityID;
            _activationDate = activationDate;
            _rolloutDate = rolloutDate;
            _city = city;
            _stateCode = stateCode;
            _zipCode = zipCode;
            _phoneAreaCode = phoneAreaCode;
            _phoneAfterAreaCode = phoneAfterAreaCode;
            _lastSignInTimestamp = null;
            _lastSignInFirstName = null;
            _lastSignInLastName = null;
        }

        public Facility(Int32 facilityID, String facilityPlt, String customerFacilityID, DateTime? activationDate, DateTime? rolloutDate, String city, String stateCode, String zipCode, String phoneAreaCode, String phoneAfterAreaCode,
            DateTime? lastSignInTimestamp, String lastSignInFirstName, String lastSignInLastName)
        {
            _facilityID = facilityID;
            _facilityPlt = facilityPlt;
            _customerFacilityID = customerFacilityID;
            _activationDate = activationDate;
            _rolloutDate = rolloutDate;
            _city = city;
            _stateCode = stateCode;
            _zipCode = zipCode;
            _phoneAreaCode = phoneAreaCode;
            _phoneAfterAreaCode = phoneAfterAreaCode;
            _lastSignInTimestamp = lastSignInTimestamp;
            _lastSignInFirstName = lastSignInFirstName;
            _lastSignInLastName = lastSignInLastName;
        }

        public Int32 FacilityID
        {
            get { return _facilityID; }
        }

        public String FacilityPlt
        {
            get { return _facilityPlt; }
        }

        public String CustomerFacilityID
        {
            get { return _customerFacilityID; }
        }

        public DateTime? ActivationDate
        {
            get { return _activationDate; }
        }

        public DateTime? RolloutDate
        {
            get { return _rolloutDate; }
        }

        public String City 
        {
            get { return _city; }
        }
        
        public String StateCode 
        {
            get { return _stateCode; }
        }
        
        public String ZipCode 
        {
            get { return _zipCode; }
        }
        
        public String PhoneAreaCode 
        {
            get { return _phoneAreaCode; }
        }
        
        public String PhoneAfterAreaCode 
        {
            get { return _phoneAfterAreaCode; }
        }

        public DateTime? LastSignInTimestamp 
        {
            get { return _lastSignInTimestamp; }
        }
    
        public String LastSignInFirstName 
        {
            get { return _lastSignInFirstName; }
        }
    
        public String LastSignInLastName 
        {
            get { return _lastSignInLastName; }
        }

        /// <summary>
        /// FacilityID is used as the hash, which matches Equals.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return FacilityID;
        }

        public override Boolean Equals(Object obj)
        {
            // A boxed Facility unboxes into the nullable. Null or any other type gives null, so
            // the method returns false.
            Facility? o = obj as Facility?;

            return o != null && Equals(o.Value);
        }

        public Boolean Equals(Facility other)
        {
            return FacilityID == other.FacilityID;
        }

        public static Boolean operator ==(Facility lhs, Facility rhs)
        {
            return lhs.Equals(rhs);
        }

        public static Boolean operator !=(Facility lhs, Facility rhs)
        {
            return ! lhs.Equals(rhs);
        }

        /// <summary>
        /// Not public, but the formatter still calls it through its (SerializationInfo,
        /// StreamingContext) signature. It throws ArgumentNullException when info is null.
        /// </summary>
        internal Facility(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Keys differ by layout and must match GetObjectData. The ID is
            // "LocationBusinessUnitID" here and "FacilityID" below, the PLT is "LocationPLT"
            // versus "FacilityPLT", and the ZIP code is "ZipCode" versus "ZIPCode".
            if (Versioning.IsServing2011Interface)
            {
                _facilityID = info.GetInt32("LocationBusinessUnitID");
                _facilityPlt = info.GetString("LocationPLT");
                _customerFacilityID = null; // omit this in legacy mode
                _activationDate = null; // omit this in legacy mode
                _rolloutDate = null; // omit this in legacy mode
                _city = info.GetString("City");
                _stateCode = info.GetString("StateCode");
                _phoneAreaCode = info.GetString("PhoneAreaCode");
                _phoneAfterAreaCode = info.GetString("PhoneAfterAreaCode");
                _lastSignInTimestamp = null; // omit this in legacy mode
                _lastSignInFirstName = info.GetString("LastSignInFirstName");
                _lastSignInLastName = info.GetString("LastSignInLastName");
                // Reading the ZIP code last does not matter, because SerializationInfo looks
                // values up by name rather than by position.
                _zipCode = info.GetString("ZipCode");
            }
            else
            {
                _facilityID = info.GetInt32("FacilityID");
                _facilityPlt = info.GetString("FacilityPLT");
                _customerFacilityID = info.GetString("CustomerFacilityID");
                // GetNullableDateTime comes from the imported serialization extensions. It reads
                // back the DateTime? values that GetObjectData adds.
                _activationDate = info.GetNullableDateTime("ActivationDate");
                _rolloutDate = info.GetNullableDateTime("RolloutDate");
                _city = info.GetString("City");
                _stateCode = info.GetString("StateCode");
                _zipCode = info.GetString("ZIPCode");
                _phoneAreaCode = info.GetString("PhoneAreaCode");
                _phoneAfterAreaCode = info.GetString("PhoneAfterAreaCode");
                _lastSignInTimestamp = info.GetNullableDateTime("LastSignInTimestamp");
                _lastSignInFirstName = info.GetString("LastSignInFirstName");
                _lastSignInLastName = info.GetString("LastSignInLastName");
            }
        }

        /// <summary>
        /// Explicit ISerializable implementation, reachable only through the interface, which is
        /// how formatters call it.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException(nameof(info));

            if (Versioning.IsServing2011Interface)
            {
                // This layout writes ActivationDate, RolloutDate and LastSignInTimestamp, but the
                // legacy branch of the constructor does not read them and sets them to null.
                // CustomerFacilityID is not written at all, so all four of these fields are null
                // after a legacy round trip.
                info.AddValue("LocationBusinessUnitID", _facilityID);
                info.AddValue("LocationPLT", _facilityPlt);
                info.AddValue("ActivationDate", _activationDate);
                info.AddValue("RolloutDate", _rolloutDate);
                info.AddValue("City", _city);
                info.AddValue("StateCode", _stateCode);
                info.AddValue("ZipCode", _zipCode);
                info.AddValue("PhoneAreaCode", _phoneAreaCode);
                info.AddValue("PhoneAfterAreaCode", _phoneAfterAreaCode);
                info.AddValue("LastSignInTimestamp", _lastSignInTimestamp);
                info.AddValue("LastSignInFirstName", _lastSignInFirstName);
                info.AddValue("LastSignInLastName", _lastSignInLastName);
            }
            else
            {
                info.AddValue("FacilityID", _facilityID);
                info.AddValue("FacilityPLT", _facilityPlt);
                info.AddValue("CustomerFacilityID", _customerFacilityID);
                info.AddValue("ActivationDate", _activationDate);
                info.AddValue("RolloutDate", _rolloutDate);
                info.AddValue("City", _city);
                info.AddValue("StateCode", _stateCode);
                info.AddValue("ZIPCode", _zipCode);
                info.AddValue("PhoneAreaCode", _phoneAreaCode);
                info.AddValue("PhoneAfterAreaCode", _phoneAfterAreaCode);
                info.AddValue("LastSignInTimestamp", _lastSignInTimestamp);
                info.AddValue("LastSignInFirstName", _lastSignInFirstName);
                info.AddValue("LastSignInLastName", _lastSignInLastName);
            }
        }
        
        /// <summary>
        /// Converting to Int32 is implicit, but building an Identifier from an Int32 needs an
        /// explicit cast or FromInt32. For example, (Identifier)42 has LocationID 42, and int n =
        /// id gives 42 back.
        /// </summary>
        [Serializable, SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public struct Identifier : IEquatable<Identifier>, ISerializable
        {
            private readonly Int32 _locationID;

            public Identifier(Int32 locationID)
            {
                _locationID = locationID;
            }

            public Int32 LocationID 
            {
                get { return _locationID; }
            }

            /// <summary>
            /// The raw ID is the hash, so equal IDs always hash alike.
            /// </summary>
            public override Int32 GetHashCode()
            {
                return _locationID;
            }

            public override Boolean Equals(Object obj)
            {
                return (obj is Identifier) && Equals((Identifier)obj);
            }

            public Boolean Equals(Identifier other)
            {
                return _locationID == other._locationID;
            }

            public static Boolean operator ==(Identifier lhs, Identifier rhs)
            {
                return lhs.Equals(rhs);
            }

            public static Boolean operator !=(Identifier lhs, Identifier rhs)
            {
                return ! lhs.Equals(rhs);
            }

            public Int32 ToInt32()
            {
                return _locationID;
            }

            /// <summary>
            /// Lets an Identifier be passed wherever an Int32 is expected, with no cast.
            /// </summary>
            public static implicit operator Int32(Identifier rhs)
            {
                return rhs.ToInt32();
            }

            public static Identifier FromInt32(Int32 value)
            {
                return new Identifier(value);
            }

            // cast operators
            public static explicit operator Identifier(Int32 value)
            {
                return FromInt32(value);
            }

            /// <summary>
            /// Private, but the formatter still calls it through its (SerializationInfo,
            /// StreamingContext) signature. It reads the single "LocationID" key that GetObjectData
            /// writes.
            /// </summary>
            private Identifier(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException(nameof(info));
                
                _locationID = info.GetInt32("LocationID");
            }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException(nameof(info));
                
                info.AddValue("LocationID", _locationID);
            }
        }
        
        /// <summary>
        /// Holds search text that is trimmed at construction and compared ordinally, ignoring case.
        /// So " Abc " and "abc" are equal and share a hash. It has neither the Serializable
        /// attribute nor ISerializable.
        /// </summary>
        public struct SearchIdentifier : IEquatable<SearchIdentifier>
        {
            private readonly String _search;
            
            public SearchIdentifier(String search)
            {
                // A null search is rejected here, so FromString(null) and an explicit cast from a
                // null string also throw ArgumentNullException.
                if (search == null)
                    throw new ArgumentNullException(nameof(search));

                _search = search.Trim();
            }
            
            /// <summary>
            /// A default-constructed instance never runs the constructor and holds a null _search.
            /// This property returns an empty string instead, so hashing, equality and ToString do
            /// not fail on null.
            /// </summary>
            private String Search 
            {
                get { return _search ?? String.Empty; }
            }
            
            public override Int32 GetHashCode()
            {
                // Uses the same ignore-case ordinal rule as Equals, so values that are equal
                // ignoring case always share a hash.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(Search);
            }

            public override Boolean Equals(Object obj)
            {   
                return (obj is SearchIdentifier) && Equals((SearchIdentifier)obj);
            }

            public Boolean Equals(SearchIdentifier other)
            {
                return String.Equals(Search, other.Search, StringComparison.OrdinalIgnoreCase);
            }
            
            public static Boolean operator ==(SearchIdentifier lhs, SearchIdentifier rhs)
            {
                return lhs.Equals(rhs);
            }
            
            public static Boolean operator !=(SearchIdentifier lhs, SearchIdentifier rhs)
            {
                return ! lhs.Equals(rhs);
            }

            public override String ToString()
            {
                return Search;
            }

            /// <summary>
            /// Returns the trimmed text, and never returns null, even for a default instance.
            /// </summary>
            public static implicit operator String(SearchIdentifier value)
            {
                return value.ToString();
            }
            
            public static SearchIdentifier FromString(String value)
            {
                return new SearchIdentifier(value);
            }
            
            // cast operators
            public static explicit operator SearchIdentifier(String value)
            {
                return FromString(value);
            }
        }
    }
}
