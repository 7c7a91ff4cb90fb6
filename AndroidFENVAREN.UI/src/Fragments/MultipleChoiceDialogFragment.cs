/*
 * Shows a choice question as a dialog with a tappable list of options. The question text and the
 * options come from the fragment arguments. Tapping an option reports its text and index through
 * AnswerSetCallback, together with the fragment ID, position, list item ID and logbook location
 * read from the same arguments, and then dismisses the dialog.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidFENVAREN.Services.Tasks;
using AndroidFENVAREN.Services.Utility;

namespace AndroidFENVAREN.UI.Fragments
{
    public class MultipleChoiceDialogFragment : AnswerSetDialogFragment
    {
        /// <summary>
        /// A question text longer than this goes in the body label, with the short text as the
        /// title; a shorter one becomes the title and the label is hidden. Example: a 20-character
        /// question is shown in the label.
        /// </summary>
        private const int MaxQuestionLength = 16;

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new Android.App.AlertDialog.Builder(Activity);

            string questionShortText = Arguments.GetString("QuestionShortText");
            string questionText = QuestionColonizer.ColonizeQuestion(Arguments.GetString("QuestionText"));
            string[] options = Arguments.GetStringArray("AnswerOptions");

            LayoutInflater inflater = Activity.LayoutInflater;
            View dialogView = inflater.Inflate(Resource.Layout.AlertDialog_Multiple_Choice, null);

            var question = dialogView.FindViewById<TextView>(Resource.Id.questionLabel);
            if (questionText.Length > MaxQuestionLength)
            {
                question.Text = questionText;
                builder.SetTitle(questionShortText);

                // To support API 10 on 2.3.x (Gingerbread) and higher
                if ((int)Android.OS.Build.VERSION.SdkInt <= 10)
                {
                    question.SetTextAppearance(
                        this.Activity, Android.Resource.Style.TextAppearanceMediumInverse);
                }
            }
            else
            {
                question.Visibility = ViewStates.Gone;
                builder.SetTitle(questionText);
            }

            var listView = dialogView.FindViewById<ListView>(Resource.Id.listView);
            {
                listView.Adapter =
                    new ArrayAdapter<string>(Activity, Android.Resource.Layout.SelectDialogItem, options);

                listView.CacheColorHint = Color.Transparent;
                listView.ItemClick += (s, e) =>
                {
                    var fragmentId = Arguments.GetInt("FragmentId");
                    var position = Arguments.GetInt("Position");
                    // LogbookListFragment puts no ListItemID in its Bundle, so for those calls
                    // GetLong returns 0.
                    var listId = Arguments.GetLong("ListItemID");
                    var location = new LogbookEntryLocation(Arguments);

                    // The option's text is the answer, and e.Position, its index in options, is
                    // passed as the last argument.
                    AnswerSetCallback.OnAnswerSet(fragmentId, position, location, options[e.Position], listId, e.Position);
                    this.Dismiss();
                };
            }

            builder.SetView(dialogView);
            builder.SetInverseBackgroundForced(true);

            var dlg = builder.Create();
            return dlg;
        }
    }
}
