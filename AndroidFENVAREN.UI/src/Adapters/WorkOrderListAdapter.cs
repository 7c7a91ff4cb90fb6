/*
 * Binds work-order Tickets to workorder_list_item rows. Each row shows the title, a
 * critical-priority label and an in-progress status label. When the ticket has a due date, it also
 * shows a due line labelled overdue or due. Row ids come from WorkOrderID, or 0 when that is null.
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
	///This class of the work order list adapter handles binding of data to the user interface.
	///</summary>
	public class WorkOrderListAdapter : BaseAdapter<Ticket>
	{
		private readonly Activity context;
		private readonly IList<Ticket> workOrders;
		
		//----------------------------------------------------------------------------------------------------
		public WorkOrderListAdapter(Activity context, IList<Ticket> workOrders) 
		{
			this.context = context;
			this.workOrders = workOrders;
		}

		//----------------------------------------------------------------------------------------------------
		public override int Count
		{
			get
			{
				return workOrders.Count;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override Ticket this[int position]
		{
			get
			{
				return workOrders[position];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// Every ticket without a WorkOrderID reports 0 as its id.
			return workOrders[position].WorkOrderID ?? 0;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var workOrder = this[position];
			
			var view = convertView;
            // A recycled row is reused only when it is a LinearLayout.
            if (convertView == null || !(convertView is LinearLayout))
			{
				view = context.LayoutInflater.Inflate(Resource.Layout.workorder_list_item, parent, false);
			}

			var title = view.FindViewById<TextView>(Resource.Id.workorder_title);
			title.Text = workOrder.Title;

			var criticalLevel = view.FindViewById<TextView>(Resource.Id.workorder_level_label);
			// The critical and status labels are shown or hidden on every bind from
			// PriorityIsCritical and IsInProgress, so reused rows show the right labels.
			criticalLevel.Visibility = workOrder.PriorityIsCritical ? ViewStates.Visible : ViewStates.Gone;

			var status = view.FindViewById<TextView>(Resource.Id.workorder_status);
			status.Visibility = workOrder.IsInProgress ? ViewStates.Visible : ViewStates.Gone;
			
			// The due line is found by the task_due_date id, so workorder_list_item must hold a
			// TextView with that id.
			var dueDate = view.FindViewById<TextView>(Resource.Id.task_due_date);
			// The due date label is shown only when a date exists, and its visibility is set on
			// every bind, so a recycled row stays correct.
			if (workOrder.DueDate != null)
			{
				var labelText = workOrder.IsOverdue
								? context.GetString(Resource.String.task_overdue_label)
								: context.GetString(Resource.String.task_due_label);

				// An overdue ticket, for example, shows the overdue label, a colon and the
				// culture's short date.
				dueDate.Text = string.Format("{0}: {1}", labelText, workOrder.DueDate.Value.ToShortDateString());
				dueDate.Visibility = ViewStates.Visible;
			}
			else
			{
				dueDate.Visibility = ViewStates.Gone;
			}

			return view;
		}
	}

}
