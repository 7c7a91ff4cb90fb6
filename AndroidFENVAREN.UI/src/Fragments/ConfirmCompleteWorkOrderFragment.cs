/*
 * Asks the user to confirm completion of the work order whose TicketID matches the WorkOrderID
 * argument. OnAttach requires the host to implement IOnWorkOrderSaved. On Yes, the order's
 * StatusID is set to 3, the order is saved through SaveManager and the host is notified. If any of
 * that throws, the old status is restored and an alert is shown.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using AndroidFENVAREN.Services.Cache;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.UI.Fragments
{
    public class ConfirmCompleteWorkOrderFragment : DialogFragment
    {
        public interface IOnWorkOrderSaved
        {
            void OnWorkOrderSaved();
        }

        protected IOnWorkOrderSaved WorkOrderSavedCallback { get; set; }

        public override void OnAttach(global::Android.App.Activity activity)
        {
            base.OnAttach(activity);

            // Throwing here ensures WorkOrderSavedCallback is set before a Yes click can use it.
            var callback = Activity as IOnWorkOrderSaved;
            if (callback == null)
            {
                throw new Exception("Activity does not support handling a saved work order.");
            }
            WorkOrderSavedCallback = callback;
        }

        public override Dialog OnCreateDialog(Bundle p0)
        {
            var workOrderId = Arguments.GetInt("WorkOrderID", 0);
            var workOrder = LocationContext.Current.WorkOrders.SingleOrDefault(ti => ti.TicketID == workOrderId);
            if (workOrder == null)
            {
                // The not-found alert's dialog is built directly and returned as this fragment's
                // own dialog.
                var s = SimpleAlertDialogFragment.Create(GetString(Resource.String.workOrderNotFoundOnListTitle),
                                                         GetString(Resource.String.workOrderNotFoundOnList));
                return s.OnCreateDialog(p0);
            }

            var builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(Resource.String.completeWorkOrderTitle);
            builder.SetMessage(Resource.String.completeWorkOrderMessage);
            builder.SetPositiveButton(Resource.String.yes, (s, e) =>
            {
                // The old status is kept so the catch block can put it back when saving or the
                // callback fails.
                var oldStatus = workOrder.StatusID;
                workOrder.StatusID = 3;
                try
                {
                    var saveManager = new SaveManager();
                    saveManager.AddSave(Activity, workOrder);
                    WorkOrderSavedCallback.OnWorkOrderSaved();
                }
                catch
                {
                    SimpleAlertDialogFragment.Show(FragmentManager,
                                                       GetString(Resource.String.workOrderCompleteFailTitle),
                                                       GetString(Resource.String.
                                                                     workOrderCompleteFailMessage));
                    workOrder.StatusID = oldStatus;
                }
            });
            builder.SetNegativeButton(Resource.String.no, (s, e) => { });
            return builder.Create();
        }
    }
}
