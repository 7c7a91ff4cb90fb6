/*
 * Runs domain-library operations against the shared server fixture: refreshing a location context,
 * walking the business-unit dashboard, and saving a new work order and task-log answers, then
 * reading them back. Each test signs in first, because classes in the collection share one fixture
 * and their order is not fixed.
 */
using System.Collections.Generic;
using System.Linq;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Logbook;
using PELRETO.FENVAREN.Scheduling;
using PELRETO.FENVAREN.WorkOrders;
using Xunit;

namespace Server.Tests
{
	/// <summary>The library jobs that go to the server, through the domain libraries against the stand-in.</summary>
	[Collection("server")]
	public class DomainTests
	{
		private readonly ServerFixture _server;

		public DomainTests(ServerFixture server)
		{
			_server = server;
		}

		[Fact]
		public void RefreshLoadsTheFacility()
		{
			_server.SignIn("bob", "bob-pass");
			// The test expects Refresh(1001) to return an empty result, after which
			// LocationContext.Current holds the loaded location.
			Assert.Empty(LocationContext.Refresh(1001));
			var context = LocationContext.Current;
			Assert.Equal("Portside Market", context.Location.Name);
			// The expected schedule IDs run 3001 to 3006 without 3005.
			Assert.Equal(new[] { 3001, 3002, 3003, 3004, 3006 }, context.WorkSchedule.Select(t => t.ID).OrderBy(i => i));
			// Only IDs up to 8004 are kept, so work orders with higher numbers do not change the
			// expected list.
			Assert.Equal(new[] { 8001, 8002, 8003, 8004 }, context.WorkOrders.Select(t => t.WorkOrderID.Value).Where(i => i <= 8004).OrderBy(i => i));
			Assert.Equal(new[] { 6001, 6002 }, context.Assets.Select(a => a.ItemID).OrderBy(i => i));
			// The seeded task 3001 is expected to carry eleven log entries.
			Assert.Equal(11, context.WorkSchedule.Single(t => t.ID == 3001).Log.Count);
		}

		[Fact]
		public void DashboardDrillsDownTheTree()
		{
			_server.SignIn("ann", "ann-pass");
			// Starting from a null ID, each pass loads the children of the current unit, records
			// their names, and descends into the first one. The loop stops when a level has
			// several units, or when a single unit is a Location. Here four levels are read, and
			// the last returns two locations.
			int? id = null;
			var names = new List<string>();
			IEnumerable<BusinessUnit> units;
			BusinessUnit parent;
			int? autoSelect;
			do
			{
				// The level is passed by ref and may be changed, so it is reset before every call.
				BusinessUnit.Type_Code? level = null;
				IEnumerable<IBusinessUnitBreadcrumb> crumbs;
				units = Contact.LoadDashboard(id, ref level, out parent, out crumbs, out autoSelect, true).ToList();
				names.Add(string.Join(",", units.Select(u => u.Name)));
				id = units.First().BusinessUnitID;
			}
			while (units.Count() == 1 && units.First().Type != BusinessUnit.Type_Code.Location);
			Assert.Equal(new[] { "Harbor Foods", "East", "Coastal", "Portside Market,Riverside Market" }, names);
			// After the last pass, parent is the unit directly above the two locations.
			Assert.Equal("Coastal", parent.Name);
			Assert.Null(autoSelect);

			// This user reaches a single location, so LoadDashboard reports it through autoSelect
			// instead of leaving the choice open.
			_server.SignIn("bob", "bob-pass");
			BusinessUnit.Type_Code? start = null;
			IEnumerable<IBusinessUnitBreadcrumb> trail;
			Contact.LoadDashboard(null, ref start, out parent, out trail, out autoSelect, true).ToList();
			Assert.Equal(1001, autoSelect);
		}

		[Fact]
		public void NewWorkOrderIsReadBackUnderItsOnlineID()
		{
			_server.SignIn("bob", "bob-pass");
			var ticket = Ticket.Create(1001, 502);
			ticket.Title = "Freezer door sticks";
			ticket.ApartmentOrRoomNumber = "Back room";
			var entry = ticket.CreateLogEntry();
			entry.Who = "Bob Stone";
			entry.HoursSpent = 0.5m;
			// Save is expected to assign WorkOrderID, which is then used to load the saved copy.
			ticket.Save();

			var saved = Ticket.Load(ticket.WorkOrderID.Value, 1001);
			// After Save, the ID must be below 100000.
			Assert.True(ticket.WorkOrderID < 100000);
			Assert.Equal("Freezer door sticks", saved.Title);
			Assert.Equal(0.5m, saved.TimeLog.Single().HoursSpent);
			// The local log entry's ID must equal the reloaded one, so Save also updates child IDs
			// on the object that was saved.
			Assert.Equal(ticket.TimeLog.Single().LogEntryID, saved.TimeLog.Single().LogEntryID);
		}

		[Fact]
		public void TaskLogAnswersAreReadBack()
		{
			_server.SignIn("bob", "bob-pass");
			var task = TaskInstance.Load(3001);
			// Exactly one entry in task 3001 must have a single-line text question.
			var text = task.Log.Single(e => e.Question.Type == Question.Type_Code.TextSingleLine);
			text.Answer.Text = "T-17";
			var grid = (GridEntry)task.Log.Single(e => e is GridEntry);
			// AddRecord appends a grid row whose cells are addressed by index.
			var record = grid.AddRecord();
			record[0].Answer.Text = "Milk";
			record[1].Answer.Text = "4";
			task.Save();

			var saved = TaskInstance.Load(3001);
			Assert.Equal("T-17", saved.Log.Single(e => e.Question.Type == Question.Type_Code.TextSingleLine).Answer.Text);
			// Exactly one record must come back, with its cells in the order they were filled.
			Assert.Equal(new[] { "Milk", "4" }, ((GridEntry)saved.Log.Single(e => e is GridEntry)).Records.Single().Select(c => c.Answer.Text));
		}
	}
}
