/*
 * Shows the details of one work order from the current location, looked up by the WorkOrderID int
 * extra, and offers completing and editing it from the options menu. OnCreate finds the Ticket and
 * calls BindData, which fills in the title and a set of labelled detail rows. OnActivityResult
 * calls BindData again when a child activity, such as the editor, returns. Completion goes through
 * ConfirmCompleteWorkOrderFragment. Its saved callback, OnWorkOrderSaved, returns Result.Ok to the
 * caller and closes this activity.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using AndroidFENVAREN.UI.Adapters;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Utility;

using PELRETO.FENVAREN.Customers;

using AndroidFENVAREN.Services.Utility;

using PELRETO.FENVAREN.WorkOrders;

namespace AndroidFENVAREN.UI
{
    [Activity(Label = "@string/WorkOrderDetail", Icon = "@drawable/FENVARENIcon")]
    public class ViewWorkOrderActivity : FENVARENActivity, ConfirmCompleteWorkOrderFragment.IOnWorkOrderSaved
    {
        /// <summary>
        /// Stays null if the lookup fails; OnPrepareOptionsMenu then disables completing and
        /// editing.
        /// </summary>
        private Ticket workOrder;

        #region Menu methods
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);

            MenuInflater inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.ViewWorkOrderMenu, menu);
            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            #region Determine available menu items
            // The items stay in the menu and are only disabled, so they still appear for a closed
            // or missing work order.
            if (workOrder == null || workOrder.IsClosed)
            {
                IMenuItem completeMenuItem = menu.FindItem(Resource.Id.mnuCompleteWO);
                completeMenuItem.SetEnabled(false);
            }

            // Editing is enabled only for a found work order at the Full access level. Every other
            // level disables the item.
            if (workOrder == null || ApplicationState.Current.WorkOrderAccessLevel != WorkOrderAccess.ReadWriteEdit)
            {
                IMenuItem editMenuItem = menu.FindItem(Resource.Id.mnuEditWO);
                editMenuItem.SetEnabled(false);
            }
            #endregion

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnuDashboard:
                    Intent dashboardIntent = new Intent(this, typeof(DashboardActivity));
                    dashboardIntent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(dashboardIntent);
                    break;

                case Resource.Id.mnuCompleteWO:
                    ConfirmCompleteWorkOrderFragment confirmCompleteWorkOrderFragment = new ConfirmCompleteWorkOrderFragment();
                    confirmCompleteWorkOrderFragment.Arguments = new Bundle();
                    // Relies on workOrder being non-null, which OnPrepareOptionsMenu ensures by
                    // disabling this item when no work order was found.
                    confirmCompleteWorkOrderFragment.Arguments.PutInt("WorkOrderID", workOrder.TicketID);
                    confirmCompleteWorkOrderFragment.Show(SupportFragmentManager, "ConfirmCompleteWorkOrderFragment");
                    break;

                case Resource.Id.mnuEditWO:
                    Intent editWorkOrder = new Intent(this, typeof(EditWorkOrderActivity));
                    editWorkOrder.PutExtra("WorkOrderID", workOrder.TicketID);
                    // Uses request code 1. Whatever the result, OnActivityResult rebinds the
                    // details when the editor returns.
                    StartActivityForResult(editWorkOrder, 1);
                    break;

                case Resource.Id.mnuSync:
                {
                    ConfirmSyncDialogFragment syncFragment = new ConfirmSyncDialogFragment();
                    syncFragment.Show(SupportFragmentManager, "SyncDialog");
                    break;
                }

                case Resource.Id.mnuSupport:
                {
                    Intent supportIntent = new Intent(this, typeof(SupportActivity));
                    StartActivity(supportIntent);
                    break;
                }

                case Resource.Id.mnuLogout:
                {
                    LogoutDialogFragment logoutFragment = new LogoutDialogFragment();
                    logoutFragment.Show(SupportFragmentManager, "LogoutDialog");
                    break;
                }

                default:
                    base.OnOptionsItemSelected(item);
                    break;
            }

            return true;
        }
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (!TombstoneHelper.VerifyDataLoaded(this, checkLocation: true))
                return;

            SetContentView(Resource.Layout.ViewWorkOrder);

            // A missing extra yields 0, which then matches only a work order whose TicketID is 0.
            int workOrderID = Intent.GetIntExtra("WorkOrderID", 0);
            Log.Debug("ViewWorkOrderActivity", "Work Order ID: {0}", workOrderID);

            // SingleOrDefault gives null for no match and throws InvalidOperationException if more
            // than one work order shares the ID.
            workOrder = LocationContext.Current.WorkOrders.SingleOrDefault(w => w.TicketID == workOrderID);

            if (workOrder == null)
            {
                SimpleAlertDialogFragment.Show(
                    manager: SupportFragmentManager,
                    message: GetString(Resource.String.CompositionErrorMessage),
                    title: GetString(Resource.String.GeneralErrorTitle)
                    );

                // The activity stays open behind the alert with the empty layout, and BindData is
                // not called.
                return;
            }

            BindData();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Rebinds before the base call for any request code and result, so details changed by
            // the edit activity are redrawn.
            BindData();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        private void BindData()
        {
            //set the title
            TextView workOrderTitle = FindViewById<TextView>(Resource.Id.txtTitle);
            workOrderTitle.Text = workOrder.Title;

			// Maps each label to its value. Labels compare case-insensitively, so two labels that
			// differ only in case would make this initializer throw ArgumentException.
			var views = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
				{ "Room/Area", workOrder.ApartmentOrRoomNumber },
				{ "Due", workOrder.DueDate_Desc },
				{ "Priority", workOrder.Priority_Desc },
				{ "Status", workOrder.Status_Desc },
				{ "Assigned To", ContactHelper.AssignedToUserName(workOrder)},
				{ "Description", workOrder.Description },

			};

            LinearLayout fieldTable = FindViewById<LinearLayout>(Resource.Id.woDetailsLayout);
            // Clears the earlier rows because BindData also runs from OnActivityResult. Without
            // this, each return would append a second copy of every row.
            fieldTable.RemoveAllViews();

			var adapter = new WorkOrderDetailsAdapter(this, views);

			// Positions whose value is null or empty add no row, so only filled-in fields are
			// shown.
			for (int i = 0; i < adapter.Count; i++) {
				if (!string.IsNullOrEmpty( adapter[i].Value )) {
					// No recycled view or parent is passed, so each row view is created fresh and
					// then added directly to the layout.
					var view = adapter.GetView(i, null, null);

					fieldTable.AddView(view);
				}
			}


        }

        #region ConfirmCompleteWorkOrderFragment.IOnWorkOrderSaved
        /// <summary>
        /// After Work Order instance is completed and saved, parent activity gets notified.
        /// </summary>
        public void OnWorkOrderSaved()
        {
            // Inform the ParentActivity that the WorkOrder was completed
            SetResult(Result.Ok);

            // End this child activity
            Finish();
        }
        #endregion
    }
}
