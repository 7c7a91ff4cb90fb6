/*
 * Binds Procedure objects to procedure_list_item rows, showing the building name for each
 * procedure. Row ids come from ProcedureID. The TaskInstance given to the constructor is stored
 * alongside the list.
 */
using Android.Widget;
using Android.Views;
using Android.App;
using PELRETO.FENVAREN.Equipment;
using System.Collections.Generic;
using PELRETO.FENVAREN.Scheduling;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the procedure list adapter handles binding of data to the user interface.
	///</summary>
	public class ProcedureListAdapter : BaseAdapter<Procedure>
	{
		private readonly Activity context;
		private readonly IList<Procedure> entries;
		private readonly TaskInstance taskInstance;
		
		//----------------------------------------------------------------------------------------------------
		public ProcedureListAdapter(Activity context, IList<Procedure> entries, TaskInstance taskInstance) 
		{
			this.context = context;
			this.entries = entries;
			this.taskInstance = taskInstance;
		}

		//----------------------------------------------------------------------------------------------------
		public override int Count
		{
			get
			{
				return entries.Count;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override Procedure this[int position]
		{
			get
			{
				return entries[position] ;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// The procedure's own ProcedureID is reported as the row id.
			return this[position].ProcedureID;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];

			var view = convertView;
            // Any non-null convertView is reused as it is; procedure_list_item is inflated only
            // when none is given.
            if (convertView == null)
			{
                view = context.LayoutInflater.Inflate(Resource.Layout.procedure_list_item, parent, false);
			}

			// The building name is found by the asset_list_item_building id, so
			// procedure_list_item must contain a TextView with that id.
			var buildingName = view.FindViewById<TextView>(Resource.Id.asset_list_item_building);
			buildingName.Text = item.Building.Name;
			
			return view;
		}
	}

}
