/*
 * Shows the logbook of one scheduled task as a sectioned list and opens the matching editor when a
 * row is tapped. OnActivityCreated finds the task in the current work schedule by the
 * TaskInstanceID argument. It may add an asset section, then adds the logbook entries found for
 * the location carried in the arguments. It also records logbookOffset, the number of list rows
 * before the first entry. OnListItemClick subtracts that offset to map a row back to the entries
 * list, packs the question and answer into a Bundle, and then, by question type, opens a dialog,
 * toggles the answer in place or opens a table fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using ListFragment = Android.Support.V4.App.ListFragment;
using Android.Text.Format;
using Android.Views;
using Android.Widget;

using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Equipment;
using PELRETO.FENVAREN.Logbook;
using PELRETO.FENVAREN.Scheduling;

using AndroidFENVAREN.Services.Tasks;
using AndroidFENVAREN.UI.Adapters;

namespace AndroidFENVAREN.UI.Fragments
{
    /// <summary>
    /// The rows come from a sectioned adapter, and entries and logbookOffset are set in
    /// OnActivityCreated and then read on every click.
    /// </summary>
    public class LogbookListFragment : ListFragment
    {
        /// <summary>
        /// Counts the rows before entries[0]. It starts at 1 and grows by the asset count plus one
        /// when the asset section is shown. Example: two matching assets give 1 + 2 + 1 = 4, so
        /// list row 4 maps to entries[0].
        /// </summary>
        private int logbookOffset;
        private IList<Entry> entries;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // SingleOrDefault returns null when no task has this ID and throws if more than one
            // matches.
            int taskInstanceId = Arguments.GetInt("TaskInstanceID");
            TaskInstance taskInstance =
                LocationContext.Current.WorkSchedule.SingleOrDefault(ti => ti.ID == taskInstanceId);

            // Without a task, only a warning is shown and no adapter is set.
            if (taskInstance == null)
            {
                SimpleAlertDialogFragment.Show(
                    FragmentManager,
                    GetString(Resource.String.taskNotAssignedWarningTitle),
                    GetString(Resource.String.taskNotAssignedWarningMessage));

                return;
            }

            var logbookLocation = new LogbookEntryLocation(Arguments);
            var sectionedAdapter = new SectionedAdapter(Activity);

            // Account for the instructions section of the logbook
            logbookOffset = 1;

            // The asset section is added only when the location has Position -1 and a positive
            // AssetId, and it lists only the assets whose ItemID equals that AssetId.
            if (logbookLocation.Position == -1 && logbookLocation.AssetId > 0)
            {
                var assets = taskInstance.Assets.Where(a => a.ItemID == logbookLocation.AssetId).ToList();
                sectionedAdapter.AddSection(GetString(Resource.String.fragmentHeader_Assets), new AssetListAdapter(Activity, assets, taskInstance));

                logbookOffset += assets.Count + 1;
            }

            // The logbook section is added only when the task has a log.
            if (taskInstance.Log != null)
            {
                entries = LogbookEntryFinder.FindEntries(taskInstance, logbookLocation);
                sectionedAdapter.AddSection(GetString(Resource.String.fragmentHeader_Logbook), new LogbookAdapter(Activity, entries));
            }

            ListAdapter = sectionedAdapter;
        }

        public override void OnListItemClick(ListView listView, View view, int position, long id)
        {
            // Turns the list row into an index in entries; any row before the first entry gives a
            // negative value and the click is ignored.
            position = position - logbookOffset;

            if (position < 0)
            {
                return;
            }

            Entry entry = entries[position];
            if (entry == null)
            {
                return;
            }

            // Kept so the check-off case can redraw the list after changing an answer in place.
            var adapter = ListAdapter as BaseAdapter;

            // The Bundle carries the question, the current answer (empty when there is none), the
            // entry index, this fragment's Id and the logbook location, which the dialogs read
            // back when they report an answer.
            var arguments = new Bundle();
            {
                arguments.PutString("QuestionShortText", entry.Question.ShortText);
                arguments.PutString("QuestionText", entry.Question.Text);
                arguments.PutInt("TypeCode", (int)entry.Question.Type);
                arguments.PutString("Answer", entry.Answer != null ? entry.Answer.Text : string.Empty);

                arguments.PutInt("Position", position);
                arguments.PutInt("FragmentId", Id);

                var location = new LogbookEntryLocation(Arguments);
                arguments.PutAll(location.ToBundle());
            }

            switch (entry.Question.Type)
            {
                case Question.Type_Code.Temperature:
                case Question.Type_Code.TextSingleLine:
                case Question.Type_Code.TextMultiLine:
                case Question.Type_Code.UserName:
                case Question.Type_Code.Numeric:
                {
                    // A user-name question with no answer is prefilled with the signed-in
                    // account's full name.
                    if (entry.Question.Type == Question.Type_Code.UserName && string.IsNullOrEmpty(entry.Answer.Text))
                    {
                        arguments.PutString("Answer", LocationContext.Current.AccountInfo.FullName);
                    }

                    var dlg = new TextInputDialogFragment {Arguments = arguments};
                    dlg.Show(FragmentManager, "TextDialog");
                    break;
                }

                case Question.Type_Code.Instruction:
                {
                    // SimpleAlertDialogFragment reads Title and Message, so an instruction is
                    // shown as a plain alert.
                    arguments.PutString("Title", entry.Question.ShortText);
                    arguments.PutString("Message", entry.Question.Text);

                    var dlg = new SimpleAlertDialogFragment { Arguments = arguments };
                    dlg.Show(FragmentManager, "InstructionDialog");
                    break;
                }

                case Question.Type_Code.Choice:
                {
                    // Choice questions are cast to ChoiceQuestion so their options can be passed
                    // as the dialog's list.
                    arguments.PutStringArray(
                        "AnswerOptions",
                        (entry.Question as ChoiceQuestion).Options.ToArray());

                    var dlg = new MultipleChoiceDialogFragment { Arguments = arguments };
                    dlg.Show(FragmentManager, "ChoiceDialog");
                    break;
                }

                case Question.Type_Code.CheckOff:
                {
                    // Check-off needs no dialog: the answer toggles between "True" and empty, and
                    // the adapter is told to redraw.
                    entry.Answer.Text = string.IsNullOrEmpty(entry.Answer.Text) ? "True" : string.Empty;
                    adapter.NotifyDataSetChanged();
                    break;
                }

                case Question.Type_Code.Time:
                {
                    DateTime timeAnswer;
                    // An answer that is missing or does not parse falls back to now, so the picker
                    // opens at the current time.
                    if (DateTime.TryParse(entry.Answer.Text, out timeAnswer) == false)
                    {
                        timeAnswer = DateTime.Now;
                    }

                    arguments.PutInt("Hour", timeAnswer.Hour);
                    arguments.PutInt("Minute", timeAnswer.Minute);
                    // The picker follows the device's 12- or 24-hour setting.
                    arguments.PutBoolean("Is24Hour", DateFormat.Is24HourFormat(this.Activity));

                    var dlg = new TimePickerDialogFragment { Arguments = arguments };
                    dlg.Show(FragmentManager, "TimePicker");
                    break;
                }

                case Question.Type_Code.Date:
                {
                    DateTime dateAnswer;
                    // Uses the same fallback as Time: an answer that does not parse opens the
                    // picker at today's date.
                    if (DateTime.TryParse(entry.Answer.Text, out dateAnswer) == false)
                    {
                        dateAnswer = DateTime.Now;
                    }

                    arguments.PutInt("Year", dateAnswer.Year);
                    arguments.PutInt("Month", dateAnswer.Month);
                    arguments.PutInt("Day", dateAnswer.Day);

                    var dlg = new DatePickerDialogFragment { Arguments = arguments };
                    dlg.Show(FragmentManager, "DatePicker");
                    break;
                }

                case Question.Type_Code.Table:
                {
                    // A table question opens LogbookTableFragment in the content frame and keeps
                    // this list on the back stack; the task ID is added because the table fragment
                    // looks the task up again.
                    var logbookTableFragment = new LogbookTableFragment();

                    arguments.PutInt("TaskInstanceID", Arguments.GetInt("TaskInstanceID"));

                    logbookTableFragment.Arguments = arguments;
                    var transaction = FragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.content_frame, logbookTableFragment);
                    transaction.AddToBackStack(null);
                    transaction.Commit();
                    break;
                }
            }
        }
    }
}
