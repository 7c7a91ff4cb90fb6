/*
 * Holds one chain's settings as an immutable value and converts it to and from a SerializationInfo
 * using one of two key layouts. The deserialization constructor and GetObjectData both test
 * Versioning.IsServing2011Interface, and both must see the same value for a round trip to find its
 * keys. When that flag is true, a missing specialist ID travels as -1 and the implementation
 * specialist is not sent. Identity rests on ChainBusinessUnitID alone, so two instances with
 * different settings but the same ID compare equal.
 */
using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Customers.Data
{
    [Serializable]
    public struct Chain : IEquatable<Chain>, ISerializable
    {
        private readonly int _chainBusinessUnitID;
        private readonly byte _chainTypeID;
        private readonly Boolean _hasDivisions;
        private readonly Boolean _hasRegions;
        private readonly String _customDivisionTypeName;
        private readonly String _customRegionTypeName;
        private readonly String _chainPlt;
        /// <summary>
        /// Null means no specialist is set. The legacy layout cannot carry null, so null is mapped
        /// to -1 when writing and back to null when reading.
        /// </summary>
        private readonly Int32? _salesSpecialistID;
        private readonly Int32? _implementationSpecialistID;
        private readonly Int32? _customerServiceSpecialistID;

        public Chain(Int32 chainBusinessUnitID, Byte chainTypeID, Boolean hasDivisions, Boolean hasRegions, String customDivisionTypeName, String customRegionTypeName, String chainPlt, Int32? salesSpecialistID, Int32? implementationSpecialistID, Int32? customerServiceSpecialistID)
        {
            _chainBusinessUnitID = chainBusinessUnitID;
            _chainTypeID = chainTypeID;
            _hasDivisions = hasDivisions;
            _hasRegions = hasRegions;
            _customDivisionTypeName = customDivisionTypeName;
            _customRegionTypeName = customRegionTypeName;
            _chainPlt = chainPlt;
            _salesSpecialistID = salesSpecialistID;
            _implementationSpecialistID = implementationSpecialistID;
            _customerServiceSpecialistID = customerServiceSpecialistID;
        }

        public Int32 ChainBusinessUnitID
        {
            get { return _chainBusinessUnitID; }
        }

        public Byte ChainTypeID
        {
            get { return _chainTypeID; }
        }

        public Boolean HasDivisions
        {
            get { return _hasDivisions; }
        }

        public Boolean HasRegions
        {
            get { return _hasRegions; }
        }

        public String CustomDivisionTypeName
        {
            get { return _customDivisionTypeName; }
        }

        public String CustomRegionTypeName
        {
            get { return _customRegionTypeName; }
        }

        public String ChainPlt
        {
            get { return _chainPlt; }
        }

        public Int32? SalesSpecialistID
        {
            get { return _salesSpecialistID; }
        }

        public Int32? ImplementationSpecialistID
        {
            get { return _implementationSpecialistID; }
        }

        public Int32? CustomerServiceSpecialistID
        {
            get { return _customerServiceSpecialistID; }
        }

        /// <summary>
        /// The ID itself is the hash, which matches Equals comparing only that ID. A default
        /// instance hashes to 0.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return ChainBusinessUnitID;
        }

        public override Boolean Equals(Object obj)
        {
            // A null or non-Chain argument gives false without attempting the unboxing cast.
            return (obj is Chain) && Equals((Chain)obj);
        }

        public Boolean Equals(Chain other)
        {
            return ChainBusinessUnitID == other.ChainBusinessUnitID;
        }

        public static Boolean operator ==(Chain lhs, Chain rhs)
        {
            return lhs.Equals(rhs);
        }

        public static Boolean operator !=(Chain lhs, Chain rhs)
        {
            return ! lhs.Equals(rhs);
        }

        /// <summary>
        /// Not public, but the formatter still calls it through its (SerializationInfo,
        /// StreamingContext) signature. It throws ArgumentNullException when info is null.
        /// </summary>
        internal Chain(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Each branch reads exactly the keys that the matching branch of GetObjectData writes.
            // For example, the ID is "ChainBusinessUnitID" here but "ChainID" in the other layout.
            // Renaming a key on one side only makes GetInt32 or GetString throw on read.
            if (Versioning.IsServing2011Interface)
            {
                _chainBusinessUnitID = info.GetInt32("ChainBusinessUnitID");
                _chainTypeID = info.GetByte("TypeCode");
                _hasDivisions = info.GetBoolean("HasDivisions");
                _hasRegions = info.GetBoolean("HasRegions");
                _customDivisionTypeName = info.GetString("DivisionTypeName");
                _customRegionTypeName = info.GetString("RegionTypeName");
                _chainPlt = info.GetString("PLT");
                // Legacy data holds a plain Int32, so the -1 written for a null ID is turned back
                // into null. A stored ID that really is -1 also comes back as null.
                _salesSpecialistID = info.GetInt32("SalesRepID");
                if (_salesSpecialistID == -1 && _salesSpecialistID != null) // any callers checking for a null SalesSpecialistID
                    _salesSpecialistID = null; // will not recognize -1 as a null value so send back a real null here
                // This layout has no such key, so the value is always null after a legacy read.
                _implementationSpecialistID = null;
                _customerServiceSpecialistID = info.GetInt32("CustomerServiceRepID");
                if (_customerServiceSpecialistID == -1 && _customerServiceSpecialistID != null)
                    _customerServiceSpecialistID = null;
            }
            else
            {
                _chainBusinessUnitID = info.GetInt32("ChainID");
                _chainTypeID = info.GetByte("ChainTypeID");
                _hasDivisions = info.GetBoolean("HasDivisions");
                _hasRegions = info.GetBoolean("HasRegions");
                _customDivisionTypeName = info.GetString("CustomDivisionTypeName");
                _customRegionTypeName = info.GetString("CustomRegionTypeName");
                _chainPlt = info.GetString("ChainPLT");
                // GetNullableInt32 comes from the imported serialization extensions. It reads back
                // the Int32? values that GetObjectData adds.
                _salesSpecialistID = info.GetNullableInt32("SalesSpecialistID");
                _implementationSpecialistID = info.GetNullableInt32("ImplementationSpecialistID");
                _customerServiceSpecialistID = info.GetNullableInt32("CustomerServiceSpecialistID");
            }
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an ISerializable
        /// reference, which is how formatters call it.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException(nameof(info));

            if (Versioning.IsServing2011Interface)
            {
                info.AddValue("ChainBusinessUnitID", _chainBusinessUnitID);
                info.AddValue("TypeCode", _chainTypeID);
                info.AddValue("HasDivisions", _hasDivisions);
                info.AddValue("HasRegions", _hasRegions);
                info.AddValue("DivisionTypeName", _customDivisionTypeName);
                info.AddValue("RegionTypeName", _customRegionTypeName);
                info.AddValue("PLT", _chainPlt);
                // Null IDs become -1 here, and ImplementationSpecialistID is not written, so it is
                // lost on a legacy round trip. Example: a null SalesSpecialistID writes SalesRepID
                // -1, which the constructor reads back as null.
                info.AddValue("CustomerServiceRepID", CustomerServiceSpecialistID ?? -1);
                info.AddValue("SalesRepID", SalesSpecialistID ?? -1);
            }
            else
            {
                info.AddValue("ChainID", _chainBusinessUnitID);
                info.AddValue("ChainTypeID", _chainTypeID);
                info.AddValue("HasDivisions", _hasDivisions);
                info.AddValue("HasRegions", _hasRegions);
                info.AddValue("CustomDivisionTypeName", _customDivisionTypeName);
                info.AddValue("CustomRegionTypeName", _customRegionTypeName);
                info.AddValue("ChainPLT", _chainPlt);
                // Nullable values are stored as they are, so null is written directly instead of a
                // sentinel.
                info.AddValue("SalesSpecialistID", SalesSpecialistID);
                info.AddValue("ImplementationSpecialistID", ImplementationSpecialistID);
                info.AddValue("CustomerServiceSpecialistID", CustomerServiceSpecialistID);
            }
        }
    }
}
