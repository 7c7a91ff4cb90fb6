using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using AndroidFENVAREN.UI.Adapters;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Utility;

using PELRETO.FENVAREN.Equipment;
using PELRETO.FENVAREN.Logbook;
using AndroidFENVAREN.Services.Tasks;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling;
using AndroidFENVAREN.Services.Cache;

namespace AndroidFENVAREN.UI
{
    /// <summary>
    /// Screen for one task instance, picked by the "TaskInstanceID" extra. It also receives the
    /// answer, notes and task-saved callbacks from its dialogs.
    /// </summary>
    [Activity(Label = "Task", Icon = "@drawable/FENVARENIcon")]
    public class ViewTaskActivity : FENVARENActivity,
        AnswerSetDialogFragment.IOnAnswerSetListener,
        EditNotesDialogFragment.IOnNotesSetListener,
        ConfirmCompleteTaskFragment.IOnTaskInstanceSaved
    {
        /// <summary>
        /// Stays null when the ID is not found in the work schedule. OnPause and menu preparation
        /// check for null, but the dialog callbacks use it without a check.
        /// </summary>
        private TaskInstance _taskInstance;

        /// <summary>
        /// Called on activity main menu creation
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.ViewTaskMenu, menu);
            return true;
        }

        /// <summary>
        /// Called before main menu is displayed
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Without a task instance the menu is not shown.
            if (_taskInstance == null)
                return false;

            #region Determine available menu items
            // A completed task keeps the Complete item visible but disabled. Other statuses leave
            // the inflated menu as it is.
            if (_taskInstance.Status == TaskInstance.Status_Code.Done)
            {
                IMenuItem completeMenuItem = menu.FindItem(Resource.Id.mnuCompleteTask);
                completeMenuItem.SetEnabled(false);
            }

            #endregion
            return base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Called on activity main menu item selection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnuDashboard:
                    Intent dashboardIntent = new Intent(this, typeof(DashboardActivity));
                    dashboardIntent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(dashboardIntent);
                    break;

                case Resource.Id.mnuCompleteTask:
                    CompleteTask();
                    break;

                case Resource.Id.mnuTaskInstructions:
                    Intent tiIntent = new Intent(this, typeof(ViewInstructionsActivity));
                    tiIntent.PutExtra("TaskInstanceID", _taskInstance.ID);
                    StartActivity(tiIntent);
                    break;

                case Resource.Id.mnuTaskNotes:
                    Bundle args = new Bundle();
                    // The notes editor reuses the single-text question arguments, so it gets a
                    // question type, short text, text and the current note as its answer.
                    args.PutInt("TypeCode", (int)Question.Type_Code.TextSingleLine);
                    args.PutString("QuestionShortText", "Notes");
                    args.PutString("QuestionText", "Notes");
                    args.PutString("Answer", _taskInstance.Note);

                    EditNotesDialogFragment notesDialog = new EditNotesDialogFragment(){Arguments = args};
                    notesDialog.Show(SupportFragmentManager, "MultiTextDialog");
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
                    base.OnOptionsItemSelected(item);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Activity creation
        /// </summary>
        /// <param name="savedInstanceState"></param>
		protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the cached data is not loaded, this finishes the activity and returns before
            // the layout or the task is touched.
            if (!TombstoneHelper.VerifyDataLoaded(this, checkLocation: true))
                return;

            SetContentView(Resource.Layout.ViewTask);

            //Getting the task instance
            long taskInstanceID = Intent.GetLongExtra("TaskInstanceID", 0);
            // SingleOrDefault throws if two schedule entries share the ID. A missing or zero extra
            // usually matches nothing and gives null.
            _taskInstance = LocationContext.Current.WorkSchedule.SingleOrDefault(ti => ti.ID == taskInstanceID);

            // Exit this activity if the task instance is null
            if (_taskInstance == null)
            {
                // The error is shown but the activity stays open with an empty layout. The menu
                // is not shown while _taskInstance is null.
                SimpleAlertDialogFragment.Show(
                    manager: SupportFragmentManager, 
                    message: GetString(Resource.String.CompositionErrorMessage),
                    title: GetString(Resource.String.GeneralErrorTitle)
                    );
                    
                return;
            }

            TextView taskDescriptionTextView = FindViewById<TextView>(Resource.Id.txtTaskDescription);
            taskDescriptionTextView.Text = _taskInstance.Description;

            string dueByDateLabel = _taskInstance.IsOverdue ? GetString(Resource.String.OverdueLabelText) : GetString(Resource.String.DueLabelText);

            TextView taskDueByDateTextView = FindViewById<TextView>(Resource.Id.txtTaskDueDate);
            taskDueByDateTextView.Text = string.Format("{0}: {1}", dueByDateLabel, _taskInstance.DueBy.ToShortDateString());

            ImageView requirementMarker = FindViewById<ImageView>(Resource.Id.requirementMarker);
            requirementMarker.Visibility = _taskInstance.IsRegulatoryRequirement ? ViewStates.Visible : ViewStates.Gone;

            ImageView priorityMarker = FindViewById<ImageView>(Resource.Id.priorityMarker);
            priorityMarker.Visibility = _taskInstance.IsLossPrevention ? ViewStates.Visible : ViewStates.Gone;

            ImageView logMarker = FindViewById<ImageView>(Resource.Id.logMarker);
            logMarker.Visibility = _taskInstance.Log != null ? ViewStates.Visible : ViewStates.Gone;

            FrameLayout fragmentFrame = FindViewById<FrameLayout>(Resource.Id.TaskInstanceFragmentContainer);
            // With no log, no assets and no procedures there is nothing to host, so the container
            // is hidden and no fragment is added.
            if (_taskInstance.Log == null && !_taskInstance.Assets.Any() && !_taskInstance.Procedures.Any())
            {
                fragmentFrame.Visibility = ViewStates.Gone;
                return;
            }

            // Insert the fragment
            if (savedInstanceState == null)
            {
                // Create a new fragment to be placed in the activity layout
                Android.Support.V4.App.Fragment taskFragment;

                // The asset list is used when there is no log, or when the log is answered per
                // item and there is more than one procedure. Otherwise the logbook entries are
                // shown directly.
                if (_taskInstance.Log == null || (_taskInstance.Log.IsAnswerForEach && _taskInstance.Procedures.Count > 1))
                {
                    taskFragment = new AssetListFragment();
                }
                else
                {
                    taskFragment = new LogbookListFragment();
                }

                taskFragment.Arguments = new Bundle();
                taskFragment.Arguments.PutInt("TaskInstanceID", _taskInstance.ID);

                // Add the fragment to the task instance container
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.Add(Resource.Id.TaskInstanceFragmentContainer, taskFragment, "LogbookFragment");
                transaction.Commit();
            }
        }

        /// <summary>
        /// Called when child activities are closed
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Request code 1 comes from the asset list fragment. A successful save there closes
            // this container and passes Ok on to the caller.
            base.OnActivityResult(requestCode, resultCode, data);

            switch (requestCode)
            {
                case 1: // From AssetListFragment
                    if (resultCode == Result.Ok)
                    {
                        // Inform the originalframentActivity that we saved something
                        SetResult(Result.Ok);

                        // Exit this container activity
                        Finish();
                    }
                    break;
            }
        }

        /// <summary>
        /// Called when view is paused for any reason
        /// </summary>
        protected override void OnPause()
        {
            // Every pause queues a save of the current task instance, so edits made in fragments
            // and dialogs survive leaving the screen. The null check covers a failed lookup in
            // OnCreate.
            if (_taskInstance != null)
            {
                // Save the state of this TaskInstance if we are leaving the view
                SaveManager saveManager = new SaveManager();
                saveManager.AddSave(this, _taskInstance);
            }
            base.OnPause();
        }

        /// <summary>
        /// Checks run in a fixed order: first dependent instances, then log completeness. Only when
        /// both pass does the confirmation dialog open. The dialog reports back through
        /// OnTaskInstanceSaved.
        /// </summary>
        private void CompleteTask()
        {
            // Test for dependent instances
            if (_taskInstance.HasDependentInstances())
            {
                SimpleAlertDialogFragment.Show(
                    manager: SupportFragmentManager,
                    message: GetString(Resource.String.CannotCompleteTaskMessage),
                    title: GetString(Resource.String.DependentInstancesIncompleteText)
                    );

                return;
            }
            // If it has a log (automatically covers with procedures)
            if (_taskInstance.Log != null)
            {
                // A task without a log skips this check and goes straight to confirmation.
                if (_taskInstance.Log.GetLogStatus() != LogInstance.Status_Code.TaskComplete)
                {
                    SimpleAlertDialogFragment.Show(
                        manager: SupportFragmentManager,
                        message: GetString(Resource.String.CannotCompletePartialTaskMessage),
                        title: GetString(Resource.String.DependentInstancesIncompleteText)
                        );

                    return;
                }
            }
            ConfirmCompleteTaskFragment confirmCompleteTaskFragment = new ConfirmCompleteTaskFragment();
            confirmCompleteTaskFragment.Arguments = new Bundle();
            confirmCompleteTaskFragment.Arguments.PutInt("TaskInstanceID", _taskInstance.ID);
            confirmCompleteTaskFragment.Show(SupportFragmentManager, "ConfirmCompleteTaskFragment");
        }

		//Only relevant when answer in Logbook is changed
        /// <summary>
        /// Called after user updates a /Logbook Entry
        /// </summary>
        /// <param name="fragmentId"></param>
        /// <param name="position"></param>
        /// <param name="logbookLocation"></param>
        /// <param name="answer"></param>
        public void OnAnswerSet(int fragmentId, int position, LogbookEntryLocation logbookLocation, string answer, long id, int asnwerIndex)
        {
            // The position is the row in the list, applied to the entries found at this logbook
            // location. It must index that same list, or the wrong entry is changed, or the index
            // throws.
            IList<Entry> logEntries = LogbookEntryFinder.FindEntries(_taskInstance, logbookLocation);
            // The answer text is changed in place on the shared task instance. It is persisted by
            // the next save, for example in OnPause.
            logEntries[position].Answer.Text = answer;

            //NOTE: This updates the list view when the dialog is dismissed... slows the data entry scrolling list
            LogbookListFragment currentFragment = (LogbookListFragment)SupportFragmentManager.FindFragmentById(fragmentId);
            // The adapter must derive from BaseAdapter so the list can be told to redraw the
            // changed row.
            if (currentFragment.ListAdapter is BaseAdapter)
                (currentFragment.ListAdapter as BaseAdapter).NotifyDataSetChanged();
            else
                throw new NullReferenceException("fragment.ListAdapter");
        }

        /// <summary>
        /// Called after user confirms the /Note for completion.
        /// </summary>
        /// <param name="answer"></param>
        public void OnNotesSet(string answer, TaskInstance.TaskInstanceCompletionStatus completionStatus)
        {
            //If the Task is skipped we require a reason, but it's ok to skip without completing
            if (string.IsNullOrWhiteSpace(answer) && completionStatus != TaskInstance.TaskInstanceCompletionStatus.All)
            {
                SimpleAlertDialogFragment.Show(
                    manager: SupportFragmentManager,
                    message: GetString(Resource.String.TaskInstanceNoteRequiredForSkipAlertMessage),
                    title: GetString(Resource.String.DependentInstancesIncompleteText)
                    );

                return;
            }

            _taskInstance.Note = answer; //update the value displayed

            // The status is only changed when it moves into a completed state. Otherwise only the
            // note is updated and saved, and the screen stays open.
            if (TaskInstance.IsEnteringACompletedState(completionStatus))
            {
                _taskInstance.CompletionStatus = completionStatus;
            }


            SaveManager saveManager = new SaveManager();
            // The application context is passed because the activity may finish just below while
            // the save is still pending.
            saveManager.AddSave(this.ApplicationContext, _taskInstance);

            if (TaskInstance.IsEnteringACompletedState(completionStatus))
            {
                SetResult(Result.Ok);
                Finish();
            }
        }

        /// <summary>
        /// After task instance is completed and saved, parent activity gets notified.
        /// </summary>
        public void OnTaskInstanceSaved()
        {
            // Inform the ParentActivity that the TaskInstance was completed
            SetResult(Result.Ok);

            // End this child activity
            this.Finish();
        }
    }
}
