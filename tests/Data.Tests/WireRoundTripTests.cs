/*
 * Checks that data objects survive serialization unchanged. The static constructor maps each type
 * moniker to the assembly that holds its types. Each sample object is put in a list, serialized to
 * JSON, read back and serialized again. The second text must equal the first, so any lost or
 * altered field fails the test. A further test passes a work order through XML and compares the
 * JSON of both copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Serialization;
using Xunit;
using Customers = PELRETO.FENVAREN.Customers.Data;
using AccountInfo = PELRETO.FENVAREN.AccountInfo.Data;
using Equipment = PELRETO.FENVAREN.Equipment.Data;
using Logbook = PELRETO.FENVAREN.Logbook.Data;
using Scheduling = PELRETO.FENVAREN.Scheduling.Data;
using WorkOrders = PELRETO.FENVAREN.WorkOrders.Data;

namespace Data.Tests
{
	/// <summary>
	/// Data objects go on the wire as the client sends them (JSON with the type monikers of 002
	/// LoginHelper) and must come back as the same type with the same fields.
	/// </summary>
	public class WireRoundTripTests
	{
		/// <summary>
		/// The static constructor runs before any test in the class, so every moniker is registered
		/// before the first serialization.
		/// </summary>
		static WireRoundTripTests()
		{
			RemotingManager.RegisterTypeMapping("Customers", typeof(Customers.BusinessUnit).Assembly);
			RemotingManager.RegisterTypeMapping("Customers.SessionState", typeof(Customers.LocationContext).Assembly);
			RemotingManager.RegisterTypeMapping("Equipment", typeof(Equipment.Asset).Assembly);
			RemotingManager.RegisterTypeMapping("Logbook", typeof(Logbook.Answer).Assembly);
			RemotingManager.RegisterTypeMapping("Scheduling", typeof(Scheduling.TaskInstance).Assembly);
			RemotingManager.RegisterTypeMapping("WorkOrders", typeof(WorkOrders.Ticket).Assembly);
		}

		/// <summary>
		/// A fixed UTC instant keeps the serialized dates the same in both passes and on any
		/// machine.
		/// </summary>
		static readonly DateTime When = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);

		public static TheoryData<object, string> SentObjects()
		{
			return new TheoryData<object, string>
			{
				{ new Customers.Facility(12, "PLT", "C-12", When, null, "Springfield", "IL", "62701", "217", "5550100", When, "Ann", "Lee"), "Customers:Facility" },
				{ new AccountInfo.AccountInformation(7, true, false, true, true, true, false, "Rep", "2175550100", "http://x/r.png", "rep@x.com", "Ann", "Lee", false, true), "Customers.SessionState:AccountInformation" },
				{ new Equipment.Asset(5, 6, null, 3, 1, 2, "Boiler", "SN1", "Vendor", 4, 3, 2020, "1 year", "Roof", "Notes", "T-9", "Lock out", 44), "Equipment:Asset" },
				{ new Logbook.Answer { LogAnswerID = 0, TaskInstanceLogDetailID = 8, TaskInstanceID = 9, ItemID = 5, LogQuestionID = 10, LogTemplateRevisionQuestionID = 11, LogGridDimensionID = 2, LogGridSequenceID = 1, AnswerText = "42" }, "Logbook:Answer" },
				{ new Scheduling.TaskInstance(taskInstanceID: 9, taskID: 4, locationBusinessUnitID: 12, dueBy: When, status: 2, wasOnTime: true, userNote: "done", taskInstanceDetailID: 77, taskInstanceLogDetailID: 8), "Scheduling:TaskInstance" },
				{ new Scheduling.TaskInstanceDetail(77, 4, "Check boiler", "1. Look", 123, "Weekly"), "Scheduling:TaskInstanceShared" },
				{ new WorkOrders.Ticket(345, 12, "REF", "Leak", "Water", 3, null, 2, "why", "101", "Hall", 5, null, null, null, null, null, null, null, "none", "fixed", 7, null, When, 1, "open", true, false, false, null, null, 7, When, 7, When, "Ann", "Lee", "Ann", "Lee", "Ann", "Lee", false), "WorkOrders:Ticket" },
				{ new WorkOrders.TicketLogEntry(345, 12, 20, "Ann", 1.5m), "WorkOrders:TimeLog" },
				{ new WorkOrders.TicketMaterialCost(345, 12, 21, "Pipe", 9.99m), "WorkOrders:MaterialCost" },
			};
		}

		[Theory]
		[MemberData(nameof(SentObjects))]
		public void SentObjectComesBackAsItsOwnType(object sent, string wireType)
		{
			var formatter = FormatterBase.Create(SerializationFormat.Json, true);
			var json = formatter.Serialize(new List<object> { sent });

			// The moniker and type name must appear as a quoted string in the JSON, for example
			// "Customers:Facility".
			Assert.Contains("\"" + wireType + "\"", json);
			var received = formatter.Deserialize<IList<object>>(json).Single();
			// The object must come back as its own type and not as a base type or a dictionary.
			Assert.IsType(sent.GetType(), received);
			// Serializing the received copy must give the same text, which shows that every
			// serialized field survived.
			Assert.Equal(json, formatter.Serialize(new List<object> { received }));
		}

		[Fact]
		public void XmlRoundTripKeepsTheDatesOfADataType()
		{
			// Takes the one Ticket from the theory data, which holds When in several date fields.
			var sent = SentObjects().Select(row => row[0]).OfType<WorkOrders.Ticket>().Single();
			var xml = FormatterBase.Create(SerializationFormat.Xml);
			var json = FormatterBase.Create(SerializationFormat.Json, true);

			var received = xml.Deserialize<WorkOrders.Ticket>(xml.Serialize(sent));

			// The copies are compared through their JSON text because the test doesn't rely on
			// Ticket having value equality.
			Assert.Equal(json.Serialize(sent), json.Serialize(received));
		}
	}
}
