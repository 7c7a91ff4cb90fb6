/*
 * Edits a free-text notes answer in a multi-line dialog and hands the text back to the host
 * through IOnNotesSetListener. The question text, answer and completion status come from the
 * arguments. For a skipped or no-action-recorded task, a narrative heading is put in front of the
 * answer unless it is already there. Apply passes the edited text and the stored completion status
 * to the host activity, which OnAttach requires to implement the listener.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidFENVAREN.Services.Utility;
using PELRETO.FENVAREN.Scheduling;

namespace AndroidFENVAREN.UI.Fragments
{
    public class EditNotesDialogFragment : DialogFragment
    {
        /// <summary>
        /// Questions longer than this many characters move into the prefix view, and the short text
        /// becomes the title.
        /// </summary>
        private const int MaxQuestionLength = 16;

        /// <summary>
        /// Stored from the arguments in OnCreateDialog so the Apply handler can pass it back
        /// unchanged.
        /// </summary>
        private TaskInstance.TaskInstanceCompletionStatus completionStatus;

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var questionShortText = Arguments.GetString("QuestionShortText");
            var questionLongText = QuestionColonizer.ColonizeQuestion(Arguments.GetString("QuestionText"));
            var answer = Arguments.GetString("Answer");

            var builder = new AlertDialog.Builder(Activity);
            var inflater = Activity.LayoutInflater;
            var view = inflater.Inflate(Resource.Layout.StringEditDialogFragment, null);
            
            var answerInput = view.FindViewById<EditText>(Resource.Id.answerInput);
            answerInput.Text = answer;
            answerInput.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;
            answerInput.SetLines(5);
            
            // add prepend of Completed/Unknown
            completionStatus =
                (TaskInstance.TaskInstanceCompletionStatus)Arguments.GetByte("CompletionStatus");
            var prependText = GetPrependText(completionStatus);
            if (!string.IsNullOrWhiteSpace(prependText))
            {
                // The check is against the incoming answer, so reopening an answer that already
                // starts with the heading does not add it twice.
                if (!answer.StartsWith(prependText))
                {
                    // Builds the heading, a colon, a newline, then the existing text.
                    answerInput.Text = string.Format("{0}:{2}{1}", prependText, answerInput.Text, global::System.Environment.NewLine);
                }
            }

            var answerPrefix = view.FindViewById<TextView>(Resource.Id.answerPrefix);
            // A 20-character question, for example, is shown in full above the input with the
            // short text as title. One of 16 characters or fewer becomes the title itself, and the
            // prefix view is hidden.
            if (questionLongText.Length > MaxQuestionLength)
            {
                answerPrefix.Text = questionLongText;
                builder.SetTitle(questionShortText);
            }
            else
            {
                answerPrefix.Visibility = ViewStates.Gone;
                builder.SetTitle(questionLongText);
            }

            builder.SetView(view);
            builder.SetPositiveButton(Resource.String.apply, (s, e) =>
                {
                    // If the sender is not an AlertDialog, the handler returns without reporting
                    // the notes.
                    var dlg = s as AlertDialog;
                    if (dlg == null)
                    {
                        return;
                    }
                    NotesSetCallback.OnNotesSet(answerInput.Text, completionStatus);

                    dlg.Cancel();
                });
            builder.SetNegativeButton(Resource.String.cancel, (s, e) =>
                {
                    var dlg = s as AlertDialog;
                    if (dlg == null)
                    {
                        return;
                    }
                    dlg.Cancel();
                });
            var dialog = builder.Create();
            // Asks for the soft keyboard to show when the dialog opens.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            // All text is selected so typing replaces the current answer.
            answerInput.SelectAll();
            return dialog;
        }

        private string GetPrependText(TaskInstance.TaskInstanceCompletionStatus completionStatus)
        {
            // Any status other than Skipped or NoActionRecorded keeps this empty, and the caller
            // then adds no heading.
            var prependText = string.Empty;

            switch (completionStatus)
            {
                case TaskInstance.TaskInstanceCompletionStatus.Skipped:
                    prependText = GetString(Resource.String.notCompleteProvideNarrative);
                    break;
                case TaskInstance.TaskInstanceCompletionStatus.NoActionRecorded:
                    prependText = GetString(Resource.String.unknownProvideNarrative);
                    break;
            }
            return prependText;
        }

        protected IOnNotesSetListener NotesSetCallback { get; set; }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // Attaching to a host that does not implement the listener throws.
            var callback = Activity as IOnNotesSetListener;
            if (callback == null)
            {
                throw new Exception("Activity does not support setting answers");
            }
            NotesSetCallback = callback;
        }

        public interface IOnNotesSetListener
        {
            void OnNotesSet(string answer, TaskInstance.TaskInstanceCompletionStatus completionStatus);
        }
    }
}
