using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidFENVAREN.Services.Cache;
using AndroidFENVAREN.Services.Tasks;
using AndroidFENVAREN.Services.UI;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Adapters;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Utility;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling;
using PELRETO.FENVAREN.WorkOrders;
using Timer = System.Timers.Timer;

namespace AndroidFENVAREN.UI
{
    [Activity(Label = "@string/Home", Icon = "@drawable/FENVARENIcon")]
    public class DashboardActivity : FENVARENActivity
    {
        /// <summary>
        /// 30 seconds, in milliseconds, for System.Timers.Timer.
        /// </summary>
        private const double UpdateInterval = 30 * 1000;
        private Timer _syncTimeTimer;

        public DashboardActivity()
        {
            // The timer fires on a thread pool thread, so UpdateSyncIndicator has to marshal the
            // menu refresh to the UI thread.
            _syncTimeTimer = new Timer(UpdateInterval);
            _syncTimeTimer.Elapsed += UpdateSyncIndicator;
        }

        #region Event Handlers

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            var menuInflater = new MenuInflater(this);
            menuInflater.Inflate(Resource.Menu.DashboardMenu, menu);
            return true;
        }

        /// <summary>
        /// The sync item's title shows the age of the cached data, for example "Sync [5m]" when a
        /// short text is available, and plain "Sync" otherwise.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Find the refresh menu item
            var refreshMenu = menu.FindItem(Resource.Id.DashboardMenuSync);
            if (refreshMenu != null)
            {
                // Update the display text of the menu item
                if (LocationContext.CurrentAge != null)
                {
                    var updateTime = TimeSpanUtils.GetShortText(LocationContext.CurrentAge);
                    var title = updateTime != null
                        ? string.Format("{0} [{1}]", GetString(Resource.String.Sync), updateTime)
                        : GetString(Resource.String.Sync);
                    refreshMenu.SetTitle(title);
                }
            }

