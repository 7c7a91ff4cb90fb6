using System.IO;
using System.Threading;
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.Customers;
using Xunit;

namespace App.Tests
{
	public class OfflineTests
	{
		/// <summary>
		/// The facility data leaves memory with the app's process when the phone is switched off (the tests share
		/// one process, so the session state the app rebuilds on start stays).
		/// </summary>
		internal static void EndProcess()
		{
			SynchronizationManager.Shutdown();
			SynchronizedSingleton<LocationContext>.Reset();
		}

		/// <summary>Waits until the pass that tried the save offline has failed to send it and then to reload.</summary>
		private static void AwaitOfflinePass()
		{
			for (int i = 0, failures = 0; i < 1000 && failures < 2; i++)
			{
				failures += SynchronizationManager.RemoveExceptions().Count;
				Thread.Sleep(10);
			}
		}

		/// <summary>A file's text, or nothing while the app is writing it.</summary>
		private static string Read(string file)
		{
			try
			{
				return File.ReadAllText(file);
			}
			catch (IOException)
			{
				return string.Empty;
			}
		}

		[Fact]
		public void OfflineTheCacheServesTheListsAndSavesWaitForTheNextSync()
		{
			using (var phone = new Phone())
			{
				var files = Path.Combine(phone.Data, "device", "files");
				phone.SignIn("bob", "bob-pass", true);
				// The cache worker adds the session cookie to the file the load wrote.
				Assert.True(SpinWait.SpinUntil(() => Read(Path.Combine(files, "FENVAREN.data")).Contains("FENVARENSession\""), 10000));
				EndProcess();
				phone.Device.Dispose();
				using (var device = new Host.Device(Path.Combine(phone.Data, "device")))
				{
					device.Do("network off");
					device.Wait();
					Assert.Equal("DashboardActivity", device.TopActivity);
					Assert.Contains("Walk-in cooler log", device.Do("pick DashboardItems 1"));
					device.Do("back");
					Assert.Contains("Cooler not holding temperature", device.Do("pick DashboardItems 6"));
					foreach (var command in new[] { "pick viewWorkOrderListView 1", "menu mnuEditWO", "pick list 1", "type answer Mezzanine", "button positive", "back" })
						device.Do(command);
					Assert.Contains("Mezzanine", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
					Assert.DoesNotContain("Mezzanine", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));
					Assert.Contains("A network connection is required to log out.", device.Do("menu mnuLogout"));
					AwaitOfflinePass();

					foreach (var command in new[] { "button positive", "network on", "menu mnuSync", "button positive", "wait" })
						device.Do(command);
					Assert.Equal("DashboardActivity", device.TopActivity);
					Assert.DoesNotContain("Mezzanine", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
					Assert.Empty(device.Crashes);
					// The sync's cache worker replaces the cookies and codes stored after signing in, and rewrites the cache.
					var log = Path.Combine(phone.Data, "device", "logcat.txt");
					Assert.True(SpinWait.SpinUntil(() => Read(log).Split("DataManager: Save to device").Length == 3, 10000));
					Assert.True(SpinWait.SpinUntil(() => Read(Path.Combine(files, "FENVAREN.data")).Contains("Mezzanine"), 10000));
				}
			}
		}

		[Fact]
		public void OfflineLoggingInIsRefused()
		{
			using (var phone = new Phone())
			{
				phone.Do("network off");
				Assert.Contains("A network connection is required to log in.", phone.SignIn("bob", "bob-pass"));
				Assert.Equal("LoginActivity", phone.Device.TopActivity);
			}
		}
	}
}
