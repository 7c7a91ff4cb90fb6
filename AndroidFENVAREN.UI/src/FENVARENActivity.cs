using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Utility;

namespace AndroidFENVAREN.UI
{
    /// <summary>
    /// Base for the app's activities: on resume it ends expired sessions first and only then checks
    /// withdrawn access, and reports unhandled exceptions.
    /// </summary>
    public class FENVARENActivity : FragmentActivity
    {
        /// <summary>
        /// Static, so the flag is shared by every activity instance: one activity clearing it in
        /// BootUserFromApplication turns the check off for all of them until DashboardActivity sets
        /// it again after a load.
        /// </summary>
        private static bool _doIsValidUserCheck;

        protected bool DoIsValidUserCheck
        {
            get { return _doIsValidUserCheck; }
            set { _doIsValidUserCheck = value; }
        }

        public override void OnBackPressed()
        {
            // With no logged-in user, back does not leave the activity; it opens the login screen
            // instead.
            if (ApplicationState.Current.IsLoggedIn)
            {
                base.OnBackPressed();
            }
            else
            {
                var loginIntent = new Intent(this, typeof(LoginActivity));
                StartActivity(loginIntent);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Log.Debug("FENVARENActivity", "OnCreate");
            
            // Reinitialize lost information when applicable
            var loginHelper = new LoginHelper();
            if (loginHelper.ReInitializeIsNeeded())
            {
                loginHelper.ReInitializeLostInformation(this);
            }

			// Attach to the invoker exception event host
			if (!_attachedEvent)
			{
				// Attach to the invoker exception event host
				AndroidEnvironment.UnhandledExceptionRaiser += ExceptionHandler;
				// Static, so the unhandled exception handler is added once per process, not once
				// per activity; the handler keeps a reference to the first activity that attached
				// it.
				_attachedEvent = true;
			}
        }

        /// <summary>
        /// Access checks run only when the session is still valid, so at most one boot dialog is
        /// shown per resume.
        /// </summary>
        protected override void OnResume()
        {
            // Attempt to log the user back in (if a remember me is set)
            if (!UserHasExpiredSession()) 
                BootUserIfNeccessary();

            // Submit pending reports to REST service
            ExceptionManager.TrySubmitPendingReports(true, this);

            base.OnResume();
        }

        /// <summary>
        /// Returns true when a boot dialog was shown. The checks run in order (FENVAREN user, mobile
        /// access, facility link) and only the first failure is reported. A missing FENVAREN account
        /// goes to login, the others go to facility select.
        /// </summary>
        protected bool BootUserIfNeccessary()
        {
            var result = false;
            var message = string.Empty;
            var title = string.Empty;
            var showMessage = false;
            var target = typeof (LoginActivity);

            // This check is needed to not perform it with Login and activity select
            if (DoIsValidUserCheck)
            {
                // Check permission to application
                if (!ApplicationState.Current.IsFenvarenUser)
                {
                    message = "This account no longer has access to FENVAREN";
                    title = "Access to FENVAREN Removed";
                    showMessage = true;
                    target = typeof(LoginActivity);
                }

                // Check permission to mobile
                else if (!ApplicationState.Current.HasMobileAccess)
                {
                    message = "This facility no longer has access to FENVAREN Mobile";
                    title = "Access to FENVAREN Mobile Removed";
                    showMessage = true;
                    target = typeof (FacilitySelectActivity);
                }

                // Check permission to location
                else if (!ApplicationState.Current.IsLinkedToLocation)
                {
                    message = "This account no longer has access to this facility";
                    title = "Access to Facility Removed";
                    showMessage = true;
                    target = typeof (FacilitySelectActivity);
                }
            }

            // Check to see if the message should be shown
            if (showMessage)
            {
                BootUserFromApplication(message, title, target);
                result = true;
            }

            return result;
        }

        #region Session Checking

        public bool UserHasExpiredSession()
        {
            return UserHasExpiredSession(null);
        }

        /// <summary>
        /// Returns true when the session failed verification; the username is cleared before the
        /// dialog so later checks see a logged-out user. The exception, if given, is passed through
        /// to the verification.
        /// </summary>
        public bool UserHasExpiredSession(Exception ex)
        {
            var result = false;
            var message = string.Empty;
            var title = string.Empty;
            var showMessage = false;
            var target = typeof(LoginActivity);

            // Check authentication
            if (!AccountHelper.VerifySession(this, ex))
            {
                ApplicationState.Current.Username = null;
                message = Resources.GetText(Resource.String.You_session_has_expired);
                title = Resources.GetText(Resource.String.Session_Timeout);
                showMessage = true;
                target = typeof(LoginActivity);

            }

            // Check to see if the message should be shown
            if (showMessage)
            {
                BootUserFromApplication(message, title, target);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The dialog cannot be cancelled, so the user can only leave through OK, which starts the
        /// target with ClearTop and the Logout extra and finishes this activity. The valid user
        /// check is switched off so the same boot does not fire again on the next resume.
        /// </summary>
        private void BootUserFromApplication(string message, string title, Type targetActivity)
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetMessage(message);
            alert.SetTitle(title);
            alert.SetNeutralButton(Resource.String.ok, (s, e) =>
            {
                var loginIntent = new Intent(this, targetActivity);
                loginIntent.PutExtra("Logout", true);
                loginIntent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(loginIntent);
                Finish();
            });
            alert.SetCancelable(false);
            DoIsValidUserCheck = false;
            alert.Create().Show();
        }

        #endregion

		#region Exception Handling

		/// <summary>
		/// Indicates whether the event to handle exceptions
        /// has been attached yet.
		/// </summary>
		private static bool _attachedEvent;

		/// <summary>
		/// Delegate that handles all unhandled exceptions.
		/// http://forums.xamarin.com/discussion/14446/how-to-handle-linked-sdk-exceptions
		/// </summary>
		/// <param name="sender">Object that raised the exception.</param>
		/// <param name="e">Raised exception.</param>
		private void ExceptionHandler(object sender, RaiseThrowableEventArgs e)
		{
			// Attempt to submit the report
			ExceptionManager.Report(e.Exception, this);
		}

		#endregion
    }
}
