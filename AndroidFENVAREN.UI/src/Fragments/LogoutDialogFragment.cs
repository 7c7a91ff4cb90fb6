/*
 * Builds the logout confirmation dialog. With a network connection it offers Logout, which starts
 * LoginActivity with a Logout extra and the ClearTop flag and then finishes the current activity.
 * Without a connection it only shows a message with an OK button, so logging out is not offered
 * offline.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using DialogFragment = Android.Support.V4.App.DialogFragment;

using AndroidFENVAREN.Services.Utility;

namespace AndroidFENVAREN.UI.Fragments
{
    public class LogoutDialogFragment : DialogFragment
    {
        public override Dialog OnCreateDialog(Bundle p0)
        {
            var builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(GetString(Resource.String.logout));

            if (NetworkConnectivity.HasNetworkConnection(Activity))
            {
                builder.SetMessage(GetString(Resource.String.logoutSynchronizationDialogMessage));
                builder.SetPositiveButton(Resource.String.logout, (s, e) =>
                {
                    var i = new Intent(Activity, typeof(LoginActivity));
                    i.PutExtra("Logout", true);
                    // ClearTop removes the activities above an existing LoginActivity in the task
                    // instead of stacking a new one on top.
                    i.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(i);
                    Activity.Finish();
                });
                builder.SetNegativeButton(Resource.String.cancel, (s, e) => { });
            }
            else
            {
                builder.SetMessage(GetString(Resource.String.logoutNetworkConnectivityDialogMessage));
                builder.SetPositiveButton(Resource.String.okay, (s, e) => { });
            }

            return builder.Create();
        }
    }
}
