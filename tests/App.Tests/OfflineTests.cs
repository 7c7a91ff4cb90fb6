using System.IO;
using System.Linq;
using Xunit;

namespace App.Tests
{
	public class OfflineTests
	{
		/// <summary>Signs bob in (remember me), sees the app's cache worker add the session cookie, runs the commands, restarts offline.</summary>
		private static void SignInThenRestartOffline(Phone phone, params string[] commands)
		{
			// Remember me is set, so an offline restart can open the dashboard without signing in
			// again.
			phone.SignIn("bob", "bob-pass", true);
			Assert.Contains("FENVARENSession\"", File.ReadAllText(Path.Combine(phone.Data, "device", "files", "FENVAREN.data")));
			phone.Do(commands);
			// The network is switched off before Restart waits for the app to start, so the app
			// starts offline.
			phone.Restart("network off");
		}

		[Fact]
		public void OfflineTheCacheServesTheListsAndSavesWaitForTheNextSync()
		{
			using (var phone = new Phone())
			{
				var files = Path.Combine(phone.Data, "device", "files");
				SignInThenRestartOffline(phone);
				Assert.Equal("DashboardActivity", phone.Device.TopActivity);
				Assert.Contains("Walk-in cooler log", phone.Do("pick DashboardItems 1"));
				phone.Do("back");
				Assert.Contains("Cooler not holding temperature", phone.Do("pick DashboardItems 6"));
				// An edit made offline is written to the save queue but not to the cache, as the
				// next two asserts show.
				phone.Do("pick viewWorkOrderListView 1", "menu mnuEditWO", "pick list 1", "type answer Mezzanine", "button positive", "back");
				Assert.Contains("Mezzanine", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
				Assert.DoesNotContain("Mezzanine", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));

				phone.Do("wait", "network on", "menu mnuSync", "button positive", "wait");
				Assert.Equal("DashboardActivity", phone.Device.TopActivity);
				Assert.DoesNotContain("Mezzanine", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
				Assert.Empty(phone.Device.Crashes);
				// The sync's cache worker replaces the cookies and codes stored after signing in, and rewrites the cache.
				var log = Path.Combine(phone.Data, "device", "logcat.txt");
				// Three pieces mean two lines "Save to device" in the device log.
				Assert.Equal(3, File.ReadAllText(log).Split("DataManager: Save to device").Length);
				Assert.Contains("Mezzanine", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));
			}
		}

		[Fact]
		public void AWorkOrderCreatedOfflineIsBackAfterARestartAndTheSyncCreatesItOnTheServer()
		{
			using (var phone = new Phone())
			{
				var files = Path.Combine(phone.Data, "device", "files");
				SignInThenRestartOffline(phone, "network off", "pick DashboardItems 10", "pick list 0", "type answer Broken shelf", "button positive",
					"pick list 1", "type answer Aisle 2", "button positive", "menu FinishWorkOrderMenuItem");
				Assert.Contains("\"Broken shelf\"", phone.Do("pick DashboardItems 6"));
				// The new work order is listed from the save queue, since the cache doesn't hold
				// it until the sync.
				Assert.DoesNotContain("Broken shelf", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));
				phone.Do("wait", "back", "network on", "menu DashboardMenuSync", "button positive", "wait");
				Assert.DoesNotContain("Broken shelf", File.ReadAllText(Path.Combine(files, "SaveQueue.data")));
				Assert.Contains("Broken shelf", File.ReadAllText(Path.Combine(files, "FENVAREN.data")));
				Assert.Contains("\"Broken shelf\"", phone.Do("pick DashboardItems 6"));
				Assert.Empty(phone.Device.Crashes);
			}
		}

		[Fact]
		public void ASaveQueuedOfflineLeavesTheQueueOnceItReachesTheServerAndALaterChangeThereStays()
		{
			using (var phone = new Phone())
			{
				var store = phone.Store;
				// Reads ticket 8002's server row; each caller holds the store lock.
				System.Text.Json.Nodes.JsonObject Cooler()
				{
					return store.Table("WorkOrders:Ticket").Single(t => (int)t["TicketID"] == 8002);
				}
				phone.SignIn("bob", "bob-pass");
				phone.Do("network off", "pick DashboardItems 6", "pick viewWorkOrderListView 1", "menu mnuCompleteWO", "button positive", "wait");
				// A restart with the network on lets the completion queued offline reach the
				// server and leave the queue.
				phone.Restart();
				lock (store)
					Assert.True((bool)Cooler()["IsClosed"]);
				Assert.DoesNotContain("8002", File.ReadAllText(Path.Combine(phone.Data, "device", "files", "SaveQueue.data")));
				// A change made on the server after the queued save has arrived must survive the
				// next restart, so the save is not sent again.
				lock (store)
					Cooler()["Title"] = "Cooler fixed";
				phone.Restart();
				lock (store)
					Assert.Equal("Cooler fixed", (string)Cooler()["Title"]);
				Assert.Empty(phone.Device.Crashes);
			}
		}

		[Fact]
		public void AnEditMadeWhileTheLastSaveIsOnItsWayStaysQueuedUntilItReachesTheServer()
		{
			using (var phone = new Phone())
			{
				var store = phone.Store;
				phone.SignIn("bob", "bob-pass");
				phone.Do("pick DashboardItems 6", "pick viewWorkOrderListView 1");
				lock (store)
				{
					// The first save waits at the server while the second edit is made; then the server goes down.
					phone.Do("menu mnuEditWO", "pick list 1", "type answer Mezzanine", "button positive", "back");
					// Gives the first save time to be sent and to wait on the locked store.
					System.Threading.Thread.Sleep(1000);
					phone.Do("menu mnuEditWO", "pick list 1", "type answer Loft", "button positive", "back");
					// Unavailable makes the server answer 503, so the edit made meanwhile can't
					// reach it and stays queued.
					store.Unavailable = "Down for maintenance";
				}
				phone.Do("wait");
				Assert.Contains("Loft", File.ReadAllText(Path.Combine(phone.Data, "device", "files", "SaveQueue.data")));
				store.Unavailable = null;
				// With the service back, the restart sends the queued edit and the server's row
				// ends with "Loft".
				phone.Restart();
				lock (store)
					Assert.Equal("Loft", (string)store.Table("WorkOrders:Ticket").Single(t => (int)t["TicketID"] == 8002)["RoomOrArea"]);
			}
		}
	}
}
