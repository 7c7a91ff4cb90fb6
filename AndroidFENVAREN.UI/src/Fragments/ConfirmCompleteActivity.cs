using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using Android.Views;

namespace AndroidFENVAREN.UI.Fragments
{
    public class ConfirmCompleteActivity : DialogFragment
    {
        #region Interface 

        /// <summary>
        /// Interface used for passing data back to the invoking activity
        /// when dialog is closed
        /// </summary>
        public interface IOnConfirmClosed
        {
            void OnActivityClosed(int requestId);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Unlike the other dialogs, a host without IOnConfirmClosed is allowed; the dialog then
        /// just finishes the activity.
        /// </summary>
        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // Get the answer set interface off of the activity
            var listener = Activity as IOnConfirmClosed;

            // Ensure that the activity has the listener implemented
            if (listener == null)
                return;

            // Assign the callback response
            ClosedCallback = listener;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Create the dialog box we need
            var builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(Resource.String.Sync);
            builder.SetMessage(GetString(Resource.String.The_activityies_associated));
            builder.SetPositiveButton(Resource.String.ok, (s, e) =>
            {
                // Notify subscribers to close the activity
                if (ClosedCallback != null)
                {
                    // RequestID defaults to 0 when it was not given.
                    ClosedCallback.OnActivityClosed(Arguments.GetInt("RequestID", 0));
                }

                // OK always finishes the host activity, after the callback if there is one. Cancel
                // only closes the dialog.
                Activity.Finish();
            });
            builder.SetNegativeButton(Resource.String.Cancel, (s, e) => { });

            return builder.Create();
        }

        // Listener property that is the communication between the dialog box activity's base
        protected IOnConfirmClosed ClosedCallback { get; set; }

        #endregion
    }
}
