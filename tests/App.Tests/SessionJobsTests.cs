/*
 * Drives the session screens through the phone and checks each screen's text, the top activity and
 * the server's store. Several tests restart the phone to see what it keeps. Others set the store's
 * refusals, remove an account's access or end its sessions, and then check which dialog the app
 * answers with.
 */
using System;
using Xunit;

namespace App.Tests
{
	/// <summary>Log in, forgot password, facility select, dashboard, sync, support, log out and the boot dialogs.</summary>
	public class SessionJobsTests
	{
		/// <summary>
		/// Asserts that the screen is the dashboard and that its title names the expected facility.
		/// </summary>
		private static void Dashboard(string screen, string title)
		{
			Assert.Contains("(DashboardActivity) ==", screen);
			Assert.Contains("DashboardTitle TextView \"" + title + "\"", screen);
		}

		[Fact]
		public void LogInRefusesEmptyFieldsWrongPasswordAndNoNetworkThenRemembersTheUser()
		{
			using (var phone = new Phone())
			{
				// Each refusal is a dialog, so the next command first dismisses it with the
				// positive button.
				Assert.Contains("Please enter a username.", phone.Do("tap LoginButton"));
				Assert.Contains("Please enter a password.", phone.Do("button positive", "type Username ann", "tap LoginButton"));
				// With a blank username, typing this password and tapping the login button brings
				// up the Server field, empty. The forgot-password test uses the same steps to
				// point the app at the test server.
				var screen = phone.Do("button positive", "type Username ", "type Password uuddlrlrba", "tap LoginButton");
				Assert.Contains("Server EditText \"\"", screen);
				Assert.Contains("-- dialog: Invalid Sign In --", phone.SignIn("ann", "wrong"));
				// With the network off, the correct password is still refused.
				Assert.Contains("A network connection is required to log in.", phone.Do("button positive", "network off", "type Password ann-pass", "tap LoginButton"));
				// Remember me makes the restart below skip the login form and return to facility
				// select.
				screen = phone.Do("button positive", "network on", "tap RememberMe", "tap LoginButton", "wait");
				Assert.Contains("== Select Chain (FacilitySelectActivity) ==", screen);

				phone.Restart();
				Assert.Contains("== Select Chain (FacilitySelectActivity) ==", phone.Do("wait"));
				Assert.Empty(phone.Device.Crashes);
			}
		}

		[Fact]
		public void WithoutRememberMeTheNextStartShowsTheLoginForm()
		{
			using (var phone = new Phone())
			{
				Assert.Contains("== Select Chain (FacilitySelectActivity) ==", phone.SignIn("ann", "ann-pass"));
				phone.Restart();
				Assert.Equal("LoginActivity", phone.Device.TopActivity);
				// A start with no remembered user shows no dialog, even after waiting.
				Assert.DoesNotContain("-- dialog", phone.Do("wait"));
			}
		}

		[Theory]
		[InlineData("Closed for maintenance.", null, "FENVAREN Currently Unavailable", "Closed for maintenance.")]
		[InlineData(null, "9.0", "Unsupported Version", "Please update the app to version 9.0 or later.")]
		public void LogInShowsTheServersRefusal(string unavailable, string version, string title, string message)
		{
			using (var phone = new Phone())
			{
				// The store's settings make the server refuse the sign-in; each row gives the
				// expected dialog title and message.
				phone.Store.Unavailable = unavailable;
				if (version != null)
					phone.Store.MinimumClientVersion = Version.Parse(version);
				var screen = phone.SignIn("bob", "bob-pass");
				// Carriage returns are dropped so the match holds whichever line ending the screen
				// uses.
				Assert.Contains("-- dialog: " + title + " --\n  " + message + "\n", screen.Replace("\r", ""));
				Assert.Equal("LoginActivity", phone.Device.TopActivity);
			}
		}

		[Fact]
		public void ForgotPasswordResetsAKnownUserAndNamesAnUnknownOne()
		{
			using (var phone = new Phone())
			{
				// These steps reveal the Server field so it can be set to the test server's URL
				// before forgot password is opened.
				var screen = phone.Do("type Password uuddlrlrba", "tap LoginButton", "type Server " + phone.Url, "tap ForgotPasswordButton",
					"tap resetPasswordButton");
				Assert.Contains("Please enter your username.", screen);
				screen = phone.Do("button positive", "type inputUsername nobody", "tap resetPasswordButton", "wait");
				Assert.Contains("The user you specified does not exist.", screen);
				screen = phone.Do("button positive", "type inputUsername cara", "tap resetPasswordButton", "wait");
				Assert.Contains("(LoginActivity) ==", screen);
				Assert.Contains("-- dialog: Password Reset --", screen);
			}
		}

