/*
 * Drives a device through pushes that post a work-order notification. It checks what opening the
 * notification shows when the work order exists, when it is gone after a sync, and when the user
 * has logged out. It also checks that each network change reaches the connectivity receiver once
 * and that nothing crashes.
 */
using System.IO;
using Xunit;

namespace App.Tests
{
	public class NotificationTests
	{
		private const string Assigned = "broadcast net.fenvaren.WORK_ORDER_ASSIGNED com.parse.Channel=bob com.parse.Data={\"action\":\"net.fenvaren.WORK_ORDER_ASSIGNED\",\"workOrderId\":";

		[Fact]
		public void AWorkOrderAssignedPushPostsANotificationThatOpensTheWorkOrder()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				// The notification carries the workOrderId from the push data, here 8002.
				Assert.Contains("notification 8002: Work Order Assigned - Work order 8002 has been assigned to you.", phone.Do(Assigned + "8002}"));
				Assert.Contains("txtTitle TextView \"Cooler not holding temperature\"", phone.Do("open 8002"));
				Assert.DoesNotContain("notification 8002", phone.Do());
				phone.Do("back");
				Assert.Equal("DashboardActivity", phone.Device.TopActivity);
				// A work order gone by the time its notification is opened: the error, then a menu without completing or editing.
				phone.Do(Assigned + "8002}");
				// Store asks for a lock while its tables change; once the next sync has run, the
				// app no longer has ticket 8002.
				lock (phone.Store)
					phone.Store.Table("WorkOrders:Ticket").RemoveAll(t => (int)t["TicketID"] == 8002);
				phone.Sync();
				Assert.Contains("The selected item could not be found.", phone.Do("open 8002"));
				Assert.Contains("mnuCompleteWO \"Complete Work Order\" (disabled) mnuEditWO \"Edit\" (disabled) mnuSync", phone.Do("button positive", "menu"));
				Assert.Empty(phone.Device.Crashes);
			}
		}

		[Fact]
		public void AfterLogoutTheNotificationOpensTheLoginForm()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				// The push arrives after a confirmed logout, so opening it must fall back to an
				// empty login form.
				phone.Do("menu DashboardMenuLogout", "button positive", "wait", Assigned + "8002}", "open 8002");
				Assert.Equal("LoginActivity", phone.Device.TopActivity);
				Assert.Contains("Username EditText \"\"", phone.Do("wait"));
			}
		}

		[Fact]
		public void TheConnectivityReceiverGetsTheNetworkChange()
		{
			using (var phone = new Phone())
			{
				phone.Do("network off", "network on");
				var log = File.ReadAllText(Path.Combine(phone.Data, "device", "logcat.txt"));
				// Splitting on the message gives one more piece than there are matches, so two
				// changes, off then on, give three pieces and two log lines.
				Assert.Equal(2, log.Split("D/ConnectivityChangeReceiver: Connection changed").Length - 1);
				Assert.Empty(phone.Device.Crashes);
			}
		}
	}
}
