/*
 * Shows the splash layout with the package's version name, then opens LoginActivity after a short
 * fixed delay.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace AndroidFENVAREN.UI
{
    [Activity(MainLauncher = true, Theme = "@style/FENVARENTheme.Splash", NoHistory = true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Splash);

            var versionText = FindViewById<TextView>(Resource.Id.VersionNumber);
            var packageManager = PackageManager;
            var packageInfo = packageManager.GetPackageInfo(PackageName, 0);
            versionText.Text = packageInfo.VersionName;

            var handler = new Handler();
            // The delay is in milliseconds (1500 is 1.5 s). Because of NoHistory, the splash
            // leaves the back stack once LoginActivity starts.
            handler.PostDelayed(() => StartActivity(typeof(LoginActivity)), 1500);
        }
    }
}
