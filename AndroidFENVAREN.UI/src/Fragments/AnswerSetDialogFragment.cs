using Android.App;
using Android.Support.V4.App;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using AndroidFENVAREN.Services.Tasks;

namespace AndroidFENVAREN.UI.Fragments
{
    public abstract class AnswerSetDialogFragment : DialogFragment
    {
        #region Interface 

        /// <summary>
        /// Interface used for passing data back to the invoking activity
        /// </summary>
        public interface IOnAnswerSetListener
        {
            /// <summary>
            /// Subclasses report an answer back to the activity through this callback.
            /// </summary>
            void OnAnswerSet(int fragmentId, int position, LogbookEntryLocation logbookLocation, string answer,
                long id, int answerIndex);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Throws when attached to an activity that does not implement IOnAnswerSetListener, so the
        /// error shows at attach time rather than when an answer is given.
        /// </summary>
        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // Get the answer set interface off of the activity
            var listener = Activity as IOnAnswerSetListener;

            // Ensure that the activity has the listener implemented
            if (listener == null)
                throw new System.Exception("Activity does not support setting answers");

            // Assign the callback response
            AnswerSetCallback = listener;
        }

        #endregion

        // Listener property that is the communication between the dialog box activity's base
        protected IOnAnswerSetListener AnswerSetCallback { get; set; }
    }
}
