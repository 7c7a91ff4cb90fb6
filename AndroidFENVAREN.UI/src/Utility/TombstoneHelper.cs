/*
 * Restores in-memory session and location data when it is missing, before an activity builds its
 * screen. VerifyDataLoaded checks the stored session and starts a background relogin if that check
 * fails. It then checks LocationContext and the login flag; if either is missing, it starts
 * ReloadData and returns false so the caller stops. ReloadData locks the screen and loads the
 * location for the business unit saved by LocationHelper on a worker. On success it finishes and
 * restarts the calling activity with its original intent.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidFENVAREN.Services;
using AndroidFENVAREN.Services.Cache;
using AndroidFENVAREN.Services.UI;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Model;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using Android.Support.V4.App;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.UI.Utility
{
    public static class TombstoneHelper
    {
        /// <summary>
        /// This method will check for location context and application state in memory, if they are not found
        /// this method will initialize this in a background worker and call back when completed
        /// </summary>
        /// <returns>False if the context is not loaded.</returns>
        public static bool VerifyDataLoaded(FragmentActivity context, bool checkLocation = true)
        {
            Log.Debug("TombstoneHelper", "Verify data");
            if (!AccountHelper.VerifySession(context))
            {
                Log.Debug("TombstoneHelper", "Attempt relogin");
                var bw = new BackgroundWorker();
                // Runs off the UI thread; the check below does not wait for it to finish.
                bw.DoWork += (s, e) => e.Result = AttemptRelogin(context);
                bw.RunWorkerAsync();
            }

            // && binds tighter than ||, so a logged-out state triggers a reload even when
            // checkLocation is false, while a missing LocationContext only counts when
            // checkLocation is true.
            if (checkLocation && LocationContext.Current == null || !ApplicationState.Current.IsLoggedIn)
            {
                Log.Debug("TombstoneHelper", "Reload data");
                ReloadData(context);
                return false;
            }

            return true;
        }

        public static bool AttemptRelogin(Activity context)
        {
            // Grab user credentials
            string server;
            string username, password;
            var loginHelper = new LoginHelper();
            // The flag from GetStoredCredentials is passed through to InitializeAndLogin alongside
            // the three out values.
            bool stored = loginHelper.GetStoredCredentials(context, out server, out username, out password);
            LoginResults results = loginHelper.InitializeAndLogin(context, server, username, password, stored);
            // Only LoginState.Success counts as a successful relogin.
            return results.State == LoginState.Success;
        }

        private static void ReloadData(FragmentActivity context)
        {
            // The screen stays locked until the worker's completion handler unlocks it, on success
            // and failure alike.
            LockScreenUtility.Lock(context);

            var progressDialog = ProgressDialog.Show(context, context.GetString(Resource.String.text_loading_ellipsis), context.GetString(Resource.String.text_loading_location_ellipsis));

            var bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
                             {
                                 var cache = new DataManager();
                                 // 0 when no business unit was saved.
                                 int businessUnitID = LocationHelper.GetSessionLocation(context);
                                 e.Result = cache.LoadLocationContext(context, businessUnitID, false);
                             };
            bw.RunWorkerCompleted += (s, e) =>
                                         {
                                             progressDialog.Cancel();
                                             LockScreenUtility.Unlock(context);

                                             // The result must be a bool; an exception thrown in
                                             // DoWork is checked before reading Result.
                                             if (e.Error != null || !(bool)e.Result)
                                             {
                                                 SimpleAlertDialogFragment.Show(context.SupportFragmentManager,
                                                     context.GetString(Resource.String.text_error),
                                                     context.GetString(Resource.String.text_retrieve_location_details));
                                                 return;
                                             }
                                             // Finishing and restarting with the same Intent
                                             // reruns OnCreate with the original extras, now that
                                             // the data is loaded.
                                             context.Finish();
                                             context.StartActivity(context.Intent);
                                         };
            bw.RunWorkerAsync();
        }
    }
}
