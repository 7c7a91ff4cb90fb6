/*
 * Binds scheduled TaskInstance objects to task_list_item rows. Each row shows the task's
 * description and a due line, labelled overdue or due, with the short date. It also shows three
 * icons, whose visibility follows the regulatory-requirement flag, the loss-prevention flag and
 * whether the task has a log. Row ids come from each task's ID, and a recycled row is reused only
 * when it is a LinearLayout.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.App;
using PELRETO.FENVAREN.Scheduling;
using System.Collections.Generic;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the task list adapter handles binding of data to the user interface.
	///</summary>
	public class TaskListAdapter : BaseAdapter<TaskInstance>
	{
		private readonly Activity context;
		private readonly IList<TaskInstance> tasks;
		
		//----------------------------------------------------------------------------------------------------
		public TaskListAdapter(Activity context, IList<TaskInstance> tasks) 
		{
			this.context = context;
			this.tasks = tasks;
		}

		//----------------------------------------------------------------------------------------------------
		public override int Count
		{
			get
			{
				return tasks.Count;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override TaskInstance this[int position]
		{
			get
			{
				return tasks[position];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			return tasks[position].ID;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var task = this[position];
			
			var view = convertView;
            if ( convertView == null || ! (convertView is LinearLayout) )
			{
                view = context.LayoutInflater.Inflate(Resource.Layout.task_list_item, parent, false);
			}

			var description = view.FindViewById<TextView>(Resource.Id.task_description);
			description.Text = task.Description;

			// The label string is picked from resources by IsOverdue, so the same date reads with
			// either the overdue label or the due label.
			string labelText = task.IsOverdue ? 
					context.GetString(Resource.String.task_overdue_label) :
					context.GetString(Resource.String.task_due_label);

			var dueDate = view.FindViewById<TextView>(Resource.Id.task_due_date);
			// ToShortDateString follows the current culture, so the line reads as the label, a
			// colon and the local short date.
			dueDate.Text = String.Format("{0}: {1}", labelText, task.DueBy.ToShortDateString());

			var regReqImage = view.FindViewById<ImageView>(Resource.Id.task_reg_req_image);
			// Each icon's visibility is set on every bind, so a recycled row never keeps an icon
			// from the task it showed before.
			regReqImage.Visibility = task.IsRegulatoryRequirement ? 
									 ViewStates.Visible : 
                                     ViewStates.Gone;

			var lossPreventionImage = view.FindViewById<ImageView>(Resource.Id.task_loss_prevention_image);
			lossPreventionImage.Visibility = task.IsLossPrevention ? 
											 ViewStates.Visible : 
											 ViewStates.Gone;

			var woReferenceImage = view.FindViewById<ImageView>(Resource.Id.task_wo_reference_image);
			// The work-order reference icon is shown whenever the task has a non-null Log.
			woReferenceImage.Visibility = task.Log != null ?
                                          ViewStates.Visible :	//show icon
                                          ViewStates.Gone;		//hide icon

			return view;
		}
	}

}
