/*
 * Asks the user to confirm completion of the task instance named by the TaskInstanceID argument.
 * OnAttach checks that the host activity implements IOnTaskInstanceSaved. On Yes, a task that is
 * not overdue is marked DoneOnTime, saved through SaveManager and reported to the host. An overdue
 * task is handed to TaskOverdueOptionsFragment instead.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidFENVAREN.Services.Cache;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling;
using Android.Support.V4.App;
using DialogFragment = Android.Support.V4.App.DialogFragment;

using Environment = Android.OS.Environment;

namespace AndroidFENVAREN.UI.Fragments
{
    public class ConfirmCompleteTaskFragment : DialogFragment
    {
        /// <summary>
        /// The host activity implements this to learn that the completed task instance was saved.
        /// </summary>
        public interface IOnTaskInstanceSaved
        {
            void OnTaskInstanceSaved();
        }

        protected IOnTaskInstanceSaved TaskInstanceSavedCallback { get; set; }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // Attaching to an activity that lacks the interface throws, so a later Yes can always
            // call the callback.
            var callback = Activity as IOnTaskInstanceSaved;
            if (callback == null)
            {
                throw new Exception("Activity does not support setting answers");
            }
            TaskInstanceSavedCallback = callback;
        }

        public override Dialog OnCreateDialog(Bundle p0)
        {
            // A missing argument reads as 0, which is then looked up like any other id.
            var taskInstanceId = Arguments.GetInt("TaskInstanceID", 0);
            var taskInstance = LocationContext.Current.WorkSchedule.SingleOrDefault(ti => ti.ID == taskInstanceId);
            if (taskInstance == null)
            {
                var notFoundBuilder = new AlertDialog.Builder(Activity);
                notFoundBuilder.SetTitle(Resource.String.taskNotFoundOnListTitle);
                notFoundBuilder.SetMessage(Resource.String.taskNotFoundOnList);
                notFoundBuilder.SetPositiveButton(Resource.String.okay, (s, e) => { });
                // A missing task shows an alert as this fragment's dialog.
                return notFoundBuilder.Create();
            }

            var builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(Resource.String.confirmCompletionTitle);
            builder.SetMessage(Resource.String.confirmCompletionMessage);
            builder.SetPositiveButton(Resource.String.yes, (s, e) =>
                {
                    // Only tasks that are not overdue are completed here; overdue ones go to the
                    // options dialog below.
                    if(taskInstance.IsOverdue == false)
                    {
                        // Status and WasOnTime are captured before the change so the catch block
                        // can put them back if saving or the callback throws.
                        var oldStatus = taskInstance.Status;
                        var oldWasOnTime = taskInstance.WasOnTime;
                        taskInstance.CompletionStatus = TaskInstance.TaskInstanceCompletionStatus.DoneOnTime;
                        try
                        {
                            var saveManager = new SaveManager();
                            saveManager.AddSave(Activity, taskInstance);
                            // The host is notified only after AddSave returns without throwing.
                            TaskInstanceSavedCallback.OnTaskInstanceSaved();
                        }
                        catch
                        {
                            SimpleAlertDialogFragment.Show(FragmentManager,
                                                                               GetString(Resource.String.confirmCompleteFailTitle),
                                                                               GetString(Resource.String.
                                                                                                 confirmCompleteFailMessage));
                            taskInstance.Status = oldStatus;
                            taskInstance.WasOnTime = oldWasOnTime;
                        }
                        
                    }
                    else
                    {
                        var fragment = new TaskOverdueOptionsFragment();
                        fragment.Arguments = new Bundle();
                        fragment.Arguments.PutInt("TaskInstanceID", taskInstance.ID);
                        // The new dialog gets the same TaskInstanceID, so it looks up the same
                        // task.
                        fragment.Show(FragmentManager, "TaskOverdueOptionsFragment");
                    }

                    
                });
            // No just closes the dialog and changes nothing.
            builder.SetNegativeButton(Resource.String.no, (s, e) => { });
            return builder.Create();
        }
    }
}
