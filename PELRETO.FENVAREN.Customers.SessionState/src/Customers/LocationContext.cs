using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using PELRETO.FENVAREN.AccountInfo;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Equipment;
using PELRETO.FENVAREN.Scheduling;
using PELRETO.FENVAREN.WorkOrders;

namespace PELRETO.FENVAREN.Customers
{
    /// <summary>
    /// All the session-specific data that the mobile client interacts with.
    /// </summary>
    [Serializable()]
    public sealed class LocationContext
    {
        private readonly Data.LocationContext _metadata;
        private readonly Location _location;
        private readonly List<Asset> _assets;
        private readonly List<TaskInstance> _workSchedule;
        private readonly List<Ticket> _workOrders;
        private readonly AccountInformation _accountInformation;

        /// <summary>
        /// Zero-pad width equals the digit count of the type's maximum value (19 for Int64, 10 for
        /// Int32), so every non-negative value formats to the same length and string order matches
        /// numeric order.
        /// </summary>
        private static readonly string Int64Format = "{0:D" + Int64.MaxValue.ToString(CultureInfo.InvariantCulture).Length + "}";
        private static readonly string Int32Format = "{0:D" + Int32.MaxValue.ToString(CultureInfo.InvariantCulture).Length + "}";

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "FUTURE: Make a dummy static variable to get rid of the static constructor?")]
        static LocationContext() { GALRALIX.LordaLin.SingleMalt.Lifetime.EntityFactory.Register(new Surrogate()); }

        private LocationContext(Data.LocationContext metadata,
            Location location = null, IList<Asset> assets = null,
            IList<TaskInstance> workSchedule = null, IList<Ticket> workOrders = null,
            AccountInformation accountInformation = null)
        {
            _metadata = metadata;
            _location = location;
            // Null collections become empty lists so the sort methods and callers never see null.
            // A List passed in is kept as is, not copied.
            _assets = ToList(assets);
            _workSchedule = ToList(workSchedule);
            _workOrders = ToList(workOrders);
            _accountInformation = accountInformation;
        }

        private static Data.LocationContext CreateMetadata(int locationID, bool includeEverything)
        { return new Data.LocationContext(new Data.Facility.Identifier(locationID), includeEverything); }

        private static LocationContext CreateStub
            (int locationID, bool includeEverything)
        {
            // A stub holds only metadata and no location or data; it seeds the singleton until the
            // first real load replaces it.
            return new LocationContext(CreateMetadata(locationID, includeEverything));
        }

        /// <summary>
        /// The metadata with the location's data, since the context is the 
        /// location in our case.
        /// </summary>
        [Obsolete("FUTURE: Review the need for alternate construction on Android.")]
        public static LocationContext Construct(IEnumerable<object> data)
        {
            if (data == null) throw new ArgumentNullException("data");
            return new Surrogate().ConstructAll(data, new GALRALIX.LordaLin.SingleMalt.Persistence.PersistenceOptions()
            { { "IncludeEverything", true} })
                    .Single();
        }


        /// <summary>
        /// Reports "stub" when no location was loaded, which is also the case for a context built
        /// with includeEverything false.
        /// </summary>
        public override string ToString() { return "Facility #" + Metadata.ID.LocationID + ((Location == null) ? " stub" : String.Empty) + (Metadata.IncludeEverything ? " (including context)" : " (no context)"); }

        /// <summary>
        /// Starts the periodic reloading of the session context for the 
        /// given facility.
        /// </summary>
        public static void InitializePeriodicReloading(int locationID, bool includeEverything)
        {
            GALRALIX.LordaLin.SingleMalt.Containment.SynchronizedSingleton<LocationContext>.Initialize(
                    CreateStub(locationID, includeEverything), Load);
        }

        /// <summary>
        /// Loads the entire session context (based on location) into a 
        /// LocationContext object.  By the end of this method, we have a 
        /// fresh LocationContext object for this user's current facility's 
        /// data.
        /// </summary>
        public static LocationContext Load(LocationContext previous)
        {
            if (previous == null) throw new ArgumentNullException("previous");

            var metadata = previous.Metadata;
            // Reloads with the same facility and IncludeEverything flag as the previous context,
            // so periodic refreshes keep their original scope.
            return Load((int)metadata.ID, previous.Metadata.IncludeEverything);
        }

        /// <summary>
        /// Loads the entire session context (based on location) into a 
        /// LocationContext object.  By the end of this method, we have a 
        /// fresh LocationContext object for this user's current facility's 
        /// data.
        /// </summary>
        public static LocationContext Load(int locationID, bool includeEverything)
        {
            return GALRALIX.LordaLin.SingleMalt.Persistence.PersistenceManager<LocationContext>.LoadEntity(
                new Data.LocationContext.Identifier(locationID), new GALRALIX.LordaLin.SingleMalt.Persistence.PersistenceOptions()
                    { { "IncludeEverything", includeEverything } });
        }

        private Data.LocationContext Metadata { get { return _metadata; } }

        public Location Location { get { return _location; } }

        public IList<Asset> Assets { get { return _assets; } }

        /// <summary>
        /// Gets a list of all scheduled (and some ad hoc) activities for the 
        /// location in the context.
        /// </summary>
        public IList<TaskInstance> WorkSchedule { get { return _workSchedule; } }

        /// <summary>
        /// Gets any un-closed maintenance work orders for the current account.
        /// </summary>
        public IList<Ticket> WorkOrders { get { return _workOrders; } }

        /// <summary>
        /// The current user's account/facility information.  Contains the 
        /// FacilityContacts.
        /// </summary>
        public AccountInformation AccountInfo { get { return _accountInformation; } }

        public void SortTasks()
        {
            // Need to sort by Past Due by, Activity Type(Service, Meeting, Inspection, Task, Survey), Activity, Schedule
            var sortedList = this.WorkSchedule
                .OrderBy(ti => ti.DueBy < DateTime.Now ? "0" : "1")
                .ThenBy(ti => { switch (ti.ScheduleGroupType) { case TaskInstance.ScheduleGroupType_Code.Inspection: return "2"; case TaskInstance.ScheduleGroupType_Code.Meeting: return "3"; case TaskInstance.ScheduleGroupType_Code.Survey: return "4"; case TaskInstance.ScheduleGroupType_Code.Task: return "1"; default: return "0"; } })
                .ThenBy(ti => ti.ScheduleName)
                .ThenBy(ti => ti.Title)
                .ToList();

            // Sorting in place keeps the same list instance, so references already handed out
            // through WorkSchedule see the new order.
            this._workSchedule.Clear();
            this._workSchedule.AddRange(sortedList);
        }

        public void SortWorkOrders()
        {
            // sort by priority by due date
            var sortedList = this.WorkOrders
                .OrderBy(t => t.PriorityID)
                .ThenBy(t => String.Format(CultureInfo.InvariantCulture, Int64Format, (t.DueDate ?? new DateTime(2079, 6, 6, 0, 0, 0, 0, DateTimeKind.Unspecified)).Ticks))
                .ThenBy(t => String.Format(CultureInfo.InvariantCulture, Int32Format, (t.WorkOrderID ?? Int32.MaxValue)))
                .ToList();

            this._workOrders.Clear();
            this._workOrders.AddRange(sortedList);
        }


        /// <summary>
        /// Gets the loaded session-context data. 
        /// 
        /// Retrieves a cached instance, and asynchronously refreshes it if its 
        /// age is beyond some expiration.
        /// </summary>
        public static LocationContext Current { get { return GALRALIX.LordaLin.SingleMalt.Containment.SynchronizedSingleton<LocationContext>.Current; } }

        public static DateTimeOffset? CurrentTimestamp { get { return GALRALIX.LordaLin.SingleMalt.Containment.SynchronizedSingleton<LocationContext>.CurrentTimestamp; } }
        public static TimeSpan? CurrentAge { get { return GALRALIX.LordaLin.SingleMalt.Containment.SynchronizedSingleton<LocationContext>.CurrentAge; } }

        public static bool IsUpdateAvailable { get { return GALRALIX.LordaLin.SingleMalt.Containment.SynchronizedSingleton<LocationContext>.IsUpdateAvailable; } }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This is a method to indicate that it may change object state.  The Current property returns the same data but does not change the object state.")]
        public static LocationContext GetUpdate() { return GALRALIX.LordaLin.SingleMalt.Containment.SynchronizedSingleton<LocationContext>.GetUpdate(); }

        /// <summary>
        /// Reloads the session context data.  Additional invalid data may 
        /// not be available immediately after the Refresh method returns 
        /// since the data is retrieved by a separate thread.  If the 
        /// refresh is successful, the data can be accessed after the 
        /// Refreshed event is raised.
        /// </summary>
        /// <returns>
        /// Returns a non-null enumeration of exceptions if the thread 
        /// for refreshing is busy.
        /// </returns>
        public static IEnumerable<Exception> Refresh(int locationID) { return GALRALIX.LordaLin.SingleMalt.Containment.SynchronizedSingleton<LocationContext>.Refresh(CreateStub(locationID, true), Load); }

        /// <summary>
        /// Returns the argument itself when it is already a List&lt;T&gt;, so the context may share
        /// that list with the caller.
        /// </summary>
        private static List<T> ToList<T>(IEnumerable<T> source)
        {
            if (source == null) return new List<T>();

            var asList = source as List<T>;
            if (asList != null) return asList;

            return source.ToList();
        }

        private sealed class Surrogate : GALRALIX.LordaLin.SingleMalt.Lifetime.IEntityFactory<LocationContext>
        {
            public ICollection<LocationContext> ConstructAll(IEnumerable<object> data, GALRALIX.LordaLin.SingleMalt.Persistence.PersistenceOptions options)
            {
                if (options == null) throw new ArgumentNullException("options");

                using (new GALRALIX.LordaLin.SingleMalt.Containment.LoadContext(data))
                {
                    var accountInfo = AccountInformation.ConstructFromContext();

                    // Users who fail any access check get a context at location 0 that holds only
                    // the account info, with no facility, assets, tasks or work orders.
                    if (!accountInfo.IsFenvarenUser || !accountInfo.HasMobileAccess || !accountInfo.IsLinkedToLocation)
                        return new LocationContext[] { new LocationContext(CreateMetadata(0, false), accountInformation: accountInfo) };

                    var businessUnits = BusinessUnit.Assemble();

                    // Exactly one business unit must be loaded, and it must be a Location whose
                    // Chain is loaded; anything else aborts the load with an exception.
                    if (businessUnits == null || businessUnits.Count == 0 || businessUnits.First() == null)
                        throw new InvalidOperationException("The facility was not loaded.");

                    if (businessUnits.Count > 1)
                        throw new InvalidOperationException("Multiple facilities were loaded.");

                    var location = businessUnits.First() as Location;

                    if (location == null)
                        throw new InvalidOperationException("The business unit was not a facility.");

                    if (location.Chain == null)
                        throw new InvalidOperationException("The facility's chain was not loaded.");

                    // Session items are set before the assets, tasks and tickets are constructed
                    // below, so those constructions may depend on the current person, chain and
                    // facility.
                    GALRALIX.LordaLin.SingleMalt.Containment.SessionContext.SetItem("ctPersonID", accountInfo.PersonId);
                    GALRALIX.LordaLin.SingleMalt.Containment.SessionContext.SetItem("ChainID", location.Chain.BusinessUnitID);
                    GALRALIX.LordaLin.SingleMalt.Containment.SessionContext.SetItem("FacilityID", location.BusinessUnitID);
                    GALRALIX.LordaLin.SingleMalt.Containment.SessionContext<Location>.Item = location;

                    // A missing IncludeEverything option falls back to the default for bool, which
                    // is false.
                    var metadata = CreateMetadata(location.BusinessUnitID, options.TryGetOrDefault<bool>("IncludeEverything"));

                    return new LocationContext[]
                    {
                        metadata.IncludeEverything
                            ? new LocationContext(metadata, location, Asset.ConstructAllFromContext(),
                                TaskInstance.ConstructAllForLocation((int)metadata.ID), Ticket.ConstructAllFromContext(), accountInfo)
                            : new LocationContext(metadata, location)
                    };
                }
            }
        }
    }
}
