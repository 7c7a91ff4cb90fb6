/*
 * Exercises work orders from the dashboard: the filtered lists, the detail screen, completing an
 * order, creating a new one, discarding one, and editing one. The Sync helper backs out to the
 * dashboard, so an open edit form is paused and saved, then syncs and returns the dashboard text.
 * Tests check that text for the "Work Orders" count. Edit and Answer are shorthand for opening an
 * open order's edit form and for filling one row with typed text.
 */
using System;
using Xunit;

namespace App.Tests
{
	/// <summary>Work orders from the dashboard, against the server stand-in.</summary>
	public class WorkOrderTests
	{
		// Dashboard rows of bob's facility.
		const string WorkOrders = "6", Overdue = "7", Critical = "8", NewWorkOrder = "10";

		/// <summary>Goes back to the dashboard, so that the edit form pausing saves it, and syncs from there.</summary>
		static string Sync(Phone phone)
		{
			// Sync is only run from the dashboard, so the loop backs out one screen at a time
			// until the dashboard is on top.
			while (phone.Device.TopActivity != "DashboardActivity")
				phone.Do("back");
			return phone.Sync();
		}

		/// <summary>Opens a work order of the open list in the edit form.</summary>
		static string Edit(Phone phone, string row)
		{
			return phone.Do("pick DashboardItems " + WorkOrders, "pick viewWorkOrderListView " + row, "menu mnuEditWO");
		}

		static void Answer(Phone phone, int row, string text)
		{
			// Opens the row, types the text and confirms it, the same three steps used for every
			// text field.
			phone.Do("pick list " + row, "type answer " + text, "button positive");
		}

		[Fact]
		public void ListsForEachFilterGroupTheUserFirstThenUnassignedThenOthers()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				// Rows are numbered with the group headers: the user's own name first with their
				// orders, then "Unassigned" and its orders.
				Assert.Matches("0: \"Bob Stone\"\\s+1: \"Cooler not holding temperature\".*\\s+2: \"Leaking faucet\".*\\s+3: \"Unassigned\"\\s+4: \"Light out in aisle 4\"",
					phone.Do("pick DashboardItems " + WorkOrders));
				var screen = phone.Do("back", "pick DashboardItems " + Overdue);
				Assert.Matches("0: \"Unassigned\"\\s+1: \"Light out in aisle 4\" \\| \"Overdue: ", screen);
				// No " 2: " means the list ends after the single unassigned order.
				Assert.DoesNotContain(" 2: ", screen);
				screen = phone.Do("back", "pick DashboardItems " + Critical);
				Assert.Matches("0: \"Bob Stone\"\\s+1: \"Cooler not holding temperature\" \\| \"Critical\"", screen);
				Assert.DoesNotContain(" 2: ", screen);

