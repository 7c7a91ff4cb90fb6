/*
 * Binds a list of Asset objects to list rows, filling each row with the asset's building name,
 * location, make and model, and description. Count and the indexer read straight from the list
 * passed to the constructor. GetItemId gives each asset's own ID, and GetView fills one row per
 * position.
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
	///This class of the asset list adapter handles binding of data to the user interface.
	///</summary>
	public class AssetListAdapter : BaseAdapter<Asset>
	{
		private readonly Activity context;
		private readonly TaskInstance taskInstance;
		private readonly IList<Asset> entries;
		
		//----------------------------------------------------------------------------------------------------
		public AssetListAdapter(Activity context, IList<Asset> entries, TaskInstance taskInstance) 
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
		public override Asset this[int position]
		{
			get
			{
				return entries[position] ;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// The asset's own ID is returned, so the row id follows the asset rather than its
			// place in the list.
			return this[position].ID;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];

			var view = convertView;
            // A recycled row is reused only when it is a LinearLayout; in any other case
            // asset_list_item is inflated without being attached to the parent, because the list
            // view adds the returned view itself.
            if (convertView == null || !(convertView is LinearLayout))
			{
                view = context.LayoutInflater.Inflate(Resource.Layout.asset_list_item, parent, false);
			}

			// Every text field is set on every bind, so a recycled row never keeps text from the
			// asset it showed before.
			var buildingName = view.FindViewById<TextView>(Resource.Id.asset_list_item_building);
			buildingName.Text = item.Building.Name;
			
			var location = view.FindViewById<TextView>(Resource.Id.asset_list_item_location);
			location.Text = item.WhereLocated;

			var makeModel = view.FindViewById<TextView>(Resource.Id.asset_list_item_description);
			makeModel.Text = item.MakeAndModel;
			
			var description = view.FindViewById<TextView>(Resource.Id.asset_list_item_secondary_description);
			description.Text = item.Description;
			
			return view;
		}
	}

}
