/*
 * Tests Ticket: editing a new ticket and its derived totals, the child rows and history of a
 * loaded ticket, and replacing state from a save response. It also covers the errors thrown for
 * codes and fields that are not allowed. Code lookups come from the loader Seed registers at
 * module initialization.
 */
using System;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using PELRETO.FENVAREN.WorkOrders;
using PELRETO.FENVAREN.WorkOrders.Exceptions;
using Xunit;
using W = PELRETO.FENVAREN.WorkOrders.Data;

namespace Domain.Tests
{
	public class WorkOrderTests
	{
		[Fact]
		public void AWorkOrderIsOpenedWorkedOnAndClosed()
		{
			var ticket = Ticket.Create(Seed.Facility, Seed.Person);
			ticket.Title = "Leak";
			ticket.ApartmentOrRoomNumber = "101";
			// Key "2" resolves to the Electrical category.
			ticket.Category = Category.Parse("2", null);
			ticket.PriorityID = 1;
			ticket.PriorityChangeReason = "Flooding";
			// 1.5 hours given directly, plus 2 h 15 min = 2.25 below, totals 3.75.
			ticket.CreateLogEntry().HoursSpent = 1.5m;
			var hours = ticket.CreateLogEntry();
			hours.HoursComponent = 2;
			hours.MinutesComponent = 15;
			// 12.5 + 7.5 = 20.
			ticket.CreateMaterialCost().Cost = 12.5m;
			ticket.CreateMaterialCost().Cost = 7.5m;
			ticket.Stakeholders.Add(new Stakeholder("boss@x"));

			Assert.True(ticket.IsNewID);
			// A new ticket has no WorkOrderID until it is saved.
			Assert.Null(ticket.WorkOrderID);
			Assert.Equal("Electrical", ticket.Category.Description);
			Assert.Equal(new[] { "None", "2", "1", "Custom" }, ticket.AvailableCategories.Select(c => c.Key));
			Assert.True(ticket.PriorityIsCritical);
			Assert.Equal("Critical", ticket.Priority_Desc);
			Assert.Equal("Flooding", ticket.PriorityChangeReason);
			Assert.Equal(3.75m, ticket.TotalHoursSpent);
			Assert.Equal(20m, ticket.TotalMaterialCost);
			Assert.Equal("Open", ticket.Status_Desc);

			// Status 3 is Closed and sets IsClosed.
			ticket.StatusID = 3;
			Assert.True(ticket.IsClosed);
			Assert.Equal("Closed", ticket.Status_Desc);
		}

		[Fact]
		public void ALoadedWorkOrderCarriesItsChangeHistory()
		{
			var ticket = Seed.Context().WorkOrders.Single(t => t.TicketID == Seed.Ticket);

			Assert.Equal(Seed.Ticket, ticket.WorkOrderID);
			// Seed.Ticket was due yesterday.
			Assert.True(ticket.IsOverdue);
			Assert.Equal(1.5m, ticket.TotalHoursSpent);
			Assert.Equal(12.5m, ticket.TotalMaterialCost);
			Assert.Equal("a@x", Assert.Single(ticket.Stakeholders).EmailAddress);
			var reason = Assert.Single(ticket.PriorityChangeReasons);
			// Taken from the live snapshot: priority 2 ("High"), set by the second transaction's
			// person, with its reason.
			Assert.Equal(("High", "Bob Ray", "Urgent"), (reason.NewPriority_Desc, reason.Who, reason.Reason));
			// History lists the newest transaction first.
			var latest = ticket.History.First();
			Assert.Equal("Bob", latest.Transaction.WhoFirstName);
			Assert.Contains("Changed Priority from \"Normal\" to \"High\".", latest.Changes.Select(c => c.ToString()));
		}

		[Fact]
		public void ASaveResponseReplacesTheWorkOrderAndItsChildren()
		{
			var loaded = Seed.Context().WorkOrders.Single(t => t.TicketID == Seed.Ticket);
			var created = Ticket.Create(Seed.Facility, Seed.Person);

			((IStateful)loaded).State = Seed.Data();
			((IStateful)created).State = new object[] { new W.Ticket.Identifier(Seed.Facility, 600), Seed.TicketRow(600, 3, 1) };

			// Setting State again with the same seed rows leaves one of each child, not two.
			Assert.Single(loaded.TimeLog);
			Assert.Single(loaded.Stakeholders);
			Assert.Single(loaded.PriorityChangeReasons);
			// The created ticket took its ID and its priority 3 ("Normal") from the response row.
			Assert.Equal(600, created.TicketID);
			Assert.Equal("Normal", created.Priority_Desc);
		}

		[Fact]
		public void WorkOrderRulesRefuseWhatTheCodesAndFieldsDoNotAllow()
		{
			var ticket = Ticket.Create(Seed.Facility, Seed.Person);

			// 9 is not among the seeded priority or status codes.
			Assert.Throws<ArgumentOutOfRangeException>(() => ticket.PriorityID = 9);
			Assert.Throws<ArgumentOutOfRangeException>(() => ticket.StatusID = 9);
			// A whitespace-only title is refused.
			Assert.Throws<ArgumentException>(() => ticket.Title = " ");
			Assert.Throws<ArgumentException>(() => Category.Parse("99", null));
			Assert.Throws<BusinessRuleViolationException>(() => ticket.HasRepairRecord = true);
			Assert.Throws<DataNotApplicableException>(() => ticket.ItemMake);
			// The custom key with a blank description yields an empty editable description.
			Assert.Equal("", Category.Parse(Category.CustomKey, " ").EditableCustomDescription);
			Assert.True(Category.Parse("None", null).IsNone);
			// Ticket 501 has status 2 and was closed before, which gives the combined description.
			Assert.Equal("Re-Opened, In Progress", Seed.Context().WorkOrders.Single(t => t.TicketID == 501).Status_Desc);
		}
	}
}
