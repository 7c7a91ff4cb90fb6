/*
 * Binds logbook Entry objects to rows of the edit_workorder_item layout, using each entry's
 * question short text as the title. GetView picks one of three presentations. Check-off questions
 * show their full text with a checkbox ticked from the answer. Other answered questions show the
 * answer text, and unanswered ones hide both value controls. Row ids are the row positions.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.App;
using PELRETO.FENVAREN.Logbook;
using System.Collections.Generic;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the logbook adapter handles binding of data to the user interface.
	///</summary>
	public class LogbookAdapter : BaseAdapter<Entry>
	{
		private readonly Activity context;
		private readonly IList<Entry> entries;
		
		//----------------------------------------------------------------------------------------------------
		public LogbookAdapter(Activity context, IList<Entry> entries) 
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
		public override Entry this[int position]
		{
			get
			{
				return entries[position];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			return position;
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
			title.Text = item.Question.ShortText;

			var currentValueLabel = view.FindViewById<TextView>(Resource.Id.workorder_edit_list_item_value);
			var currentValueCheckBox = view.FindViewById<CheckBox>(Resource.Id.workorder_edit_list_item_value_checkbox);
			
			// Check-off questions show their full text even when unanswered. The box is ticked
			// only when an answer exists and its text is exactly "True", so "true" or "Yes" leaves
			// it unticked.
			if (item.Question.Type == Question.Type_Code.CheckOff)
			{
				currentValueLabel.Text = item.Question.Text;
				currentValueLabel.Visibility = ViewStates.Visible;
				currentValueCheckBox.Checked = item.Answer != null && item.Answer.Text == "True";
				currentValueCheckBox.Visibility = ViewStates.Visible;
			}
			else if (item.Answer != null && !String.IsNullOrEmpty(item.Answer.Text))
			{
				currentValueLabel.Text = item.Answer.Text;
				currentValueLabel.Visibility = ViewStates.Visible;
				currentValueCheckBox.Visibility = ViewStates.Gone;
			}
			else
			{
				// Both controls are hidden explicitly, so a recycled row does not keep the value
				// or the checkbox of an earlier entry.
				currentValueLabel.Visibility = ViewStates.Gone;
				currentValueCheckBox.Visibility = ViewStates.Gone;
			}
			
			return view;
		}
	}
}
