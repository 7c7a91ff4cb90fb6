/*
 * Drives the signed-in app through scheduled tasks by sending step strings to a Phone and checking
 * the screen text it returns. Each test signs in first, then moves from a dashboard row to a task
 * list and on to a task screen. From there it answers logbook questions, tries to complete or skip
 * the task, and writes notes. It then syncs and reads the results back from a dashboard row. A
 * multi-step Do call runs its steps in order and returns the screen after the last one. List rows
 * appear in the screen text as "n: ...", and the tests address those rows by that number.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace App.Tests
{
	/// <summary>Bob's scheduled tasks at Portside Market: lists, a task's screen, its logbook, completing it, and a sync.</summary>
	public class TaskTests
	{
		/// <summary>The number of the first list row that shows the text.</summary>
		private static string Row(string screen, string text)
		{
			var match = Regex.Match(screen, @"(\d+): [^\n]*" + Regex.Escape(text));
			// The failure message includes the whole screen, so a missing row can be seen in the
			// test output.
			Assert.True(match.Success, text + " not on screen:\n" + screen);
			return match.Groups[1].Value;
		}

		/// <summary>
		/// Picks the dashboard row and looks up the task's row number in the list that opens. It
		/// then picks that row and returns the task screen.
		/// </summary>
		private static string Open(Phone phone, int dashboardRow, string task)
		{
			var screen = phone.Do("pick DashboardItems " + dashboardRow);
			return phone.Do("pick lstTaskList " + Row(screen, task));
		}

		[Fact]
		public void TaskListsFollowTheDashboardFilterGroupedByProgramAndBuildingWeeklyOrAnnual()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				var screen = phone.Do("pick DashboardItems 1");
				Assert.Contains("\"Facility Maintenance - Warehouse\"", screen);
				Assert.Contains("\"Food Safety - Main Building\"", screen);
				// A weekly row shows the description, the due text and the two icons that the task
				// screen later shows as its requirement and logbook markers.
				Assert.Matches("\"Food Safety: Walk-in cooler log\" \\| \"Due: [^\"]*\" \\| \\[Icon_Lock\\] \\| \\[LogbookIconTaskDetail\\]", screen);
				Assert.Contains("\"Life Safety: Fire extinguisher inspection\" | \"Overdue: ", screen);
				// The default filter group leaves out the meeting, which appears only once the
				// annual filter is tapped.
				Assert.DoesNotContain("meeting", screen);

				screen = phone.Do("tap taskFilterGroupAnnualButton");
				// The annual filter shows two instances of the meeting, each with the flame icon
				// that the task screen shows as its priority marker.
				Assert.Equal(2, Regex.Matches(screen, "Monthly safety meeting\" \\| \"Due: [^\"]*\" \\| \\[Icon_Flame\\]").Count);
				Assert.DoesNotContain("cooler", screen);

				screen = phone.Do("back", "pick DashboardItems 2");
				Assert.Contains("Fire extinguisher inspection", screen);
				Assert.DoesNotContain("cooler", screen);

				// Dashboard row 4 with the annual filter shows the ice machine task but not the
				// meeting.
				screen = phone.Do("back", "pick DashboardItems 4", "tap taskFilterGroupAnnualButton");
				Assert.Contains("\"Equipment Care: Clean ice machine\"", screen);
				Assert.DoesNotContain("meeting", screen);
			}
		}

		[Fact]
		public void CoolerLogbookAnsweredCompletedOnTimeAndReadBackFromTheServerAfterASync()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				var screen = Open(phone, 1, "Walk-in cooler log");
				Assert.Contains("txtTaskDescription TextView \"Food Safety: Walk-in cooler log\"", screen);
				Assert.Contains("requirementMarker ImageView [Icon_Lock]", screen);
				Assert.Contains("logMarker ImageView [LogbookIconTaskDetail]", screen);
				Assert.DoesNotContain("priorityMarker", screen);

				screen = phone.Do("menu mnuTaskInstructions");
				Assert.Contains("(see the cooler manual), check the door seal", screen);
				phone.Do("back");

				// Row 1 opens a note that the positive button dismisses. Row 3 is then picked
				// before the completion attempt, and it reads back as "[x]" after the sync.
				Assert.Contains("Wear gloves while you check the cooler.", phone.Do("pick list 1"));
				screen = phone.Do("button positive", "pick list 3", "menu mnuCompleteTask");
				// Completion is refused while any logbook question is unanswered.
				Assert.Contains("This task cannot be completed until its logbook is complete.", screen);

				// Each row is answered with the input its question uses: typed text, a choice list
				// (row 4), a date picker, or a time picker. Row 10 is confirmed without typing.
				screen = phone.Do("button positive",
					"pick list 2", "type answer 38", "button positive",
					"pick list 4", "pick listView 1",
					"pick list 5", "type answer 6", "button positive",
					"pick list 6", "type datePicker 2026-12-10", "button positive",
					"pick list 7", "type timePicker 06:30", "button positive",
					"pick list 8", "type answer T-17", "button positive",
					"pick list 9", "type answer Seal worn", "button positive",
					"pick list 10", "button positive");
				// Confirming row 10 with no input fills "Checked by" with the signed-in user's
				// full name.
				Assert.Contains("\"Checked by\" | \"Bob Stone\"", screen);

				// The table: a row added and answered, a second added and removed again.
				screen = phone.Do("pick list 11", "pick list 0", "pick list 1", "type answer Milk", "button positive",
					"pick list 2", "type answer 4", "button positive", "back", "pick list 0", "back");
				// The second table row exists but still has an empty product.
				Assert.Contains("2: \"Product:\"", screen);
				// Holding a row opens its context menu, which offers remove.
				screen = phone.Do("hold list 2", "menu remove");
				// The check covers only the text after the last "Add new row", so numbered rows
				// elsewhere on the screen don't count. If the label is absent, LastIndexOf gives
				// -1 and Substring throws.
				Assert.DoesNotContain("2: ", screen.Substring(screen.LastIndexOf("Add new row")));
				// The first row keeps its answers after the second is removed.
				Assert.Contains("2: \"Quantity\" | \"4\"", phone.Do("pick list 1"));
				phone.Do("back");

				// Completing with every question answered returns to the task list, which no
				// longer holds the cooler task.
				screen = phone.Do("back", "menu mnuCompleteTask", "button positive");
				Assert.Equal("ViewTasksActivity", phone.Device.TopActivity);
				Assert.DoesNotContain("cooler", screen);

				screen = phone.Sync();
				Assert.Contains("\"Completed\" | \"2\"", screen);
				// After the sync, dashboard row 4 lists the completed task, so the answers below
				// come back from the server.
				screen = Open(phone, 4, "Walk-in cooler log");
				foreach (var answer in new[] { "\"Temperature\" | \"38\"", "[x]", "\"Evaporator\" | \"Frosted\"", "\"Shelves\" | \"6\"",
					"\"Last defrost\" | \"" + new System.DateTime(2026, 12, 10).ToShortDateString(), "\"Time\" | \"06:30\"",
					"\"Thermometer\" | \"T-17\"", "\"Comments\" | \"Seal worn\"", "\"Checked by\" | \"Bob Stone\"" })
					Assert.Contains(answer, screen);
				screen = phone.Do("pick list 11");
				Assert.Contains("1: \"Product:\" | \"Milk\" | \"Quantity:\" | \"4\"", screen);
				Assert.DoesNotContain("2: ", screen.Substring(screen.LastIndexOf("Add new row")));
			}
		}

		[Fact]
		public void OverdueInspectionAnsweredForEachBuildingAndAssetCompletedLateWithANote()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				var screen = Open(phone, 2, "Fire extinguisher inspection");
				Assert.Contains("txtTaskDueDate TextView \"Overdue: ", screen);
				// Rows are listed per building, and under a building per asset, with make, model
				// and description.
				Assert.Contains("1: \"Warehouse\" | \"Loading dock\" | \"Safeguard Fire Equipment: ABC10\" | \"Loading dock extinguisher\"", screen);
				Assert.Contains("3: \"Main Building\"", screen);

				// Main Building, the loading dock extinguisher, then the Warehouse: a seal each and one table row each.
				phone.Do("pick list 3", "pick list 2", "type answer S-1", "button positive",
					"pick list 3", "pick list 0", "pick list 1", "type answer T-1", "button positive", "back", "back", "back",
					"pick list 1", "pick list 3", "pick list 4", "type answer S-3", "button positive",
					"pick list 5", "pick list 0", "pick list 1", "type answer T-3", "button positive", "back", "back", "back",
					"pick list 4", "pick list 1", "pick list 2", "type answer S-2", "button positive", "back");

				// Not able: the note is kept and the task stays open.
				screen = phone.Do("menu mnuCompleteTask", "button positive");
				// The completion options dialog numbers its choices, and choice 1 is Cancelled.
				Assert.Contains("1: Cancelled", screen);
				// Choice 2 opens the note field prefilled with "Unknown Outcome:".
				Assert.Contains("answerInput EditText \"Unknown Outcome:", phone.Do("button 2"));
				phone.Do("type answerInput Unknown Outcome: no key", "button positive");
				// With that choice the note is saved and the task stays on its own screen.
				Assert.Equal("ViewTaskActivity", phone.Device.TopActivity);

				// Skipping or completing late without a note is refused.
				foreach (var option in new[] { "button 1", "button 0" })
				{
					// "type answerInput" with no text leaves the note blank. Both skipping (button
					// 1) and completing late (button 0) are then refused.
					screen = phone.Do("menu mnuCompleteTask", "button positive", option, "type answerInput", "button positive");
					Assert.Contains("A note is required to skip a task.", screen);
					phone.Do("button positive");
				}

				// A late completion with a note returns to the task list.
				phone.Do("menu mnuCompleteTask", "button positive", "button 0", "type answerInput Done a day late", "button positive");
				Assert.Equal("ViewTasksActivity", phone.Device.TopActivity);

				screen = phone.Sync();
				Assert.Contains("\"Overdue\" | \"0\"", screen);
				Assert.Contains("\"Completed\" | \"2\"", screen);
				Open(phone, 4, "Fire extinguisher inspection");
				// The note survives the sync and shows in the notes dialog, which the negative
				// button closes.
				Assert.Contains("\"Done a day late\"", phone.Do("menu mnuTaskNotes"));
				screen = phone.Do("button negative", "pick list 1", "pick list 5");
				Assert.Contains("\"Seal\" | \"S-3\"", screen);
				Assert.Contains("1: \"Extinguisher tag:\" | \"T-3\"", screen);
				screen = phone.Do("back", "back", "pick list 3", "pick list 3");
				Assert.Contains("\"Seal\" | \"S-1\"", screen);
				Assert.Contains("1: \"Extinguisher tag:\" | \"T-1\"", screen);
			}
		}

		[Fact]
		public void SkippingWithTheNoteClosesTheTask()
		{
			using (var phone = new Phone())
			{
				phone.SignIn("bob", "bob-pass");
				Open(phone, 2, "Fire extinguisher inspection");
				phone.Do("pick list 3", "pick list 2", "type answer S-1", "button positive", "back",
					"pick list 1", "pick list 3", "pick list 4", "type answer S-3", "button positive", "back",
					"pick list 4", "pick list 1", "pick list 2", "type answer S-2", "button positive", "back");
				var screen = phone.Do("menu mnuCompleteTask", "button positive", "button 1");
				// Choice 1 prefills the note with "Not Complete:", and that note alone is
				// accepted.
				Assert.Contains("answerInput EditText \"Not Complete:", screen);
				screen = phone.Do("button positive");
				Assert.Equal("ViewTasksActivity", phone.Device.TopActivity);
				Assert.DoesNotContain("inspection", screen);

				screen = phone.Sync();
				Assert.Contains("\"Overdue\" | \"0\"", screen);
				// Skipping takes the task off Overdue and counts it under Completed.
				Assert.Contains("\"Completed\" | \"1\"", screen);
			}
		}

		[Fact]
		public void AnEarlierOpenInstanceBlocksCompletingAndANoteIsKept()
		{
			using (var phone = new Phone())
			{
				// Opens the meeting instance due three days from today through the annual filter.
				// Its row is found by due date, because both instances share a description.
				string OpenLater() => phone.Do("pick lstTaskList " + Row(phone.Do("pick DashboardItems 1", "tap taskFilterGroupAnnualButton"), "Due: " + System.DateTime.Today.AddDays(3).ToShortDateString()));
				phone.SignIn("bob", "bob-pass");
				var screen = OpenLater();
				Assert.Contains("priorityMarker ImageView [Icon_Flame]", screen);
				screen = phone.Do("menu mnuCompleteTask");
				// The later instance can't be completed while an earlier one is still open.
				Assert.Contains("This task cannot be completed until its dependent tasks are completed.", screen);

				// Notes can be written on a task that cannot yet be completed, and they persist
				// through a sync.
				phone.Do("button positive", "menu mnuTaskNotes", "type answerInput Chairs set out", "button positive");
				Assert.Equal("ViewTaskActivity", phone.Device.TopActivity);
				phone.Do("back");
				phone.Sync();
				OpenLater();
				Assert.Contains("\"Chairs set out\"", phone.Do("menu mnuTaskNotes"));

				// Once the earlier instance is done on time, the later one can be.
				phone.Do("pick lstTaskList " + Row(phone.Do("button negative", "back"), "Due: " + System.DateTime.Today.AddDays(1).ToShortDateString()), "menu mnuCompleteTask", "button positive");
				// The remaining instance now sits at row 1, and completing it leaves no meeting in
				// the list.
				Assert.DoesNotContain("meeting", phone.Do("pick lstTaskList 1", "menu mnuCompleteTask", "button positive"));
			}
		}
	}
}
