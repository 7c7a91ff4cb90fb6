/*
 * Shows the instructions of one scheduled task in a WebView. It looks the task up by the ID in the
 * launching intent and wraps the task's HTML in a small styled page.
 */
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Utility;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.UI
{
    [Activity(Label = "Instructions",
        Icon = "@drawable/FENVARENIcon")]
    public class ViewInstructionsActivity : FENVARENActivity
    {
        /// <summary>
        /// Opening markup with a stylesheet for the instruction HTML; the instruction text goes
        /// between this and HtmlWrapperEnd.
        /// </summary>
        private const string HtmlWrapperBegin =
@"
<html>
	<head>
		<style type='text/css'>
			/*	<![CDATA[	*/

			body { font: 10pt Arial, sans-serif; }
			h1 { font-size: 1.2em; }
			h1, p, ol, ul { margin: 0; }

			/*	]]>	*/
		</style>
	</head>
	<body>
";

        private const string HtmlWrapperEnd =
@"
	</body>
</html>
";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When data must be reloaded, TombstoneHelper restarts this activity later, so nothing
            // else here may run yet.
            if (!TombstoneHelper.VerifyDataLoaded(this)) return;

            SetContentView(Resource.Layout.ViewInstructions);

            int taskInstanceID = Intent.GetIntExtra("TaskInstanceID", 0);
            // SingleOrDefault gives null when no task has the ID (0 if the extra was missing) and
            // throws if several tasks share it.
            var instruction = LocationContext.Current.WorkSchedule.SingleOrDefault(ti => ti.ID == taskInstanceID);

            if (instruction == null)
            {
                SimpleAlertDialogFragment.Show(SupportFragmentManager,
                                               GetString(Resource.String.text_alert),
                                               GetString(Resource.String.failed_to_load_instructions));
                return;
            }
            var wvInstructions = FindViewById<WebView>(Resource.Id.wvInstructions);

            // Null or empty instructions leave the WebView blank, with no alert.
            if (!string.IsNullOrEmpty(instruction.Instructions))
            {
                string instructionStripped = LinkStripper.StripLinks(instruction.Instructions);
                var sbInstructions = new StringBuilder();

                sbInstructions.Append(HtmlWrapperBegin);
                sbInstructions.Append(instructionStripped);
                sbInstructions.Append(HtmlWrapperEnd);

                wvInstructions.LoadData(sbInstructions.ToString(), "text/html", null);
            }
        }
    }
}
