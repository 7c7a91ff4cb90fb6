using System;
using System.Linq;
using System.Net;
using GALRALIX.Web.Security;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Server.Tests
{
	/// <summary>The server stand-in, started once on a free loopback port for all tests.</summary>
	public sealed class ServerFixture : IDisposable
	{
		public const string UserAgent = "FENVAREN.Android/2.0 Android/10 test/test";
		public readonly WebApplication App = StandIn.Start("http://127.0.0.1:0", "--Errors", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "server-tests-errors"));

		public Uri Root { get { return new Uri(App.Urls.First() + "/"); } }
		public Uri Authentication { get { return new Uri(Root, "Authentication/"); } }

		public void Dispose()
		{
			App.StopAsync().GetAwaiter().GetResult();
		}
	}

	[CollectionDefinition("server")]
	public sealed class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}

	[Collection("server")]
	public class AuthenticationTests
	{
		private readonly ServerFixture _server;

		public AuthenticationTests(ServerFixture server)
		{
			_server = server;
		}

		[Theory]
		[InlineData("ann", "ann-pass", ServerFixture.UserAgent, HttpStatusCode.OK)]
		[InlineData("ann", "wrong", ServerFixture.UserAgent, HttpStatusCode.Unauthorized)]
		[InlineData("ann", "ann-pass", "FENVAREN.Android/0.9 Android/10 test/test", HttpStatusCode.PreconditionFailed)]
		public void LogOn(string userName, string password, string userAgent, HttpStatusCode expected)
		{
			var cookies = new CookieContainer();
			string message;
			HttpStatusCode status;
			var result = AuthenticationClient.TryLogOn(_server.Authentication, userName, password, userAgent, cookies, false, out message, out status);
			Assert.Equal(expected, status);
			Assert.Equal(expected == HttpStatusCode.OK, result);
			// The session cookie must reach the data and error endpoints.
			Assert.Equal(result ? 1 : 0, cookies.GetCookies(new Uri(_server.Root, "Data/Customers/x")).Count);
		}

		[Theory]
		[InlineData("ann", true)]
		[InlineData("nobody", false)]
		public void ResetPassword(string userName, bool known)
		{
			string message;
			if (known)
				Assert.True(AuthenticationClient.TryResetPassword(_server.Authentication, userName, ServerFixture.UserAgent, out message));
			else
				Assert.Equal(HttpStatusCode.MethodNotAllowed, ((HttpWebResponse)Assert.Throws<WebException>(() =>
					AuthenticationClient.TryResetPassword(_server.Authentication, userName, ServerFixture.UserAgent, out message)).Response).StatusCode);
		}
	}
}
