using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
	/// <summary>The server stand-in on a free loopback port and a device with the app started on it.</summary>
	public sealed class Phone : IDisposable
	{
		public readonly string Data = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
		public readonly WebApplication Server;
		public Host.Device Device { get; private set; }

		public Phone()
		{
			Server = global::Server.StandIn.Start("http://127.0.0.1:0", "--Errors", Path.Combine(Data, "errors"));
			Restart();
		}

		public string Url { get { return Server.Urls.First() + "/"; } }

		public global::Server.Store Store { get { return Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<global::Server.Store>(Server.Services); } }

		/// <summary>Runs the commands in turn and returns the screen after the last.</summary>
		public string Do(params string[] commands)
		{
			var screen = Device.Screen();
			foreach (var command in commands)
				screen = Device.Do(command);
			return screen;
		}

		/// <summary>Syncs from a screen with the Sync menu item once the app's background work has ended (a user would wait a moment).</summary>
		public string Sync()
		{
			return Do("wait", "menu Sync", "button positive", "wait");
		}

		/// <summary>Signs in from the login form, revealing the server field as LoginActivity does.</summary>
		public string SignIn(string user, string password, bool remember = false)
		{
			Do("type Password uuddlrlrba", "tap LoginButton", "type Server " + Url, "type Username " + user, "type Password " + password);
			if (remember)
				Do("tap RememberMe");
			return Do("tap LoginButton", "wait");
		}

		/// <summary>Starts the device anew on the same data folder, as after switching the phone off and on.</summary>
		public void Restart(params string[] first)
		{
			if (Device != null)
			{
				EndProcess();
				Device.Dispose();
			}
			Device = new Host.Device(Path.Combine(Data, "device"));
			foreach (var command in first)
				Device.Do(command);
			Device.Wait();
		}

		/// <summary>
		/// The app's process ends with the phone (the tests share one process): its background saves stop and the
		/// facility data and the user's state leave memory.
		/// </summary>
		private static void EndProcess()
		{
			GALRALIX.LordaLin.SingleMalt.Containment.SynchronizedSingleton<PELRETO.FENVAREN.Customers.LocationContext>.Reset();
			GALRALIX.LordaLin.SingleMalt.Containment.SynchronizationManager.Shutdown();
			typeof(AndroidFENVAREN.Services.Utility.ApplicationState).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			typeof(AndroidFENVAREN.UI.FENVARENActivity).GetField("_doIsValidUserCheck", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		}

		public void Dispose()
		{
			EndProcess();
			Device.Dispose();
			Server.StopAsync().GetAwaiter().GetResult();
			// The app's background saves may still be writing its files for a moment.
			for (var i = 0; ; i++)
				try { Directory.Delete(Data, true); break; }
				catch (IOException) when (i < 10) { System.Threading.Thread.Sleep(200); }
		}
	}
}
