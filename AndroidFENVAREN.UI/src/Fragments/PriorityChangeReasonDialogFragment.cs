using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace AndroidFENVAREN.UI.Fragments
{
    public class PriorityChangeReasonDialogFragment : Android.Support.V4.App.DialogFragment
    {
        #region Interface 

        /// <summary>
        /// Interface used for passing data back to the invoking activity
        /// when dialog is closed
        /// </summary>
        public interface IOnDialogCloseListener
        {
            void OnReasonGiven(string reason, byte newPriority, int fragmentId, int position);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Throws when the host activity does not implement IOnDialogCloseListener, so the Apply
        /// button always has a callback.
        /// </summary>
        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // Get the answer set interface off of the activity
            var listener = Activity as IOnDialogCloseListener;

            // Ensure that the activity has the listener implemented
            if (listener == null)
                throw new Exception("Activity does not support close listener.");

            // Assign the callback response
            DialogCloseCallback = listener;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Create the dialog box we need
            var builder = new AlertDialog.Builder(Activity);

            // Load the arguments relating to the setting
            var newPriority = (byte)Arguments.GetByte("NewPriority");
            var fragmentId = Arguments.GetInt("FragmentID");
            var position = Arguments.GetInt("Position");

            // Build the layout for the notes input
            var inflater = Activity.LayoutInflater;
            var view = inflater.Inflate(Resource.Layout.PriorityChangeReasonDialog, null);
            var answerInput = view.FindViewById<EditText>(Resource.Id.Priority_Change_Reason);
            answerInput.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;
            answerInput.SetLines(5);
            var logbookLabel = view.FindViewById<TextView>(Resource.Id.PriorityChangeReasonDialog_LogbookLabel);
            // The logbook label from the shared layout is not used for a priority reason, so it is
            // hidden.
            logbookLabel.Visibility = ViewStates.Gone;

            // Bind the notes input layout to the dialog
            builder.SetTitle(GetString(Resource.String.Reason));
            builder.SetView(view);

            // Build event to cause update in the underlying selection
            builder.SetPositiveButton(Resource.String.Apply, (s, e) =>
            {
                // The reason text is passed as entered, which may be empty.
                DialogCloseCallback.OnReasonGiven(answerInput.Text, newPriority, fragmentId, position);
            });

            // Build event to do nothing to the underlying selection when cancel has been activated
            builder.SetNegativeButton(Resource.String.Cancel, (s, e) => { });

            var dialog = builder.Create();
            // Opens the soft keyboard with the dialog so the reason can be typed straight away.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            return dialog;
        }

        // Listener property that is the communication between the dialog box activity's base
        protected IOnDialogCloseListener DialogCloseCallback { get; set; }
        
        #endregion
    }
}
