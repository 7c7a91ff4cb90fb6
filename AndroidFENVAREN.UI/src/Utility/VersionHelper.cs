using System.Globalization;
using Android.App;
using Android.OS;

namespace AndroidFENVAREN.UI.Utility
{
    public static class VersionHelper
    {
        public static string Version(Activity context)
        {
            // The layout is App/Version Android/Release Product/Model, with invariant formatting.
            // This string is sent as the user agent on error reports.
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1} Android/{2} {3}/{4}",
                ApplicationName, ApplicationVersion(context), DeviceVersion, DeviceName, Build.Model);
        }

        private static string ApplicationName { get { return "FENVAREN.Android"; } }

        public static string ApplicationVersion(Activity context)
        {
            /* Returning the version from the tag of the <manifest> element seems
             * to be an industry-inspired approach. It really just defers to the
             * operating system's version enumeration via PackageManager.
             * This shouldn't matter for our application.
             */

            var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);

            // This is the manifest's versionName string, not the numeric version code.
            return info.VersionName;
        }

        public static string DeviceVersion { get { return Build.VERSION.Release; } }

        public static string DeviceName { get { return Build.Product; } }
    }
}
