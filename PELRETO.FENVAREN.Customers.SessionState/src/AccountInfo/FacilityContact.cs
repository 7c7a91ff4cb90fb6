/*
 * Gives read-only access to one facility contact's person, job title, email and facility ID from a
 * data record. AccountInformation.ConstructFromContext wraps each loaded contact record in one of
 * these.
 */
using System;

namespace PELRETO.FENVAREN.AccountInfo
{
    [Serializable()]
    public sealed class FacilityContact
    {
        private readonly Data.FacilityContact _fields;

        internal FacilityContact(Data.FacilityContact fields) { _fields = fields; }

        public int PersonID { get { return _fields.PersonID; } }
        public string PersonName { get { return _fields.PersonName; } }
        public string JobTitle { get { return _fields.JobTitle; } }
        public string EmailAddress { get { return _fields.EmailAddress; } }
        public int FacilityID { get { return _fields.FacilityID; } }
    }
}
