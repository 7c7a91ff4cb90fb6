/*
 * Shows a one-button alert whose title and message come from the Title and Message arguments.
 * Create packs those strings into the arguments, and Show creates the dialog and shows it under
 * the tag "AlertDialog". Callers can also set Arguments themselves, as LogbookListFragment does
 * for instructions.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;

namespace AndroidFENVAREN.UI.Fragments
{
    public class SimpleAlertDialogFragment : DialogFragment
    {
        public static SimpleAlertDialogFragment Create(string title, string message)
        {
            var dlg = new SimpleAlertDialogFragment();
            Bundle args = new Bundle();

            args.PutString("Title", title);
            args.PutString("Message", message);
            dlg.Arguments = args;
            
            return dlg;
        }

        public static void Show(FragmentManager manager, string title, string message)
        {
            var dlg = SimpleAlertDialogFragment.Create(title, message);
            dlg.Show(manager, "AlertDialog");
        }

        public override Android.App.Dialog OnCreateDialog(Bundle p0)
        {
            var builder = new Android.App.AlertDialog.Builder(Activity);
            builder.SetTitle(Arguments.GetString("Title"));
            builder.SetMessage(Arguments.GetString("Message"));
            // The OK button has no handler beyond the dialog's default dismissal.
            builder.SetPositiveButton(Resource.String.okay, (s, e) => { });

            return builder.Create();
        }
    }
}
