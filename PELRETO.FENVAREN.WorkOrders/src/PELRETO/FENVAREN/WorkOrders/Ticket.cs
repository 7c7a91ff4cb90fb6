/*
 * Represents one work order: a Data.Ticket record plus live lists of stakeholders, time log
 * entries and material costs, a change history and the priority change reasons drawn from it. New
 * tickets come from Create or the static Save and carry an offline identifier until saved. Loaded
 * tickets come from Load, LoadFromLocationID, Search, ConstructFromContext or the registered
 * Surrogate factory, all of which end by setting IStateful.State to null. That setter reads the
 * record, its snapshots and sub-entities from Repository inside a LoadContext, and rewrites
 * pending save operations from the old ticket ID to the persisted one. The nested SearchCriteria
 * turns filter choices into date ranges, paging values and a pipe-separated string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GALRALIX;
using GALRALIX.Data.ChangeTracking;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using ChangeTracking = GALRALIX.Data.ChangeTracking;

namespace PELRETO.FENVAREN.WorkOrders
{
    /// <summary>
    /// Ticket exposes its whole state through IStateful, copies itself through ICloneable, and
    /// compares by WorkOrderID through IEquatable.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "FUTURE: Revisit this.")]
    [Serializable]
    public sealed class Ticket : IStateful<Data.Ticket.Identifier>, IStateful, IPersistable, ICloneable, IEquatable<Ticket>
    {
        /// <summary>
        /// These codes are used for defaults and comparisons. The PriorityID and StatusID setters
        /// accept only keys found in Codes.Priorities and Codes.Statuses, so these values must be
        /// keys there as well.
        /// </summary>
        private const byte CriticalPriority = 1;
        private const byte DefaultPriority = 3;
        private const byte OpenStatus = 1;
        /// <summary>
        /// A new or partially loaded ticket starts in the open status.
        /// </summary>
        private const byte DefaultStatus = OpenStatus;
        private const byte InProgressStatus = 2;
        private const byte ClosedStatus = 3;

        /// <summary>
        /// These lists are handed out directly by Stakeholders, TimeLog and MaterialCosts, so
        /// callers change them in place. Because they are readonly, Reset and the State setter
        /// clear and refill them rather than replace them.
        /// </summary>
        private readonly DescriptiveList<Stakeholder> _stakeholders = new DescriptiveList<Stakeholder>();
        private readonly DescriptiveList<LogEntry> _timeLog = new DescriptiveList<LogEntry>();
        private readonly DescriptiveList<MaterialCost> _materialCosts = new DescriptiveList<MaterialCost>();
        /// <summary>
        /// Holds every scalar field and both parts of the identifier. It stays null after the bool
        /// constructor until Construct or ConstructFromContext assigns it in their object
        /// initializers.
        /// </summary>
        private Data.Ticket _fields;
        /// <summary>
        /// Stays null until Create, the State setter, a clone or the History setter supplies it.
        /// The History getter throws while it is null.
        /// </summary>
        private ChangeTracking.ChangesetCollection _history;

        /// <summary>
        /// Filled by the State setter from the ticket snapshots. The clone constructor swaps it for
        /// a new list, which a readonly field allows inside a constructor.
        /// </summary>
        private readonly ICollection<PriorityChangeReason> _priorityChangeReasons = new List<PriorityChangeReason>();
        /// <summary>
        /// Holds replacement identifier records collected by PreserveReplacementIdentifiers and
        /// appended to the end of IStateful.State.
        /// </summary>
        private readonly List<object> _replacementIdentifiers = new List<object>();

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This static constructor is not initializing a field.")]
        static Ticket()
        {
            // Runs once, before the first use of Ticket, so EntityFactory has a Surrogate for
            // Ticket before any load asks for one.
            EntityFactory.Register(new Surrogate());
        }

        /// <summary>
        /// Sets only the new-ID flag and leaves _fields null, so every caller must assign _fields
        /// right after construction.
        /// </summary>
        private Ticket(bool isNewID)
        {
            _isNewID = isNewID;
        }

        /// <summary>
        /// Constructor for partially-loaded object.  Used when deserializing. Will load data from containment
        /// </summary>
        /// <param name="identifier"> identifier of the ticket</param>
        private Ticket(Data.Ticket.Identifier identifier)
        {
            // Only the ticket and facility IDs come from the identifier. The rest are
            // placeholders: default priority, open status, and creator and updater taken from the
            // session's "ctPersonID" with the current UTC time. Surrogate overwrites them by
            // setting State to null afterwards.
            _fields = new Data.Ticket(
                identifier.TicketID,
                identifier.FacilityID,
                String.Empty,
                String.Empty,
                String.Empty,
                null,
                null,
                DefaultPriority,
                null,
                String.Empty,
                String.Empty,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                OpenStatus,
                String.Empty,
                true,
                false,
                false,
                null,
                null,
                SessionContext.GetItem<int>("ctPersonID"),
                DateTime.UtcNow,
                SessionContext.GetItem<int>("ctPersonID"),
                DateTime.UtcNow,
                null,
                null,
                null,
                null,
                null,
                null,
                false);
        }

        /// <summary>
        /// Used only by ICloneable.Clone. The three lists are cloned and inserted at index 0 of the
        /// fresh empty lists, the history is cloned when present, and the priority reasons are
        /// copied into a new list. The copy counts as loaded, while _isNewID keeps its default of
        /// false and _replacementIdentifiers starts empty.
        /// </summary>
        private Ticket(Data.Ticket fields, DescriptiveList<Stakeholder> stakeholders, DescriptiveList<LogEntry> timeLog, DescriptiveList<MaterialCost> materialCosts, ChangeTracking.ChangesetCollection history, IEnumerable<PriorityChangeReason> priorityChangeReasons)
        {
            _fields = fields;
            _stakeholders.InsertRange(0, stakeholders.Clone());
            _timeLog.InsertRange(0, timeLog.Clone());
            _materialCosts.InsertRange(0, materialCosts.Clone());
            _history = history != null ? history.Clone() : null;
            _priorityChangeReasons = new List<PriorityChangeReason>(priorityChangeReasons);
            _isLoaded = true;

        }

        /// <summary>
        /// Replaces the record with a default Data.Ticket and empties the three sub-entity lists.
        /// History, priority reasons, replacement identifiers and both flags are left as they were.
        /// </summary>
        internal void Reset()
        {
            _fields = new Data.Ticket();
            TimeLog.Clear();
            MaterialCosts.Clear();
            Stakeholders.Clear();
        }

        /// <summary>
        /// Built from _fields on every read, so it reflects any identifier change the State setter
        /// makes to _fields.
        /// </summary>
        private Data.Ticket.Identifier Identifier
        {
            get
            {
                return new Data.Ticket.Identifier(this._fields.FacilityID, this._fields.TicketID);
            }
        }

        Data.Ticket.Identifier IStateful<Data.Ticket.Identifier>.Identifier
        {
            get { return Identifier; }
        }

        /// <summary>
        /// Reads in this order: the record, the identifier, each time log entry's state, each
        /// material cost's state, each stakeholder's state, and the preserved replacement
        /// identifiers.
        /// </summary>
        IEnumerable<object> IStateful.State
        {
            get
            {
                return new object[] { this._fields, Identifier }
                    .Concat(this.TimeLog.Cast<IStateful>().SelectMany(le => le.State))
                    .Concat(this.MaterialCosts.Cast<IStateful>().SelectMany(mc => mc.State))
                    .Concat(this.Stakeholders.Cast<IStateful>().SelectMany(s => s.State))
                    .Concat(_replacementIdentifiers);
            }

            [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "FUTURE: Revisit this.")]
            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "FUTURE: Revisit this.")]
            [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "FUTURE: Revisit this.")]
            set
            {
                // All Repository lookups below run while this LoadContext is open. The callers in
                // this class pass null, either from inside Surrogate's own LoadContext or from
                // ConstructFromContext.
                using (var loadContext = new LoadContext(value))
                {
                    // Captured before any identifier change so pending saves made under the
                    // previous ID can be redirected. For example, a ticket saved offline as 7 and
                    // persisted as 1234 keeps 7 here.
                    int oldTicketID = _fields.TicketID;
                    // Runs only when exactly one Ticket identifier is in the repository. That
                    // identifier's TicketID replaces the current one, and pending log entry and
                    // material cost saves are re-parented from oldTicketID to it, for example from
                    // 7 to 1234.
                    if (Repository<Data.Ticket.Identifier>.Count == 1)
                    {
                        // If there is one loaded identifier, then use it for this ticket.
                        Data.Ticket.Identifier persistedIdentifier = Repository<Data.Ticket.Identifier>.Single();
                        _fields = _fields.ReplaceIdentifier(newTicketID: persistedIdentifier.TicketID);

                        // Transform all of the related entities to use the current identifier.
                        SynchronizationManager.TransformPendingSaveOperations<Data.TicketLogEntry>(tl => tl.ReplaceParentIdentifier(oldTicketID: oldTicketID, newTicketID: persistedIdentifier.TicketID));
                        // Material cost saves are rewritten the same way as log entry saves, so
                        // both sub-entity kinds point at the persisted ticket.
                        SynchronizationManager.TransformPendingSaveOperations<Data.TicketMaterialCost>(mc => mc.ReplaceParentIdentifier(oldTicketID: oldTicketID, newTicketID: persistedIdentifier.TicketID));
                    }

                    // The lambda reads this.Identifier each time it runs, so it matches the
                    // TicketID set just above, not oldTicketID.
                    Func<Data.Ticket, bool> ticketPredicate = t => t.FacilityID == this.Identifier.FacilityID && t.TicketID == this.Identifier.TicketID;
                    // On the 2011 interface every ticket record matches. Single below then
                    // succeeds only if the repository holds exactly one ticket record.
                    if (Versioning.IsServing2011Interface)
                    {
                        // NOTE: Backdoor because the business unit is no longer relevant in the 2011 interface and there may be older tickets assigned to facilities outside of the current organization.
                        ticketPredicate = t => true;
                    }
                    // Leaves early when there is no record to load. Because the return skips the
                    // end of the setter, _isLoaded stays false and the lists, history and priority
                    // reasons keep their old values.
                    if (!Repository<Data.Ticket>.Any(ticketPredicate))
                    {
                        // NOTE: A ticket object that has not yet been saved has nothing to load.
                        return;
                    }

                    // Single throws if no record, or more than one, matches the predicate.
                    _fields = Repository<Data.Ticket>.Single(ticketPredicate);

                    // Create this object's snapshots using the available data fields.
                    var snapshots = Repository<ChangeTracking.Snapshot<Data.Ticket>>.Where(t => t.Entity.TicketID.Equals(_fields.TicketID)).Select(t => ChangeTracking.Snapshot.Create(t, e => Construct(isNewID: false, fields: e))).ToArray();

                    // Get any loaded subordinate entities before clearing out all of the subordinates.
                    var timeLogs = Repository<ChangeTracking.Snapshot<Data.TicketLogEntry>>.Where(le => le.Entity.WorkOrderID == this._fields.TicketID).Select(le => ChangeTracking.Snapshot.Create(le, e => new LogEntry(e))).ToArray();
                    // Material cost snapshots are matched to this ticket by WorkOrderID, as the
                    // time log snapshots are on the line above.
                    var materialCosts = Repository<ChangeTracking.Snapshot<Data.TicketMaterialCost>>.Where(m => m.Entity.WorkOrderID == this._fields.TicketID).Select(m => ChangeTracking.Snapshot.Create(m, e => new MaterialCost(e))).ToArray();
                    // Each stakeholder link snapshot is paired only with stakeholder snapshots of
                    // the same StakeholderID written in the same transaction. Only the email
                    // address is kept from each.
                    var stakeholders = new List<ChangeTracking.Snapshot<Stakeholder>>();
                    foreach (var stakeholderHist in Repository<ChangeTracking.Snapshot<Data.TicketStakeholder>>.Where(ts => ts.Entity.WorkOrderID == this._fields.TicketID))
                    {
                        // If no stakeholder snapshot shares the link's transaction, that link
                        // version adds nothing to the history.
                        foreach (var stakeholder in Repository<ChangeTracking.Snapshot<Data.Stakeholder>>.Where(s => s.Entity.StakeholderID.Equals(stakeholderHist.Entity.StakeholderID) && s.CreatedTransaction == stakeholderHist.CreatedTransaction))
                        {
                            // A history stakeholder is rebuilt from its email address alone.
                            stakeholders.Add(ChangeTracking.Snapshot.Create(stakeholder, e => new Stakeholder(emailAddress: e.EmailAddress)));
                        }
                    }

                    // Prepare the history list for insertion of snapshots.
                    IList<ChangeTracking.Snapshot<Ticket>> tempSnapshotList = new List<ChangeTracking.Snapshot<Ticket>>(snapshots);

                    // Add the sub-entities to the correct snapshots using respective Stitch functions.
                    tempSnapshotList = ChangeTracking.Snapshot.Stitch(tempSnapshotList, timeLogs, (t, l) => { t.TimeLog.Add(l); });
                    // Each Stitch pass returns a list that replaces tempSnapshotList. The passes
                    // run time logs first, then material costs, then stakeholders, and each
                    // attaches sub-entity snapshots through the given add action.
                    tempSnapshotList = ChangeTracking.Snapshot.Stitch(tempSnapshotList, materialCosts, (t, m) => { t.MaterialCosts.Add(m); });
                    // Stakeholders are attached last, to the list already carrying time logs and
                    // material costs.
                    tempSnapshotList = ChangeTracking.Snapshot.Stitch(tempSnapshotList, stakeholders, (t, ts) => { t.Stakeholders.Add(ts); });
                    // The stitched snapshot list becomes the ticket's change history.
                    _history = ChangeTracking.ChangesetCollection.Create(tempSnapshotList);
                    // Load the priority change reasons from the snapshots.
                    _priorityChangeReasons.Clear();
                    // Adds one reason per ticket snapshot that has a non-empty reason text and a
                    // priority other than critical.
                    foreach (var snapshot in from th in snapshots where !string.IsNullOrEmpty(th.Entity.PriorityChangeReason) && th.Entity.PriorityID != CriticalPriority select th)
                    {
                        // The author is first name, a space and last name. The time is the
                        // transaction's UTC time converted to local time.
                        _priorityChangeReasons.Add(new PriorityChangeReason(snapshot.Entity.PriorityID, snapshot.CreatedTransaction.WhoFirstName + " " + snapshot.CreatedTransaction.WhoLastName, snapshot.CreatedTransaction.WhenUtc.ToLocalTime(), snapshot.Entity.PriorityChangeReason));
                    }

                    // The current time log is rebuilt from LogEntry.ConstructFromWorkOrderID,
                    // separately from the history snapshots used above.
                    _timeLog.Clear();
                    _timeLog.AddRange(from le in LogEntry.ConstructFromWorkOrderID(_fields.TicketID)
                                      select le);

                    // The current material costs are rebuilt the same way through
                    // MaterialCost.ConstructFromWorkOrderID.
                    _materialCosts.Clear();
                    _materialCosts.AddRange(from mc in MaterialCost.ConstructFromWorkOrderID(_fields.TicketID)
                                            select mc);

                    // Re-construct the stakeholders collection.
                    _stakeholders.Clear();
                    // Each stakeholder link record for this TicketID adds one stakeholder, so a
                    // link that appears twice gives two entries.
                    foreach (int shID in from ts in Repository<Data.TicketStakeholder>.Where(x => x.WorkOrderID == _fields.TicketID) select ts.StakeholderID)
                    {
                        // First throws if no stakeholder record has the linked ID.
                        _stakeholders.Add(new Stakeholder(Repository<Data.Stakeholder>.Where(s => s.StakeholderID.Equals(shID)).First().EmailAddress));
                    }

                    // Must run after the lists are refilled, because it matches replacement
                    // identifiers against the current TimeLog and MaterialCosts IDs.
                    PreserveReplacementIdentifiers();
                    // Rewrites pending saves that still refer to the identifier built from the
                    // current facility and oldTicketID. When no replacement took place, the old
                    // and new IDs are equal and nothing changes.
                    SynchronizationManager.TransformPendingSaveOperations(new Data.Ticket.Identifier(facilityID: _fields.FacilityID, ticketID: oldTicketID), Identifier);
                    // Pending identifier saves in any facility whose TicketID equals oldTicketID
                    // get the current TicketID; all others keep theirs.
                    SynchronizationManager.TransformPendingSaveOperations<Data.Ticket.Identifier>(i => new Data.Ticket.Identifier(i.FacilityID, i.TicketID == oldTicketID ? _fields.TicketID : i.TicketID));
                    // Pending ticket record saves are moved from oldTicketID to the current
                    // TicketID.
                    SynchronizationManager.TransformPendingSaveOperations<Data.Ticket>(t => t.ReplaceIdentifier(oldTicketID, _fields.TicketID));
                    // For each log entry replacement (offline ID to online ID), pending log entry
                    // saves get both the new ticket ID and that entry's new ID.
                    foreach (var timeLogID in Repository<ReplacementIdentifier<Data.TicketLogEntry>>.All())
                    {
                        // ReplaceIdentifier receives both the old and new ticket IDs and both the
                        // offline and online entry IDs.
                        SynchronizationManager.TransformPendingSaveOperations<Data.TicketLogEntry>(tl => tl.ReplaceIdentifier(oldTicketID: oldTicketID, newTicketID: _fields.TicketID, oldLogEntryID: timeLogID.OfflineID, newLogEntryID: timeLogID.OnlineID));
                    }
                    // Material costs follow the same per-replacement rewrite as log entries.
                    foreach (var materialCostID in Repository<ReplacementIdentifier<Data.TicketMaterialCost>>.All())
                    {
                        // Each material cost replacement updates the ticket ID and the material
                        // cost ID together.
                        SynchronizationManager.TransformPendingSaveOperations<Data.TicketMaterialCost>(mc => mc.ReplaceIdentifier(oldTicketID: oldTicketID, newTicketID: _fields.TicketID, oldMaterialCostID: materialCostID.OfflineID, newMaterialCostID: materialCostID.OnlineID));
                    }
                }

                // Reached only when the record was found and fully loaded.
                _isLoaded = true;
            }

        }

        /// <summary>
        /// Collects three groups: ticket replacements whose OnlineID equals this TicketID, and log
        /// entry and material cost replacements whose OnlineID matches a current entry. It appends
        /// without clearing, so it must run only after TimeLog and MaterialCosts are loaded.
        /// </summary>
        private void PreserveReplacementIdentifiers()
        {
            _replacementIdentifiers.AddRange(Repository<ReplacementIdentifier<Data.Ticket>>.Where(i => i.OnlineID.Equals(this.TicketID)).Cast<object>());
            _replacementIdentifiers.AddRange(Repository<ReplacementIdentifier<Data.TicketLogEntry>>.Where(i => this.TimeLog.Any(tl => tl.LogEntryID == i.OnlineID)).Cast<object>());
            _replacementIdentifiers.AddRange(Repository<ReplacementIdentifier<Data.TicketMaterialCost>>.Where(i => this.MaterialCosts.Any(mc => mc.MaterialCostID == i.OnlineID)).Cast<object>());
        }

        /// <summary>
        /// Starts from the given record with IsNewID false, then sets State to null to run the full
        /// load. If no matching record is found, the ticket keeps the given fields and IsLoaded
        /// stays false.
        /// </summary>
        internal static Ticket ConstructFromContext(Data.Ticket fields)
        {
            Ticket obj = new Ticket(isNewID: false) { _fields = fields };
            ((IStateful)obj).State = null;
            // The returned ticket has been loaded by the State setter unless it returned early.
            return obj;
        }

        /// <summary>
        /// Marks the ticket loaded without touching Repository. The State setter uses it to build
        /// history snapshot tickets, and Create and the static Save use it for new tickets.
        /// </summary>
        private static Ticket Construct(bool isNewID, Data.Ticket fields)
        {
            Ticket obj = new Ticket(isNewID: isNewID) { _fields = fields, _isLoaded = true };
            return obj;
        }

        public static IList<Ticket> ConstructAllFromContext()
        {
            // Each repository record goes through ConstructFromContext, so each runs the full
            // State setter.
            return Repository<Data.Ticket>.Select(ConstructFromContext).ToList();
        }

        /// <summary>
        /// With no item ID, Create never sets HasRepairRecord, so the new ticket has no repair
        /// record.
        /// </summary>
        public static Ticket Create(int locationBusinessUnitID, int personID)
        {
            return Create(locationBusinessUnitID, personID, null, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// The ticket gets a fresh offline ID and IsNewID true, so WorkOrderID stays null until
        /// Save clears that flag.
        /// </summary>
        public static Ticket Create(int locationBusinessUnitID, int personID, int? itemID, string itemSerialNumber, string itemBuildingName, string itemLocation, string itemMake, string itemModelNumber, string itemDescription)
        {
            // Only the facility, creator and item details are real inputs. Priority and status
            // take their defaults, and the creator is also recorded as the last updater, both with
            // the current UTC time.
            var ticket = Construct(
                        isNewID: true,
                        fields: new Data.Ticket(
                                    OfflineIdentifier.Next(),
                                    locationBusinessUnitID,
                                    string.Empty,
                                    string.Empty,
                                    string.Empty,
                                    null,
                                    null,
                                    DefaultPriority,
                                    null,
                                    string.Empty,
                                    string.Empty,
                                    itemID,
                                    itemSerialNumber,
                                    itemBuildingName,
                                    itemLocation,
                                    itemMake,
                                    itemModelNumber,
                                    itemDescription,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    OpenStatus,
                                    string.Empty,
                                    true,
                                    false,
                                    false,
                                    null,
                                    null,
                                    personID,
                                    DateTime.UtcNow,
                                    personID,
                                    DateTime.UtcNow,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    false));
            // An empty history is supplied so the History getter does not throw on a ticket that
            // has never been loaded.
            ticket._history = ChangeTracking.ChangesetCollection.Create(Enumerable.Empty<ChangeTracking.Snapshot<Ticket>>());
            // A repair record is added only for a system item. The HasRepairRecord setter would
            // throw without an ItemID.
            if(itemID.HasValue)
            {
                // Setting HasRepairRecord turns null warranty and notes into empty strings, which
                // marks the record as present.
                ticket.HasRepairRecord = true;
            }
            return ticket;
        }

        public static Ticket Load(int workOrderID, int locationBusinessUnitID)
        {
            // The identifier pairs the location business unit as facility with the work order ID
            // as ticket ID.
            return PersistenceManager<Ticket>.LoadEntity(new Data.Ticket.Identifier(facilityID: locationBusinessUnitID, ticketID: workOrderID));
        }

        public static IEnumerable<Ticket> LoadFromLocationID(int locationBusinessUnitID)
        {
            // Loads every ticket for one facility through the facility criteria.
            return PersistenceManager<Ticket>.LoadSet(new Data.Ticket.FromFacilityCriteria(facilityID: locationBusinessUnitID));
        }

        /// <summary>
        /// Persists the ticket and then marks it as no longer new.
        /// </summary>
        public void Save()
        {
            // When both the title and the room or area are blank, Save does nothing. It returns
            // without validating or persisting, and IsNewID keeps its value.
            if(String.IsNullOrWhiteSpace(this.Title) && String.IsNullOrWhiteSpace(this.ApartmentOrRoomNumber))
            {
                return;
            }
            // Validation runs before anything is written, so a rule violation leaves the ticket
            // unsaved and IsNewID unchanged.
            this.ValidateBusinessRules();
            var options = new PersistenceOptions();
            // The "IsNew" option carries the IsNewID value read before the save, so the
            // persistence layer can tell an insert from an update.
            options.Add("IsNew", this.IsNewID);
            PersistenceManager.Save(this, options);
            // From here on WorkOrderID returns _fields.TicketID instead of null.
            this.IsNewID = false;
        }

        /// <summary>
        /// Builds a complete ticket from raw values, attaches its sub-entities and saves it, then
        /// returns its work order ID. A null category or null sub-entity collection throws before
        /// anything is built.
        /// </summary>
        public static int Save(
            int? workOrderID,
            int locationBusinessUnitID,
            int personID,
            string customerReferenceNumber,
            string title,
            string description,
            Category category,
            byte priorityID,
            string priorityChangeReason,
            string apartmentOrRoomNumber,
            string whereLocated,
            int? itemID,
            string otherItemDescription,
            bool hasRepairRecord,
            string repairWarranty,
            string repairNotes,
            int assignedToNonNull,
            string assignedToOther,
            DateTime? dueDate,
            byte statusID,
            string statusComments,
            IEnumerable<Stakeholder> stakeholders,
            IEnumerable<LogEntry> timeLog,
            IEnumerable<MaterialCost> materialCosts,
            bool isExternalEntry = false)
        {
            // These null checks run before any ticket or offline ID is created.
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            if (stakeholders == null)
            {
                throw new ArgumentNullException("stakeholders");
            }

            if (timeLog == null)
            {
                throw new ArgumentNullException("timeLog");
            }

            if (materialCosts == null)
            {
                throw new ArgumentNullException("materialCosts");
            }

            // A missing work order ID means a new ticket, which takes a fresh offline ID. A given
            // ID is reused and the ticket is treated as existing.
            var isNew = !workOrderID.HasValue;
            var ticketID = workOrderID ?? OfflineIdentifier.Next();

            // Item detail fields are empty strings. Warranty and notes are passed only when
            // hasRepairRecord is true and are null otherwise. An assignedToNonNull of 0 is stored
            // as no assignment, and the caller is recorded as both creator and updater.
            var ticket = Construct(
                        isNewID: isNew,
                        fields: new Data.Ticket(
                                    ticketID,
                                    locationBusinessUnitID,
                                    customerReferenceNumber,
                                    title,
                                    description,
                                    null,
                                    null,
                                    priorityID,
                                    priorityChangeReason,
                                    apartmentOrRoomNumber,
                                    whereLocated,
                                    itemID,
                                    String.Empty,
                                    String.Empty,
                                    String.Empty,
                                    String.Empty,
                                    String.Empty,
                                    String.Empty,
                                    otherItemDescription,
                                    hasRepairRecord ? repairWarranty : null,
                                    hasRepairRecord ? repairNotes : null,
                                    assignedToNonNull == 0 ? null : (int?)assignedToNonNull,
                                    assignedToOther,
                                    dueDate,
                                    statusID,
                                    statusComments,
                                    false,
                                    false,
                                    false,
                                    null,
                                    null,
                                    personID,
                                    DateTime.UtcNow,
                                    personID,
                                    DateTime.UtcNow,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    isExternalEntry));
            
            // The category writes its own values into the record through the ref parameter.
            category.Set(ref ticket._fields);

            // Each time log entry is re-keyed to this facility and ticket ID before it is added,
            // so it points at the ticket being saved.
            foreach (var le in from e in timeLog select e.ReplaceIdentifiers(facilityID: locationBusinessUnitID, ticketID: ticketID))
            {
                ticket.TimeLog.Add(le);
            }

            // Material costs are re-keyed the same way as time log entries.
            foreach (var mc in from e in materialCosts select e.ReplaceIdentifiers(facilityID: locationBusinessUnitID, ticketID: ticketID))
            {
                ticket.MaterialCosts.Add(mc);
            }

            // Stakeholders are added as given, without re-keying.
            foreach (var s in stakeholders)
            {
                ticket.Stakeholders.Add(s);
            }

            // If the title and the room or area are both blank, Save skips the save. For a new
            // ticket IsNewID then stays true, WorkOrderID is null and reading .Value throws
            // InvalidOperationException.
            ticket.Save();
            return ticket.WorkOrderID.Value;
        }

        #region IEquatable<Ticket> Members

        /// <summary>
        /// Compares work order IDs only. Two unsaved tickets both have a null WorkOrderID and are
        /// equal whatever their offline TicketIDs are. A saved and an unsaved ticket are never
        /// equal, even when the unsaved one's value is 0.
        /// </summary>
        public bool Equals(Ticket other)
        {
            return other != null && other.WorkOrderID.GetValueOrDefault() == this.WorkOrderID.GetValueOrDefault() && other.WorkOrderID.HasValue == this.WorkOrderID.HasValue;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Ticket);
        }

        /// <summary>
        /// Unsaved tickets all hash to 0, which agrees with Equals treating them as equal.
        /// </summary>
        public override int GetHashCode()
        {
            return this.WorkOrderID.GetValueOrDefault();
        }

        #endregion

        #region Object Members

        public override string ToString()
        {
            // Gives "Ticket #1234" for a saved ticket and "Ticket #null" for an unsaved one.
            return "Ticket #" + (this.WorkOrderID.HasValue ? this.WorkOrderID.ToString() : "null");
        }

        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // Builds the copy through the private constructor, which clones the lists and the
            // history.
            return new Ticket(_fields, _stakeholders, _timeLog, _materialCosts, _history, _priorityChangeReasons);
        }

        #endregion

        /// <summary>
        /// Returns the raw TicketID, which may still be an offline identifier.
        /// </summary>
        [NonTracked]
        public int TicketID
        {
            get 
            {
                return this._fields.TicketID; 
            }
        }

        /// <summary>
        /// Returns null while IsNewID is true. After that it returns TicketID, for example 1234.
        /// </summary>
        [NonTracked]
        public int? WorkOrderID
        {
            get
            {
                return this.IsNewID ? default(int?) : this._fields.TicketID;
            }
        }

        /// <summary>
        /// Backing field for IsNewID. It is set by the bool constructor and cleared by Save.
        /// </summary>
        private bool _isNewID;
        [NonTracked]
        public bool IsNewID
        {
            get
            {
                return this._isNewID;
            }

            private set
            {
                _isNewID = value;
            }
        }

        /// <summary>
        /// The facility ID of the identifier, named here as the location business unit.
        /// </summary>
        [NonTracked]
        public int LocationBusinessUnitID
        {
            get { return this._fields.FacilityID; }
        }

        [DisplayName("Reference #")]
        public string CustomerReferenceNumber
        {
            get 
            {
                return _fields.CustomerReferenceNumber;
            }

            // Accepts an empty string but rejects null.
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _fields.CustomerReferenceNumber = value;
            }
        }

        public string Title
        {
            get
            {
                return _fields.Title;
            }

            // Rejects null, and rejects text that is only whitespace once trimmed, such as "  ".
            // Save also skips tickets whose title and room or area are both blank.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (value.Trim().Length == 0)
                {
                    throw new ArgumentException("The title must not be blank.", "value");
                }

                _fields.Title = value;
            }
        }

        public string Description
        {
            get
            {
                return _fields.Description;
            }

            // Only null is rejected; an empty description is allowed.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _fields.Description = value;
            }
        }

        /// <summary>
        /// Category has no field of its own. It is read from and written into _fields by reference.
        /// </summary>
        public Category Category
        {
            get
            {
                return Category.Get(ref _fields);
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                value.Set(ref _fields);
            }
        }

        [NonTracked]
        public IEnumerable<Category> AvailableCategories
        {
            get
            {
                // The choices are derived from the ticket's current category.
                return Category.GetAvailable(this.Category);
            }
        }

        #region Priority

        [NonTracked]
        public byte PriorityID
        {
            get
            {
                return _fields.PriorityID;
            }

            // Only codes that are keys in Codes.Priorities are accepted; any other value throws
            // ArgumentOutOfRangeException.
            set
            {
                if (!Codes.Priorities.ContainsKey(value))
                {
                    throw new ArgumentOutOfRangeException("value", value, "The code was not present in the table.");
                }

                _fields.PriorityID = value;
            }
        }

        [DisplayName("Priority")]
        public string Priority_Desc
        {
            get
            {
                // The description is looked up in Codes.Priorities by the current PriorityID.
                return Codes.Priorities[this.PriorityID];
            }
        }

        [NonTracked]
        public bool PriorityIsCritical
        {
            // True only for priority code 1. The State setter also uses this code to skip priority
            // change reasons.
            get { return this.PriorityID == CriticalPriority; }
        }

        [NonTracked]
        public string PriorityChangeReason
        {
            get
            {
                return _fields.PriorityChangeReason;
            }

            // No validation: null and empty are both allowed. The State setter ignores reasons
            // that are null or empty.
            set
            {
                _fields.PriorityChangeReason = value;
            }
        }

        #endregion

        [DisplayName( "Room/Area" )]
        public string ApartmentOrRoomNumber
        {
            get
            {
                return _fields.RoomOrArea;
            }

            // Same rules as Title: null and whitespace-only values are rejected.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (value.Trim().Length == 0)
                {
                    throw new ArgumentException("The room/area must not be blank.", "value");
                }

                _fields.RoomOrArea = value;
            }
        }

        [DisplayName("Location")]
        public string WhereLocated
        {
            get
            {
                return _fields.WhereLocated;
            }

            // Only null is rejected.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _fields.WhereLocated = value;
            }
        }

        #region Equipment

        /// <summary>
        /// Describes which kind of equipment the ticket refers to, as worked out by ItemType.
        /// </summary>
        public enum EquipmentType
        {
            None = 0,
            System,
            Custom
        }

        /// <summary>
        /// A system item wins when an AssetID is present. Otherwise any non-null custom
        /// description, even an empty one, means Custom, and only a null description means None.
        /// </summary>
        [NonTracked]
        public EquipmentType ItemType
        {
            get
            {
                if(ItemID.HasValue)
                {
                    return EquipmentType.System;
                }

                if (OtherItemDescription != null)
                {
                    return EquipmentType.Custom;
                }

                return EquipmentType.None;
            }
        }

        [NonTracked]
        public int? ItemID
        {
            get
            {
                return _fields.AssetID;
            }

            // Clearing ItemID does not clear the repair fields, but the HasRepairRecord setter
            // will reject further changes while ItemID is null.
            set
            {
                _fields.AssetID = value;
            }
        }

        /// <summary>
        /// This getter and the other item detail getters throw DataNotApplicableException when
        /// there is no system item.
        /// </summary>
        [NonTracked]
        public string ItemLocation
        {
            get
            {
                if (!ItemID.HasValue)
                {
                    throw new Exceptions.DataNotApplicableException();
                }

                return _fields.AssetWhereLocated;
            }
        }

        [NonTracked]
        public string ItemMake
        {
            get
            {
                if (!ItemID.HasValue)
                {
                    throw new Exceptions.DataNotApplicableException();
                }

                return _fields.AssetManufacturerName;
            }
        }

        [NonTracked]
        public string ItemModel
        {
            get
            {
                if (!ItemID.HasValue)
                {
                    throw new Exceptions.DataNotApplicableException();
                }

                return _fields.AssetModelNumber;
            }
        }

        [NonTracked]
        public string ItemDescription
        {
            get
            {
                // Formats as "location - make model" with the invariant culture. It throws through
                // ItemLocation when no system item is set.
                return String.Format(CultureInfo.InvariantCulture, "{0} - {1} {2}", this.ItemLocation, this.ItemMake, this.ItemModel);
            }
        }

        [NonTracked]
        public string OtherItemDescription
        {
            get
            {
                return _fields.CustomAssetDescription;
            }

            // Setting any non-null value makes ItemType report Custom, unless an ItemID is also
            // set.
            set
            {
                _fields.CustomAssetDescription = value;
            }
        }

        /// <summary>
        /// Without a system item this returns the custom description, which may be null. With one
        /// it returns ItemDescription.
        /// </summary>
        [DisplayName("Equipment")]
        public string Item
        {
            get
            {
                if (!ItemID.HasValue)
                {
                    return OtherItemDescription;
                }

                return ItemDescription;
            }
        }

        /// <summary>
        /// A repair record exists when either the warranty or the notes is non-null.
        /// </summary>
        [NonTracked]
        public bool HasRepairRecord
        {
            get
            {
                return _fields.RepairWarranty != null || _fields.RepairNotes != null;
            }

            // Works only when a system item is selected. True keeps existing texts and turns a
            // null one into an empty string; false sets both to null.
            set
            {
                if(!ItemID.HasValue)
                {
                    throw new Exceptions.BusinessRuleViolationException("Repair records may only be created when a system equipment item has been selected.");
                }

                if (value)
                {
                    _fields.RepairWarranty = _fields.RepairWarranty ?? string.Empty;
                    _fields.RepairNotes = _fields.RepairNotes ?? string.Empty;
                }
                else
                {
                    _fields.RepairWarranty = null;
                    _fields.RepairNotes = null;
                }
            }
        }

        /// <summary>
        /// Reading throws DataNotApplicableException when there is no repair record. Writing throws
        /// BusinessRuleViolationException in that case, and also rejects null, so a record cannot
        /// be removed through this property.
        /// </summary>
        [NonTracked]
        public string RepairWarranty
        {
            get
            {
                if(!HasRepairRecord)
                {
                    throw new Exceptions.DataNotApplicableException();
                }
                return _fields.RepairWarranty;
            }

            set
            {
                if(!HasRepairRecord)
                {
                    throw new Exceptions.BusinessRuleViolationException("This work order does not have a linked repair record.");
                }

                if(value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _fields.RepairWarranty = value;
            }
        }

        [NonTracked]
        public string RepairNotes
        {
            get
            {
                if (!HasRepairRecord)
                {
                    throw new Exceptions.DataNotApplicableException();
                }

                return _fields.RepairNotes;
            }

            // Same guards as RepairWarranty: a repair record must exist and the value must not be
            // null.
            set
            {
                if (!HasRepairRecord)
                {
                    throw new Exceptions.BusinessRuleViolationException("This work order does not have a linked repair record.");
                }

                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _fields.RepairNotes = value;
            }
        }

        #endregion

        #region Assignment

        [NonTracked]
        public int? AssignedTo
        {
            get
            {
                return _fields.AssignedToPersonID;
            }

            set
            {
                _fields.AssignedToPersonID = value;
            }
        }

        /// <summary>
        /// Maps between a nullable person ID and an int, with 0 meaning unassigned. A null
        /// AssignedTo reads as 0, and writing 0 stores null.
        /// </summary>
        [NonTracked]
        public int AssignedToNonNull
        {
            get
            {
                return AssignedTo ?? 0;
            }

            set
            {
                AssignedTo = value == 0 ? default(int?) : value;
            }
        }

        [NonTracked]
        public string AssignedToOther
        {
            get
            {
                return _fields.CustomAssignedToName;
            }

            // Carriage returns and line feeds are removed, so "a\r\nb" is stored as "ab". Null
            // stays null.
            set
            {
                _fields.CustomAssignedToName = value == null ? null : value.Replace("\n", String.Empty).Replace("\r", String.Empty);
            }
        }

        /// <summary>
        /// With a person assigned, returns first and last name joined by a space and trimmed; with
        /// only a last name the leading space is trimmed away. Without one, returns the custom
        /// name, or an empty string if that is null.
        /// </summary>
        [DisplayName("Assigned To")]
        public string AssignedToName
        {
            get
            {
                if (AssignedTo.HasValue)
                {
					return
						String.Concat(
								      (String.IsNullOrEmpty(_fields.AssignedToFirstName) ? string.Empty : _fields.AssignedToFirstName),
								      " ",
								      (String.IsNullOrEmpty(_fields.AssignedToLastName) ? string.Empty : _fields.AssignedToLastName)
								     ).Trim();
                }
                return AssignedToOther ?? string.Empty;
            }
        }

        #endregion

        [NonTracked]
        public DateTime? DueDate
        {
            get
            {
                return _fields.DueDate;
            }

            set
            {
                _fields.DueDate = value;
            }
        }

        /// <summary>
        /// Empty when there is no due date; otherwise month/day/four-digit year using the invariant
        /// culture.
        /// </summary>
        [DisplayName("Due Date")]
        public string DueDate_Desc
        {
            get
            {
                if (DueDate == null)
                {
                    return string.Empty;
                }
                return DueDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A null due date compares as false, so an undated ticket is never overdue. A date equal
        /// to today's local date is not overdue, and a closed ticket never is.
        /// </summary>
        [NonTracked]
        public bool IsOverdue
        {
            get
            {
                return DueDate < DateTime.Today && !IsClosed;
            }
        }

        #region Status

        [NonTracked]
        public byte StatusID
        {
            get
            {
                return _fields.StatusID;
            }

            // Only codes that are keys in Codes.Statuses are accepted; any other value throws
            // ArgumentOutOfRangeException.
            set
            {
                if (!Codes.Statuses.ContainsKey(value))
                {
                    throw new ArgumentOutOfRangeException("value", value, "The code was not present in the table.");
                }

                _fields.StatusID = value;
            }
        }

        /// <summary>
        /// A closed ticket, or one never closed, shows the plain status text. A ticket that was
        /// closed before and is now open shows "Re-Opened". Any other status shows "Re-Opened, "
        /// followed by its status text.
        /// </summary>
        [DisplayName("Status")]
        public string Status_Desc
        {
            get
            {
                if (this.IsClosed || !this.WasEverClosed)
                {
                    return Codes.Statuses[this.StatusID];
                }

                if (this.StatusID == OpenStatus)
                {
                    return "Re-Opened";
                }

                return "Re-Opened, " + Codes.Statuses[this.StatusID];
            }
        }

        [DisplayName("Comments")]
        public string StatusComments
        {
            get
            {
                return _fields.StatusComments;
            }

            // Only null is rejected; empty comments are allowed.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _fields.StatusComments = value;
            }
        }

        /// <summary>
        /// Reads the record's own IsNew value, which is separate from IsNewID.
        /// </summary>
        [NonTracked]
        public bool IsNew
        {
            get
            {
                return _fields.IsNew;
            }

            internal set
            {
                _fields.IsNew = value;
            }
        }

        /// <summary>
        /// Compares against status code 3. IsOverdue and Status_Desc both depend on this.
        /// </summary>
        [NonTracked]
        public bool IsClosed
        {
            get
            {
                return this.StatusID == ClosedStatus;
            }
        }

        /// <summary>
        /// Read from the record. Status_Desc uses it to tell a re-opened ticket from one that was
        /// never closed.
        /// </summary>
        [NonTracked]
        public bool WasEverClosed
        {
            get
            {
                return _fields.WasEverClosed;
            }

            internal set
            {
                _fields.WasEverClosed = value;
            }
        }

        /// <summary>
        /// True only when the ticket was updated after it was created and the update falls within
        /// the last 24 hours, measured in UTC.
        /// </summary>
        [NonTracked]
        public bool HasRecentUpdate
        {
            get
            {
                return this.UpdatedWhenUtc > this.CreatedWhenUtc && this.UpdatedWhenUtc > DateTime.UtcNow.AddDays(-1);
            }
        }

        /// <summary>
        /// Compares against status code 2.
        /// </summary>
        [NonTracked]
        public bool IsInProgress
        {
            get
            {
                return this.StatusID == InProgressStatus;
            }
        }

        [NonTracked]
        public bool IsExternalEntry
        {
            get
            {
                return _fields.IsExternalEntry;
            }

            set
            {
                _fields.IsExternalEntry = value;
            }
        }

        /// <summary>
        /// Compares AssignedTo with Customers.Contact.OtherPersonID, so an unassigned ticket
        /// compares as false.
        /// </summary>
        [NonTracked]
        public bool HasCustomAssignment
        {
            get
            {
                return this.AssignedTo == Customers.Contact.OtherPersonID;
            }
        }
        #endregion

        [NonTracked]
        public int? ClosedWho
        {
            get
            {
                return _fields.ClosedByPersonID;
            }

            internal set
            {
                _fields.ClosedByPersonID = value;
            }
        }

        /// <summary>
        /// Kept outside _fields, so Reset does not clear it and the clone constructor does not copy
        /// it.
        /// </summary>
        [NonTracked]
        public string ClosedWhoName { get; internal set; }

        [NonTracked]
        public DateTime? ClosedWhenUtc
        {
            get
            {
                return _fields.ClosedTimestampUtc;
            }

            internal set
            {
                _fields.ClosedTimestampUtc = value;
            }
        }

        /// <summary>
        /// Converts the stored UTC close time to local time, or returns null when the ticket has no
        /// close time.
        /// </summary>
        [NonTracked]
        public DateTime? ClosedWhen
        {
            get
            {
                if (this.ClosedWhenUtc == null)
                {
                    return null;
                }

                return this.ClosedWhenUtc.Value.ToLocalTime();
            }
        }

        /// <summary>
        /// Uses the short date pattern of the current culture, or returns an empty string when
        /// there is no close time.
        /// </summary>
        [NonTracked]
        public string ClosedWhen_Desc
        {
            get
            {
                if (this.ClosedWhen == null)
                {
                    return string.Empty;
                }

                return this.ClosedWhen.Value.ToShortDateString();
            }
        }

        [NonTracked]
        public int CreatedWho
        {
            get
            {
                return _fields.CreatedByPersonID;
            }

            internal set
            {
                _fields.CreatedByPersonID = value;
            }
        }

        /// <summary>
        /// Same joining and trimming as AssignedToName, applied to the creator's names.
        /// </summary>
        [NonTracked]
        public string CreatedWhoName
        {
            get
            {
                return
					String.Concat(
								  (String.IsNullOrEmpty(_fields.CreatedByFirstName) ? string.Empty : _fields.CreatedByFirstName),
								  " ",
								  (String.IsNullOrEmpty(_fields.CreatedByLastName)  ? string.Empty : _fields.CreatedByLastName)
								 ).Trim();
            }
        }

        /// <summary>
        /// Stored in UTC; CreatedWhen gives the local equivalent.
        /// </summary>
        [NonTracked]
        public DateTime CreatedWhenUtc
        {
            get
            {
                return _fields.CreatedTimestampUtc;
            }

            internal set
            {
                _fields.CreatedTimestampUtc = value;
            }
        }

        /// <summary>
        /// Local-time view of CreatedWhenUtc.
        /// </summary>
        [NonTracked]
        public DateTime CreatedWhen
        {
            get
            {
                return this.CreatedWhenUtc.ToLocalTime();
            }
        }

        [NonTracked]
        public int UpdatedWho
        {
            get
            {
                return _fields.LastUpdatedByPersonID;
            }

            internal set
            {
                _fields.LastUpdatedByPersonID = value;
            }
        }

        /// <summary>
        /// Same joining and trimming as CreatedWhoName, applied to the last updater's names.
        /// </summary>
        [NonTracked]
        public string UpdatedWhoName
        {
            get
            {
                return
					String.Concat(
								  (String.IsNullOrEmpty(_fields.LastUpdatedByFirstName) ? string.Empty : _fields.LastUpdatedByFirstName),
								  " ",
								  (String.IsNullOrEmpty(_fields.LastUpdatedByLastName)  ? string.Empty : _fields.LastUpdatedByLastName)
								 ).Trim();
            }
        }

        [NonTracked]
        public DateTime UpdatedWhenUtc
        {
            get
            {
                return _fields.LastUpdatedTimestampUtc;
            }

            internal set
            {
                _fields.LastUpdatedTimestampUtc = value;
            }
        }

        /// <summary>
        /// Local-time view of UpdatedWhenUtc.
        /// </summary>
        [NonTracked]
        public DateTime UpdatedWhen
        {
            get
            {
                return this.UpdatedWhenUtc.ToLocalTime();
            }
        }

        #region Stakeholders
        /// <summary>
        /// Returns the live list, so adding or removing stakeholders changes the ticket directly.
        /// </summary>
        public ICollection<Stakeholder> Stakeholders
        {
            get
            {
                return _stakeholders;
            }
        }

        #endregion

        #region Hours Spent

        /// <summary>
        /// Returns the live list. The State setter clears and refills it from
        /// LogEntry.ConstructFromWorkOrderID.
        /// </summary>
        [DisplayName("Hours Spent")]
        public IList<LogEntry> TimeLog
        {
            get
            {
                return _timeLog;
            }
        }

        /// <summary>
        /// The entry is created for this ticket and appended to the time log before the caller
        /// fills it in.
        /// </summary>
        public LogEntry CreateLogEntry()
        {
            var item = LogEntry.Create(this);
            _timeLog.Add(item);
            return item;
        }

        /// <summary>
        /// Adds HoursSpent over the current entries and gives 0 for an empty log.
        /// </summary>
        [NonTracked]
        public decimal TotalHoursSpent
        {
            get
            {
                return this.TimeLog.Sum(T => T.HoursSpent);
            }
        }
        #endregion



        #region Materials Cost

        /// <summary>
        /// Returns the live list, refilled by the State setter from
        /// MaterialCost.ConstructFromWorkOrderID.
        /// </summary>
        [DisplayName("Materials Cost")]
        public IList<MaterialCost> MaterialCosts
        {
            get
            {
                return _materialCosts;
            }
        }

        /// <summary>
        /// Works like CreateLogEntry: the new cost is appended before it is returned.
        /// </summary>
        public MaterialCost CreateMaterialCost()
        {
            var item = MaterialCost.Create(this);
            _materialCosts.Add(item);
            return item;
        }

        /// <summary>
        /// Adds Cost over the current entries and gives 0 for an empty list.
        /// </summary>
        [NonTracked]
        public decimal TotalMaterialCost
        {
            get
            {
                return MaterialCosts.Sum(c => c.Cost);
            }
        }
        #endregion

        /// <summary>
        /// Reading throws until a history exists. Writing may happen only once, with a non-null
        /// value; a second attempt throws.
        /// </summary>
        [NonTracked]
        public ChangeTracking.ChangesetCollection History
        {
            get
            {
                if (_history == null)
                {
                    throw new InvalidOperationException("The history data has not been loaded.");
                }

                return _history;
            }

            internal set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (_history != null)
                {
                    throw new InvalidOperationException("The history has already been loaded.");
                }

                _history = value;
            }
        }

        /// <summary>
        /// Returns the live collection that the State setter clears and refills.
        /// </summary>
        [NonTracked]
        public ICollection<PriorityChangeReason> PriorityChangeReasons
        {
            get
            {
                return _priorityChangeReasons;
            }
        }

        /// <summary>
        /// With a system item and a repair record, at least one of notes or warranty is already
        /// non-null. The check therefore rejects the case where exactly one is null, for example
        /// warranty "" with notes null.
        /// </summary>
        private void ValidateBusinessRules()
        {
            if (this.ItemID.HasValue && this.HasRepairRecord && (this.RepairNotes == null) != (this.RepairWarranty == null))
            {
                throw new Exceptions.BusinessRuleViolationException("Both the repair notes and warranty must be set if either is set.");
            }
        }
        
        /// <summary>
        /// A one-way flag: once true it cannot be cleared. Construct, the clone constructor and a
        /// completed State setter set it.
        /// </summary>
        private bool _isLoaded;
        internal bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }

            // Setting false throws; setting true is allowed at any time.
            set
            {
                if (!value)
                {
                    throw new InvalidOperationException("The is-loaded flag cannot be cleared.");
                }

                _isLoaded = true;
            }
        }

        /// <summary>
        /// Asks LoadSet for the facility's tickets with the "OnlyOpenCount" option, then reads the
        /// count it stored under "OpenCount" in the same options object. The returned set is not
        /// used.
        /// </summary>
        public static int GetOpenCount(int locationID)
        {
            var options = new PersistenceOptions();
            options.Add("OnlyOpenCount", true);
            PersistenceManager<Ticket>.LoadSet(new Data.Ticket.FromFacilityCriteria(facilityID: locationID), options);
            return options.Get<int>("OpenCount");
        }

        /// <summary>
        /// Calls the full Search and discards the total row count.
        /// </summary>
        public static ICollection<Ticket> Search(SearchCriteria criteria, bool includeDetailsAndHistory)
        {
            int totalRowCount;
            return Search(criteria, includeDetailsAndHistory, out totalRowCount);
        }

        /// <summary>
        /// Maps the criteria onto the data-layer search criteria, loads the matching page, and
        /// reports the total row count through the out parameter.
        /// </summary>
        public static ICollection<Ticket> Search(SearchCriteria criteria, bool includeDetailsAndHistory, out int totalRowCount)
        {
            // A null criteria throws before any query is made.
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            // The date bounds come from the timeframe properties, and two positions are always
            // null. SortField is cast from int? to byte?, so it must fit a byte.
            var filterCriteria = new Data.Ticket.SearchCriteria(
                criteria.LocationBusinessUnitID,
                includeDetailsAndHistory,
                criteria.WorkOrderID,
                criteria.AptOrRoomFilter,
                criteria.TitleFilter,
                criteria.CategoryFilter,
                criteria.StatusID,
                criteria.PriorityID,
                criteria.InitiatedByPersonID,
                criteria.AssignedToFilter,
                criteria.DueDateStart,
                criteria.DueDateEnd,
                criteria.ClosedDateStart,
                criteria.ClosedDateEnd,
                null,
                null,
                criteria.WindowPosition,
                criteria.WindowSize,
                (byte?)criteria.SortField,
                criteria.SortIsAscending,
                criteria.AssetID);
            var options = new PersistenceOptions();
            // Options starts empty. LoadSet writes "TotalCount" into it, which is read on the next
            // line.
            var set = PersistenceManager<Ticket>.LoadSet(filterCriteria, options);
            totalRowCount = options.Get<int>("TotalCount");
            // ToList materializes the loaded set into the returned collection.
            return set.ToList();

        }

        /// <summary>
        /// Factory registered in the static constructor. For each Data.Ticket in the supplied data
        /// it creates a partially loaded ticket and sets its State to null, all inside one
        /// LoadContext.
        /// </summary>
        private sealed class Surrogate : IEntityFactory<Ticket>
        {
            /// <summary>
            /// Options must not be null, but nothing else in this method reads them.
            /// </summary>
            public ICollection<Ticket> ConstructAll(IEnumerable<object> data, PersistenceOptions options)
            {
                if (options == null)
                {
                    throw new ArgumentNullException("options");
                }

                using (var loadContext = new LoadContext(data))
                {
                    // ToList builds every ticket before any of them loads. Each starts with only
                    // its identifier and placeholder fields.
                    var tickets = Repository<Data.Ticket>.Select(fields => new Ticket(new Data.Ticket.Identifier(fields.FacilityID, fields.TicketID))).ToList();
                    foreach (IStateful ticket in tickets)
                    {
                        // Setting State to null runs the full load for each ticket while the
                        // surrounding LoadContext is still open.
                        ticket.State = null;
                    }

                    return tickets;
                }
            }
        }

        /// <summary>
        /// Holds search filters for one location, along with paging and sorting. Load and
        /// SerializedString convert it to and from a 16-field pipe-separated string, which does not
        /// include the location or AssetID.
        /// </summary>
        public sealed class SearchCriteria
        {
            /// <summary>
            /// Fixed at construction and never zero.
            /// </summary>
            private readonly int _locationBusinessUnitID;

            /// <summary>
            /// The person ID argument is accepted but ignored; only the location is stored.
            /// </summary>
            [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "personID", Justification = "This overload has been marked as obsolete.")]
            [Obsolete("Use the overload without the person identifier parameter.")]
            public SearchCriteria(int locationBusinessUnitID, int personID)
            {
                if (locationBusinessUnitID == 0)
                {
                    throw new ArgumentOutOfRangeException("locationBusinessUnitID", "The location BUID must not be zero.");
                }

                _locationBusinessUnitID = locationBusinessUnitID;
            }

            /// <summary>
            /// A facility ID of zero throws ArgumentOutOfRangeException.
            /// </summary>
            public SearchCriteria(int facilityID)
            {
                if (facilityID == 0)
                {
                    throw new ArgumentOutOfRangeException("facilityID", "The facility identifier must not be zero.");
                }

                _locationBusinessUnitID = facilityID;
            }

            /// <summary>
            /// Splits on '|' and requires exactly 16 parts, in the order SerializedString writes
            /// them. A filter text that itself contains '|' gives more parts, and Load throws.
            /// </summary>
            public void Load(string serializedParameters)
            {
                if (serializedParameters == null)
                {
                    throw new ArgumentNullException("serializedParameters");
                }

                var parameters = serializedParameters.Split('|');
                if (parameters.Length != 16)
                {
                    throw new ArgumentException("The parameter collection does not have the 16 expected parameters.");
                }

                // Empty or unparsable numeric fields become null. String filters that are blank
                // become null, except InitiatedByFilter, which is taken as it is. An unknown
                // timeframe name becomes the enum's default value, and the two window fields fall
                // back to 0.
                this.WorkOrderID = TryParseInt32(parameters[00]);
                this.AptOrRoomFilter = TryParseString(parameters[01]);
                this.TitleFilter = TryParseString(parameters[02]);
                this.CategoryFilter = TryParseString(parameters[03]);
                this.StatusID = TryParseByte(parameters[04]);
                this.PriorityID = TryParseByte(parameters[05]);
                this.InitiatedByPersonID = TryParseInt32(parameters[06]);
                this.InitiatedByFilter = parameters[07];
                this.AssignedToPersonID = TryParseInt32(parameters[08]);
                this.AssignedToFilter = TryParseString(parameters[09]);
                this.ClosedDateTimeframe = TryParseEnum<eClosedDateTimeframe>(parameters[10]);
                this.DueDateTimeframe = TryParseEnum<eDueDateTimeframe>(parameters[11]);
                this.SortField = TryParseInt32(parameters[12]);
                this.SortIsAscending = TryParseBoolean(parameters[13]);
                this.WindowPosition = TryParseInt32(parameters[14]) ?? 0;
                this.WindowSize = TryParseInt32(parameters[15]) ?? 0;
            }

            /// <summary>
            /// These helpers return null, or the default value for enums, instead of throwing when
            /// the input does not parse.
            /// </summary>
            private static bool? TryParseBoolean(string value)
            {
                bool result;
                if (!Boolean.TryParse(value, out result))
                {
                    return null;
                }

                return result;
            }

            private static byte? TryParseByte(string value)
            {
                byte result;
                if (!Byte.TryParse(value, out result))
                {
                    return null;
                }

                return result;
            }

            private static int? TryParseInt32(string value)
            {
                int result;
                if (!Int32.TryParse(value, out result))
                {
                    return null;
                }

                return result;
            }

            /// <summary>
            /// Whitespace-only or empty text is treated as no filter.
            /// </summary>
            private static string TryParseString(string value)
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    return null;
                }

                return value;
            }

            /// <summary>
            /// Matches by display name, the same form SerializedString writes with
            /// EnumUtil.GetDisplayName.
            /// </summary>
            private static T TryParseEnum<T>(string value)
                where T : struct
            {
                T result;
                if (!EnumUtil.TryGetEnumFromDisplayName<T>(value, out result))
                {
                    return default(T);
                }

                return result;
            }

            public int LocationBusinessUnitID
            {
                get { return _locationBusinessUnitID; }
            }

            public int? WorkOrderID { get; set; }
            public string AptOrRoomFilter { get; set; }

            /// <summary>
            /// This and the other _Desc properties show "Any" when the filter is null or empty.
            /// </summary>
            public string AptOrRoomFilter_Desc
            {
                get
                {
                    if (String.IsNullOrEmpty(this.AptOrRoomFilter))
                    {
                        return "Any";
                    }
                    return this.AptOrRoomFilter;
                }
            }

            public string TitleFilter { get; set; }

            public string TitleFilter_Desc
            {
                get
                {
                    if (String.IsNullOrEmpty(this.TitleFilter))
                    {
                        return "Any";
                    }
                    return this.TitleFilter;
                }
            }

            public string CategoryFilter { get; set; }

            public string CategoryFilter_Desc
            {
                get
                {
                    if (String.IsNullOrEmpty(this.CategoryFilter))
                    {
                        return "Any";
                    }

                    return this.CategoryFilter;
                }
            }

            #region Status

            public byte? StatusID { get; set; }

            /// <summary>
            /// Maps 0 to "Not Closed", 255 to "Re-Opened" and null to "Any". Any other value is
            /// looked up in Codes.Statuses.
            /// </summary>
            public string StatusID_Desc
            {
                get
                {
                    switch (this.StatusID)
                    {
                        case 0:
                            return "Not Closed";
                        case 255:
                            return "Re-Opened";
                        case null:
                            return "Any";
                        default:
                            return Codes.Statuses[this.StatusID.Value];
                    }
                }
            }

            #endregion

            public byte? PriorityID { get; set; }

            /// <summary>
            /// Shows "Any" when no priority is set; otherwise looks the code up in
            /// Codes.Priorities.
            /// </summary>
            public string PriorityID_Desc
            {
                get
                {
                    if (!this.PriorityID.HasValue)
                    {
                        return "Any";
                    }
                    return Codes.Priorities[this.PriorityID.Value];
                }
            }

            public int? InitiatedByPersonID { get; set; }
            public string InitiatedByFilter { get; set; }
            public int? AssignedToPersonID { get; set; }
            public string AssignedToFilter { get; set; }

            public eClosedDateTimeframe ClosedDateTimeframe { get; set; }

            /// <summary>
            /// Returns the descriptive text of the selected closed-date timeframe.
            /// </summary>
            public string ClosedDateTimeframe_Desc
            {
                get
                {
                    return EnumUtil.GetDescription(this.ClosedDateTimeframe);
                }
            }

            public eDueDateTimeframe DueDateTimeframe { get; set; }
            public string DueDateTimeframe_Desc
            {
                get
                {
                    return EnumUtil.GetDescription(this.DueDateTimeframe);
                }
            }

            public int? SortField { get; set; }
            public bool? SortIsAscending { get; set; }
            public int WindowPosition { get; set; }
            public int WindowSize { get; set; }
            public int? AssetID { get; set; }

            /// <summary>
            /// Resulting start closed date for the selected timeframe
            /// </summary>
            public DateTime? ClosedDateStart
            {
                // Counts back from today's local date. Last7Days, for example, starts seven days
                // before today at midnight, and LastMonth uses a calendar-month step. An unknown
                // value throws InvalidOperationException.
                get
                {
                    switch (ClosedDateTimeframe)
                    {
                        case eClosedDateTimeframe.Any:
                            return null;
                        case eClosedDateTimeframe.Today:
                            return DateTime.Today;
                        case eClosedDateTimeframe.Last3Days:
                            return DateTime.Today.AddDays(-3);
                        case eClosedDateTimeframe.Last7Days:
                            return DateTime.Today.AddDays(-7);
                        case eClosedDateTimeframe.Last2Weeks:
                            return DateTime.Today.AddDays(-14);
                        case eClosedDateTimeframe.LastMonth:
                            return DateTime.Today.AddMonths(-1);
                        case eClosedDateTimeframe.Last12Months:
                            return DateTime.Today.AddMonths(-12);
                        default:
                            throw new InvalidOperationException("Unrecognized closed date timeframe: " + ClosedDateTimeframe);
                    }
                }
            }

            /// <summary>
            /// Resulting end closed date for the selected timeframe
            /// </summary>
            public DateTime? ClosedDateEnd
            {
                // Any timeframe other than Any ends at the next midnight, so tickets closed today
                // fall inside the range.
                get
                {
                    if (ClosedDateTimeframe == eClosedDateTimeframe.Any)
                    {
                        return null;
                    }

                    return DateTime.Today.AddDays(1);
                }
            }

            /// <summary>
            /// Resulting start due date for the selected timeframe
            /// </summary>
            public DateTime? DueDateStart
            {
                // Any timeframe other than Any starts at today's local midnight, so past-due dates
                // are excluded.
                get
                {
                    if (DueDateTimeframe == eDueDateTimeframe.Any)
                    {
                        return null;
                    }
                    return DateTime.Today;
                }
            }

            /// <summary>
            /// Resulting end due date for the selected timeframe
            /// </summary>
            public DateTime? DueDateEnd
            {
                // The end is one day past the last included day. Next3Days, for example, ends four
                // days after today, covering today and the next three days. Months use calendar
                // steps plus one day, and an unknown value throws.
                get
                {
                    switch (DueDateTimeframe)
                    {
                        case eDueDateTimeframe.Any:
                            return null;
                        case eDueDateTimeframe.Today:
                            return DateTime.Today.AddDays(1);
                        case eDueDateTimeframe.Next3Days:
                            return DateTime.Today.AddDays(4);
                        case eDueDateTimeframe.Next7Days:
                            return DateTime.Today.AddDays(8);
                        case eDueDateTimeframe.Next2Weeks:
                            return DateTime.Today.AddDays(15);
                        case eDueDateTimeframe.NextMonth:
                            return DateTime.Today.AddMonths(1).AddDays(1);
                        case eDueDateTimeframe.Next12Months:
                            return DateTime.Today.AddMonths(12).AddDays(1);
                        default:
                            throw new InvalidOperationException("Unrecognized due date timeframe: " + DueDateTimeframe);
                    }
                }
            }

            /// <summary>
            /// The number of records to show per page.
            /// </summary>
            public static int DefaultWindowSize
            {
                // The fixed page size, 25, used by PageIndex.
                get
                {
                    int size = 25;
                    return size;

                }
                
            }

            /// <summary>
            /// The 1-based page index.
            /// </summary>
            public int PageIndex
            {
                // Page 1 sets position 1 and page 2 sets 26. Reading back, 26 / 25 + 1 = 2, and
                // positions 0 and 1 both read as page 1. The setter rejects zero or negative pages
                // and also sets WindowSize to 25.
                get { return WindowPosition / DefaultWindowSize + 1; }
                set
                {
                    if (value <= 0) { throw new ArgumentException("The page index must be greater than zero."); }
                    WindowPosition =  (value * DefaultWindowSize) - DefaultWindowSize + 1;
                    WindowSize = DefaultWindowSize;
                }
            }

            /// <summary>
            /// Serialize the current instance into a pipe-separated string.
            /// </summary>
            public string SerializedString
            {
                // Writes the 16 fields in the order Load reads them. String.Join writes null
                // filters as empty strings, and Load turns those back into null. Booleans are
                // written as "True" or "False", which Boolean.TryParse reads back.
                get
                {
                    return String.Join("|", new[] {
                        this.WorkOrderID.HasValue ? this.WorkOrderID.Value.ToString(CultureInfo.InvariantCulture) : String.Empty,
                        this.AptOrRoomFilter,
                        this.TitleFilter,
                        this.CategoryFilter,
                        this.StatusID.HasValue ? this.StatusID.Value.ToString(CultureInfo.InvariantCulture) : String.Empty,
                        this.PriorityID.HasValue ? this.PriorityID.Value.ToString(CultureInfo.InvariantCulture) : String.Empty,
                        this.InitiatedByPersonID.HasValue ? this.InitiatedByPersonID.Value.ToString(CultureInfo.InvariantCulture) : String.Empty,
                        this.InitiatedByFilter,
                        this.AssignedToPersonID.HasValue ? this.AssignedToPersonID.Value.ToString(CultureInfo.InvariantCulture) : String.Empty,
                        this.AssignedToFilter,
                        EnumUtil.GetDisplayName(this.ClosedDateTimeframe),
                        EnumUtil.GetDisplayName(this.DueDateTimeframe),
                        this.SortField.HasValue ? this.SortField.Value.ToString(CultureInfo.InvariantCulture) : String.Empty,
                        this.SortIsAscending.HasValue ? this.SortIsAscending.Value.ToString(CultureInfo.InvariantCulture) : String.Empty,
                        this.WindowPosition.ToString(CultureInfo.InvariantCulture),
                        this.WindowSize.ToString(CultureInfo.InvariantCulture),
                    });
                }
            }

            /// <summary>
            /// True if any real filter is set, leaving out StatusID when ignoreStatus is true.
            /// Paging, sorting, AssetID and the two free-text name filters are never counted.
            /// </summary>
            public bool IsFiltered(bool ignoreStatus)
            {

                return
                    this.WorkOrderID.HasValue ||
                    !String.IsNullOrEmpty(this.AptOrRoomFilter) ||
                    !String.IsNullOrEmpty(this.TitleFilter) ||
                    !String.IsNullOrEmpty(this.CategoryFilter) ||
                    (!ignoreStatus && this.StatusID.HasValue) ||
                    this.PriorityID.HasValue ||
                    this.InitiatedByPersonID.HasValue ||
                    this.AssignedToPersonID.HasValue ||
                    this.ClosedDateTimeframe != eClosedDateTimeframe.Any ||
                    this.DueDateTimeframe != eDueDateTimeframe.Any;
            }
        }
    }
}
