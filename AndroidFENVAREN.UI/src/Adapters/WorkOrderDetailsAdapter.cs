/*
 * Shows a dictionary of work-order details as key and value rows in task_detail_list_item. The
 * constructor copies the dictionary's pairs into a list so they can be reached by index, and later
 * changes to the dictionary are not seen. Row ids are positions.
 */
using Android.Widget;
using Android.Views;
using Android.App;
using System.Collections.Generic;
using System.Linq;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the work order details adapter handles binding of data to the user interface.
	///</summary>
	public class WorkOrderDetailsAdapter : BaseAdapter<KeyValuePair<string, string>>
	{
		private readonly Activity context;
		private readonly IList<KeyValuePair<string, string>> details;
		
		//----------------------------------------------------------------------------------------------------
		public WorkOrderDetailsAdapter(Activity context, Dictionary<string, string> details) 
		{
			this.context = context;
			// ToList copies the pairs once, in whatever order the dictionary enumerates them;
			// Dictionary does not promise any order.
			this.details = details.ToList();
		}

		//----------------------------------------------------------------------------------------------------
		public override int Count
		{
			get
			{
				return details.Count;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override KeyValuePair<string, string> this[int position]
		{
			get
			{
				return details[position];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// A pair has no id of its own, so its position serves as one.
			return position;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];
			
			var view = convertView;
            // Only a LinearLayout is reused; anything else causes task_detail_list_item to be
            // inflated.
            if (convertView == null || !(convertView is LinearLayout))
			{
				view = context.LayoutInflater.Inflate(Resource.Layout.task_detail_list_item, parent, false);
			}

			var key = view.FindViewById<TextView>(Resource.Id.task_detail_list_item_key);
			key.Text = item.Key;

			var value = view.FindViewById<TextView>(Resource.Id.task_detail_list_item_value);
			value.Text = item.Value;
			
			return view;
		}
	}

}
