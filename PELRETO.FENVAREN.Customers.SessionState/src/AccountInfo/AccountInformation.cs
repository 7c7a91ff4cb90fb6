/*
 * Exposes one account's details and its facility contacts as read-only pass-through properties
 * over a data record. Load asks the persistence manager for the entity keyed by a location ID,
 * with no options. The persistence manager builds it through the Surrogate that the static
 * constructor registers. The surrogate opens a LoadContext over the loaded data, and
 * ConstructFromContext reads the account record and contact records from the repository while that
 * context is open. ConstructFromContext is also called by LocationContext's own surrogate inside
 * its LoadContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELRETO.FENVAREN.AccountInfo.Data;

namespace PELRETO.FENVAREN.AccountInfo
{
    [Serializable()]
    public sealed class AccountInformation
    {
        private readonly Data.AccountInformation _fields;
        private readonly IList<FacilityContact> _facilityContacts;

        /// <summary>
        /// Registration runs before the first use of any static member, such as Load, so the
        /// persistence layer can already build this type when it is asked to.
        /// </summary>
        static AccountInformation() { GALRALIX.LordaLin.SingleMalt.Lifetime.EntityFactory.Register(new Surrogate()); }

        private AccountInformation(Data.AccountInformation fields, IList<FacilityContact> contacts)
        {
            _fields = fields;
            _facilityContacts = contacts;
        }

        /// <summary>
        /// Reads from whatever LoadContext is currently open, so callers must open one first. Both
        /// the Surrogate here and LocationContext's surrogate do so.
        /// </summary>
        internal static AccountInformation ConstructFromContext()
        {
            var accountInfo = GALRALIX.LordaLin.SingleMalt.Containment.Repository<Data.AccountInformation>.Single();
            // Each contact record is wrapped in a FacilityContact, and ToList collects them into
            // the list that FacilityContacts returns.
            var contacts = GALRALIX.LordaLin.SingleMalt.Containment.Repository<Data.FacilityContact>.Select(c => new FacilityContact(c)).ToList();

            return new AccountInformation(accountInfo, contacts);
        }

        public static AccountInformation Load(int locationID)
        {
            // The ID is wrapped in the account data identifier, and no persistence options are
            // passed.
            return GALRALIX.LordaLin.SingleMalt.Persistence.PersistenceManager<AccountInformation>.LoadEntity(
                new Data.AccountInformation.Identifier(locationID), null);
        }

        /// <summary>
        /// The account owner's PersonID
        /// </summary>
        public int PersonId { get { return _fields.PersonId; } }

        /// <summary>
        /// Indicates whether this user is a FENVAREN employee.
        /// </summary>
        public Boolean IsFenvarenUser { get { return _fields.IsFenvarenUser; } }

        /// <summary>
        /// Indicates whether this user is an LP separation child account.
        /// </summary>
        public Boolean HasLPAccess { get { return _fields.HasLPAccess; } }

        /// <summary>
        /// Indicates whether this user is a DEP separation child account.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DEP")]
        public Boolean HasDEPAccess { get { return _fields.HasDEPAccess; } }

        /// <summary>
        /// Indicates whether this user is a work order separation child account.
        /// </summary>
        public Boolean HasWOAccess { get { return _fields.HasWOAccess; } }

        public Boolean HasMobileAccess { get { return _fields.HasMobileAccess; } }

        public Boolean HasEquipSelfServiceAccess { get { return _fields.HasEquipSelfServiceAccess; } }

        public string RepSignature { get { return _fields.RepSignature; } }

        public string RepPhoneNumber { get { return _fields.RepPhoneNumber; } }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        public string RepImageUrl { get { return _fields.RepImageUrl; } }

        public string RepEmail { get { return _fields.RepEmail; } }

        public IList<FacilityContact> FacilityContacts { get { return _facilityContacts; } }

        public string FirstName { get { return _fields.FirstName; } }

        public string LastName { get { return _fields.LastName; } }

        public Boolean WorkOrdersOnly { get { return _fields.WorkOrdersOnly; } }

        /// <summary>
        /// Indicates whether the logged in person is linked to a location.
        /// </summary>
        public Boolean IsLinkedToLocation { get { return _fields.IsLinkedToLocation; } }

        /// <summary>
        /// A 10-character number such as 5551234567 becomes (555) 123-4567, which is 14 characters
        /// and matches the builder's capacity. Any other length is returned unchanged.
        /// </summary>
        public string FormattedRepPhone
        {
            get
            {
                var b = new StringBuilder(14);

                if (RepPhoneNumber.Length == 10)
                {
                    b.Append("(").Append(RepPhoneNumber.Substring(0, 3)).Append(") ")
                        .Append(RepPhoneNumber.Substring(3, 3)).Append("-")
                        .Append(RepPhoneNumber.Substring(6, 4));
                }
                else
                {
                    b.Append(RepPhoneNumber);
                }

                return b.ToString();
            }
        }

        /// <summary>
        /// Trim removes the joining space when one part is empty. For example, FirstName "Ann" with
        /// an empty LastName gives "Ann".
        /// </summary>
        public string FullName { get { return (FirstName + " " + LastName).Trim(); } }

        /// <summary>
        /// The options are ignored, and the result always holds exactly one instance.
        /// </summary>
        private sealed class Surrogate : GALRALIX.LordaLin.SingleMalt.Lifetime.IEntityFactory<AccountInformation>
        {
            public ICollection<AccountInformation> ConstructAll(IEnumerable<object> data, GALRALIX.LordaLin.SingleMalt.Persistence.PersistenceOptions options)
            {
                // The LoadContext must stay open while ConstructFromContext reads the repository,
                // so the construction happens inside the using block.
                using (new GALRALIX.LordaLin.SingleMalt.Containment.LoadContext(data))
                    return new AccountInformation[] { ConstructFromContext() };
            }
        }
    }
}
