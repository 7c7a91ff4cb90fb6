/*
 * Lists the hour log entries of a work order under a header row. Position 0 is the header with the
 * workorder_hours_header string, and each later position maps to entries[position - 1]. Each entry
 * row uses the platform two-line layout with the person's name and the time as hours and minutes.
 * Separate view types keep the header out of the recycle pool of the entry rows.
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
	///This class of the work order hours adapter handles binding of data to the user interface.
	///</summary>
	public class WorkOrderHoursAdapter : BaseAdapter<LogEntry>
	{
		private readonly Activity context;
		private readonly IList<LogEntry> entries;
		
		//----------------------------------------------------------------------------------------------------
		public WorkOrderHoursAdapter(Activity context, IList<LogEntry> entries) 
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
		public override LogEntry this[int position]
		{
			get
			{
				return entries[position - 1];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// The header reports -1, and an entry without a LogEntryID reports 0.
			return position == 0 ? -1 : this[position].LogEntryID ?? 0;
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
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position == 0)
			{
				// The header is inflated fresh on every call and ignores convertView.
				var header = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null) as TextView;
				header.Text = context.GetString(Resource.String.workorder_hours_header);
				return header;
			}
			
			var item = this[position];
			
			var view = convertView;
            if (convertView == null)
			{
				view = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem2, null);
			}

			var who = view.FindViewById<TextView>(Android.Resource.Id.Text1);
			who.Text = item.Who;

			var hours = view.FindViewById<TextView>(Android.Resource.Id.Text2);
			// Minutes are padded to two digits, so 2 hours and 5 minutes shows as "2:05".
			hours.Text = string.Format("{0}:{1:D2}", item.HoursComponent, item.MinutesComponent);
			
			return view;
		}
	}
}
