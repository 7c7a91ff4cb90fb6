/*
 * Reports whether Android has an active network that is currently connected; if there is no active
 * network info, it returns false.
 */
using Android.Content;
using Android.Net;

namespace AndroidFENVAREN.Services.Utility
{
	public static class NetworkConnectivity
	{
		public static bool HasNetworkConnection(Context context)
		{
			var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);

			return connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsConnected;
		}
	}
}
