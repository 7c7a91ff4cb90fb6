/*
 * Offers the options for an overdue task and, once one is picked, opens a notes dialog for it. The
 * picked index maps to a completion status. The task is looked up by the TaskInstanceID argument,
 * and its current note plus the status go into the arguments of an EditNotesDialogFragment, shown
 * as a multi-line text question titled Notes.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;

using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Logbook;
using PELRETO.FENVAREN.Scheduling;

using System.Linq;

namespace AndroidFENVAREN.UI.Fragments
{
    public class TaskOverdueOptionsFragment : DialogFragment
    {
        public override Android.App.Dialog OnCreateDialog(Bundle p0)
        {
            var builder = new Android.App.AlertDialog.Builder(Activity);
            builder.SetTitle(Resource.String.task);
            builder.SetItems(Resource.Array.overdue_task_options, (s, e) =>
            {
                TaskInstance.TaskInstanceCompletionStatus completionStatus;
                // e.Which is the index picked in the overdue_task_options array; any index other
                // than the three handled ones ends the click without opening notes.
                switch (e.Which)
                {
                    case 0:
                    {
                        completionStatus = TaskInstance.TaskInstanceCompletionStatus.DoneLate;
                        break;
                    }
                    // Cancelled
                    case 1:
                    {
                        completionStatus = TaskInstance.TaskInstanceCompletionStatus.Skipped;
                        break;
                    }
                    // Not Able
                    case 2:
                    {
                        completionStatus = TaskInstance.TaskInstanceCompletionStatus.NoActionRecorded;
                        break;
                    }
                    default:
                    {
                        return;
                    }
                }

                TaskInstance taskInstance =
                    LocationContext.Current.WorkSchedule.SingleOrDefault(
                        ti => ti.ID == this.Arguments.GetInt("TaskInstanceID"));
                // A missing task throws instead of showing the notes dialog.
                if (taskInstance == null)
                {
                    throw new NullReferenceException("taskInstance");
                }

                Bundle arguments = new Bundle();

                arguments.PutInt("TypeCode", (int)Question.Type_Code.TextMultiLine);
                arguments.PutString("QuestionShortText", "Notes");
                arguments.PutString("QuestionText", "Notes");
                arguments.PutString("Answer", taskInstance.Note);
                // The status travels as a signed byte, so its enum value must fit the sbyte range.
                arguments.PutByte("CompletionStatus", (sbyte)completionStatus);

                var dlg = new EditNotesDialogFragment { Arguments = arguments };
                // Shown through the activity's support fragment manager.
                dlg.Show(this.Activity.SupportFragmentManager, "MultiTextDialog");
            });

            return builder.Create();
        }
    }
}
