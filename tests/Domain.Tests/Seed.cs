/*
 * Builds the object list one facility's cache would hold and turns it into a LocationContext. The
 * list covers the account, business units, buildings, equipment, tasks with a logbook template,
 * and tickets with history snapshots. The constants tie rows together by ID so tests can name them
 * instead of using literals. A module initializer registers the work order code and program
 * feature loaders before any test runs. Parallel tests are off because repositories, session items
 * and persister factories are all static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.Data.ChangeTracking;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.Customers;
using A = PELRETO.FENVAREN.AccountInfo.Data;
using C = PELRETO.FENVAREN.Customers.Data;
using E = PELRETO.FENVAREN.Equipment.Data;
using L = PELRETO.FENVAREN.Logbook.Data;
using S = PELRETO.FENVAREN.Scheduling.Data;
using W = PELRETO.FENVAREN.WorkOrders.Data;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Domain.Tests
{
	/// <summary>The data objects of one facility, as the device cache holds them.</summary>
	static class Seed
	{
		/// <summary>
		/// IDs shared across rows: the buildings belong to Facility, the asset sits in Main, and
		/// the procedure is in Annex.
		/// </summary>
		public const int Chain = 1, Division = 2, Facility = 10, Main = 100, Annex = 101, Person = 7;
		public const int DueTask = 1000, LateTask = 1001, Procedure = 70, Asset = 30, Ticket = 500;
		/// <summary>
		/// Captured once, when the type is initialized, and used as the ticket audit time.
		/// </summary>
		public static readonly DateTime Now = DateTime.UtcNow;

		/// <summary>The work order codes and program features, as the device keeps them.</summary>
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterLoaders()
		{
			// Category 3 is inactive, and it is absent from the category list WorkOrderTests
			// expects.
			PersisterFactory<W.Codes.Identifier>.Loader = new Loader<W.Codes.Identifier>((c, o) => new object[]
			{
				new W.Category(1, "Plumbing", true), new W.Category(2, "Electrical", true), new W.Category(3, "Old", false),
				new W.Priority(1, "Critical", true), new W.Priority(2, "High", true), new W.Priority(3, "Normal", true),
				new W.Status(1, "Open", true), new W.Status(2, "In Progress", true), new W.Status(3, "Closed", true)
			});
			PersisterFactory<S.ProgramFeature.Identifier>.Loader = new Loader<S.ProgramFeature.Identifier>((c, o) => new object[] { new S.ProgramFeature(1, "Safety") });
		}

		/// <summary>
		/// Repository&lt;Building&gt; is static and is cleared first so buildings from an earlier
		/// context do not remain. Dropped seed rows are filtered out before the extras are appended
		/// after the rest.
		/// </summary>
		public static LocationContext Context(Func<object, bool> drop = null, params object[] extra)
		{
			Repository<Building>.Clear();
			return LocationContext.Construct(Data().Where(d => drop == null || !drop(d)).Concat(extra).ToList());
		}

		public static A.AccountInformation Account(bool mobile)
		{
			// Only the mobile flag varies between calls.
			return new A.AccountInformation(Person, true, true, false, true, mobile, false, "Sam", "5551234567", null, "sam@x", "Ann", "Lee", false, true);
		}

		/// <summary>
		/// The fourth argument is the overdue count that dashboard tests sum.
		/// </summary>
		public static C.BusinessUnit Unit(int id, string name, byte type, int overdue = 0)
		{
			return new C.BusinessUnit(id, name, type, overdue, 0, 1);
		}

		public static C.Chain ChainRow(bool hasDivisions)
		{
			// "District" becomes the breadcrumb type name in FacilityTreeTests; only the divisions
			// flag varies.
			return new C.Chain(Chain, 1, hasDivisions, false, "District", null, "P", null, null, null);
		}

		public static C.Facility FacilityRow(int id)
		{
			return new C.Facility(id, "PLT", "C" + id, null, null, "Springfield", "IL", "62701", "555", "1234567");
		}

		public static S.TaskInstance Task(int id, int dueDays, byte group, int? log)
		{
			// The due date is relative to today, so a negative dueDays makes the task overdue.
			return new S.TaskInstance(id, taskID: 300, locationBusinessUnitID: Facility, dueBy: DateTime.Today.AddDays(dueDays), status: 1,
				taskInstanceDetailID: 200, scheduleGroupType: group, taskInstanceLogDetailID: log, programID: 1);
		}

		public static W.Ticket TicketRow(int id, byte priority, int dueDays, byte status = 1, string reason = null, bool everClosed = false)
		{
			// Status 3 also sets the closed flag. The due date is relative to today, so -1 makes
			// the ticket overdue.
			return new W.Ticket(id, Facility, "", "Leak", "", 2, null, priority, reason, "101", "", null, null, null, null, null, null, null,
				null, null, null, null, null, DateTime.Today.AddDays(dueDays), status, "", false, status == 3, everClosed, null, null,
				Person, Now, Person, Now, null, null, "Ann", "Lee", "Ann", "Lee", false);
		}

		public static List<object> Data()
		{
			// A fixed UTC time keeps repair and history rows the same on every run.
			var when = new DateTime(2020, 5, 1, 0, 0, 0, DateTimeKind.Utc);
			// Seed.Ticket's two snapshots give it a history: priority 3 under the first
			// transaction, replaced under the second, still live, by priority 2 with a reason.
			// Ticket 501 is in progress and was closed before. Grid question 707 has columns 721
			// and 722 and one saved answer in row 1.
			var objects = new List<object>
			{
				Account(true), new A.FacilityContact(8, "Bob", "Manager", "bob@x", Facility),
				Unit(Chain, "Acme", 8), Unit(Facility, "Store 10", 11), ChainRow(false), FacilityRow(Facility),
				new C.BusinessUnitAncestry(Chain, null, null, Facility),
				new C.Building(Main, Facility, 1, "Main"), new C.Building(Annex, Facility, 1, "Annex"),

				new E.Manufacturer(1, "Acme", "AC", "A"), new E.MasterCategory(5, 1, 1, "HVAC", false, 0, null),
				new E.Category(50, null, 1, 1, Chain, "Heating"), new E.MasterCatToChainCat(5, 50, 1),
				new E.Product(20, 5, "Furnace", null, 1, "X100", "X", "X100", null, null, null, 1, true),
				new E.Asset(Asset, 20, null, Main, 1, 1, "Boiler", "SN1", "Vendor", 15, 6, 2010, "5y", "Basement", "", "T9", "", null),
				new E.Repair(0, 40, Asset, when, "Valve", 100m, "Joe", "", "", 1, Person, null, when, null, null),
				new E.Repair(0, 41, Asset, when, "Void", 50m, "Joe", "", "", 2, Person, null, when, null, null),
				new E.CustomAttributeType(1, "Text", "txt", 10, 1), new E.CustomAttribute(60, 5, 1, "Voltage", null, null, 10),
				new E.ProductAttribute(20, 60, "110"), new E.AssetAttribute(Asset, 60, "220"), "IncludeCustomAttributes",
				new E.Procedure(Procedure, null, Annex, 1),

				new S.TaskInstanceDetail(200, 300, "Check boiler", "Steps", 0, "Weekly"),
				Task(DueTask, 1, 2, 900), Task(LateTask, -3, 3, null),
				new S.TaskInstanceBuilding(DueTask, Procedure, Annex), new S.TaskInstanceBuilding(LateTask, Procedure, Annex),
				new S.TaskInstanceAsset(DueTask, Asset),
				new L.TaskInstanceLogDetail { TaskInstanceLogDetailID = 900, LogTemplateRevisionID = 800 },
				new L.TemplateRevision { LogTemplateRevisionID = 800 },
				new L.TextQuestion { LogQuestionID = 701 }, new L.TextQuestion { LogQuestionID = 703 }, new L.TextQuestion { LogQuestionID = 721 },
				new L.DateQuestion { LogQuestionID = 705 }, new L.ChoiceQuestion { LogQuestionID = 702 }, new L.GridQuestion { LogQuestionID = 707 },
				new L.QuestionOption { LogQuestionID = 702, Answer = "No", SortOrder = 2 }, new L.QuestionOption { LogQuestionID = 702, Answer = "Yes", SortOrder = 1 },
				new L.GridDimension { LogQuestionID = 707, LogGridDimensionID = 1, LogSubQuestionID = 721, SortOrder = 1 },
				new L.GridDimension { LogQuestionID = 707, LogGridDimensionID = 2, LogSubQuestionID = 722, SortOrder = 2 },
				new L.Question { LogQuestionID = 721, ControlType = 1, QuestionText = "Reading" },
				new L.Question { LogQuestionID = 722, ControlType = 9, QuestionText = "Value", IsOptional = true },
				new L.Answer { TaskInstanceLogDetailID = 900, TaskInstanceID = DueTask, LogQuestionID = 701, LogTemplateRevisionQuestionID = 801, AnswerText = "saved" },
				new L.Answer { TaskInstanceLogDetailID = 900, TaskInstanceID = DueTask, LogQuestionID = 721, LogTemplateRevisionQuestionID = 807, LogGridDimensionID = 1, LogGridSequenceID = 1, AnswerText = "r1" },

				TicketRow(Ticket, 2, -1, reason: "Urgent"), TicketRow(501, 1, 5, 2, everClosed: true),
				new W.TicketLogEntry(Ticket, Facility, 1, "Joe", 1.5m), new W.TicketMaterialCost(Ticket, Facility, 1, "Filter", 12.5m),
				new W.TicketStakeholder(Ticket, Facility, 9), new W.Stakeholder(9, "a@x"),
				new Snapshot<W.Ticket>(Transaction.Create(1, when, Person, "Ann", "Lee"), Transaction.Create(2, when.AddDays(1), Person, "Bob", "Ray"), TicketRow(Ticket, 3, -1)),
				new Snapshot<W.Ticket>(Transaction.Create(2, when.AddDays(1), Person, "Bob", "Ray"), Transaction.Never, TicketRow(Ticket, 2, -1, reason: "Urgent"))
			};
			// One logbook question of each control type 1..11.
			for (byte type = 1; type <= 11; type++)
			{
				// Question IDs 701..711 and revision IDs 801..811 follow the type. 701 matches the
				// "saved" answer, 702 the choice options and 707 the grid.
				objects.Add(new L.TemplateRevisionQuestion { LogTemplateRevisionID = 800, LogTemplateRevisionQuestionID = 800 + type, LogQuestionID = 700 + type, SortOrder = type });
				// Only type 10 is optional, which LogbookTests relies on when it blanks that
				// entry.
				objects.Add(new L.Question { LogQuestionID = 700 + type, ControlType = type, QuestionText = "Q" + type, IsOptional = type == 10 });
			}
			return objects;
		}
	}

	/// <summary>
	/// Wraps a delegate as an ILoader&lt;T&gt; so loaders can be registered as lambdas.
	/// </summary>
	sealed class Loader<T> : ILoader<T>
	{
		readonly Func<T, PersistenceOptions, IEnumerable<object>> _load;

		public Loader(Func<T, PersistenceOptions, IEnumerable<object>> load) { _load = load; }

		public IEnumerable<object> Load(T criteria, PersistenceOptions options) { return _load(criteria, options); }
	}
}
