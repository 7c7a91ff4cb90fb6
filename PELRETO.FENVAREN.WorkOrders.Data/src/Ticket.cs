/*
 * Holds one work-order ticket as a serializable value type, along with three nested value types:
 * Identifier names a ticket, FromFacilityCriteria picks a facility, and SearchCriteria carries
 * search filters. A Ticket is keyed by its facility and ticket numbers, which are read-only. The
 * six person-name fields are read-only as well, and everything else has a public setter that
 * changes only the copy being held. ReplaceIdentifier rebuilds a ticket through the full
 * constructor to give it a new ticket number. Ticket and Identifier serialize in one of two key
 * layouts, chosen by Versioning.IsServing2011Interface, so the writing and reading sides must use
 * the same setting. The alternate layout selected by that flag stores absent numbers and dates as
 * zero and turns zeros back into null when reading.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
    /// <summary>
    /// Because Ticket is a value type, assigning, passing or returning it copies every field, and a
    /// setter changes only the variable it is called on. A ticket taken from a collection or a
    /// property must be stored back for a change to stick. ISerializable replaces the default
    /// field-by-field format, so the private constructor and GetObjectData must both name every
    /// field that is to be carried.
    /// </summary>
    [Serializable]
    public struct Ticket : IEquatable<Ticket>, ISerializable
    {
        #region Constants

        /// <summary>
        /// These are public string names for callers. Within this struct only IsNewOption is read.
        /// </summary>
        public const string OptionOnlyOpenCount = "OnlyOpenCount";

        public const string OutputOpenCount = "OpenCount";

        public const string OutputTotalCount = "TotalCount";

        /// <summary>
        /// This is also the key under which _isNew is written and read in both serialization
        /// layouts. Changing its text changes the stored format, and data written under the old key
        /// would then fail to read with a SerializationException.
        /// </summary>
        public const string IsNewOption = "IsNew";

        #endregion Constants

        #region Instance Fields  

        /// <summary>
        /// Together with _ticketID this forms the ticket's key, and hash and equality start from
        /// these two fields. Both are readonly, so only a constructor sets them, which is why
        /// ReplaceIdentifier builds a whole new ticket.
        /// </summary>
        private readonly int _facilityID;

        private readonly int _ticketID;

        #region Mutable fields

        /// <summary>
        /// Fields from here to _lastUpdatedTimestampUtc have public setters that store whatever
        /// they are given. Nothing in this struct checks for null strings or out-of-range numbers.
        /// </summary>
        private string _customerReferenceNumber;

        private string _title;

        private string _description;

        /// <summary>
        /// Null means no category here. The alternate layout writes null as 0 and reads 0 back as
        /// null, so a category whose number really is 0 comes back as null after a round trip
        /// through that layout.
        /// </summary>
        private byte? _categoryID;

        private string _customCategoryName;

        /// <summary>
        /// This is a plain byte in both layouts, so it is never flattened or turned into null.
        /// </summary>
        private byte _priorityID;

        private string _priorityChangeReason;

        private string _roomOrArea;

        private string _whereLocated;

        /// <summary>
        /// This follows the same zero-for-null rule as _categoryID in the alternate layout, where
        /// it is sent under the key ItemID.
        /// </summary>
        private int? _assetID;

        /// <summary>
        /// The six asset detail fields, from the serial number through the asset description, are
        /// set only by the public constructor. The serialization constructor sets them to null, and
        /// GetObjectData writes none of them in either layout. They therefore survive copies in
        /// memory but not a serialize and deserialize round trip.
        /// </summary>
        private string _assetSerialNumber;

        private string _assetBuildingName;

        private string _assetWhereLocated;

        private string _assetManufacturerName;

        private string _assetModelNumber;

        private string _assetDescription;

        /// <summary>
        /// Unlike the six detail fields above, this one is serialized in both layouts, under
        /// OtherItemDescription or CustomAssetDescription.
        /// </summary>
        private string _customAssetDescription;

        private string _repairWarranty;

        private string _repairNotes;

        /// <summary>
        /// Null means unassigned. The alternate layout sends it as 0 under AssignedTo and reads 0
        /// back as null.
        /// </summary>
        private int? _assignedToPersonID;

        private string _customAssignedToName;

        /// <summary>
        /// In the alternate layout the due date travels as raw ticks, with 0 standing for null. On
        /// reading it is rebuilt without its original DateTimeKind.
        /// </summary>
        private DateTime? _dueDate;

        /// <summary>
        /// Like _priorityID, this is a byte carried as-is in both layouts.
        /// </summary>
        private byte _statusID;

        private string _statusComments;

        private bool _isExternalEntry;

        /// <summary>
        /// This is serialized under the IsNewOption key in both layouts.
        /// </summary>
        private bool _isNew;

        private bool _isClosed;

        private bool _wasEverClosed;

        /// <summary>
        /// In the alternate layout null is sent as 0 under ClosedWho. A person number of 0 would
        /// read back as null.
        /// </summary>
        private int? _closedByPersonID;

        /// <summary>
        /// In the alternate layout this uses the same ticks-with-0-for-null rule as _dueDate.
        /// </summary>
        private DateTime? _closedTimestampUtc;

        private int _createdByPersonID;

        /// <summary>
        /// This cannot be null. The alternate layout sends its raw ticks with no null check, so a
        /// default DateTime goes out as 0 and comes back as DateTime.MinValue.
        /// </summary>
        private DateTime _createdTimestampUtc;

        private int _lastUpdatedByPersonID;

        private DateTime _lastUpdatedTimestampUtc;

        #endregion Mutable fields 

        #region Immutable readonly fields 

        /// <summary>
        /// The six person-name fields have getters only and are set solely by a constructor, so
        /// changing a displayed name means building a new Ticket. None of them is compared by
        /// Equals.
        /// </summary>
        private readonly string _assignedToFirstName;

        private readonly string _assignedToLastName;

        private readonly string _createdByFirstName;

        private readonly string _createdByLastName;

        private readonly string _lastUpdatedByFirstName;

        private readonly string _lastUpdatedByLastName;

        #endregion Immutable readonly fields 

        #endregion Instance Fields 

        #region Constructor and Initialization 

        /// <summary>Initializes all the fields to the specified values.</summary>
        public Ticket(
              int ticketID
            , int facilityID
            , string customerReferenceNumber
            , string title
            , string description
            , byte? categoryID
            , string customCategoryName
            , byte priorityID
            , string priorityChangeReason
            , string roomOrArea
            , string whereLocated
            , int? assetID
            , string assetSerialNumber
            , string assetBuildingName
            , string assetWhereLocated
            , string assetManufacturerName
            , string assetModelNumber
            , string assetDescription
            , string customAssetDescription
            , string repairWarranty
            , string repairNotes
            , int? assignedToPersonID
            , string customAssignedToName
            , DateTime? dueDate
            , byte statusID
            , string statusComments
            , bool isNew
            , bool isClosed
            , bool wasEverClosed
            , int? closedByPersonID
            , DateTime? closedTimestampUtc
            , int createdByPersonID
            , DateTime createdTimestampUtc
            , int lastUpdatedByPersonID
            , DateTime lastUpdatedTimestampUtc
            , string assignedToFirstName
            , string assignedToLastName
            , string createdByFirstName
            , string createdByLastName
            , string lastUpdatedByFirstName
            , string lastUpdatedByLastName
            , bool isExternalEntry
        )
        {
            // The parameter order puts ticketID before facilityID, the reverse of Identifier's
            // constructor. With this many positional arguments of repeated types, swapping two
            // ints or two strings still compiles.
            _facilityID = facilityID;
            _ticketID = ticketID;
            _customerReferenceNumber = customerReferenceNumber;
            _title = title;
            _description = description;
            _categoryID = categoryID;
            _customCategoryName = customCategoryName;
            _priorityID = priorityID;
            _priorityChangeReason = priorityChangeReason;
            _roomOrArea = roomOrArea;
            _whereLocated = whereLocated;
            _assetID = assetID;
            _assetSerialNumber = assetSerialNumber;
            _assetBuildingName = assetBuildingName;
            _assetWhereLocated = assetWhereLocated;
            _assetManufacturerName = assetManufacturerName;
            _assetModelNumber = assetModelNumber;
            _assetDescription = assetDescription;
            _customAssetDescription = customAssetDescription;
            _repairNotes = repairNotes;
            _repairWarranty = repairWarranty;
            _assignedToPersonID = assignedToPersonID;
            _customAssignedToName = customAssignedToName;
            _dueDate = dueDate;
            _statusID = statusID;
            _statusComments = statusComments;
            _isNew = isNew;
            _isClosed = isClosed;
            _wasEverClosed = wasEverClosed;
            _closedByPersonID = closedByPersonID;
            _closedTimestampUtc = closedTimestampUtc;
            _createdByPersonID = createdByPersonID;
            _createdTimestampUtc = createdTimestampUtc;
            _lastUpdatedByPersonID = lastUpdatedByPersonID;
            _lastUpdatedTimestampUtc = lastUpdatedTimestampUtc;
            _assignedToFirstName = assignedToFirstName;
            _assignedToLastName = assignedToLastName;
            _createdByFirstName = createdByFirstName;
            _createdByLastName = createdByLastName;
            _lastUpdatedByFirstName = lastUpdatedByFirstName;
            _lastUpdatedByLastName = lastUpdatedByLastName;
            _isExternalEntry = isExternalEntry;
        }

        #endregion Constructor and Initialization 

        #region Services 

        /// <summary>Returns a ticket with all the contents of this ticket given a new identifier.</summary>
        public Ticket ReplaceIdentifier(int newTicketID)
        {
            // This builds a fresh ticket through the full constructor because _ticketID is
            // readonly and cannot be reassigned on a copy. Only the ticket number changes:
            // facility 12, ticket 40 replaced with 95 gives facility 12, ticket 95, with every
            // other value the same. The arguments must stay in the constructor's parameter order,
            // and any parameter added to the constructor has to be supplied here as well.
            return new Ticket(
                  newTicketID
                , FacilityID
                , CustomerReferenceNumber
                , Title
                , Description
                , CategoryID
                , CustomCategoryName
                , PriorityID
                , PriorityChangeReason
                , RoomOrArea
                , WhereLocated
                , AssetID
                , AssetSerialNumber
                , AssetBuildingName
                , AssetWhereLocated
                , AssetManufacturerName
                , AssetModelNumber
                , AssetDescription
                , CustomAssetDescription
                , RepairWarranty
                , RepairNotes
                , AssignedToPersonID
                , CustomAssignedToName
                , DueDate
                , StatusID
                , StatusComments
                , IsNew
                , IsClosed
                , WasEverClosed
                , ClosedByPersonID
                , ClosedTimestampUtc
                , CreatedByPersonID
                , CreatedTimestampUtc
                , LastUpdatedByPersonID
                , LastUpdatedTimestampUtc
                , AssignedToFirstName
                , AssignedToLastName
                , CreatedByFirstName
                , CreatedByLastName
                , LastUpdatedByFirstName
                , LastUpdatedByLastName
                , IsExternalEntry
            );
        }

        /// <summary>Same as the one-parameter method ReplaceIdentifier, except that if the ticket ID does not match this ticket, it just returns a copy of this ticket with the same identifier.</summary>
        /// <remarks>This method is useful for a message handler so that you don't have to figure out whether or not the message is for you.</remarks>
        public Ticket ReplaceIdentifier(int oldTicketID, int newTicketID)
        {
            // Returning this hands back a copy of the value, so the caller never shares state with
            // the original. For example, a ticket with number 40 given (40, 95) comes back as
            // number 95. The same ticket given (41, 95) comes back unchanged as number 40.
            return TicketID == oldTicketID ? ReplaceIdentifier(newTicketID) : this;
        }

        #endregion Services 

        #region Properties 

        #region Identifier Properties 

        /// <summary>
        /// The two key properties have no setters, so they can change only by constructing a new
        /// ticket.
        /// </summary>
        public int FacilityID { get { return _facilityID; } }

        public int TicketID { get { return _ticketID; } }

        #endregion Identifier Properties 

        #region Mutable Properties using mutable properties 

        /// <summary>
        /// Setters in this region write straight to the backing field, with no checks and no change
        /// tracking. On a struct they compile only against an assignable variable, not against a
        /// value returned from a method or a property.
        /// </summary>
        public string CustomerReferenceNumber
        {
            get { return _customerReferenceNumber; }
            set { _customerReferenceNumber = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public byte? CategoryID
        {
            get { return _categoryID; }
            set { _categoryID = value; }
        }

        public string CustomCategoryName
        {
            get { return _customCategoryName; }
            set { _customCategoryName = value; }
        }

        public byte PriorityID
        {
            get { return _priorityID; }
            set { _priorityID = value; }
        }

        public string PriorityChangeReason
        {
            get { return _priorityChangeReason; }
            set { _priorityChangeReason = value; }
        }

        public string RoomOrArea
        {
            get { return _roomOrArea; }
            set { _roomOrArea = value; }
        }

        public string WhereLocated
        {
            get { return _whereLocated; }
            set { _whereLocated = value; }
        }

        public int? AssetID
        {
            get { return _assetID; }
            set { _assetID = value; }
        }

        public string AssetSerialNumber
        {
            get { return _assetSerialNumber; }
            set { _assetSerialNumber = value; }
        }

        public string AssetBuildingName
        {
            get { return _assetBuildingName; }
            set { _assetBuildingName = value; }
        }

        public string AssetWhereLocated
        {
            get { return _assetWhereLocated; }
            set { _assetWhereLocated = value; }
        }

        public string AssetManufacturerName
        {
            get { return _assetManufacturerName; }
            set { _assetManufacturerName = value; }
        }

        public string AssetModelNumber
        {
            get { return _assetModelNumber; }
            set { _assetModelNumber = value; }
        }

        public string AssetDescription
        {
            get { return _assetDescription; }
            set { _assetDescription = value; }
        }

        public string CustomAssetDescription
        {
            get { return _customAssetDescription; }
            set { _customAssetDescription = value; }
        }

        public string RepairWarranty
        {
            get { return _repairWarranty; }
            set { _repairWarranty = value; }
        }

        public string RepairNotes
        {
            get { return _repairNotes; }
            set { _repairNotes = value; }
        }

        public int? AssignedToPersonID
        {
            get { return _assignedToPersonID; }
            set { _assignedToPersonID = value; }
        }

        public string CustomAssignedToName
        {
            get { return _customAssignedToName; }
            set { _customAssignedToName = value; }
        }

        public DateTime? DueDate
        {
            get { return _dueDate; }
            set { _dueDate = value; }
        }

        public byte StatusID
        {
            get { return _statusID; }
            set { _statusID = value; }
        }

        public string StatusComments
        {
            get { return _statusComments; }
            set { _statusComments = value; }
        }

        public bool IsExternalEntry
        {
            get { return _isExternalEntry; }
            set { _isExternalEntry = value; }
        }

        #endregion Mutable Properties using mutable properties
        #region Mutable Properties using immutable properties

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other properties to modify the ticket.</summary>
        public bool IsNew
        {
            // This and the following setters also write straight through.
            get { return _isNew; }
            set { _isNew = value; }
        }

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other methods for writing.</summary>
        public bool IsClosed
        {
            // Nothing in this struct ties IsClosed, WasEverClosed, ClosedByPersonID and
            // ClosedTimestampUtc to one another. Keeping them consistent when setting them is left
            // to the caller.
            get { return _isClosed; }
            set { _isClosed = value; }
        }

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other methods for writing.</summary>
        public bool WasEverClosed
        {
            get { return _wasEverClosed; }
            set { _wasEverClosed = value; }
        }

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other methods for writing.</summary>
        public int? ClosedByPersonID
        {
            get { return _closedByPersonID; }
            set { _closedByPersonID = value; }
        }

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other methods for writing.</summary>
        public DateTime? ClosedTimestampUtc
        {
            get { return _closedTimestampUtc; }
            set { _closedTimestampUtc = value; }
        }

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other methods for writing.</summary>
        public int CreatedByPersonID
        {
            get { return _createdByPersonID; }
            set { _createdByPersonID = value; }
        }

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other methods for writing.</summary>
        public DateTime CreatedTimestampUtc
        {
            get { return _createdTimestampUtc; }
            set { _createdTimestampUtc = value; }
        }

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other methods for writing.</summary>
        public int LastUpdatedByPersonID
        {
            get { return _lastUpdatedByPersonID; }
            set { _lastUpdatedByPersonID = value; }
        }

        /// <summary>This is exposed specifically for data access layer reconstitution purposes.  Use the other methods for writing.</summary>
        public DateTime LastUpdatedTimestampUtc
        {
            get { return _lastUpdatedTimestampUtc; }
            set { _lastUpdatedTimestampUtc = value; }
        }

        #endregion Mutable Properties using immutable fields 
        #region Immutable Properties using immutable fields 

        /// <summary>
        /// These getters return the readonly name fields. With no setters, a changed name needs a
        /// new Ticket built through the constructor.
        /// </summary>
        public string AssignedToFirstName { get { return _assignedToFirstName; } }

        public string AssignedToLastName { get { return _assignedToLastName; } }

        public string CreatedByFirstName { get { return _createdByFirstName; } }

        public string CreatedByLastName { get { return _createdByLastName; } }

        public string LastUpdatedByFirstName { get { return _lastUpdatedByFirstName; } }

        public string LastUpdatedByLastName { get { return _lastUpdatedByLastName; } }

        #endregion Immutable Properties using immutable fields

        #endregion Properties 

        #region Equality

        /// <summary>
        /// The hash uses only the two key numbers. This is consistent with Equals, since tickets
        /// that compare equal must share both numbers. Because XOR is symmetric, facility 5 with
        /// ticket 3 and facility 3 with ticket 5 both hash to 6, and Equals then tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return FacilityID ^ TicketID;
        }

        public override bool Equals(object obj)
        {
            // The `as Ticket?` conversion yields null both for a null argument and for any other
            // type, including a boxed Identifier. Those cases therefore return false instead of
            // throwing.
            var asType = obj as Ticket?;
            return asType.HasValue && Equals(asType.Value);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Comparing all fields is required until a better solution for offline identifiers is found.")]
        public bool Equals(Ticket other)
        {
            // The comparison goes field by field and stops at the first difference. Strings use
            // ==, which compares contents ordinally and treats two nulls as equal. Nullable
            // members compare equal when both are null and unequal when only one is. The ticket
            // number and facility come first, so tickets with different keys are rejected before
            // any string is compared.
            return (
                   _ticketID == other.TicketID
                && _facilityID == other.FacilityID
                && _customerReferenceNumber == other.CustomerReferenceNumber
                && _title == other.Title
                && _description == other.Description
                && _categoryID == other.CategoryID
                && _customCategoryName == other.CustomCategoryName
                && _priorityID == other.PriorityID
                && _priorityChangeReason == other.PriorityChangeReason
                && _roomOrArea == other.RoomOrArea
                && _whereLocated == other.WhereLocated
                && _assetID == other.AssetID
                && _assetSerialNumber == other.AssetSerialNumber
                && _assetBuildingName == other.AssetBuildingName
                && _assetManufacturerName == other.AssetManufacturerName
                && _assetModelNumber == other.AssetModelNumber
                && _assetDescription == other.AssetDescription
                && _customAssetDescription == other.CustomAssetDescription
                && _assignedToPersonID == other.AssignedToPersonID
                && _customAssignedToName == other.CustomAssignedToName
                && _dueDate == other.DueDate
                && _statusID == other.StatusID
                && _statusComments == other.StatusComments
                && _isNew == other.IsNew
                && _isClosed == other.IsClosed
                && _wasEverClosed == other.WasEverClosed
                && _closedByPersonID == other.ClosedByPersonID
                && _closedTimestampUtc == other.ClosedTimestampUtc
                && _createdByPersonID == other.CreatedByPersonID
                && _createdTimestampUtc == other.CreatedTimestampUtc
                && _lastUpdatedByPersonID == other.LastUpdatedByPersonID
                && _lastUpdatedTimestampUtc == other.LastUpdatedTimestampUtc
                && _isExternalEntry == other.IsExternalEntry
            );
        }

        public static bool operator ==(Ticket left, Ticket right)
        {
            // Both operands are values and cannot be null, so both operators simply defer to the
            // typed Equals.
            return left.Equals(right);
        }

        public static bool operator !=(Ticket left, Ticket right)
        {
            return !left.Equals(right);
        }

        #endregion Equality 

        /// <summary>
        /// Each read builds a new Identifier from this ticket's facility and ticket numbers, in
        /// Identifier's facility-first order. The Obsolete attribute makes every use of this
        /// property a compiler warning.
        /// </summary>
        [Obsolete("This is only for compatibility with the 2011 persistence interface.  FUTURE: Remove this.")]
        public Identifier Identifier2011 { get { return new Identifier(FacilityID, TicketID); } }

        #region Distributed Service Compatibility using serialization 

        /// <summary>
        /// The formatter calls this with the values GetObjectData wrote. The branch taken must
        /// match the branch used when writing, because the two layouts use different key names,
        /// such as WorkOrderID versus TicketID. A key that is missing makes SerializationInfo throw
        /// SerializationException.
        /// </summary>
        private Ticket(SerializationInfo info, StreamingContext context)
        {
            if (info == null) { throw new ArgumentNullException("info"); }

            // The flag is consulted at read time. A stream written with the other setting fails on
            // its first key rather than producing a partly filled ticket.
            if (Versioning.IsServing2011Interface)
            {
                // The alternate layout stores the nullable numbers as plain values with 0 for
                // null. Each is read with a non-null getter and passed through ToNullIfDefault, so
                // for example CategoryID 0 becomes null and 7 stays 7.
                _ticketID = info.GetInt32("WorkOrderID");
                _facilityID = info.GetInt32("LocationBusinessUnitID");
                _customerReferenceNumber = info.GetString("CustomerReferenceNumber");
                _title = info.GetString("Title");
                _description = info.GetString("Description");
                _categoryID = ToNullIfDefault(info.GetByte("CategoryID"));
                _customCategoryName = info.GetString("OtherCategoryDescription");
                _priorityID = info.GetByte("PriorityID");
                _priorityChangeReason = info.GetString("PriorityChangeReason");
                _roomOrArea = info.GetString("ApartmentOrRoomNumber");
                _whereLocated = info.GetString("WhereLocated");
                _assetID = ToNullIfDefault(info.GetInt32("ItemID"));

                // the 2011 interface doesn't support these yet
                _assetSerialNumber = null;
                // The explicit nulls here and below keep every field assigned, as struct
                // constructors require before C# 11, even though no value is read for these
                // fields.
                _assetBuildingName = null;
                _assetWhereLocated = null;
                _assetManufacturerName = null;
                _assetModelNumber = null;
                _assetDescription = null;

                _customAssetDescription = info.GetString("OtherItemDescription");
                _repairWarranty = info.GetString("RepairWarranty");
                _repairNotes = info.GetString("RepairNotes");
                _assignedToPersonID = ToNullIfDefault(info.GetInt32("AssignedTo"));
                _customAssignedToName = info.GetString("AssignedToOther");
                // A due date of 0 ticks means no date. Any other value is rebuilt with new
                // DateTime(ticks), which gives DateTimeKind.Unspecified rather than Utc.
                long dueDateTicks = info.GetInt64("DueDateTicks");
                _dueDate = dueDateTicks == 0 ? (DateTime?)null : new DateTime(dueDateTicks);
                _statusID = info.GetByte("StatusID");
                _statusComments = info.GetString("StatusComments");
                _isNew = info.GetBoolean(IsNewOption);
                _isClosed = info.GetBoolean("IsClosed");
                _wasEverClosed = info.GetBoolean("WasEverClosed");
                _closedByPersonID = ToNullIfDefault(info.GetInt32("ClosedWho"));
                // The closed time uses the same rule as the due date: 0 ticks gives null, and any
                // other value becomes an Unspecified-kind DateTime.
                long closedTimestampUtcTicks = info.GetInt64("ClosedWhenUTCTicks");
                _closedTimestampUtc = closedTimestampUtcTicks == 0 ? (DateTime?)null : new DateTime(closedTimestampUtcTicks);
                _createdByPersonID = info.GetInt32("CreatedWho");
                // The created and updated times are never null, so their ticks are used as-is. A
                // stored 0 here becomes DateTime.MinValue, not null.
                _createdTimestampUtc = new DateTime(info.GetInt64("CreatedWhenUTCTicks"));
                _lastUpdatedByPersonID = info.GetInt32("UpdatedWho");
                _lastUpdatedTimestampUtc = new DateTime(info.GetInt64("UpdatedWhenUTCTicks"));

                // The names start out empty so that each field is definitely assigned before the
                // try block below. That block may stop partway.
                _assignedToFirstName = string.Empty;
                _assignedToLastName = string.Empty;
                _createdByFirstName = string.Empty;
                _createdByLastName = string.Empty;
                _lastUpdatedByFirstName = string.Empty;
                _lastUpdatedByLastName = string.Empty;

                // The reads run in order, and GetString throws SerializationException on the first
                // key that is absent. A stream carrying only some names keeps those read before
                // that point. For example, if CreatedWhoFirstName is absent, both assigned-to
                // names are filled and the other four stay empty.
                try // Ignore if not available.
                {
                    _assignedToFirstName = info.GetString("AssignedToFirstName");
                    _assignedToLastName = info.GetString("AssignedToLastName");
                    _createdByFirstName = info.GetString("CreatedWhoFirstName");
                    _createdByLastName = info.GetString("CreatedWhoLastName");
                    _lastUpdatedByFirstName = info.GetString("UpdatedWhoFirstName");
                    _lastUpdatedByLastName = info.GetString("UpdatedWhoLastName");
                }
                catch (SerializationException)
                {
                }

                // This read sits outside the try, so IsExternalEntry is still required. A stream
                // without it throws even though the names may be missing.
                _isExternalEntry = info.GetBoolean("IsExternalEntry");
            }
            else
            {
                // SerializationInfo looks values up by name, so the order of reads here need not
                // match the order of writes in GetObjectData.
                _facilityID = info.GetInt32("FacilityID");
                _ticketID = info.GetInt32("TicketID");
                _customerReferenceNumber = info.GetString("CustomerReferenceNumber");
                _title = info.GetString("Title");
                _description = info.GetString("Description");
                // Nullable values are read with the GetNullable readers, against the same keys
                // under which GetObjectData stores the boxed nullables.
                _categoryID = info.GetNullableByte("CategoryID");
                _customCategoryName = info.GetString("CustomCategoryName");
                _priorityID = info.GetByte("PriorityID");
                _priorityChangeReason = info.GetString("PriorityChangeReason");
                _roomOrArea = info.GetString("RoomOrArea");
                _whereLocated = info.GetString("WhereLocated");
                _assetID = info.GetNullableInt32("AssetID");
                // This layout does not carry the asset detail fields either, so they always come
                // back null.
                _assetSerialNumber = null;
                _assetBuildingName = null;
                _assetWhereLocated = null;
                _assetManufacturerName = null;
                _assetModelNumber = null;
                _assetDescription = null;
                _customAssetDescription = info.GetString("CustomAssetDescription");
                _repairWarranty = info.GetString("RepairWarranty");
                _repairNotes = info.GetString("RepairNotes");
                _assignedToPersonID = info.GetNullableInt32("AssignedToPersonID");
                _customAssignedToName = info.GetString("CustomAssignedToName");
                // The ticket's dates are read with the Utc-named readers. SearchCriteria reads its
                // dates with GetNullableDateTime instead.
                _dueDate = info.GetNullableDateTimeUtc("DueDate");
                _statusID = info.GetByte("StatusID");
                _statusComments = info.GetString("StatusComments");
                _isNew = info.GetBoolean(IsNewOption);
                _isClosed = info.GetBoolean("IsClosed");
                _wasEverClosed = info.GetBoolean("WasEverClosed");
                _closedByPersonID = info.GetNullableInt32("ClosedByPersonID");
                _closedTimestampUtc = info.GetNullableDateTimeUtc("ClosedTimestampUTC");
                _createdByPersonID = info.GetInt32("CreatedByPersonID");
                _createdTimestampUtc = info.GetDateTimeUtc("CreatedTimestampUTC");
                _lastUpdatedByPersonID = info.GetInt32("LastUpdatedByPersonID");
                _lastUpdatedTimestampUtc = info.GetDateTimeUtc("LastUpdatedTimestampUTC");
                // Unlike the alternate branch, all six names are required here, and a missing one
                // throws.
                _assignedToFirstName = info.GetString("AssignedToFirstName");
                _assignedToLastName = info.GetString("AssignedToLastName");
                _createdByFirstName = info.GetString("CreatedByFirstName");
                _createdByLastName = info.GetString("CreatedByLastName");
                _lastUpdatedByFirstName = info.GetString("LastUpdatedByFirstName");
                _lastUpdatedByLastName = info.GetString("LastUpdatedByLastName");
                _isExternalEntry = info.GetBoolean("IsExternalEntry");
            }
        }

        /// <summary>
        /// This is an explicit interface implementation, so it is reached only through
        /// ISerializable, as formatters call it. Every key written here must be read under the same
        /// name by the private constructor above.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) { throw new ArgumentNullException("info"); }

            // This is the same flag the constructor checks. Data written under one setting cannot
            // be read under the other, because the key names differ.
            if (Versioning.IsServing2011Interface)
            {
                info.AddValue("WorkOrderID", _ticketID);
                info.AddValue("LocationBusinessUnitID", _facilityID);
                info.AddValue("CustomerReferenceNumber", _customerReferenceNumber);
                info.AddValue("Title", _title);
                info.AddValue("Description", _description);
                // Nulls are flattened with GetValueOrDefault, so null and 0 both go out as 0 and
                // both read back as null.
                info.AddValue("CategoryID", _categoryID.GetValueOrDefault());
                info.AddValue("OtherCategoryDescription", _customCategoryName);
                info.AddValue("PriorityID", _priorityID);
                info.AddValue("PriorityChangeReason", _priorityChangeReason);
                info.AddValue("ApartmentOrRoomNumber", _roomOrArea);
                info.AddValue("WhereLocated", _whereLocated);
                info.AddValue("ItemID", _assetID.GetValueOrDefault());
                info.AddValue("OtherItemDescription", _customAssetDescription);
                info.AddValue("RepairWarranty", _repairWarranty);
                info.AddValue("RepairNotes", _repairNotes);
                info.AddValue("AssignedTo", _assignedToPersonID.GetValueOrDefault());
                info.AddValue("AssignedToOther", _customAssignedToName);
                // A null due date goes out as 0 ticks. A set date goes out as its tick count only,
                // which drops its DateTimeKind.
                info.AddValue("DueDateTicks", _dueDate.HasValue ? _dueDate.Value.Ticks : 0);
                info.AddValue("StatusID", _statusID);
                info.AddValue("StatusComments", _statusComments);
                info.AddValue(IsNewOption, _isNew);
                info.AddValue("IsClosed", _isClosed);
                info.AddValue("WasEverClosed", _wasEverClosed);
                info.AddValue("ClosedWho", _closedByPersonID.GetValueOrDefault());
                info.AddValue("ClosedWhenUTCTicks", _closedTimestampUtc.HasValue ? _closedTimestampUtc.Value.Ticks : 0);
                info.AddValue("CreatedWho", _createdByPersonID);
                // Non-null dates are written as ticks with no sentinel, which matches the plain
                // new DateTime(ticks) on the reading side.
                info.AddValue("CreatedWhenUTCTicks", _createdTimestampUtc.Ticks);
                info.AddValue("UpdatedWho", _lastUpdatedByPersonID);
                info.AddValue("UpdatedWhenUTCTicks", _lastUpdatedTimestampUtc.Ticks);
                // The names go out under the CreatedWho and UpdatedWho key names that the reading
                // side tries inside its try block.
                info.AddValue("AssignedToFirstName", _assignedToFirstName);
                info.AddValue("AssignedToLastName", _assignedToLastName);
                info.AddValue("CreatedWhoFirstName", _createdByFirstName);
                info.AddValue("CreatedWhoLastName", _createdByLastName);
                info.AddValue("UpdatedWhoFirstName", _lastUpdatedByFirstName);
                info.AddValue("UpdatedWhoLastName", _lastUpdatedByLastName);
                info.AddValue("IsExternalEntry", IsExternalEntry);
            }
            else
            {
                // Nullable fields are passed to AddValue(string, object) directly. Boxing a
                // nullable with no value gives null, so the key is still written and the reader
                // always finds it.
                info.AddValue("FacilityID", _facilityID);
                info.AddValue("TicketID", _ticketID);
                info.AddValue("CustomerReferenceNumber", _customerReferenceNumber);
                info.AddValue("Title", _title);
                info.AddValue("Description", _description);
                info.AddValue("CategoryID", _categoryID);
                info.AddValue("CustomCategoryName", _customCategoryName);
                info.AddValue("PriorityID", _priorityID);
                info.AddValue("PriorityChangeReason", _priorityChangeReason);
                info.AddValue("RoomOrArea", _roomOrArea);
                info.AddValue("WhereLocated", _whereLocated);
                info.AddValue("AssetID", _assetID);
                info.AddValue("CustomAssetDescription", _customAssetDescription);
                info.AddValue("RepairWarranty", _repairWarranty);
                info.AddValue("RepairNotes", _repairNotes);
                info.AddValue("AssignedToPersonID", _assignedToPersonID);
                info.AddValue("CustomAssignedToName", _customAssignedToName);
                info.AddValue("DueDate", _dueDate);
                info.AddValue("StatusID", _statusID);
                info.AddValue("StatusComments", _statusComments);
                info.AddValue(IsNewOption, _isNew);
                info.AddValue("IsClosed", _isClosed);
                info.AddValue("WasEverClosed", _wasEverClosed);
                info.AddValue("ClosedByPersonID", _closedByPersonID);
                info.AddValue("ClosedTimestampUTC", _closedTimestampUtc);
                info.AddValue("CreatedByPersonID", _createdByPersonID);
                info.AddValue("CreatedTimestampUTC", _createdTimestampUtc);
                info.AddValue("LastUpdatedByPersonID", _lastUpdatedByPersonID);
                info.AddValue("LastUpdatedTimestampUTC", _lastUpdatedTimestampUtc);
                info.AddValue("AssignedToFirstName", _assignedToFirstName);
                info.AddValue("AssignedToLastName", _assignedToLastName);
                info.AddValue("CreatedByFirstName", _createdByFirstName);
                info.AddValue("CreatedByLastName", _createdByLastName);
                info.AddValue("LastUpdatedByFirstName", _lastUpdatedByFirstName);
                info.AddValue("LastUpdatedByLastName", _lastUpdatedByLastName);
                info.AddValue("IsExternalEntry", IsExternalEntry);
            }
        }

        /// <summary>
        /// This turns the alternate layout's zero sentinel back into null by comparing the value
        /// with default(T) through EqualityComparer&lt;T&gt;.Default. ToNullIfDefault(0) returns
        /// null and ToNullIfDefault(42) returns 42. It is internal, so other types in the assembly
        /// can call it.
        /// </summary>
        internal static T? ToNullIfDefault<T>(T value) where T : struct
        {
            return EqualityComparer<T>.Default.Equals(value, default(T)) ? (T?)null : value;
        }

        #endregion Distributed Service Compatibility using serialization 

        #region Structures: Identifier, FromFacilityCriteria, SearchCriteria

        /// <summary>An immutable identifier of a ticket from a client and associated facility.</summary>
        [Serializable]
        [IdentifierAttribute("PELRETO.FENVAREN.WorkOrders.Ticket, PELRETO.FENVAREN.WorkOrders, Version=0.0.0.0, Culture=neutral, PublicKeyToken=e3dc26dade2d75c8")]
        public struct Identifier : IEquatable<Identifier>, ISerializable
        {
            #region Instance Fields 

            /// <summary>
            /// Identifier holds only the two key numbers and has no setters. Its hash and equality
            /// therefore depend on values that cannot change after construction.
            /// </summary>
            private readonly int _facilityID;

            private readonly int _ticketID;

            #endregion Instance Fields 

            #region Properties 

            public int FacilityID { get { return _facilityID; } }

            public int TicketID { get { return _ticketID; } }

            #endregion Properties 

            #region Equality

            public override int GetHashCode()
            {
                // This uses the same XOR as Ticket.GetHashCode, so an Identifier and the Ticket it
                // names hash alike. Identifier(5, 3) and Identifier(3, 5) both give 6, which
                // Equals separates.
                return FacilityID ^ TicketID;
            }

            public override bool Equals(object obj)
            {
                // A null argument or any other type, including a boxed Ticket, converts to null
                // here and returns false.
                var asType = obj as Identifier?;
                return asType.HasValue && Equals(asType.Value);
            }

            public bool Equals(Identifier other)
            {
                // Equality requires both numbers to match.
                return other.FacilityID == FacilityID && other.TicketID == TicketID;
            }

            public static bool operator ==(Identifier left, Identifier right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(Identifier left, Identifier right)
            {
                return !left.Equals(right);
            }

            #endregion Equality

            #region Constructor and Initialization 

            /// <summary>
            /// The facility comes first here, the opposite of Ticket's constructor, which takes the
            /// ticket number first.
            /// </summary>
            public Identifier(int facilityID, int ticketID)
            {
                _facilityID = facilityID;
                _ticketID = ticketID;
            }

            #endregion Constructor and Initialization 

            #region Distributed Service Compatibility using serialization 

            /// <summary>
            /// This reads under the key names chosen by the same flag as Ticket: WorkOrderID and
            /// LocationBusinessUnitID in the alternate layout, TicketID and FacilityID otherwise.
            /// An Identifier must be read under the setting it was written with.
            /// </summary>
            private Identifier(SerializationInfo info, StreamingContext context)
            {
                if (info == null) { throw new ArgumentNullException("info"); }

                if (Versioning.IsServing2011Interface)
                {
                    _facilityID = info.GetInt32("LocationBusinessUnitID");
                    _ticketID = info.GetInt32("WorkOrderID");
                }
                else
                {
                    _facilityID = info.GetInt32("FacilityID");
                    _ticketID = info.GetInt32("TicketID");
                }
            }

            /// <summary>
            /// This mirrors the constructor's key names for each flag setting. Changing either side
            /// alone breaks reading.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) { throw new ArgumentNullException("info"); }

                if (Versioning.IsServing2011Interface)
                {
                    info.AddValue("LocationBusinessUnitID", _facilityID);
                    info.AddValue("WorkOrderID", _ticketID);
                }
                else
                {
                    info.AddValue("FacilityID", _facilityID);
                    info.AddValue("TicketID", _ticketID);
                }
            }

            #endregion Distributed Service Compatibility using serialization 
        }

        /// <summary>Criteria for searching tickets from within a facility.</summary>
        [Serializable]
        public struct FromFacilityCriteria : IEquatable<FromFacilityCriteria>, ISerializable
        {
            #region Instance Fields 

            /// <summary>
            /// This wraps a single facility number. Equality and the hash are just that number, so
            /// FromFacilityCriteria(12) hashes to 12.
            /// </summary>
            private readonly int _facilityID;

            #endregion Instance Fields 

            #region Properties 

            public int FacilityID { get { return _facilityID; } }

            #endregion Properties 

            #region Equality

            public override int GetHashCode()
            {
                return FacilityID;
            }

            public override bool Equals(object obj)
            {
                var asType = obj as FromFacilityCriteria?;
                return asType.HasValue && Equals(asType.Value);
            }

            public bool Equals(FromFacilityCriteria other)
            {
                return other.FacilityID == FacilityID;
            }

            public static bool operator ==(FromFacilityCriteria left, FromFacilityCriteria right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(FromFacilityCriteria left, FromFacilityCriteria right)
            {
                return !left.Equals(right);
            }

            #endregion Equality

            #region Constructor and Initialization 

            public FromFacilityCriteria(int facilityID)
            {
                _facilityID = facilityID;
            }

            #endregion Constructor and Initialization 

            #region Distributed Service Compatibility using serialization 

            /// <summary>
            /// Unlike Ticket and Identifier, this type ignores Versioning and always uses the
            /// FacilityID key.
            /// </summary>
            private FromFacilityCriteria(SerializationInfo info, StreamingContext context)
            {
                if (info == null) { throw new ArgumentNullException("info"); }
                _facilityID = info.GetInt32("FacilityID");
            }

            /// <summary>
            /// A single key is written, with the same name as the constructor reads, in every case.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) { throw new ArgumentNullException("info"); }

                info.AddValue("FacilityID", _facilityID);
            }

            #endregion Distributed Service Compatibility using serialization 
        }

        /// <summary>Criteria for searching ticket data externally.</summary>
        [Serializable]
        public struct SearchCriteria : ISerializable
        {
            #region Instance Fields

            /// <summary>
            /// Every field of SearchCriteria has a setter. No setter or constructor checks values,
            /// so ranges, window numbers and filter strings arrive exactly as given.
            /// </summary>
            private int _locationBusinessUnitID;

            private bool _includeDetailsAndHistory;

            private int? _workOrderIDFilter;

            private string _apartmentOrRoomNumberFilter;

            private string _titleFilter;

            private string _categoryDescriptionFilter;

            private byte? _statusIDFilter;

            private byte? _priorityIDFilter;

            private int? _createdWhoFilter;

            private string _assignedToFilter;

            private DateTime? _dueDateBeginFilter;

            private DateTime? _dueDateEndFilter;

            private DateTime? _closedWhenUtcBeginFilter;

            private DateTime? _closedWhenUtcEndFilter;

            private DateTime? _createdWhenUtcBeginFilter;

            private DateTime? _createdWhenUtcEndFilter;

            /// <summary>
            /// A default-constructed SearchCriteria has WindowPosition and WindowSize at 0 and
            /// every nullable filter null.
            /// </summary>
            private int _windowPosition;

            private int _windowSize;

            private byte? _sortField;

            private bool? _sortDirection;

            private int? _assetID;

            #endregion Instance Fields

            #region Constructor and Initialization 

            /// <summary>Initializes all the fields to the specified values.</summary>
            public SearchCriteria(
                int locationBusinessUnitID,
                bool includeDetailsAndHistory,
                int? workOrderIDFilter,
                string apartmentOrRoomNumberFilter,
                string titleFilter,
                string categoryDescriptionFilter,
                byte? statusIDFilter,
                byte? priorityIDFilter,
                int? createdWhoFilter,
                string assignedToFilter,
                DateTime? dueDateBeginFilter,
                DateTime? dueDateEndFilter,
                DateTime? closedWhenUtcBeginFilter,
                DateTime? closedWhenUtcEndFilter,
                DateTime? createdWhenUtcBeginFilter,
                DateTime? createdWhenUtcEndFilter,
                int windowPosition,
                int windowSize,
                byte? sortField,
                bool? sortDirection,
                int? assetID)
            {
                // Parameters map to fields one to one, in field order. The list has several
                // adjacent DateTime? begin and end pairs, so swapping a begin and an end still
                // compiles.
                _locationBusinessUnitID = locationBusinessUnitID;
                _includeDetailsAndHistory = includeDetailsAndHistory;
                _workOrderIDFilter = workOrderIDFilter;
                _apartmentOrRoomNumberFilter = apartmentOrRoomNumberFilter;
                _titleFilter = titleFilter;
                _categoryDescriptionFilter = categoryDescriptionFilter;
                _statusIDFilter = statusIDFilter;
                _priorityIDFilter = priorityIDFilter;
                _createdWhoFilter = createdWhoFilter;
                _assignedToFilter = assignedToFilter;
                _dueDateBeginFilter = dueDateBeginFilter;
                _dueDateEndFilter = dueDateEndFilter;
                _closedWhenUtcBeginFilter = closedWhenUtcBeginFilter;
                _closedWhenUtcEndFilter = closedWhenUtcEndFilter;
                _createdWhenUtcBeginFilter = createdWhenUtcBeginFilter;
                _createdWhenUtcEndFilter = createdWhenUtcEndFilter;
                _windowPosition = windowPosition;
                _windowSize = windowSize;
                _sortField = sortField;
                _sortDirection = sortDirection;
                _assetID = assetID;
            }

            #endregion Constructor and Initialization 

            #region Properties 

            /// <summary>
            /// This is the only criterion the hash uses.
            /// </summary>
            public int LocationBusinessUnitID
            {
                get { return _locationBusinessUnitID; }
                set { _locationBusinessUnitID = value; }
            }

            /// <summary>True to include history.</summary>
            public bool IncludeDetailsAndHistory
            {
                get { return _includeDetailsAndHistory; }
                set { _includeDetailsAndHistory = value; }
            }

            /// <summary>A filter on work order ID.</summary>
            public int? WorkOrderIDFilter
            {
                get { return _workOrderIDFilter; }
                set { _workOrderIDFilter = value; }
            }

            public string ApartmentOrRoomNumberFilter
            {
                get { return _apartmentOrRoomNumberFilter; }
                set { _apartmentOrRoomNumberFilter = value; }
            }

            public string TitleFilter
            {
                get { return _titleFilter; }
                set { _titleFilter = value; }
            }

            public string CategoryDescriptionFilter
            {
                get { return _categoryDescriptionFilter; }
                set { _categoryDescriptionFilter = value; }
            }

            public byte? StatusIDFilter
            {
                get { return _statusIDFilter; }
                set { _statusIDFilter = value; }
            }

            public byte? PriorityIDFilter
            {
                get { return _priorityIDFilter; }
                set { _priorityIDFilter = value; }
            }

            public int? CreatedWhoFilter
            {
                get { return _createdWhoFilter; }
                set { _createdWhoFilter = value; }
            }

            public string AssignedToFilter
            {
                get { return _assignedToFilter; }
                set { _assignedToFilter = value; }
            }

            public DateTime? DueDateBeginFilter
            {
                get { return _dueDateBeginFilter; }
                set { _dueDateBeginFilter = value; }
            }

            public DateTime? DueDateEndFilter
            {
                get { return _dueDateEndFilter; }
                set { _dueDateEndFilter = value; }
            }

            public DateTime? ClosedWhenUtcBeginFilter
            {
                get { return _closedWhenUtcBeginFilter; }
                set { _closedWhenUtcBeginFilter = value; }
            }

            public DateTime? ClosedWhenUtcEndFilter
            {
                get { return _closedWhenUtcEndFilter; }
                set { _closedWhenUtcEndFilter = value; }
            }

            public DateTime? CreatedWhenUtcBeginFilter
            {
                get { return _createdWhenUtcBeginFilter; }
                set { _createdWhenUtcBeginFilter = value; }
            }

            public DateTime? CreatedWhenUtcEndFilter
            {
                get { return _createdWhenUtcEndFilter; }
                set { _createdWhenUtcEndFilter = value; }
            }

            public int WindowPosition
            {
                get { return _windowPosition; }
                set { _windowPosition = value; }
            }

            public int WindowSize
            {
                get { return _windowSize; }
                set { _windowSize = value; }
            }

            public byte? SortField
            {
                get { return _sortField; }
                set { _sortField = value; }
            }

            public bool? SortDirection
            {
                get { return _sortDirection; }
                set { _sortDirection = value; }
            }

            public int? AssetID
            {
                get { return _assetID; }
                set { _assetID = value; }
            }

            #endregion Properties 

            #region Equality

            /// <summary>
            /// The hash uses only LocationBusinessUnitID, which Equals also compares, so equal
            /// criteria always hash alike. Two searches in one location that differ only in their
            /// filters share a hash, and Equals tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                return LocationBusinessUnitID;
            }

            public override bool Equals(object obj)
            {
                // A null argument or a value of another type converts to null here and yields
                // false.
                var asType = obj as SearchCriteria?;
                return asType.HasValue && Equals(asType.Value);
            }

            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "There is no primary key since this structure does not represent a real table, so comparing all fields is required.")]
            public bool Equals(SearchCriteria other)
            {
                // This compares every one of the 21 properties, stopping at the first mismatch.
                // String filters use ordinal ==, so "Leak" and "leak" count as different criteria.
                // Nullable filters match only when both sides are null or both hold equal values.
                return
                    LocationBusinessUnitID == other.LocationBusinessUnitID &&
                    IncludeDetailsAndHistory == other.IncludeDetailsAndHistory &&
                    WorkOrderIDFilter == other.WorkOrderIDFilter &&
                    ApartmentOrRoomNumberFilter == other.ApartmentOrRoomNumberFilter &&
                    TitleFilter == other.TitleFilter &&
                    CategoryDescriptionFilter == other.CategoryDescriptionFilter &&
                    StatusIDFilter == other.StatusIDFilter &&
                    PriorityIDFilter == other.PriorityIDFilter &&
                    CreatedWhoFilter == other.CreatedWhoFilter &&
                    AssignedToFilter == other.AssignedToFilter &&
                    DueDateBeginFilter == other.DueDateBeginFilter &&
                    DueDateEndFilter == other.DueDateEndFilter &&
                    ClosedWhenUtcBeginFilter == other.ClosedWhenUtcBeginFilter &&
                    ClosedWhenUtcEndFilter == other.ClosedWhenUtcEndFilter &&
                    CreatedWhenUtcBeginFilter == other.CreatedWhenUtcBeginFilter &&
                    CreatedWhenUtcEndFilter == other.CreatedWhenUtcEndFilter &&
                    WindowPosition == other.WindowPosition &&
                    WindowSize == other.WindowSize &&
                    SortField == other.SortField &&
                    SortDirection == other.SortDirection &&
                    AssetID == other.AssetID;
            }

            public static bool operator ==(SearchCriteria left, SearchCriteria right)
            {
                // The operands are values, so the operators never deal with null and simply call
                // Equals.
                return left.Equals(right);
            }

            public static bool operator !=(SearchCriteria left, SearchCriteria right)
            {
                return !left.Equals(right);
            }

            #endregion Equality

            #region Distributed Service Compatibility using serialization 

            /// <summary>
            /// There is a single layout regardless of Versioning. Keys match GetObjectData one for
            /// one, including the upper-case UTC in the three date-range key pairs. Dates are read
            /// with GetNullableDateTime rather than a Utc reader.
            /// </summary>
            private SearchCriteria(SerializationInfo info, StreamingContext context)
            {
                if (info == null) { throw new ArgumentNullException("info"); }

                _locationBusinessUnitID = info.GetInt32("LocationBusinessUnitID");
                _includeDetailsAndHistory = info.GetBoolean("IncludeDetailsAndHistory");
                _workOrderIDFilter = info.GetNullableInt32("WorkOrderIDFilter");
                _apartmentOrRoomNumberFilter = info.GetString("ApartmentOrRoomNumberFilter");
                _titleFilter = info.GetString("TitleFilter");
                _categoryDescriptionFilter = info.GetString("CategoryDescriptionFilter");
                _statusIDFilter = info.GetNullableByte("StatusIDFilter");
                _priorityIDFilter = info.GetNullableByte("PriorityIDFilter");
                _createdWhoFilter = info.GetNullableInt32("CreatedWhoFilter");
                _assignedToFilter = info.GetString("AssignedToFilter");
                _dueDateBeginFilter = info.GetNullableDateTime("DueDateBeginFilter");
                _dueDateEndFilter = info.GetNullableDateTime("DueDateEndFilter");
                _closedWhenUtcBeginFilter = info.GetNullableDateTime("ClosedWhenUTCBeginFilter");
                _closedWhenUtcEndFilter = info.GetNullableDateTime("ClosedWhenUTCEndFilter");
                _createdWhenUtcBeginFilter = info.GetNullableDateTime("CreatedWhenUTCBeginFilter");
                _createdWhenUtcEndFilter = info.GetNullableDateTime("CreatedWhenUTCEndFilter");
                _windowPosition = info.GetInt32("WindowPosition");
                _windowSize = info.GetInt32("WindowSize");
                _sortField = info.GetNullableByte("SortField");
                _sortDirection = info.GetNullableBoolean("SortDirection");
                _assetID = info.GetNullableInt32("AssetID");
            }

            /// <summary>
            /// Nullable fields are boxed directly, so an unset filter is stored as null under its
            /// key rather than left out. Every key the constructor reads is therefore present.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) { throw new ArgumentNullException("info"); }

                info.AddValue("LocationBusinessUnitID", _locationBusinessUnitID);
                info.AddValue("IncludeDetailsAndHistory", _includeDetailsAndHistory);
                info.AddValue("WorkOrderIDFilter", _workOrderIDFilter);
                info.AddValue("ApartmentOrRoomNumberFilter", _apartmentOrRoomNumberFilter);
                info.AddValue("TitleFilter", _titleFilter);
                info.AddValue("CategoryDescriptionFilter", _categoryDescriptionFilter);
                info.AddValue("StatusIDFilter", _statusIDFilter);
                info.AddValue("PriorityIDFilter", _priorityIDFilter);
                info.AddValue("CreatedWhoFilter", _createdWhoFilter);
                info.AddValue("AssignedToFilter", _assignedToFilter);
                info.AddValue("DueDateBeginFilter", _dueDateBeginFilter);
                info.AddValue("DueDateEndFilter", _dueDateEndFilter);
                info.AddValue("ClosedWhenUTCBeginFilter", _closedWhenUtcBeginFilter);
                info.AddValue("ClosedWhenUTCEndFilter", _closedWhenUtcEndFilter);
                info.AddValue("CreatedWhenUTCBeginFilter", _createdWhenUtcBeginFilter);
                info.AddValue("CreatedWhenUTCEndFilter", _createdWhenUtcEndFilter);
                info.AddValue("WindowPosition", _windowPosition);
                info.AddValue("WindowSize", _windowSize);
                info.AddValue("SortField", _sortField);
                info.AddValue("SortDirection", _sortDirection);
                info.AddValue("AssetID", _assetID);
            }

            #endregion Distributed Service Compatibility using serialization 
        }

        #endregion Structures: Identifier, FromFacilityCriteria, SearchCriteria 
    }
}
