/*
 * Tests task instances from the seeded schedule. It covers their description, the procedures and
 * assets they link to, and their due text. It also checks completion rules tied to the log,
 * dependence on an earlier open instance of the same task, and grouping by building.
 */
using System;
using System.Globalization;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Logbook;
using PELRETO.FENVAREN.Scheduling;
using Xunit;
using Completion = PELRETO.FENVAREN.Scheduling.TaskInstance.TaskInstanceCompletionStatus;

namespace Domain.Tests
{
	public class TaskTests
	{
		static TaskInstance Find(LocationContext context, int id)
		{
			return context.WorkSchedule.Single(t => t.ID == id);
		}

		[Fact]
		public void ATaskTellsWhatItIsAboutAndWhenItIsDue()
		{
			var context = Seed.Context();
			var due = Find(context, Seed.DueTask);
			var late = Find(context, Seed.LateTask);

			Assert.Equal("Weekly: Check boiler", due.Description);
			Assert.Equal("Annex", Assert.Single(due.Procedures).Building.Name);
			Assert.Equal("Boiler", Assert.Single(due.Assets).Description);
			// The effective building follows the procedure's building, Annex, even though the
			// asset sits in Main.
			Assert.Equal("Annex", due.EffectiveBuilding.Name);
			Assert.False(due.IsOverdue);
			// dueBy is tomorrow, shown in invariant M/d/yyyy form.
			Assert.Equal("Due by: " + DateTime.Today.AddDays(1).ToString("M/d/yyyy", CultureInfo.InvariantCulture), due.DueBy_Desc);
			Assert.True(late.IsOverdue);
			Assert.StartsWith("Was due by: ", late.DueBy_Desc);
		}

		[Fact]
		public void CompletingWaitsForTheLogAndSkippingDoesNot()
		{
			var context = Seed.Context();
			var due = Find(context, Seed.DueTask);
			var late = Find(context, Seed.LateTask);

			// The due task's log is only partly answered, so completing it throws and the status
			// stays Open.
			Assert.Throws<InvalidOperationException>(() => due.CompletionStatus = Completion.DoneOnTime);
			Assert.Equal(TaskInstance.Status_Code.Open, due.Status);

			LogbookTests.AnswerAll(due.Log);
			due.CompletionStatus = Completion.DoneOnTime;
			// The late task has no log, and skipping is allowed without one.
			late.CompletionStatus = Completion.Skipped;

			Assert.Equal(TaskInstance.Status_Code.Done, due.Status);
			Assert.True(due.WasOnTime);
			Assert.Equal(Completion.Skipped, late.CompletionStatus);
			Assert.False(late.WasOnTime);
			// Once the late task has a status, NoActionRecorded is refused.
			Assert.Throws<ArgumentOutOfRangeException>(() => late.CompletionStatus = Completion.NoActionRecorded);
			// On a fresh context, reading CompletionStatus before any has been set throws.
			Assert.Throws<InvalidOperationException>(() => Find(Seed.Context(), Seed.DueTask).CompletionStatus);
		}

		[Fact]
		public void AnEarlierOpenInstanceOfTheSameTaskIsADependent()
		{
			var context = Seed.Context();
			// The singleton is reset and seeded with this context, so the dependency check sees
			// these same instances.
			SynchronizedSingleton<LocationContext>.Reset();
			SynchronizedSingleton<LocationContext>.Initialize(context, LocationContext.Load);
			var due = Find(context, Seed.DueTask);
			var late = Find(context, Seed.LateTask);

			// Both instances belong to task 300. The late one is earlier and open, so the due one
			// has a dependent.
			Assert.True(due.HasDependentInstances());
			Assert.False(late.HasDependentInstances());
			late.CompletionStatus = Completion.Skipped;
			// After the late instance is skipped it no longer counts.
			Assert.False(due.HasDependentInstances());
		}

		[Fact]
		public void TasksAreGroupedByProgramAndBuilding()
		{
			// Extra task 1002 has no building link.
			var groups = TaskGroup.CreateTaskGroupsFromInstances(Seed.Context(null, Seed.Task(1002, 1, 0, null)).WorkSchedule);

			// Task 1002 forms the group without a building. Both seeded tasks link to the Annex
			// procedure and share the second group.
			Assert.Equal(new[] { null, "Annex" }, groups.Select(g => g.Building == null ? null : g.Building.Name));
			Assert.Equal(new[] { 1, 2 }, groups.Select(g => g.TaskInstances.Count));
		}
	}
}