		[Fact]
		public void FacilitySelectDrillsDownAndKeepsTheChoice()
		{
			using (var phone = new Phone())
			{
				Assert.Contains("== Select Chain (FacilitySelectActivity) ==", phone.SignIn("ann", "ann-pass"));
				Assert.Contains("== Select District (FacilitySelectActivity) ==", phone.Do("pick FacilityListView 0", "wait"));
				Assert.Contains("== Select Region (FacilitySelectActivity) ==", phone.Do("pick FacilityListView 0", "wait"));
				var screen = phone.Do("pick FacilityListView 0", "wait");
				Assert.Contains("== Select Location (FacilitySelectActivity) ==", screen);
				Assert.Contains("1: \"Riverside Market\"", screen);
				// Index 1 is the location row asserted above, and choosing it opens that
				// location's dashboard.
				Dashboard(phone.Do("pick FacilityListView 1", "wait"), "Riverside Market");

				phone.Restart();
				Dashboard(phone.Do("wait"), "Riverside Market");
				Assert.Empty(phone.Device.Crashes);
			}
		}

		/// <summary>
		/// Each row string lists screen fragments, separated by '|', that must appear in this
		/// order. Every search starts where the last one matched, so a repeated label such as
		/// "Overdue" or "Completed" must match its own later row.
		/// </summary>
		[Theory]
		[InlineData("bob", "Portside Market", "\"Today\" | \"4\"|\"Overdue\" | \"1\"|\"Regulatory requirements\" | \"2\"|\"Completed\" | \"1\"|\"Work Orders\" | \"3\"|\"Overdue\" | \"1\"|\"Critical\" | \"1\"|\"Completed\" | \"1\"|\"New Work Order\"")]
		[InlineData("cara", "Riverside Market", "0: \"Work Orders\"|\"Work Orders\" | \"1\"|\"Critical\" | \"0\"|\"Completed\" | \"0\"|\"New Work Order\"")]
		public void DashboardShowsTheFacilityAndItsCounts(string user, string facility, string rows)
		{
			using (var phone = new Phone())
			{
				var screen = phone.SignIn(user, user + "-pass");
				Dashboard(screen, facility);
				Assert.Contains("DashboardDate TextView \"Today is " + DateTime.Today.ToLongDateString() + "\"", screen);
				var at = 0;
				foreach (var row in rows.Split('|'))
				{
					at = screen.IndexOf(row, at, StringComparison.Ordinal);
					Assert.True(at >= 0, row + " in\n" + screen);
				}
				// The regulatory requirements row must appear for the first row's account and
				// never for the second's.
				Assert.Equal(user == "cara", !screen.Contains("Regulatory requirements"));
				Assert.Contains("DashboardMenuSync \"Sync\" ", phone.Do("menu"));
			}
		}

		/// <summary>
		/// Ages under fifteen minutes give null. Longer ages are rounded in the largest unit that
		/// fits: 150 minutes is 2.5 hours, shown as 3h, and 3000 minutes is about 2.08 days, shown
		/// as 2d.
		/// </summary>
		[Theory]
		[InlineData(14.9, null)]
		[InlineData(15, "15m")]
		[InlineData(150, "3h")]
		[InlineData(3000, "2d")]
		public void SyncAgeIsShownFromFifteenMinutesInTheLargestUnit(double minutes, string text)
		{
			Assert.Equal(text, AndroidFENVAREN.Services.Utility.TimeSpanUtils.GetShortText(TimeSpan.FromMinutes(minutes)));
		}

		[Fact]
		public void SyncReloadsFromTheServer()
		{
			using (var phone = new Phone())
			{
				Assert.Contains("\"Work Orders\" | \"3\"", phone.SignIn("bob", "bob-pass"));
				var store = phone.Store;
				// A work order is removed from the server's store under its lock, so the sync must
				// reload and count one fewer.
				lock (store)
					store.Table("WorkOrders:Ticket").RemoveAll(t => (int)t["TicketID"] == 8003);
				Assert.Contains("-- dialog: Sync --", phone.Do("menu Sync"));
				var screen = phone.Do("button positive", "wait");
				Dashboard(screen, "Portside Market");
				Assert.Contains("\"Work Orders\" | \"2\"", screen);
			}
		}