				// cara's facility: her own order is unassigned, and she sees no tasks.
				phone.Do("back", "menu DashboardMenuLogout", "button positive", "wait");
				var dashboard = phone.SignIn("cara", "cara-pass");
				// The second account's dashboard has no task rows, so its row 1 is work orders.
				Assert.DoesNotContain("Regulatory", dashboard);
				Assert.Matches("0: \"Unassigned\"\\s+1: \"Parking lot sign down\"", phone.Do("pick DashboardItems 1"));
				Assert.Empty(phone.Device.Crashes);
			}
		}

		[Fact]
		public void DetailsShowTheWorkOrder()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				var screen = phone.Do("pick DashboardItems " + WorkOrders, "pick viewWorkOrderListView 1");
				Assert.Contains("txtTitle TextView \"Cooler not holding temperature\"", screen);
				// The detail labels and values must appear in this order. The due value is any
				// date of the form digits/digits/digits.
				Assert.Matches("\"Room/Area\"\\s+.*\"Back room\"\\s+.*\"Due\"\\s+.*\"\\d+/\\d+/\\d+\"\\s+.*\"Priority\"\\s+.*\"Critical\"\\s+.*\"Status\"\\s+.*\"In Progress\"\\s+"
					+ ".*\"Assigned To\"\\s+.*\"Bob Stone\"\\s+.*\"Description\"\\s+.*\"Dairy cooler reads 45F.\"", screen);
			}
		}

		[Fact]
		public void CompletingClosesTheWorkOrderOnTheServer()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				// Completing needs confirmation and a wait. The order then leaves the open list at
				// once.
				var screen = phone.Do("pick DashboardItems " + WorkOrders, "pick viewWorkOrderListView 2", "menu mnuCompleteWO", "button positive", "wait");
				Assert.Equal("ViewWorkOrdersActivity", phone.Device.TopActivity);
				Assert.DoesNotContain("Leaking faucet", screen);

				// A sync reloads the open orders from the server, which holds it closed.
				Assert.Contains("\"Work Orders\" | \"2\"", Sync(phone));
				Assert.Empty(phone.Device.Crashes);
			}
		}

		[Fact]
		public void NewWorkOrderIsSavedUnderItsOnlineIdAndSeenAfterSync()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				var screen = phone.Do("pick DashboardItems " + NewWorkOrder);
				Assert.Contains("\"Initiated By\" | \"Bob Stone\"", screen);

				// Finish asks for the title first.
				Assert.Contains("Please fill in the title.", phone.Do("menu FinishWorkOrderMenuItem"));
				phone.Do("button positive");
				Answer(phone, 0, "Broken shelf");
				Assert.Contains("Please fill in the room/area.", phone.Do("menu FinishWorkOrderMenuItem"));
				phone.Do("button positive");
				Answer(phone, 1, "Aisle 7");
				phone.Do("pick list 2", "type datePicker 2030-01-20", "button positive");
				// Leaving critical asks for a reason, and a blank one is asked again.
				phone.Do("pick list 3", "pick listView 0", "pick list 3", "pick listView 3");
				// Confirming a blank reason shows the prompt again.
				Assert.Contains("Please enter a reason", phone.Do("button positive"));
				phone.Do("button positive", "type Priority_Change_Reason Not urgent", "button positive");
				// Option 3 of Assigned To takes a typed name.
				phone.Do("pick list 4", "pick listView 3", "type answer Acme Repairs", "button positive");
				phone.Do("pick list 5", "pick listView 1");
				Answer(phone, 8, "Top shelf cracked");
				Answer(phone, 9, "Near dairy");
				Answer(phone, 12, "REF-77");
				Answer(phone, 13, "Needs bracket");
				phone.Do("pick list 10", "pick listView 5", "type answer Shelving", "button positive");
				// Row 14 holds the time log. Picking row 0 inside it adds an entry, whose rows are
				// hours, minutes and worker.
				phone.Do("pick list 14", "pick list 0");
				Answer(phone, 0, "1");
				Answer(phone, 1, "30");
				phone.Do("pick list 2", "pick listView 3", "type answer Sam Helper", "button positive", "back", "back");
				// Row 15 holds materials, and its new entry takes a cost and a description.
				phone.Do("pick list 15", "pick list 0");
				Answer(phone, 0, "8.25");
				Answer(phone, 1, "Bracket");
				phone.Do("back", "back", "menu FinishWorkOrderMenuItem", "wait");
				Assert.Equal("DashboardActivity", phone.Device.TopActivity);

				// The count goes from 3 to 4, and the new order is reached at list row 6.
				Assert.Contains("\"Work Orders\" | \"4\"", Sync(phone));
				screen = Edit(phone, "6");
				Assert.Matches("\"Title\" \\| \"Broken shelf\"\\s+1: \"Room/Area\" \\| \"Aisle 7\"\\s+2: \"Due\" \\| \"\\d+/20/2030\"\\s+3: \"Priority\" \\| \"Low\"\\s+"
					+ "4: \"Assigned To\" \\| \"Acme Repairs\"\\s+5: \"Status\" \\| \"In Progress\"", screen);
				// The Hours row sums the time log: 1 hour and 30 minutes gives "1.5". \D* lets any
				// currency sign come before the material cost.
				Assert.Matches("\"Description\" \\| \"Top shelf cracked\"\\s+9: \"Location\" \\| \"Near dairy\"\\s+10: \"Category\" \\| \"Shelving\"\\s+"
					+ "11: \"Work Order #\" \\| \"8006\"\\s+12: \"Reference #\" \\| \"REF-77\"\\s+13: \"Comments\" \\| \"Needs bracket\"\\s+14: \"Hours\" \\| \"1.5\"\\s+15: \"Materials\" \\| \"\\D*8.25\"", screen);
				Assert.Contains("1: \"Sam Helper\" | \"1:30\"", phone.Do("pick list 14"));
				Assert.Contains("1: \"Bracket\" | ", phone.Do("back", "pick list 15"));
				Sync(phone);
				Assert.Empty(phone.Device.Crashes);
			}
		}

		[Theory]
		[InlineData("back")]
		[InlineData("menu CancelWorkOrderMenuItem")]
		public void CancelOrBackDiscardsANewWorkOrder(string leave)
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				phone.Do("pick DashboardItems " + NewWorkOrder);
				Answer(phone, 0, "Not wanted");
				// Both ways of leaving a new order ask whether to discard it, in any letter case.
				Assert.Contains("discard", phone.Do(leave), StringComparison.OrdinalIgnoreCase);
				phone.Do("button positive", "wait");
				Assert.Equal("DashboardActivity", phone.Device.TopActivity);
				// After discarding, the count stays at 3 and the title is not listed.
				Assert.Contains("\"Work Orders\" | \"3\"", Sync(phone));
				Assert.DoesNotContain("Not wanted", phone.Do("pick DashboardItems " + WorkOrders));
			}
		}

		[Fact]
		public void EditsAreSavedWhenTheScreenPauses()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				Edit(phone, "1");
				// A blank title is refused with an alert; hours from 214748 on and minutes that reach it are ignored.
				Assert.Contains("The value could not be set.", phone.Do("pick list 0", "type answer", "button positive"));
				phone.Do("button positive");
				Answer(phone, 13, "Compressor checked");
				phone.Do("pick list 14", "pick list 0");
				// 214748 is ignored and 214747 is accepted. Adding 60 minutes would make 214748
				// hours, so the minutes are ignored too and stay at 0.
				Answer(phone, 0, "214748");
				Answer(phone, 0, "214747");
				Answer(phone, 1, "60");
				Assert.Contains("1: \"Minutes\" | \"0\"", phone.Do("screen"));
				// Hours then set to 2 replaces the large value.
				Answer(phone, 0, "2");
				// Backing out pauses the edit form, which saves it before Sync runs.
				phone.Do("pick list 2", "pick listView 2", "back", "back");
				Sync(phone);
				var screen = Edit(phone, "1");
				// The refused blank title leaves the old title in place.
				Assert.Contains("0: \"Title\" | \"Cooler not holding temperature\"", screen);
				Assert.Contains("13: \"Comments\" | \"Compressor checked\"", screen);
				Assert.Contains("14: \"Hours\" | \"2\"", screen);
				// The time log entry reads "2:00", with the worker chosen from option 2.
				Assert.Contains("1: \"Bob Stone\" | \"2:00\"", phone.Do("pick list 14"));
				Sync(phone);
				Assert.Empty(phone.Device.Crashes);
			}
		}
	}
}
