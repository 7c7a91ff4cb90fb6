/*
 * Asks whether to sync, telling the user whether the device is online and when data was last
 * synced. When online, the positive button restarts DashboardActivity with a LoadData flag. When
 * offline, the dialog only informs, and its single button closes it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using AndroidFENVAREN.Services.Utility;
using PELRETO.FENVAREN.Customers;
using System.Globalization;
using System.Text;

namespace AndroidFENVAREN.UI.Fragments
{
    /// <summary>
    /// Fragment confirming if the user wishes to sync.
    /// </summary>
    public class ConfirmSyncDialogFragment : DialogFragment
    {
        /// <summary>
        /// The escaped a and t print the literal word "at", so the text reads month/day/year, "at",
        /// then 12-hour time with AM or PM.
        /// </summary>
        private const string LastSyncFormat = "MM/dd/yyyy \\a\\t h:mm tt";
        private string LastSyncTime
        {
            get
            {
                // "N/A" is shown when there is no current LocationContext; otherwise the stored
                // timestamp is converted to local time and formatted with the invariant culture.
                string lastSyncTime = "N/A";
                if (LocationContext.Current != null)
                {
                    var timeStamp = LocationContext.CurrentTimestamp;
                    lastSyncTime = timeStamp.Value.ToLocalTime().ToString(LastSyncFormat, CultureInfo.InvariantCulture);
                }
                return lastSyncTime;
            }
        }


        public override Dialog OnCreateDialog(Bundle p0)
        {
            var builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(Resource.String.confirmSyncTitle);

            var messageBuilder = new StringBuilder();

            var messageResource = NetworkConnectivity.HasNetworkConnection(Activity) ?
                Resource.String.confirmSyncMessage_deviceOnline : Resource.String.confirmSyncMessage_deviceOffline;

            messageBuilder.AppendLine(GetString(messageResource));

            // two new lines for spacing
            messageBuilder.AppendLine();
            // The last-sync resource is a format string whose placeholder receives LastSyncTime.
            messageBuilder.Append(string.Format(GetString(Resource.String.confirmSyncMessage_lastSync), LastSyncTime));
            builder.SetMessage(messageBuilder.ToString());

            if (NetworkConnectivity.HasNetworkConnection(Activity))
            {
                builder.SetPositiveButton(Resource.String.modifierDaySyncButton, (s, e) =>
                {
                    var intent = new Intent(Activity, typeof(DashboardActivity));
                    // ClearTop brings an existing DashboardActivity to the front and closes
                    // activities above it; LoadData asks it to load data.
                    intent.SetFlags(ActivityFlags.ClearTop);
                    intent.PutExtra("LoadData", true);
                    StartActivity(intent);
                });

                builder.SetNegativeButton(Resource.String.cancel,
                                          (s, e) => { });
            }
            else
            {
                // Offline there is nothing to start, so the only button just closes the dialog.
                builder.SetPositiveButton(Resource.String.modifierDaySyncButton, (s, e) => { });
            }
            return builder.Create();
        }
    }
}
