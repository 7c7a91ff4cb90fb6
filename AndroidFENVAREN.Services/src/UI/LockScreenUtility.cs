/*
 * Holds an activity at its current orientation and later releases it.
 */
using Android.App;
using Android.Content.PM;

namespace AndroidFENVAREN.Services.UI
{
    public class LockScreenUtility
    {
        public static void Lock (Activity context)
        {
            // Only Landscape and Portrait are handled. Any other value leaves RequestedOrientation
            // as it was.
            switch (context.Resources.Configuration.Orientation) {
                case Android.Content.Res.Orientation.Landscape:
                    context.RequestedOrientation = ScreenOrientation.Landscape;
                    break;

                case Android.Content.Res.Orientation.Portrait:
                    context.RequestedOrientation = ScreenOrientation.Portrait;
                    break;
            }
        }

        public static void Unlock (Activity context)
        {
            // Unspecified hands the choice of orientation back to the system.
            context.RequestedOrientation = ScreenOrientation.Unspecified;
        }
    }
}
