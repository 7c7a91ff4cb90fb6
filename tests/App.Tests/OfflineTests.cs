using System.IO;
using System.Linq;
using System.Threading;
using GALRALIX.LordaLin.SingleMalt.Containment;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace App.Tests
{
	public class OfflineTests
	{
		/// <summary>
		/// Waits until the app's background pass that tried the saves offline is over: its connection failures came and
		/// 300 ms went by without more, or 2 s went by (the app's own session check may have taken them).
		/// </summary>
		private static void AwaitOfflinePass()
		{
			for (int i = 0, failures = 0, quiet = 0; i < 200 && (failures == 0 || quiet < 30); i++)
			{
				var count = SynchronizationManager.RemoveExceptions().Count;
				failures += count;
				quiet = count > 0 ? 0 : quiet + 1;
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

		/// <summary>Signs bob in (remember me), lets the app's cache worker add the session cookie, runs the commands, switches off.</summary>
		private static void SignInThenSwitchOff(Phone phone, params string[] commands)
		{
			phone.SignIn("bob", "bob-pass", true);
			Assert.True(SpinWait.SpinUntil(() => Read(Path.Combine(phone.Data, "device", "files", "FENVAREN.data")).Contains("FENVARENSession\""), 10000));
			phone.Do(commands);
			Phone.EndProcess();
			phone.Device.Dispose();
		}

		private static Host.Device StartOffline(Phone phone)
		{
			var device = new Host.Device(Path.Combine(phone.Data, "device"));
			device.Do("network off");
			device.Wait();
			return device;
		}

		[Fact]
		public void OfflineTheCacheServesTheListsAndSavesWaitForTheNextSync()
		{
			using (var phone = new Phone())
			{
				var files = Path.Combine(phone.Data, "device", "files");
				SignInThenSwitchOff(phone);
				using (var device = StartOffline(phone))
				{
					Assert.Equal("DashboardActivity", device.TopActivity);
					Assert.Contains("Walk-in cooler log", device.Do("pick DashboardItems 1"));
					device.Do("back");
					Assert.Contains("Cooler not holding temperature", device.Do("pick DashboardItems 6"));
					foreach (var command in new[] { "pick viewWorkOrderListView 1", "menu mnuEditWO", "pick list 1", "type answer Mezzanine", "button positive", "back" })
						device.Do(command);
					Assert.Contains("Mezzanine", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
					Assert.DoesNotContain("Mezzanine", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));
					AwaitOfflinePass();

					foreach (var command in new[] { "network on", "menu mnuSync", "button positive", "wait" })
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
		public void AWorkOrderCreatedOfflineIsBackAfterARestartAndTheSyncCreatesItOnTheServer()
		{
			using (var phone = new Phone())
			{
				var files = Path.Combine(phone.Data, "device", "files");
				SignInThenSwitchOff(phone, "network off", "pick DashboardItems 10", "pick list 0", "type answer Broken shelf", "button positive",
					"pick list 1", "type answer Aisle 2", "button positive", "menu FinishWorkOrderMenuItem");
				using (var device = StartOffline(phone))
				{
					Assert.Contains("\"Broken shelf\"", device.Do("pick DashboardItems 6"));
					Assert.DoesNotContain("Broken shelf", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));
					AwaitOfflinePass();
					foreach (var command in new[] { "back", "network on", "menu DashboardMenuSync", "button positive", "wait" })
						device.Do(command);
					Assert.DoesNotContain("Broken shelf", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
					Assert.True(SpinWait.SpinUntil(() => Read(Path.Combine(files, "FENVAREN.data")).Contains("Broken shelf"), 10000));
					Assert.Contains("\"Broken shelf\"", device.Do("pick DashboardItems 6"));
					Assert.Empty(device.Crashes);
				}
			}
		}

		[Fact]
		public void ASaveQueuedOfflineLeavesTheQueueOnceItReachesTheServerAndALaterChangeThereStays()
		{
			using (var phone = new Phone())
			{
				var store = phone.Server.Services.GetRequiredService<Server.Store>();
				System.Text.Json.Nodes.JsonNode Cooler(string field)
				{
					lock (store)
						return store.Table("WorkOrders:Ticket").Single(t => (int)t["TicketID"] == 8002)[field];
				}
				phone.SignIn("bob", "bob-pass");
				phone.Do("network off", "pick DashboardItems 6", "pick viewWorkOrderListView 1", "menu mnuCompleteWO", "button positive", "wait");
				phone.Restart();
				Assert.True((bool)Cooler("IsClosed"));
				Assert.DoesNotContain("8002", File.ReadAllText(Path.Combine(phone.Data, "device", "files", "SaveQueue.data")));
				lock (store)
					store.Table("WorkOrders:Ticket").Single(t => (int)t["TicketID"] == 8002)["Title"] = "Cooler fixed";
				phone.Restart();
				Assert.Equal("Cooler fixed", (string)Cooler("Title"));
				Assert.Empty(phone.Device.Crashes);
			}
		}
	}
}
