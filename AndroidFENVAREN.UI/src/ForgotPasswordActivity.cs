/*
 * Lets a user ask for a password reset by username. A button click checks the typed username. It
 * then runs the network work on a BackgroundWorker behind a modal progress dialog. The worker
 * resolves the authentication endpoint once into the shared ApplicationState, asks the server to
 * reset the password, and reports failure by throwing. The completion handler closes the progress
 * dialog and then either finishes the activity with Result.Ok or shows an alert whose text depends
 * on the kind of error.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Support.V4.App;
using AndroidFENVAREN.UI.Fragments;
using GALRALIX.Web.Security;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Utility;
using System.Net;
using System.ComponentModel;
using GALRALIX.LordaLin.SingleMalt.Diagnostics;

namespace AndroidFENVAREN.UI
{
    [global::Android.App.ActivityAttribute(Label="Forgot Password", Icon="@drawable/FENVARENIcon", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode=(SoftInput.StateVisible|SoftInput.AdjustResize))]
    public class ForgotPasswordActivity : FragmentActivity
    {
        private readonly IInitializationClient initializationClient;

        /// <summary>
        /// The parameterless constructor supplies a concrete InitializationClient; the other
        /// overload lets a different IInitializationClient be passed in.
        /// </summary>
        public ForgotPasswordActivity() : this(new InitializationClient())
        {

        }

        public ForgotPasswordActivity(IInitializationClient initializationClient)
        {
            this.initializationClient = initializationClient;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ForgotPasswordLayout);

            Button resetPasswordButton = FindViewById<Button>(Resource.Id.resetPasswordButton);
            resetPasswordButton.Click += ResetButtonClick;
        }

        private void ResetButtonClick(object sender, EventArgs eventArgs)
        {
            EditText inputUsername = FindViewById<EditText>(Resource.Id.inputUsername);
            var username = inputUsername.Text;

            // Null or empty input is rejected before any progress dialog or worker is created.
            if (string.IsNullOrEmpty(username)) 
            {
                SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.errorTitle),
                    GetString(Resource.String.forgotPasswordUsernameInvalid));
                return;
            }

            // The dialog is indeterminate and not cancelable, so the user waits until
            // RunWorkerCompleted cancels it.
            var dialog = ProgressDialog.Show(this, "Please Wait", "Processing...", true, false);
            var bw = new BackgroundWorker();
            bw.DoWork += (s, e) =>
                {
                    string message;

                    // Result starts as false so it already has a value before any step below can
                    // throw.
                    e.Result = false;

                    // Endpoints are fetched only when none is stored yet, so later resets reuse
                    // the stored Authentication and Error endpoints. The root URI comes from the
                    // Server intent extra, or from ConfigHelper when that extra is missing or
                    // empty.
                    if(ApplicationState.Current.AuthenticationEndpoint == null)
                    {
                        var rootUriString = Intent.GetStringExtra("Server");
                        var rootServiceUri = string.IsNullOrEmpty(rootUriString) ? ConfigHelper.ServerUri() : rootUriString;
                        var result = initializationClient.GetServiceEndpoints(new Uri(rootServiceUri),VersionHelper.Version(this));
                        ApplicationState.Current.AuthenticationEndpoint = result.Authentication;
                        ApplicationState.Current.ErrorEndpoint = result.Error;
                    }
                    var authenticationUri = new Uri(ApplicationState.Current.AuthenticationEndpoint);

                    if (AuthenticationClient.TryResetPassword(authenticationUri, username, VersionHelper.Version(this), out message))
                    {
                        e.Result = true;
                    }
                    else
                    {
                        // Failure is signaled by throwing, so the message reaches
                        // RunWorkerCompleted as e.Error rather than as a result.
                        throw new global::System.Exception(message);
                    }
                };
            bw.RunWorkerCompleted += (s, e) =>
                {
                    dialog.Cancel();
                    // e.Error is checked first, so Result is read only when DoWork finished
                    // without throwing.
                    if (e.Error == null && (bool) e.Result)
                    {
                        SetResult(Result.Ok);

                        //exit the activity
                        Finish();
                    }
                    else
                    {
                        var errorMessage = "There was a problem resetting your password.  Please try again.  If the problem persists, contact FENVAREN Support.";
                        // Later checks overwrite earlier ones: an invalid-username response wins
                        // over a connectivity error, which wins over the generic text.
                        if (NetworkFaultIsolation.IsConnectivityException(e.Error))
                        {
                            errorMessage = "There was a problem resetting your password. Please make sure you are connected to the Internet and try again.";
                        }
                        if (IsInvalidUsername(e.Error)) 
                        {
                            errorMessage = "The user you specified does not exist.  Please verify your username and try again.";
                        }


                        SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.forgotPasswordTitle),
                            errorMessage);
                    }
                };


            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Treats an HTTP 405 Method Not Allowed response as an unknown user. Anything other than a
        /// WebException carrying an HttpWebResponse returns false, including the plain Exception
        /// thrown in DoWork.
        /// </summary>
        static bool IsInvalidUsername(Exception ex)
        {
            var webException = ex as WebException;
            if (webException != null) 
            {
                var response = webException.Response as HttpWebResponse;
                if (response != null) 
                {
                    return response.StatusCode == HttpStatusCode.MethodNotAllowed;
                }
            }
            return false;
        }
    }
}
