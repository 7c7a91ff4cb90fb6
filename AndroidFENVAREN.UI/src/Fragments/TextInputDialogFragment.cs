/*
 * Edits a text, numeric or temperature answer in a dialog with one input field. The question, the
 * current answer and the type code come from the arguments; the type picks the keyboard, and a
 * long question text moves into a body label under the short text. Save reports the field's text
 * through AnswerSetCallback with the fragment ID, position, list item ID and logbook location from
 * the arguments, while Cancel only closes the dialog.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using AndroidFENVAREN.Services.Tasks;
using AndroidFENVAREN.Services.Utility;

using PELRETO.FENVAREN.Logbook;

namespace AndroidFENVAREN.UI.Fragments
{
    public class TextInputDialogFragment : AnswerSetDialogFragment
    {
        private const int MaxQuestionLength = 16;

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            string questionShortText = Arguments.GetString("QuestionShortText");
            string questionText = QuestionColonizer.ColonizeQuestion(Arguments.GetString("QuestionText"));
            string answer = Arguments.GetString("Answer");
            // Callers store TypeCode as an int, and it is cast back to the enum here.
            Question.Type_Code questionTypeCode = (Question.Type_Code)Arguments.GetInt("TypeCode");

            var builder = new Android.App.AlertDialog.Builder(Activity);

            LayoutInflater inflater = this.Activity.LayoutInflater;
            View dialogView = inflater.Inflate(Resource.Layout.AlertDialog_Text_Input, null);

            var answerInput = dialogView.FindViewById<EditText>(Resource.Id.answer);

            answerInput.Text = answer;
            switch (questionTypeCode)
            {
                case Question.Type_Code.TextSingleLine:
                {
                    answerInput.InputType = InputTypes.ClassText;
                    break;
                }

                case Question.Type_Code.TextMultiLine:
                {
                    answerInput.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;
                    // Multi-line answers get a five-line box.
                    answerInput.SetLines(5);
                    break;
                }

                case Question.Type_Code.Temperature:
                case Question.Type_Code.Numeric:
                {
                    // Numeric and temperature answers allow a sign and a decimal point.
                    answerInput.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
                    break;
                }

                // Choice and user-name questions keep the layout's default input type.
                case Question.Type_Code.Choice:
                {
                    break;
                }

                case Question.Type_Code.UserName:
                {
                    break;
                }
            }

            var question = dialogView.FindViewById<TextView>(Resource.Id.questionLabel);
            // Uses the same 16-character rule as the choice dialog: a longer text shows in the
            // label, with the short text as the title.
            if (questionText.Length > MaxQuestionLength)
            {
                question.Text = questionText;
                builder.SetTitle(questionShortText);
            }
            else
            {
                question.Visibility = ViewStates.Gone;
                builder.SetTitle(questionText);
            }

            builder.SetView(dialogView);

            builder.SetPositiveButton(
                Resource.String.save,
                (s, e) =>
                {
                    // s is the dialog that raised the click; if it is not an AlertDialog, nothing
                    // is saved.
                    var dlg = s as Android.App.AlertDialog;
                    if (dlg == null)
                        return;

                    var fragmentId = Arguments.GetInt("FragmentId");
                    var position = Arguments.GetInt("Position");
                    var listId = Arguments.GetLong("ListItemID");
                    var location = new LogbookEntryLocation(Arguments);

                    // The typed text is the answer, and 0 is passed as the last argument where the
                    // choice dialog passes the option index.
                    AnswerSetCallback.OnAnswerSet(fragmentId, position, location, answerInput.Text, listId, 0);
                    dlg.Cancel();
                });

            builder.SetNegativeButton(Resource.String.cancel, (s, e) =>
            {
                var dlg = s as Android.App.AlertDialog;
                if (dlg == null)
                    return;
                
                dlg.Cancel();
            });

            var ret = builder.Create();
            // Opens the soft keyboard with the dialog; SelectAll below highlights the prefilled
            // answer so that typing replaces it.
            ret.Window.SetSoftInputMode(SoftInput.StateVisible);
            ret.RequestWindowFeature((int)WindowFeatures.NoTitle);
            answerInput.SelectAll();
            return ret;
        }
    }
}
