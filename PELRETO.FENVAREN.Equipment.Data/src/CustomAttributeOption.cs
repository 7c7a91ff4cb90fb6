/*
 * Holds one immutable option value for a custom attribute, with equality and hashing based only on
 * CustomAttributeOptionID. It writes its four fields under fixed key names. The reading
 * constructor expects exactly those keys, so renaming a key on one side without the other breaks
 * round trips.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
    [Serializable]
    public struct CustomAttributeOption
        : IEquatable<CustomAttributeOption>, ISerializable
    {
        /// <summary>
        /// Identity key; CustomAttributeID, IsDefault and Value play no part in Equals or
        /// GetHashCode.
        /// </summary>
        private readonly int _customAttributeOptionID;
        private readonly int _customAttributeID;
        private readonly bool _isDefault;
        private readonly string _value;

        public CustomAttributeOption(
            int customAttributeOptionID,
            int customAttributeID,
            bool isDefault,
            string value
            )
        {
            _customAttributeOptionID = customAttributeOptionID;
            _customAttributeID = customAttributeID;
            _isDefault = isDefault;
            _value = value;
        }

        public int CustomAttributeOptionID { get { return _customAttributeOptionID; } }

        public int CustomAttributeID { get { return _customAttributeID; } }

        public bool IsDefault { get { return _isDefault; } }

        public string Value { get { return _value; } }

        public override bool Equals(object obj)
        {
            // Yields null for null or for any other boxed type, making Equals(object) return false
            // rather than throwing.
            var value = obj as CustomAttributeOption?;
            return value != null && Equals(value.Value);
        }

        public bool Equals(CustomAttributeOption other)
        {
            // Two options with ID 7 compare equal even if one has Value "Red" and the other
            // "Blue".
            return other.CustomAttributeOptionID == CustomAttributeOptionID;
        }

        public override int GetHashCode()
        {
            return CustomAttributeOptionID;
        }

        public static bool operator ==(CustomAttributeOption left, CustomAttributeOption right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(CustomAttributeOption left, CustomAttributeOption right)
        {
            return !left.Equals(right);
        }

        private CustomAttributeOption(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException("info");

            // The keys must match those written in GetObjectData; a missing key makes the getter
            // throw.
            _customAttributeOptionID = info.GetInt32("CustomAttributeOptionID");
            _customAttributeID = info.GetInt32("CustomAttributeID");
            _isDefault = info.GetBoolean("IsDefault");
            _value = info.GetString("Value");
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException("info");

            info.AddValue("CustomAttributeOptionID", _customAttributeOptionID);
            info.AddValue("CustomAttributeID", _customAttributeID);
            info.AddValue("IsDefault", _isDefault);
            info.AddValue("Value", _value);
        }
    }
}
