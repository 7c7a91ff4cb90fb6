/*
 * Fills the support screen with the app version and contact details. Fixed defaults are shown for
 * the name, phone and email. When the current LocationContext has account info, each nonempty rep
 * signature, phone number and email from it replaces its own default.
 */
using PELRETO.FENVAREN.Customers;
using Android.App;
using Android.OS;
using Android.Widget;

namespace AndroidFENVAREN.UI
{
    [Activity(Label = "Support", Icon = "@drawable/FENVARENIcon")]
    public class SupportActivity : FENVARENActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Support);

            var packageManager = PackageManager;
            var packageInfo = packageManager.GetPackageInfo(PackageName, 0);

            var versionNumber = FindViewById<TextView>(Resource.Id.VersionNumber);
            versionNumber.Text = packageInfo.VersionName;

            var repSignature = "FENVAREN Support";
            var repPhoneNumber = "(800) 555-0100";
            var repEmail = "support@support.example";

            // Without a current location context or account info, all three defaults stay. Each
            // field is replaced independently, so defaults and account values can be mixed.
            if (LocationContext.Current != null && LocationContext.Current.AccountInfo != null)
            {
                if (!string.IsNullOrEmpty(LocationContext.Current.AccountInfo.RepSignature))
                {
                    repSignature = LocationContext.Current.AccountInfo.RepSignature;
                }

                if (!string.IsNullOrEmpty(LocationContext.Current.AccountInfo.RepPhoneNumber))
                {
                    repPhoneNumber = LocationContext.Current.AccountInfo.RepPhoneNumber;
                }

                // The account email is also skipped when it equals one specific literal, which
                // keeps the default.
                if (!string.IsNullOrEmpty(LocationContext.Current.AccountInfo.RepEmail) && LocationContext.Current.AccountInfo.RepEmail != "@company.example")
                {
                    repEmail = LocationContext.Current.AccountInfo.RepEmail;
                }
            }

            var name = FindViewById<TextView>(Resource.Id.SupportName);
            name.Text = repSignature;

            var phone = FindViewById<TextView>(Resource.Id.SupportPhone);
            // The phone gets a "PH: " prefix; for example, 123 displays as "PH: 123".
            phone.Text = string.Format("PH: {0}", repPhoneNumber);

            var email = FindViewById<TextView>(Resource.Id.SupportEmail);
            email.Text = repEmail;
        }
    }
}
