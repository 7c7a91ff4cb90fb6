/*
 * Tests LocationContext.Construct, which rebuilds one facility from the flat object list Seed
 * supplies. The tests cover sorting of tasks and work orders, the reduced result for a user
 * without mobile access, and refusal of data holding zero or several facilities. Each test builds
 * its own context through Seed.Context, which can drop seed objects by predicate and append extra
 * ones.
 */
using System;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.Customers;
using Xunit;
using A = PELRETO.FENVAREN.AccountInfo.Data;
using C = PELRETO.FENVAREN.Customers.Data;

namespace Domain.Tests
{
	public class LocationContextTests
	{
		[Fact]
		public void ConstructRebuildsTheFacilityFromTheCachedData()
		{
			var context = Seed.Context();

			Assert.Equal("Store 10", context.Location.Name);
			Assert.Equal("Acme", context.Location.Chain.Name);
			Assert.Equal(new[] { "Main", "Annex" }, context.Location.Buildings.Select(b => b.Name));
			Assert.Equal("Boiler", Assert.Single(context.Assets).Description);
			// Before any sort the schedule keeps seed order: the due task, then the late one.
			Assert.Equal(new[] { Seed.DueTask, Seed.LateTask }, context.WorkSchedule.Select(t => t.ID));
			// The due task's log holds one entry for each of the 11 template questions Seed adds.
			Assert.Equal(11, context.WorkSchedule[0].Log.Count);
			Assert.Equal(new[] { Seed.Ticket, 501 }, context.WorkOrders.Select(t => t.TicketID));
			Assert.Equal("Ann Lee", context.AccountInfo.FullName);
			Assert.Equal("(555) 123-4567", context.AccountInfo.FormattedRepPhone);
			Assert.Equal("Bob", Assert.Single(context.AccountInfo.FacilityContacts).PersonName);
			// Construct also stores the facility ID in the session.
			Assert.Equal(Seed.Facility, SessionContext.GetItem<int>("FacilityID"));
		}

		[Fact]
		public void SortPutsOverdueTasksFirstThenActivityTypeAndWorkOrdersByPriority()
		{
			// Adds task 1002, due tomorrow like the due task, with schedule group 0 and no log.
			var context = Seed.Context(null, Seed.Task(1002, 1, 0, null));

			context.SortTasks();
			context.SortWorkOrders();

			// The late task, due three days ago, comes first as overdue. Of the two due tomorrow,
			// 1002 (group 0) precedes the due task (group 2).
			Assert.Equal(new[] { Seed.LateTask, 1002, Seed.DueTask }, context.WorkSchedule.Select(t => t.ID));
			// Ticket 501 has priority 1 and Seed.Ticket has priority 2, so 501 sorts first.
			Assert.Equal(new[] { 501, Seed.Ticket }, context.WorkOrders.Select(t => t.TicketID));
		}

		[Fact]
		public void AUserWithoutMobileAccessGetsOnlyTheAccountInformation()
		{
			// Drops the seeded account and appends one without mobile access; all other rows stay
			// in the list.
			var context = Seed.Context(d => d is A.AccountInformation, Seed.Account(false));

			Assert.Null(context.Location);
			Assert.Empty(context.WorkSchedule);
			Assert.False(context.AccountInfo.HasMobileAccess);
		}

		[Fact]
		public void ConstructRefusesDataThatHoldsNoSingleFacility()
		{
			// A second facility with its own ancestry gives the "Multiple facilities" error.
			var second = Assert.Throws<InvalidOperationException>(() => Seed.Context(null,
				Seed.Unit(11, "Store 11", 11), Seed.FacilityRow(11), new C.BusinessUnitAncestry(Seed.Chain, null, null, 11)));
			// Keeps everything but swaps the ancestry for one with no facility, so the seeded unit
			// resolves only to the chain.
			var chainOnly = Assert.Throws<InvalidOperationException>(() => Seed.Context(d => d is C.BusinessUnitAncestry,
				new C.BusinessUnitAncestry(Seed.Chain, null, null, null)));

			Assert.Equal("Multiple facilities were loaded.", second.Message);
			Assert.Equal("The business unit was not a facility.", chainOnly.Message);
		}
	}
}
