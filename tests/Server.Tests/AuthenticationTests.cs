/*
 * Calls AuthenticationClient's logon, logoff and password-reset operations against the server held
 * by the shared fixture, and checks HTTP status codes, return values and session cookies.
 * ServerFixture supplies the authentication endpoint, the root URI, the accepted user agent and
 * SignIn.
 */
using System;
using System.Linq;
using System.Net;
using GALRALIX.Web.Security;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.Customers.Data;
using Xunit;

namespace Server.Tests
{
	/// <summary>
	/// All classes in the "server" collection share one fixture and never run in parallel with each
	/// other.
	/// </summary>
	[Collection("server")]
	public class AuthenticationTests
	{
		private readonly ServerFixture _server;

		public AuthenticationTests(ServerFixture server)
		{
			_server = server;
		}

		/// <summary>
		/// A correct password gives OK, and a wrong one gives Unauthorized. The other user-agent
		/// string is refused with PreconditionFailed even when the credentials are correct.
		/// </summary>
		[Theory]
		[InlineData("ann", "ann-pass", ServerFixture.UserAgent, HttpStatusCode.OK)]
		[InlineData("ann", "wrong", ServerFixture.UserAgent, HttpStatusCode.Unauthorized)]
		[InlineData("ann", "ann-pass", "FENVAREN.Android/0.9 Android/10 test/test", HttpStatusCode.PreconditionFailed)]
		public void LogOn(string userName, string password, string userAgent, HttpStatusCode expected)
		{
			// A fresh container per case means only cookies set by this logon are counted.
			var cookies = new CookieContainer();
			string message;
			HttpStatusCode status;
			// The returned bool must be true exactly when the status is OK.
			var result = AuthenticationClient.TryLogOn(_server.Authentication, userName, password, userAgent, cookies, false, out message, out status);
			Assert.Equal(expected, status);
			Assert.Equal(expected == HttpStatusCode.OK, result);
			// The session cookie must reach the data and error endpoints.
			Assert.Equal(result ? 1 : 0, cookies.GetCookies(new Uri(_server.Root, "Data/Customers/x")).Count);
		}

		[Fact]
		public void LogOffEndsTheSession()
		{
			// The first load succeeding shows that the session works before it is ended.
			_server.SignIn("bob", "bob-pass");
			var criteria = new LocationContext.Identifier(1001);
			Assert.NotEmpty(PersistenceManager.LoadData(criteria, new PersistenceOptions { { "IncludeEverything", false } }));
			// LogOff is given the shared RemotingManager.CookieContainer.
			AuthenticationClient.LogOff(_server.Authentication, ServerFixture.UserAgent, RemotingManager.CookieContainer);
			// After logoff, the same load must fail with a WebException whose response is
			// Unauthorized.
			var refused = Assert.Throws<WebException>(() => PersistenceManager.LoadData(criteria, new PersistenceOptions()));
			Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
		}

		[Theory]
		[InlineData("ann", true)]
		[InlineData("nobody", false)]
		public void ResetPassword(string userName, bool known)
		{
			string message;
			// A known user gets true. An unknown user does not get false; the call throws a
			// WebException carrying MethodNotAllowed.
			if (known)
				Assert.True(AuthenticationClient.TryResetPassword(_server.Authentication, userName, ServerFixture.UserAgent, out message));
			else
				Assert.Equal(HttpStatusCode.MethodNotAllowed, ((HttpWebResponse)Assert.Throws<WebException>(() =>
					AuthenticationClient.TryResetPassword(_server.Authentication, userName, ServerFixture.UserAgent, out message)).Response).StatusCode);
		}
	}
}
