/*
 * Shows a task instance's assets and, when it has several procedures and a log, its procedures, as
 * two sections of one list, and opens the logbook for a tapped row. OnActivityCreated builds the
 * adapter and a parallel entries list indexed by list position. OnListItemClick reads that list to
 * decide which id goes to a new LogbookListFragment.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using PELRETO.FENVAREN.Customers;
using System.Linq;
using AndroidFENVAREN.UI.Adapters;
using PELRETO.FENVAREN.Equipment;
using AndroidFENVAREN.UI.Fragments;
using System.Collections.Generic;
using AndroidFENVAREN.UI.Model;
namespace AndroidFENVAREN.UI.Fragments
{
    public class AssetListFragment : ListFragment
	{
        private bool hasLog = false;
        private List<LogInfo> entries = new List<LogInfo>();

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var taskInstanceId = Arguments.GetInt("TaskInstanceID");
            var taskInstance = LocationContext.Current.WorkSchedule.SingleOrDefault(ti => ti.ID == taskInstanceId);

            // An unknown TaskInstanceID shows an alert and leaves the list without an adapter.
            if (taskInstance == null)
            {
                SimpleAlertDialogFragment.Show(FragmentManager, GetString(Resource.String.taskNotFoundOnListTitle),
                                               GetString(Resource.String.taskNotFoundOnList));
                return;
            }

            var sectionAdapter = new SectionedAdapter(Activity);

            entries.Clear();

            if (taskInstance.Assets.Any())
            {
                sectionAdapter.AddSection(GetString(Resource.String.assetListAssetHeader), new AssetListAdapter(Activity, taskInstance.Assets, taskInstance));
                // Each section adds one blank LogInfo for its header, then one per row, so entries
                // lines up with list positions. With 2 assets and 3 procedures: 0 is a header, 1–2
                // are assets, 3 is a header and 4–6 are procedures.
                entries.Add(new LogInfo());
                entries.AddRange(taskInstance.Assets.Select(a => new LogInfo() { ItemID = a.ItemID }));
            }

            if (taskInstance.Procedures.Count > 1 && taskInstance.Log != null)
            {
                sectionAdapter.AddSection(GetString(Resource.String.assetListProcedureHeader), new ProcedureListAdapter(Activity, taskInstance.Procedures, taskInstance));
                entries.Add(new LogInfo());
                entries.AddRange(taskInstance.Procedures.Select(p => new LogInfo() { ProcedureID = p.ProcedureID }));
            }

            // Rows open the logbook only when the task has a log.
            hasLog = taskInstance.Log != null;
            
            ListAdapter = sectionAdapter;
            ListView.DividerHeight = 3;
        }

        public override void OnListItemClick(ListView listView, View view, int position, long id)
        {
            if (!hasLog) { return; }

            var bundle = new Bundle();
            bundle.PutInt("TaskInstanceID", Arguments.GetInt("TaskInstanceID"));

            // A blank header entry has neither id, so clicking it ends without navigating.
            var entry = entries[position];
            if (entry.ItemID != null)
            {
                bundle.PutInt("AssetID", entry.ItemID.Value);
            }
            else if (entry.ProcedureID != null)
            {
                bundle.PutInt("ProcedureID", entry.ProcedureID.Value);
            }
            else { return; }

            var newFragment = new LogbookListFragment();
            newFragment.Arguments = bundle;

            var transaction = FragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.fragment_container, newFragment);
            // The transaction is added to the back stack so Back returns to this list.
            transaction.AddToBackStack(null);
            transaction.Commit();
        }
	}
}
