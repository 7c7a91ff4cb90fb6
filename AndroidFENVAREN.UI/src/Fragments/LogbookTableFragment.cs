/*
 * Lists the records of one table entry in a task's logbook and lets the user add, edit or remove
 * records. OnActivityCreated finds the task, asks LogbookEntryFinder for the entries at the
 * location in its arguments, and takes the one at the Position argument as a GridEntry. Its
 * records, copied into entryList, feed the adapter. Row 0 is the add row and row n is record n-1.
 * Editing opens a new LogbookListFragment for the record, passing the original position and the
 * tapped row as SubPosition.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using AndroidFENVAREN.Services.Tasks;
using AndroidFENVAREN.UI.Adapters;

using PELRETO.FENVAREN.Logbook;
using PELRETO.FENVAREN.Scheduling;

using System.Linq;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.UI.Fragments
{
    public class LogbookTableFragment : ListFragment
    {
        private GridEntry gridEntry;
        /// <summary>
        /// A copy of gridEntry.Records taken at setup and given to the adapter; the remove path
        /// deletes from both lists so they stay aligned.
        /// </summary>
        private List<IList<Entry>> entryList;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            int taskInstanceID = Arguments.GetInt("TaskInstanceID", 0);
            TaskInstance taskInstance =
                LocationContext.Current.WorkSchedule.SingleOrDefault(ti => ti.ID == taskInstanceID);

            if (taskInstance == null)
            {
                SimpleAlertDialogFragment.Show(
                    FragmentManager,
                    GetString(Resource.String.taskNotAssignedWarningTitle),
                    GetString(Resource.String.taskNotAssignedWarningMessage));

                return;
            }

            LogbookEntryLocation logbookLocation = new LogbookEntryLocation(this.Arguments);

            IList<Entry> logbook = LogbookEntryFinder.FindEntries(taskInstance, logbookLocation);
            int originalPosition = Arguments.GetInt("Position");
            // The as cast yields null when the entry at Position is not a GridEntry.
            gridEntry = logbook[originalPosition] as GridEntry;
            
            this.entryList = gridEntry.Records.ToList();

            this.ListAdapter = new LogbookTableAdapter(this.Activity, this.entryList);

            // A long press on a row raises the Edit/Remove context menu handled below.
            this.RegisterForContextMenu(this.ListView);
        }

        public override void OnListItemClick(ListView listView, View view, int position, long itemId)
        {
            // This local shadows the field of the same name and is only used to default the new
            // record's date.
            IList<Entry> entryList;
            if (position == 0)
            {
                // Adding a record does not update entryList; EditEntry then opens position 0,
                // which LogbookEntryFinder reads as the last record, the one just added.
                gridEntry.AddRecord();
                entryList = gridEntry.Records.Last();

                // Default date entries to current date
                Entry dateEntry =
                    entryList.FirstOrDefault(e => e.Question.Type == Question.Type_Code.Date);
                 
                // Only an empty answer on the first date question is filled, with today's short
                // date in the current culture.
                if (dateEntry != null && dateEntry.Answer != null && string.IsNullOrEmpty(dateEntry.Answer.Text))
                {
                    dateEntry.Answer.Text = DateTime.Now.ToShortDateString();
                }
            }
            else
            {
                // Row n maps to record n-1 because row 0 is the add row.
                entryList = gridEntry.Records[position - 1];
            }

            EditEntry(position);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            Android.Widget.AdapterView.AdapterContextMenuInfo info = menuInfo as Android.Widget.AdapterView.AdapterContextMenuInfo;
            if (info.Position == 0)
            {
                // Selected position was "Add new row"
                return;
            }

            base.OnCreateContextMenu(menu, v, menuInfo);

            MenuInflater inflater = new MenuInflater(this.Activity);
            inflater.Inflate(Resource.Menu.EditRemove, menu);
        }

        public override bool OnContextItemSelected(IMenuItem menuItem)
        {
            Android.Widget.AdapterView.AdapterContextMenuInfo info =
                menuItem.MenuInfo as Android.Widget.AdapterView.AdapterContextMenuInfo;

            switch (menuItem.ItemId)
            {
                case Resource.Id.edit:
                {
                    // Edit passes the raw list row, the same value a tap passes.
                    EditEntry(info.Position);
                    return true;
                }

                case Resource.Id.remove:
                {
                    // Pos 0 is "Add Entry"
                    this.gridEntry.Records.RemoveAt(info.Position - 1);
                    // Removing from both lists keeps the adapter's list in step with
                    // gridEntry.Records before the redraw.
                    this.entryList.RemoveAt(info.Position - 1);

                    var adapter = ListAdapter as BaseAdapter;
                    adapter.NotifyDataSetChanged();

                    return true;
                }
            }

            return base.OnContextItemSelected(menuItem);
        }

        /// <summary>
        /// Opens the logbook list for the chosen row, passing the grid's original position, the row
        /// as SubPosition, and the task, asset and procedure IDs copied from this fragment's
        /// arguments. Adding the replacement to the back stack lets Back return to this table.
        /// </summary>
        private void EditEntry(int position)
        {
            LogbookListFragment logbookFragment = new LogbookListFragment();
            Bundle arguments = new Bundle();

            arguments.PutInt("TaskInstanceID", Arguments.GetInt("TaskInstanceID"));
            arguments.PutInt("OriginalPosition", Arguments.GetInt("Position"));
            arguments.PutInt("SubPosition", position);
            arguments.PutInt("AssetID", Arguments.GetInt("AssetID"));
            arguments.PutInt("ProcedureID", Arguments.GetInt("ProcedureID"));

            logbookFragment.Arguments = arguments;
            var transaction = FragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.content_frame, logbookFragment);
            transaction.AddToBackStack(null);
            transaction.Commit();
        }
    }
}
