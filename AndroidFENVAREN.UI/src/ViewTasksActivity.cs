/*
 * Shows the current location's work schedule as a sectioned list and opens a task's detail view
 * when a row is tapped. The list is filtered by the dashboard filter type passed in the intent and
 * by a weekly/annual radio pair. PopulateTaskList rebuilds the whole adapter from
 * LocationContext.Current.WorkSchedule and runs on create, on each radio click and when the detail
 * activity returns with request code 1. A 30-second timer, started in OnStart and stopped in
 * OnPause, invalidates the options menu so that OnPrepareOptionsMenu refreshes the age text on the
 * sync item. The radio selection survives recreation through the WeeklyChecked bundle key.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Adapters;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Utility;

using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling;
using AndroidFENVAREN.Services.Tasks;
using System.Timers;

namespace AndroidFENVAREN.UI
{
    [Activity(Label = "FENVAREN", Icon = "@drawable/FENVARENIcon")]
    public class ViewTasksActivity : FENVARENActivity
    {
        /// <summary>
        /// Interval in milliseconds for System.Timers.Timer, so the sync age shown in the menu
        /// title is refreshed every 30 seconds.
        /// </summary>
        private const double UpdateInterval = 30000.0;

        /// <summary>
        /// Created once per activity instance in the constructor. Its Elapsed event is raised on a
        /// thread-pool thread, which is why UpdateSyncIndicator posts its work to the UI thread.
        /// </summary>
        private Timer syncTimeTimer;

        public ViewTasksActivity()
        {
            // Initialize the sync time timer
            syncTimeTimer = new Timer(UpdateInterval);
            // The handler is subscribed only here, so the Start and Stop calls in the lifecycle
            // methods pause and resume the same handler rather than adding new ones.
            syncTimeTimer.Elapsed += new ElapsedEventHandler(UpdateSyncIndicator);
        }

        #region Menu methods
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);

            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.ViewTasksMenu, menu);
            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Update the title of the Sync item
            IMenuItem syncMenuItem = menu.FindItem(Resource.Id.mnuSync);
            if (syncMenuItem != null)
            {
                // CurrentAge is nullable. When it has no value, the item keeps whatever title it
                // already has.
                if (LocationContext.CurrentAge.HasValue)
                {
                    string agoText = TimeSpanUtils.GetShortText(LocationContext.CurrentAge);
                    // If GetShortText returns null, the plain sync title is used. Otherwise the
                    // age text is appended in square brackets after the sync title.
                    string title = (agoText != null) ? string.Format("{0} [{1}]", GetString(Resource.String.SyncTitle), agoText) : GetString(Resource.String.SyncTitle);

                    syncMenuItem.SetTitle(title);
                }
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnuDashboard:
                    Intent dashboardIntent = new Intent(this, typeof(DashboardActivity));
                    dashboardIntent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(dashboardIntent);
                    break;

                case Resource.Id.mnuSelectFacility:
                    // Facility selection opens only when there is a network connection. Offline,
                    // the user gets an alert instead and stays on this screen.
                    if (NetworkConnectivity.HasNetworkConnection(this))
                    {
                        Intent selectFacilityIntent = new Intent(this, typeof(FacilitySelectActivity));
                        StartActivity(selectFacilityIntent);
                    }
                    else
                    {
                        SimpleAlertDialogFragment.Show(
                            manager: SupportFragmentManager,
                            message: GetString(Resource.String.ErrorSelectFacilityNoConnectionMessage),
                            title: GetString(Resource.String.ErrorSelectFacilityNoConnectionTitle)
                            );
                    }
                    break;

                case Resource.Id.mnuSync:
                {
                    ConfirmSyncDialogFragment syncFragment = new ConfirmSyncDialogFragment();
                    syncFragment.Show(SupportFragmentManager, "SyncDialog");
                    break;
                }

                case Resource.Id.mnuSupport:
                {
                    Intent supportIntent = new Intent(this, typeof(SupportActivity));
                    StartActivity(supportIntent);
                    break;
                }

                case Resource.Id.mnuLogout:
                {
                    LogoutDialogFragment logoutFragment = new LogoutDialogFragment();
                    logoutFragment.Show(SupportFragmentManager, "LogoutDialog");
                    break;
                }

                default:
                    // Unhandled items are passed to the base class, but this method still reports
                    // true for every item.
                    base.OnOptionsItemSelected(item);
                    break;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// main activity return
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			switch (requestCode) {
			// Request code 1 is the one TaskListItemClick uses. The list is rebuilt whatever the
			// result code, so changes saved in the detail view, or a pending cache update, appear
			// on return.
			case 1:
				// From ViewTaskActivity
				PopulateTaskList ();
				break;
			}
		}

        #region Activity lifecycle methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When VerifyDataLoaded returns false, the method returns before any layout is set and
            // nothing else in OnCreate runs.
            if (!TombstoneHelper.VerifyDataLoaded(this, checkLocation: true))
                return;
            SetContentView(Resource.Layout.ViewTasks);
            
            SetTitle(Resource.String.DashboardTitle);

            ListView lstTaskList = FindViewById<ListView>(Resource.Id.lstTaskList);
            lstTaskList.ItemClick += TaskListItemClick;

            // Getting who to default to selected
            bool weeklyChecked = savedInstanceState == null || savedInstanceState.GetBoolean("WeeklyChecked", defaultValue: false);

            RadioButton weeklyButton = FindViewById<RadioButton>(Resource.Id.taskFilterGroupWeeklyButton);
            weeklyButton.Click += TaskFilterGroupClick;
            // With no saved state the weekly button starts checked. After recreation the saved
            // WeeklyChecked value decides, and the annual button always takes the opposite state.
            weeklyButton.Checked = weeklyChecked;

            RadioButton annualButton = FindViewById<RadioButton>(Resource.Id.taskFilterGroupAnnualButton);
            annualButton.Click += TaskFilterGroupClick;
            annualButton.Checked = !weeklyChecked;

            // Runs after both buttons are set, because PopulateTaskList reads their Checked state
            // to choose the recurrence filter.
            PopulateTaskList();
        }

        protected override void OnStart()
        {
            // Startup the sync indicator update times
            SupportInvalidateOptionsMenu();
            // The menu is invalidated first so the sync age is refreshed at once instead of
            // waiting for the first 30-second tick.
            syncTimeTimer.Start();

            base.OnStart();
        }

        protected override void OnPause()
        {
            // Shutdown the sync indicator update timer
            syncTimeTimer.Stop();

            base.OnPause();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // A null bundle is replaced by a new one so the PutBoolean below cannot fail, and that
            // new bundle is the one passed on to the base class.
            if (outState == null)
            {
                outState = new Bundle();
            }

            RadioButton weeklyButton = FindViewById<RadioButton>(Resource.Id.taskFilterGroupWeeklyButton);
            outState.PutBoolean("WeeklyChecked", weeklyButton.Checked);

            base.OnSaveInstanceState(outState);
        }
        #endregion

        private void TaskFilterGroupClick(object sender, EventArgs e)
        {
            PopulateTaskList();
        }

        /// <summary>
        /// Builds a section title from the first instance of a group, so the group must hold at
        /// least one instance or ElementAt(0) throws. Program and building headers are each used
        /// only when the whole work schedule, not just this group, has an instance that differs
        /// from that first instance.
        /// </summary>
        private string GetGroupHeader(TaskGroup taskGroup)
        {
            // Use the first task instance to get the program and campus information
            TaskInstance firstElement = taskGroup.TaskInstances.ElementAt(0);
            
            // Only show the Program headers if there is more than one program
            bool useProgram = LocationContext.Current.WorkSchedule.Any(t => t.ProgramID != firstElement.ProgramID);

            // Only show the Campus headers if there is more than one campus
            bool useCampus = LocationContext.Current.WorkSchedule.Any(t => t.EffectiveBuilding != firstElement.EffectiveBuilding);

            // Both headers give "program - building", program only gives the program name,
            // building only gives the building name, and neither gives an empty string. A null
            // EffectiveBuilding is shown as "Campus Tasks".
            if ( useProgram || useCampus) {
                //setup the proramName (used twice, should be the same procendure for both)
                string programName;
                // When the program ID is not in ProgramFeatures, programName is left null.
                PELRETO.FENVAREN.Scheduling.Codes.ProgramFeatures.TryGetValue(firstElement.ProgramID, out programName);

                if (useProgram) {
                    if (useCampus) {
                        return string.Format("{0} - {1}", programName, firstElement.EffectiveBuilding == null ? "Campus Tasks" : firstElement.EffectiveBuilding.Name);
                    }
                }
                if (useProgram) {
                    return programName;
                }
                if (firstElement.EffectiveBuilding != null) {
                    return firstElement.EffectiveBuilding.Name;
                }
                return "Campus Tasks";
            }
			return string.Empty;
        }

        private void PopulateTaskList()
        {
            // A pending offline cache update is applied before WorkSchedule is read, so the list
            // built below uses the updated data. A short toast tells the user about it.
            if (OfflineCacheHelper.IsUpdateAvailable())
            {
                Log.Debug("ViewTasksActivity", "Applying context update");
                Toast.MakeText(this, Resource.String.MessageInformationUpdatedFromServer, ToastLength.Short).Show();
                OfflineCacheHelper.UpdateImmediately();
            }

            // Getting the task filter.
            DashboardFilterType taskFilter = (DashboardFilterType)Intent.GetLongExtra("TaskFilter", (int)DashboardFilterType.ScheduledTasks);

            //NOTE: ListAdapter will not responed to a RedFlag change 
            // -> sequence: create "machine" run (RedFlag set) -> Archive "machine" (both view tasks and task detail open) -> close/reload task detail (occasionally) -> stays with old date
            //create the adapter we'll be using
            ListView listView = FindViewById<ListView>(Resource.Id.lstTaskList);
            // A new SectionedAdapter is built on every call and replaces the old one, so the list
            // always reflects the current filters in full.
            SectionedAdapter mSectionedAdapter = new SectionedAdapter(this);

            // calling the filter methods, store in local object
            var taskFilterFunc = DashboardFilters.GetTaskFilterForType(taskFilter);
            // Where defers execution. The recurrence filters below are chained onto the same
            // query, and all of them run at ToList.
            var taskList = LocationContext.Current.WorkSchedule
                    .Where(taskFilterFunc);

            // Apply weekly/annual filter
            var weeklyRadioButton = FindViewById<RadioButton>(Resource.Id.taskFilterGroupWeeklyButton);
            // Keeps RecurrenceUnit 1 when the weekly button is checked and 2 when the annual one
            // is. If neither is checked, no recurrence filter is applied.
            if (weeklyRadioButton.Checked)
                taskList = taskList.Where(ti => ti.RecurrenceUnit == 1);

            var annualRadioButton = FindViewById<RadioButton>(Resource.Id.taskFilterGroupAnnualButton);
            if (annualRadioButton.Checked)
                taskList = taskList.Where(ti => ti.RecurrenceUnit == 2);

            var sortedList = taskList.ToList();
            // Each group becomes one section with its own TaskListAdapter, headed by the title
            // from GetGroupHeader.
            var taskedGrouped = TaskGroup.CreateTaskGroupsFromInstances(sortedList);

            foreach (var group in taskedGrouped)
            {
                var taskAdapter = new TaskListAdapter(this, group.TaskInstances);
                mSectionedAdapter.AddSection(GetGroupHeader(group), taskAdapter);
            }

            listView.Adapter = mSectionedAdapter;
        }

        private void TaskListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Only positive IDs open a detail view; rows that report an ID of zero or less are
            // ignored. The ID is sent as the long TaskInstanceID extra.
            if (e.Id > 0)
            {
                Intent viewTaskIntent = new Intent(this, typeof(ViewTaskActivity));
                viewTaskIntent.PutExtra("TaskInstanceID", e.Id);
                StartActivityForResult(viewTaskIntent, 1);
            }
        }

        /// <summary>
        /// Timer callback. The menu must be invalidated on the UI thread, so the call is posted
        /// there.
        /// </summary>
        private void UpdateSyncIndicator(object sender, ElapsedEventArgs e)
        {
			RunOnUiThread (() => {
				SupportInvalidateOptionsMenu();
			});
        }
    }
}
