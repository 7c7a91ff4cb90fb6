/*
 * Receives the system's connectivity-change broadcast, logs it, and reads the connected state from
 * the networkInfo extra of the intent.
 */
using Android.Content;
using Android.App;
using Android.Net;

namespace AndroidFENVAREN.UI
{
	[BroadcastReceiver]
	[IntentFilter(new[]{"android.net.conn.CONNECTIVITY_CHANGE"})]
	public class ConnectivityChangeReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			Android.Util.Log.Debug("ConnectivityChangeReceiver", "Connection changed");
			
			var netInfo = (NetworkInfo)intent.Extras.Get("networkInfo");
			var isConnected = netInfo.IsConnected;
		}
	}
}
