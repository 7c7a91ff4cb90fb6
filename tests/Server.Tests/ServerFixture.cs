using System;
using System.Linq;
using System.Net;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Serialization;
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

		/// <summary>Switches remoting on against the stand-in and signs in, as the app's LoginHelper does.</summary>
		public void SignIn(string userName, string password)
		{
			RemotingManager.Enable(new Uri(Root, "Data/"), UserAgent, SerializationFormat.Json);
			string message;
			HttpStatusCode status;
			Assert.True(AuthenticationClient.TryLogOn(Authentication, userName, password, UserAgent, RemotingManager.CookieContainer, false, out message, out status), message);
		}

		public void Dispose()
		{
			App.StopAsync().GetAwaiter().GetResult();
		}
	}

	[CollectionDefinition("server")]
	public sealed class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}
}
