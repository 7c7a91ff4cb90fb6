using System.IO;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace App.Tests
{
	public class OfflineTests
	{
		/// <summary>Signs bob in (remember me), sees the app's cache worker add the session cookie, runs the commands, switches off.</summary>
		private static void SignInThenSwitchOff(Phone phone, params string[] commands)
		{
			phone.SignIn("bob", "bob-pass", true);
			Assert.Contains("FENVARENSession\"", File.ReadAllText(Path.Combine(phone.Data, "device", "files", "FENVAREN.data")));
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

					foreach (var command in new[] { "wait", "network on", "menu mnuSync", "button positive", "wait" })
						device.Do(command);
					Assert.Equal("DashboardActivity", device.TopActivity);
					Assert.DoesNotContain("Mezzanine", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
					Assert.Empty(device.Crashes);
					// The sync's cache worker replaces the cookies and codes stored after signing in, and rewrites the cache.
					var log = Path.Combine(phone.Data, "device", "logcat.txt");
					Assert.Equal(3, File.ReadAllText(log).Split("DataManager: Save to device").Length);
					Assert.Contains("Mezzanine", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));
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
					foreach (var command in new[] { "wait", "back", "network on", "menu DashboardMenuSync", "button positive", "wait" })
						device.Do(command);
					Assert.DoesNotContain("Broken shelf", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
					Assert.Contains("Broken shelf", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));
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
