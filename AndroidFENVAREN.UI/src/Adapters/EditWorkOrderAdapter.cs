/*
 * Binds WorkOrderDetailItem entries to edit_workorder_item rows, one per detail, showing each
 * item's name and, when it has one, its current value. Row ids come from each item's Id through an
 * int cast. Any non-null convertView is reused as it is, with no check on its type.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.App;
using PELRETO.FENVAREN.Logbook;
using AndroidFENVAREN.UI.Model;
using System.Collections.Generic;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the work order edit adapter handles binding of data to the user interface.
	///</summary>
	public class EditWorkOrderAdapter : BaseAdapter<WorkOrderDetailItem>
	{
		private readonly Activity context;
		private readonly IList<WorkOrderDetailItem> entries;
		
		//----------------------------------------------------------------------------------------------------
		public EditWorkOrderAdapter(Activity context, IList<WorkOrderDetailItem> entries) 
		{
			this.context = context;
			this.entries = entries;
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
		public override WorkOrderDetailItem this[int position]
		{
			get
			{
				return entries[position];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// Each row's id is the item's own Id, narrowed to int and then widened to the long the
			// list view expects.
			return (int)this[position].Id;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];
			
			var view = convertView;
            if (convertView == null)
			{
				view = context.LayoutInflater.Inflate(Resource.Layout.edit_workorder_item, parent, false);
			}

			var title = view.FindViewById<TextView>(Resource.Id.workorder_edit_list_item_title);
			title.Text = item.Name;

			var currentValueLabel = view.FindViewById<TextView>(Resource.Id.workorder_edit_list_item_value);
			var currentValueCheckBox = view.FindViewById<CheckBox>(Resource.Id.workorder_edit_list_item_value_checkbox);
			
			// A null or empty CurrentValue hides the value label, and otherwise the label shows
			// the text. The checkbox from the shared layout is hidden in both branches, so this
			// adapter only ever shows values as text.
			if (!String.IsNullOrEmpty(item.CurrentValue))
			{
				currentValueLabel.Text = item.CurrentValue;
				currentValueLabel.Visibility = ViewStates.Visible;
				currentValueCheckBox.Visibility = ViewStates.Gone;
			}
			else
			{
				currentValueLabel.Visibility = ViewStates.Gone;
				currentValueCheckBox.Visibility = ViewStates.Gone;
			}
			
			return view;
		}
	}
}