            // Find the switch workspace menu item
            var workspaceSwitchMenu = menu.FindItem(Resource.Id.DashboardMenuWorkspace);
            if (workspaceSwitchMenu != null)
            {
                // Hide the menu item (TEMPORARY until get logic behind capacity)
                workspaceSwitchMenu.SetVisible(false);
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Handle edit main menu item (Edit setup)
                case Resource.Id.DashboardMenuEdit:
                    if (!NetworkConnectivity.HasNetworkConnection(this))
                    {
                        SimpleAlertDialogFragment.Show(SupportFragmentManager,
                            GetString(Resource.String.You_must_have_a_network_connection),
                            GetString(Resource.String.Unable_to_switch_workspace));
                    }
                    else
                    {
                        var locationSelectIntent = new Intent(this, typeof(FacilitySelectActivity));
                        StartActivity(locationSelectIntent);
                    }
                    break;

                // Handle refresh main menu item (Refresh data)
                case Resource.Id.DashboardMenuSync:
                    var syncWarningDialog = new ConfirmSyncDialogFragment();
                    syncWarningDialog.Show(SupportFragmentManager, "SyncDialog");
                    break;

                case Resource.Id.DashboardMenuSupport:
                    var supportIntent = new Intent(this, typeof(SupportActivity));
                    StartActivity(supportIntent);
                    break;

                // Handle logout main menu item
                case Resource.Id.DashboardMenuLogout:
                    var logoutDialog = new LogoutDialogFragment();
                    logoutDialog.Show(SupportFragmentManager, "LogoutDialog");
                    break;

                default:
                    base.OnOptionsItemSelected(item);
                    break;
            }
            // Every item is reported as handled, including ones passed to the base class.
            return true;
        }

        /// <summary>
        /// Back never leaves the dashboard directly; it always asks to log out.
        /// </summary>
        public override void OnBackPressed()
        {
            // Log the user out when back is pressed in the dashboard
            var logoutDialog = new LogoutDialogFragment();
            logoutDialog.Show(SupportFragmentManager, "LogoutDialog");
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Call the base oncreate to initialize
            base.OnCreate(bundle);

            // Verify that the data is loaded into the application under all circumstances
            if (!TombstoneHelper.VerifyDataLoaded(this, false))
                return;

            // Set the view for the dashboard
            SetContentView(Resource.Layout.Dashboard);

            // Attach event to list items
            var taskList = FindViewById<ListView>(Resource.Id.DashboardItems);
            taskList.ItemClick += DashboardListClick;

            // Binds the location context using cached information
            var context = LocationContext.Current;
            var sessionLocation = LocationHelper.GetSessionLocation(this);

            // Load the task list if the location context
            // is not valid or does not match the user session
            if (Intent.GetBooleanExtra("LoadData", false) ||
                context == null ||
                context.Location == null ||
                (sessionLocation > 0 && sessionLocation != context.Location.BusinessUnitID) ||
                (context.AccountInfo == null || context.AccountInfo.PersonId != ApplicationState.Current.PersonId))
            {
                LoadTaskList();
            }
            else
            {
                BindContextData();
            }
        }

        protected override void OnStart()
        {
            // Refresh the menu items (for sync text)
            SupportInvalidateOptionsMenu();

            // Start the sync timer
            _syncTimeTimer.Start();

            base.OnStart();
        }

        /// <summary>
        /// The timer stops in OnPause but starts in OnStart, so an activity that is paused and then
        /// resumed without a new start keeps it stopped until OnStart runs again.
        /// </summary>
        protected override void OnPause()
        {
            // Stop the sync timer
            _syncTimeTimer.Stop();

            base.OnPause();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Verify that the data is loaded into the application under all circumstances
            if (!TombstoneHelper.VerifyDataLoaded(this, false))
                return;
            
            base.OnActivityResult(requestCode, resultCode, data);

            // Rebind the locations context
            BindContextData();
        }

         #endregion

        #region Interacting

        /// <summary>
        /// Opens the appropriate list view for the line item clicked by user
        /// </summary>
        /// <param name="sender">Object the event takes place on</param>
        /// <param name="e">Arguments used by the event</param>
        private void DashboardListClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Log the operation for debugging
            Log.Debug("DashboardListClick", "Click ID: {0}", e.Id);

            // Build the appropriate intent based on the filter type
            Intent filteredListIntent;
            int requestCode;
            // The list item id is taken as the filter type, so the adapters must give each item
            // its DashboardFilterType as its id. Section headers and unknown ids fall to default
            // and do nothing.
            switch ((DashboardFilterType)e.Id)
            {
                // Open the task list for the selected filter type
                case DashboardFilterType.ScheduledTasks:
                case DashboardFilterType.OverdueTasks:
                case DashboardFilterType.RegulatoryRequirementTasks:
                case DashboardFilterType.CompletedTasks:
                    filteredListIntent = new Intent(this, typeof(ViewTasksActivity));
                    filteredListIntent.PutExtra("TaskFilter", e.Id);
                    requestCode = 1;
                    break;

                // Open the work order list for the selected filter type
                case DashboardFilterType.WorkOrders:
                case DashboardFilterType.OverdueWorkOrders:
                case DashboardFilterType.CriticalWorkOrders:
                case DashboardFilterType.CompletedWorkOrders:
                    filteredListIntent = new Intent(this, typeof(ViewWorkOrdersActivity));
                    filteredListIntent.PutExtra("WorkOrderFilter", e.Id);
                    requestCode = 1;
                    break;

                // Open the work order creation form
                case (DashboardFilterType.AddNewWorkOrder):
                    filteredListIntent = new Intent(this, typeof(EditWorkOrderActivity));
                    // -1 asks the edit screen for a new work order rather than an existing one.
                    filteredListIntent.PutExtra("WorkOrderID", -1);
                    // Request code 2 is for creating a work order and 1 for the lists;
                    // OnActivityResult rebinds either way.
                    requestCode = 2;
                    break;

                // Prevent unspecified case from doing anything
                default:
                    return;
            }

            StartActivityForResult(filteredListIntent, requestCode);
        }

        #endregion

        #region Tasklist

        /// <summary>
        /// Loads the location and the schedule of a specified location
        /// </summary>
        private void LoadTaskList()
        {
            // Retrieve the location information from the session
            var businessUnitID = LocationHelper.GetSessionLocation(this);

            // Return an empty schedule if no id has been selected
            if (businessUnitID == 0)
            {
                // Open the select activity if location not found
                if (!NetworkConnectivity.HasNetworkConnection(this))
                {
                    SimpleAlertDialogFragment.Show(SupportFragmentManager,
                        GetString(Resource.String.You_must_have_a_network_connection),
                        GetString(Resource.String.Unable_to_switch_workspace));
                    return;
                }

                var locationSelectIntent = new Intent(this, typeof(FacilitySelectActivity));
                StartActivity(locationSelectIntent);
                return;
            }

            // Set the business unit id (need for reloading old instances)
            ApplicationState.Current.BusinessUnitID = businessUnitID;

            // Attempt to lock the screen
            LockScreenUtility.Lock(this);

            // Get the progress dialog model ready
            var progressDialog = ProgressDialog.Show(this,
                GetString(Resource.String.Offline_access),
                GetString(Resource.String.Please_wait),
                true, false);

            // Blank the values until are ready
            var txtTitle = FindViewById<TextView>(Resource.Id.DashboardTitle);
            txtTitle.Text = string.Empty;
            var txtDescription = FindViewById<TextView>(Resource.Id.DashboardDate);
            txtDescription.Text = string.Empty;

            // Retrieve the location schedule
            var background = new BackgroundWorker();

            // DO: Load the schedule for the intended business unit id
            background.DoWork += (s, e) =>
            {
                // Assign the data manager values
                var dataManager = new DataManager();

                // Load the location information
                e.Result = dataManager.LoadLocationContext(this, businessUnitID, Intent.GetBooleanExtra("LoadData", false));

                // Set the lordalin counter to the last offline id
                var lastOfflineID = LocationHelper.GetLastOfflineID(this);
                // 0 means no offline id was saved, and the identifier counter is left as it is;
                // otherwise new offline ids continue from the saved one.
                if (lastOfflineID != 0)
                {
                    // Log the last offline row id
                    Log.Debug("DashboardActivity", "Setting offline identifier to: {0}", lastOfflineID);

                    // Set the last row id from the lordalin extension
                    OfflineIdentifier.SetIdentifier(lastOfflineID);
                }
            };

            // Completed: Toggle the UI to allow interaction
            background.RunWorkerCompleted += (s, e) =>
            {
                // Hide the progress dialog
                progressDialog.Cancel();

                // Attempt to unlock the screen
                LockScreenUtility.Unlock(this);

                // Enable the valid user check
                DoIsValidUserCheck = true;

                // Check to see if the user should be booted
                if (UserHasExpiredSession(e.Error)) return;
                if (BootUserIfNeccessary()) return;

                // Check to see if the application has completed the save
                if (e.Error != null || !(bool)e.Result)
                {
                    var errorMessage = e.Error != null ? e.Error.Message : "Broken!";
                    Log.Debug("DashboardActivity", errorMessage);
                    SimpleAlertDialogFragment.Show(SupportFragmentManager,
                        GetString(Resource.String.You_must_have_a_network_connection),
                        GetString(Resource.String.Unable_to_load_location_instance));
                }
                else
                {
                    // Update the shared preference about the location being registered
                    LocationHelper.SetLocationLoaded(this, true);

                    // Rebind the dashboard variables
                    BindContextData();
                    // Cleared so that a later OnCreate with this intent does not force another
                    // full load.
                    Intent.PutExtra("LoadData", false);
                }
            };

            // Run process in background
            background.RunWorkerAsync();
        }

        /// <summary>
        /// Binds the dashboard items from the object caches
        /// </summary>
        private void BindContextData()
        {
            // Check to see if an update is needed
            if (OfflineCacheHelper.IsUpdateAvailable())
            {
                // Log that an update is needed
                Log.Debug("DashboardActivity", "Applying context update");

                // Display a message to the user that is a short time
                Toast.MakeText(this, Resource.String.Facility_cache_updated, ToastLength.Short).Show();

                // Apply the update (should do nothing if it already does)
                OfflineCacheHelper.UpdateImmediately();
            }

            // Load constants
            var txtTitle = FindViewById<TextView>(Resource.Id.DashboardTitle);
            // Needs a current context with a location; BindContextData is only reached after a
            // successful load or when the cached context passed those checks.
            txtTitle.Text = LocationContext.Current.Location.Name;
            var txtDescription = FindViewById<TextView>(Resource.Id.DashboardDate);
            txtDescription.Text = string.Format(GetString(Resource.String.Today_s_date),
                DateTime.Today.ToLongDateString());
            var dashboardListAdapter = new SectionedAdapter(this);

            // Process task item counts
            var context = LocationContext.Current;
            // The task section is left out for work-order-only users. The work order section needs
            // at least Work access, and the create entry needs Create access.
            if (context != null && context.WorkSchedule != null && !ApplicationState.Current.WorkOrdersOnly)
            {
                // Build the list items for the list box
                var taskListItems = new List<DashboardListItem>();

                // Add the scheduled work items
                var scheduledTaskItems = context.WorkSchedule.Count(DashboardFilters.ScheduledTasks);
                taskListItems.Add(new DashboardListItem(DashboardFilterType.ScheduledTasks,
                    GetString(Resource.String.Today), scheduledTaskItems, Resource.Drawable.Icon_Cal));

                // Add the overdue task items
                var overdueScheduledTaskItems = context.WorkSchedule.Count(DashboardFilters.OverdueTasks);
                taskListItems.Add(new DashboardListItem(DashboardFilterType.OverdueTasks,
                    GetString(Resource.String.Overdue), overdueScheduledTaskItems, Resource.Drawable.Icon_RedCal));

                // Add the regulatory requirement task items
                var regulatoryRequirementTaskItems = context.WorkSchedule.Count(DashboardFilters.RegulatoryRequirementTasks);
                taskListItems.Add(new DashboardListItem(DashboardFilterType.RegulatoryRequirementTasks,
                    GetString(Resource.String.Regulatory_requirements), regulatoryRequirementTaskItems, Resource.Drawable.Icon_Lock));

                // Add the completed task items
                var completedScheduledTaskItems = context.WorkSchedule.Count(DashboardFilters.CompletedTasks);
                taskListItems.Add(new DashboardListItem(DashboardFilterType.CompletedTasks,
                    GetString(Resource.String.Completed), completedScheduledTaskItems, Resource.Drawable.Icon_Checkmark));

                // Build the list adapter
                var taskAdapter = new DashboardListAdapter(this, taskListItems);

                // Add the task list sections
                dashboardListAdapter.AddSection(GetString(Resource.String.Today), taskAdapter);
            }

            // Process work order item counts
            if (context != null && context.WorkOrders != null && ApplicationState.Current.WorkOrderAccessLevel >= WorkOrderAccess.ReadOnly)
            {
                // Build the list items for the list box
                var workOrderListItems = new List<DashboardListItem>();

                // Add the scheduled work items
                var scheduledWorkOrderItems = context.WorkOrders.Count(DashboardFilters.WorkOrders);
                workOrderListItems.Add(new DashboardListItem(DashboardFilterType.WorkOrders,
                    GetString(Resource.String.Work_Orders), scheduledWorkOrderItems, Resource.Drawable.Icon_Exclamation));

                // Add the overdue task items
                var overdueScheduledWorkOrderItems = context.WorkOrders.Count(DashboardFilters.OverdueWorkOrders);
                workOrderListItems.Add(new DashboardListItem(DashboardFilterType.OverdueWorkOrders,
                    GetString(Resource.String.Overdue), overdueScheduledWorkOrderItems, Resource.Drawable.Icon_RedCal));

                // Add the critical work order items
                var criticalScheduledWorkOrderItems = context.WorkOrders.Count(DashboardFilters.CriticalWorkOrders);
                var criticalWorkOrder = new DashboardListItem(DashboardFilterType.CriticalWorkOrders,
                        GetString(Resource.String.Critical), criticalScheduledWorkOrderItems, Resource.Drawable.Icon_Flame)
                {
                    IsCritical = true
                };
                workOrderListItems.Add(criticalWorkOrder);

                // Add the completed task items
                var completedScheduledWorkOrderItems = context.WorkOrders.Count(DashboardFilters.CompletedWorkOrders);
                workOrderListItems.Add(new DashboardListItem(DashboardFilterType.CompletedWorkOrders,
                    GetString(Resource.String.Completed), completedScheduledWorkOrderItems, Resource.Drawable.Icon_Checkmark));

                // Add new work order invocation if allowed
                if (ApplicationState.Current.WorkOrderAccessLevel >= WorkOrderAccess.ReadWriteEdit)
                {
                    // Add the create work order item
                    workOrderListItems.Add(new DashboardListItem(DashboardFilterType.AddNewWorkOrder,
                        GetString(Resource.String.New_Work_Order), -1, Resource.Drawable.Icon_Alert2));
                }

                // Build the list adapter
                var workOrderAdapter = new DashboardListAdapter(this, workOrderListItems);

                // Add the work order list sections
                dashboardListAdapter.AddSection(GetString(Resource.String.Work_Orders), workOrderAdapter);
            }

            // Load task list view
            var dashboardTaskList = FindViewById<ListView>(Resource.Id.DashboardItems);
            dashboardTaskList.Adapter = dashboardListAdapter;
            // Refreshes the sync title at once instead of waiting up to 30 seconds for the timer.
            UpdateSyncIndicator(null, null);
        }

        #endregion

        private void UpdateSyncIndicator(object sender, System.Timers.ElapsedEventArgs e)
        {
            RunOnUiThread(() => SupportInvalidateOptionsMenu());
        }
    }
}
