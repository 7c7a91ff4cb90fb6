/*
 * Carries one person's ID, active flag, names, job title and email address as an immutable,
 * serializable value. Equality and hashing use PersonID alone, so an active and an inactive
 * snapshot with the same ID compare equal. It has a single serialization layout whose keys match
 * the property names, with no version switch.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Customers.Data
{
    [Serializable]
    public struct Person : IEquatable<Person>, ISerializable
    {
        private readonly Int32 _personID;
        private readonly Boolean _isActive;
        private readonly String _firstName;
        private readonly String _middleName;
        private readonly String _lastName;
        private readonly String _jobTitle;
        private readonly String _emailAddress;

        public Person(Int32 personID, Boolean isActive, String firstName, String middleName, String lastName, String jobTitle, String emailAddress)
        {
            _personID = personID;
            _isActive = isActive;
            _firstName = firstName;
            _middleName = middleName;
            _lastName = lastName;
            _jobTitle = jobTitle;
            _emailAddress = emailAddress;
        }
        
        public Int32 PersonID 
        {
            get { return _personID; }
        }
        
        public Boolean IsActive 
        {
            get { return _isActive; }
        }
        
        public String FirstName 
        {
            get { return _firstName; }
        }
        
        public String MiddleName 
        {
            get { return _middleName; }
        }
        
        public String LastName 
        {
            get { return _lastName; }
        }
        
        public String JobTitle 
        {
            get { return _jobTitle; }
        }
        
        public String EmailAddress 
        {
            get { return _emailAddress; }
        }

        /// <summary>
        /// PersonID is used as the hash, which matches Equals.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return PersonID;
        }

        public override Boolean Equals(Object obj)
        {
            // A boxed Person unboxes into the nullable. Null or any non-Person object gives null,
            // so the method returns false.
            Person? o = obj as Person?;
            
            return o != null && Equals(o.Value);
        }

        public Boolean Equals(Person other)
        {
            return other.PersonID == PersonID;
        }
        
        public static Boolean operator ==(Person left, Person right)
        {
            return left.Equals(right);
        }

        public static Boolean operator !=(Person left, Person right)
        {
            return ! left.Equals(right);
        }

        /// <summary>
        /// Private, but the formatter still calls it through its (SerializationInfo,
        /// StreamingContext) signature. Every key read here must match one written in
        /// GetObjectData, or the read throws.
        /// </summary>
        private Person(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException(nameof(info));

            _personID = info.GetInt32("PersonID");
            _isActive = info.GetBoolean("IsActive");
            _firstName = info.GetString("FirstName");
            _middleName = info.GetString("MiddleName");
            _lastName = info.GetString("LastName");
            _jobTitle = info.GetString("JobTitle");
            _emailAddress = info.GetString("EmailAddress");
        }

        /// <summary>
        /// The written keys mirror the property names. Renaming one also requires changing the same
        /// key in the constructor above.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException(nameof(info));
            
            info.AddValue("PersonID", PersonID);
            info.AddValue("IsActive", IsActive);
            info.AddValue("FirstName", FirstName);
            info.AddValue("MiddleName", MiddleName);
            info.AddValue("LastName", LastName);
            info.AddValue("JobTitle", JobTitle);
            info.AddValue("EmailAddress", EmailAddress);
        }
    }
}
