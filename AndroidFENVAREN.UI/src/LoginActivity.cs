/*
 * Handles sign-in. On create it wires the login and forgot-password buttons, then takes one of
 * three paths: log out if the launching intent asks, resume a session that has a stored username
 * and a loaded location, or retry stored credentials. Login and logout run on BackgroundWorker
 * threads behind a non-cancelable progress dialog, and their completion callbacks handle the
 * results and errors. A successful login opens the dashboard. ClearSession resets application
 * state and the stored location ids whenever no session is resumed, and after logout.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Utility;
using AndroidFENVAREN.UI.Model;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.Web.Security;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.UI
{
	/// <summary>
	/// Application entry point. Handles user authentication.
	/// </summary>
    [Activity(Theme = "@style/FENVARENTheme.NoTitleBar", Icon = "@drawable/FENVARENIcon", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateVisible,
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
	public class LoginActivity : FragmentActivity
	{
        /// <summary>
        /// Set through the second constructor. The parameterless constructor passes a new
        /// LoginHelper.
        /// </summary>
        private readonly LoginHelper loginHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginActivity" /> class.
        /// </summary>
        public LoginActivity() : this(new LoginHelper())
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginActivity" /> class.
        /// </summary>
        /// <param name="loginHelper">The login helper.</param>
        public LoginActivity(LoginHelper loginHelper) : base()
        {
            this.loginHelper = loginHelper;
        }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.Login);

			var loginButton = FindViewById<Button>(Resource.Id.LoginButton);
            // If the layout has no login button, setup stops here: no handlers are attached and
            // AfterInitialization never runs, so there is no auto-login or logout.
            if (loginButton == null)
            {
                return;
            }

			loginButton.Click += LoginButtonClick;

			var forgotPasswordButton = FindViewById<Button>(Resource.Id.ForgotPasswordButton);
			forgotPasswordButton.Click += ForgotPasswordButtonClick;

			AfterInitialization();
		}

		/// <summary>
		/// Because LaunchMode is SingleTop, a new intent for this activity arrives here while it is
		/// on top. Starting a fresh instance with the intent and finishing this one makes OnCreate
		/// run again, so extras such as Logout are read anew.
		/// </summary>
		protected override void OnNewIntent(Intent intent)
		{
			StartActivity(intent);
			Finish();
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// Only request code 1, which ForgotPasswordButtonClick uses, with an Ok result shows
			// the reset notice. Canceled or other requests are ignored.
			if (resultCode != Result.Ok || requestCode != 1)
			{
				return;
			}

            SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.PasswordReset), 
                GetString(Resource.String.PasswordResetDescription));
		}

		/// <summary>
		/// Performs all the actions previously performed in the OnCreate method in order to allow
		/// unit testing.
		/// </summary>
		private void AfterInitialization()
		{
			// A true Logout extra takes priority over any stored session or credentials.
			if (Intent.GetBooleanExtra("Logout", false))
			{
				Logout();
                return;
			}

            string server, username, password;
            var haveCredentails = loginHelper.GetStoredCredentials(this, out server, out username, out password);
            var hasUserName = !string.IsNullOrEmpty(username);
            // A session can be resumed only with a positive stored location that is also marked
            // loaded. For example, location 0, which ClearSession writes, fails this test.
            var facilitySelected = LocationHelper.GetSessionLocation(this) > 0 && LocationHelper.GetLocationLoaded(this);
            // The resume path makes no server call and does not check the password. It marks the
            // state logged in, rebuilds services from the stored endpoints and opens the
            // dashboard.
            if (hasUserName && facilitySelected)
            {
                ApplicationState.Current.Username = username;
                ApplicationState.Current.IsLoggedIn = true;
                var endpoints = loginHelper.GetStoredEndpoints(this);
                loginHelper.InitializeServices(endpoints);

	            LoginSuccess();
				return;
            }

            // Partial state is wiped before stored credentials are tried, so a failed auto-login
            // leaves an empty session.
            ClearSession();

			if (haveCredentails)
			{
				AttemptLogin(server, username, password, true);
			}
		}

		private void LoginButtonClick(object sender, EventArgs eventArgs)
		{
			var usernameEntry = FindViewById<EditText>(Resource.Id.Username);
			var username = usernameEntry.Text;

			var passwordEntry = FindViewById<EditText>(Resource.Id.Password);
			var password = passwordEntry.Text;

			var rememberCheckbox = FindViewById<CheckBox>(Resource.Id.RememberMe);

			var server = FindViewById<TextView>(Resource.Id.Server);

			// The username is checked before the password, so when both are empty only the
			// username prompt appears.
			if (username == string.Empty)
			{
				// Easter Egg. Entering the Konami code as the password without a username
                // reveals the server field.
				if (string.Equals(password, "uuddlrlrba", StringComparison.OrdinalIgnoreCase))
				{
					// Once shown, the field's text replaces ConfigHelper.ServerUri for logins from
					// this screen.
					server.Visibility = ViewStates.Visible;
					passwordEntry.Text = string.Empty;
				}
				else
				{
                    SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.Error), 
                        GetString(Resource.String.PleaseEnterAUsername));
                }

				return;
			}

			if (password == string.Empty)
			{
                SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.Error), 
                    GetString(Resource.String.PleaseEnterAPassword));

				return;
			}

			// Empty server text, the usual case while the field is hidden, falls back to the
			// default URI.
			var serverUri = string.IsNullOrEmpty(server.Text) ? ConfigHelper.ServerUri() : server.Text;
			AttemptLogin(serverUri, username, password, rememberCheckbox.Checked);
		}

		private void AttemptLogin(string server, string username, string password, bool remember)
		{
            // Connectivity is checked before any dialog or thread starts, so an offline attempt
            // only shows an error.
            if (!AndroidFENVAREN.Services.Utility.NetworkConnectivity.HasNetworkConnection(this))
            {
                SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.Error), 
                    GetString(Resource.String.DisconnectedLogin));
				return;
			}

			var progressDialog = ProgressDialog.Show(this, GetString(Resource.String.Login), GetString(Resource.String.LoggingIn), true, false);

			var backgroundTask = new System.ComponentModel.BackgroundWorker();
            // Runs on a worker thread. An exception thrown here reaches the completion handler as
            // e.Error.
            backgroundTask.DoWork += (s, e) => e.Result = loginHelper.InitializeAndLogin(this, server, username, password, remember);
			backgroundTask.RunWorkerCompleted += (s, e) =>
			{
				// The dialog is cancelled before branching, so it closes on error, failure and
				// success alike.
				progressDialog.Cancel();
                if (e.Error != null)
                {
                    SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.Error), e.Error.Message);
                    return;
                }

                // Result is read only after Error is known to be null, because reading Result
                // after a worker exception throws.
                var loginResult = (LoginResults) e.Result;

                if (loginResult.State != LoginState.Success)
                {
                    SimpleAlertDialogFragment.Show(SupportFragmentManager, loginResult.ErrorTitle, loginResult.ErrorMessage);
                    return;
                }

                LoginSuccess();
			};
			backgroundTask.RunWorkerAsync();
		}

		private void LoginSuccess()
		{
            var intent = new Intent(this, typeof(DashboardActivity));
            // ClearTop removes any activities above an existing DashboardActivity in the task
            // instead of stacking a second one.
            intent.SetFlags(ActivityFlags.ClearTop);
			StartActivity(intent);
		}

		/// <summary>
		/// Logs the user out of the server and clears the stored credentials.
		/// </summary>
		private void Logout()
		{
			// Resets the extra on this activity's intent, so a later AfterInitialization with the
			// same intent does not log out again.
			Intent.PutExtra("Logout", false);

            var progressDialog = ProgressDialog.Show(this, GetString(Resource.String.Logout),  
                GetString(Resource.String.LoggingOut), true, false);

			var backgroundTask = new System.ComponentModel.BackgroundWorker();

			backgroundTask.DoWork += (s2, e2) =>
			{
				// Order on the worker: stop synchronization, reset the LocationContext singleton,
				// then log off on the server with the current cookies. If any step throws,
				// e2.Error is set.
				SynchronizationManager.Shutdown();

				SynchronizedSingleton<LocationContext>.Reset();

                AuthenticationClient.LogOff(new Uri(ApplicationState.Current.AuthenticationEndpoint), VersionHelper.Version(this), RemotingManager.CookieContainer);
			};
            
			backgroundTask.RunWorkerCompleted += (s2, e2) =>
			{
				// The local session and stored credentials are cleared whether or not the server
				// logoff succeeded, so the user is logged out locally even when offline.
				ClearSession();
                loginHelper.ResetStoredCredentials(this);

				progressDialog.Cancel();

				if (e2.Error != null)
				{
                    SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.Error), 
                        GetString(Resource.String.LogoutError));
				}
			};

			backgroundTask.RunWorkerAsync();
		}

		private void ForgotPasswordButtonClick(object sender, EventArgs eventArgs)
		{
			// Transfers the server name in case this server has invalid credentials or an invalid certificate
			// and must be removed so that the user can login on a different server.
			var server = FindViewById<TextView>(Resource.Id.Server);

			var intent = new Intent(this, typeof(ForgotPasswordActivity));
			intent.PutExtra("Server", server.Text);
			// Request code 1 is the value OnActivityResult checks for.
			StartActivityForResult(intent, 1);
		}

		private void ClearSession()
		{
            // Location 0 is the value the resume check treats as no facility selected.
            ApplicationState.ResetState();
			LocationHelper.PutSessionLocation(this, 0);
			LocationHelper.SetLastOfflineID(this, 0);
		}
	}
}