		[Theory]
		[InlineData("bob", "Rita Shore", "PH: (207) 555-0199", "rita.shore@support.example")]
		[InlineData("cara", "FENVAREN Support", "PH: (800) 555-0100", "support@support.example")]
		public void SupportShowsTheRepOrTheDefaults(string user, string name, string phoneNumber, string email)
		{
			using (var phone = new Phone())
			{
				phone.SignIn(user, user + "-pass");
				var screen = phone.Do("menu Support");
				Assert.Contains("SupportName TextView \"" + name + "\"", screen);
				Assert.Contains("SupportPhone TextView \"" + phoneNumber + "\"", screen);
				Assert.Contains("SupportEmail TextView \"" + email + "\"", screen);
			}
		}

		[Fact]
		public void LogOutOnlineOnlyOkOfflineAndBackAsksToLogOut()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass", true);
				var screen = phone.Do("network off", "menu Logout");
				// Offline, the logout dialog's positive button reads OK, and dismissing it leaves
				// the dashboard in place.
				Assert.Contains("buttons: positive \"OK\"", screen);
				Dashboard(phone.Do("button positive", "network on"), "Portside Market");
				// Back on the dashboard asks to log out, and confirming lands on the login form
				// with no further dialog.
				Assert.Contains("-- dialog: Logout --", phone.Do("back"));
				screen = phone.Do("button positive", "wait");
				Assert.Equal("LoginActivity", phone.Device.TopActivity);
				Assert.DoesNotContain("-- dialog", screen);

				// Logging out drops the remembered user, so the restart shows the login form.
				phone.Restart();
				Assert.Equal("LoginActivity", phone.Device.TopActivity);
				Assert.Contains("== Select Chain (FacilitySelectActivity) ==", phone.SignIn("ann", "ann-pass"));
			}
		}

		/// <summary>
		/// In the first row the account is left as seeded; it still gets the mobile-access dialog
		/// and goes on to facility select. In the second row the named account flag is set to
		/// false, and dismissing the dialog returns to the login form.
		/// </summary>
		[Theory]
		[InlineData("dan", null, "Access to FENVAREN Mobile Removed", "FacilitySelectActivity")]
		[InlineData("bob", "IsFenvarenUser", "Access to FENVAREN Removed", "LoginActivity")]
		public void AUserWhoseAccessWasRemovedIsBooted(string user, string removed, string title, string target)
		{
			using (var phone = new Phone())
			{
				if (removed != null)
					phone.Store.FindUser(user)["Account"][removed] = false;
				Assert.Contains("-- dialog: " + title + " --", phone.SignIn(user, user + "-pass"));
				// The server holds facility select's data load meanwhile, so its forward to the only facility can't come first.
				lock (phone.Store)
				{
					phone.Do("button neutral");
					Assert.Equal(target, phone.Device.TopActivity);
				}
				// Waiting after the lock is released lets the held load finish, and that must not
				// crash the app.
				phone.Do("wait");
				Assert.Empty(phone.Device.Crashes);
			}
		}

		[Fact]
		public void NewWorkOrderIsOfferedOnlyWithWorkOrderAccess()
		{
			using (var phone = new Phone())
			{
				// Without work-order access, the dashboard still counts work orders but offers no
				// new one.
				phone.Store.FindUser("bob")["Account"]["HasWOAccess"] = false;
				var screen = phone.SignIn("bob", "bob-pass");
				Assert.Contains("\"Work Orders\" | \"3\"", screen);
				Assert.DoesNotContain("New Work Order", screen);
			}
		}

		[Fact]
		public void ASessionTheServerEndedIsReportedOnTheNextLoad()
		{
			using (var phone = new Phone())
			{
				Dashboard(phone.SignIn("bob", "bob-pass"), "Portside Market");
				// Ending the account's sessions on the server makes the next sync show the
				// session-timeout dialog, and dismissing it leads to the login form.
				phone.Store.EndSessions("bob");
				Assert.Contains("-- dialog: Session Timeout --", phone.Sync());
				phone.Do("button neutral", "wait");
				Assert.Equal("LoginActivity", phone.Device.TopActivity);
				Assert.Empty(phone.Device.Crashes);
			}
		}
	}
}
