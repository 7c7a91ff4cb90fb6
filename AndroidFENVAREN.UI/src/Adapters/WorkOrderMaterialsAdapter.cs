/*
 * Lists the material costs of a work order under a header row. Position 0 is the header with the
 * workorder_materials_header string, and each later position maps to entries[position - 1]. Each
 * cost row uses the platform two-line layout with the material's title and its cost as currency.
 * Separate view types keep the header out of the recycle pool of the cost rows.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.App;
using System.Collections.Generic;
using PELRETO.FENVAREN.WorkOrders;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the work order materials adapter handles binding of data to the user interface.
	///</summary>
	public class WorkOrderMaterialsAdapter : BaseAdapter<MaterialCost>
	{
		private readonly Activity context;
		private readonly IList<MaterialCost> entries;
		
		//----------------------------------------------------------------------------------------------------
		public WorkOrderMaterialsAdapter(Activity context, IList<MaterialCost> entries) 
		{
			this.context = context;
			this.entries = entries;
		}

		//----------------------------------------------------------------------------------------------------
		public override int Count
		{
			get
			{
				return entries.Count + 1;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override MaterialCost this[int position]
		{
			get
			{
				return entries[position - 1];
			}
		}
		
		public override int GetItemViewType(int position)
		{
			return (position == 0) ? 0 : 1;
		}
		public override int ViewTypeCount
		{
			get { return 2; }
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// The header reports -1, and a cost without a MaterialCostID reports 0.
			return position == 0 ? -1 : this[position].MaterialCostID ?? 0;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position == 0)
			{
				// The header is inflated fresh on every call and ignores convertView.
				var header = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null) as TextView;
				header.Text = context.GetString(Resource.String.workorder_materials_header);
				return header;
			}
			
			var item = this[position];
			
			var view = convertView;
            if (convertView == null)
			{
				view = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem2, null);
			}

			var material = view.FindViewById<TextView>(Android.Resource.Id.Text1);
			material.Text = item.Title;

			var hours = view.FindViewById<TextView>(Android.Resource.Id.Text2);
			// The "C" format uses the current culture's currency symbol and decimals; 12.5 becomes
			// $12.50 under en-US.
			hours.Text = item.Cost.ToString("C");
			
			return view;
		}
	}
}
