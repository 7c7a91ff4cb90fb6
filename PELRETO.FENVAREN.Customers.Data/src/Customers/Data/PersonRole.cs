/*
 * Links a person to an optional business unit, with an active flag, as an immutable, serializable
 * value. Identity is the pair of PersonID and BusinessUnitID; IsActive takes no part in equality
 * or hashing.
 */
using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Customers.Data
{
    [Serializable]
    public struct PersonRole : IEquatable<PersonRole>, ISerializable
    {
        private readonly Int32 _personID;
        private readonly Int32? _businessUnitID;
        private readonly Boolean _isActive;

        public PersonRole(Int32 personID, Int32? businessUnitID, Boolean isActive)
        {
            _personID = personID;
            _businessUnitID = businessUnitID;
            _isActive = isActive;
        }
        
        public Int32 PersonID 
        {
            get { return _personID; }
        }

        public Int32? BusinessUnitID 
        {
            get { return _businessUnitID; }
        }

        public Boolean IsActive 
        {
            get { return _isActive; }
        }

        public override Int32 GetHashCode()
        {
            // XOR, with a null unit treated as 0. Example: (5, null) and (5, 0) both hash to 5 yet
            // are unequal, because null never equals 0 in Equals. (3, 5) and (5, 3) both hash to
            // 6.
            return PersonID ^ BusinessUnitID.GetValueOrDefault();
        }

        public override Boolean Equals(Object obj)
        {
            PersonRole? o = obj as PersonRole?;
            
            return o != null && Equals(o.Value);
        }

        public Boolean Equals(PersonRole other)
        {
            // Comparison of Int32? values is lifted: two nulls match, while null and any value do
            // not.
            return (other.PersonID == PersonID) && (other.BusinessUnitID == BusinessUnitID);
        }
        
        public static Boolean operator ==(PersonRole left, PersonRole right)
        {
            return left.Equals(right);
        }

        public static Boolean operator !=(PersonRole left, PersonRole right)
        {
            return ! left.Equals(right);
        }

        private PersonRole(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException(nameof(info));

            _personID = info.GetInt32("PersonID");
            // GetNullableInt32 comes from the imported serialization extensions. It reads back the
            // Int32? that GetObjectData writes, including null.
            _businessUnitID = info.GetNullableInt32("BusinessUnitID");
            _isActive = info.GetBoolean("IsActive");
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException(nameof(info));

            info.AddValue("PersonID", PersonID);
            info.AddValue("BusinessUnitID", BusinessUnitID);
            info.AddValue("IsActive", IsActive);
        }
    }
}
