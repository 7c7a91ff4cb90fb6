/*
 * Tests the log instance that the seeded template produces for the due task. It covers one typed
 * entry per question type, adding and removing grid rows, and how the status follows the required
 * answers. AnswerAll fills every answerable entry with typed values; TaskTests reuses it to make
 * the due task completable.
 */
using System;
using System.Linq;
using PELRETO.FENVAREN.Logbook;
using Xunit;
using Status = PELRETO.FENVAREN.Logbook.LogInstance.Status_Code;

namespace Domain.Tests
{
	public class LogbookTests
	{
		static LogInstance Log()
		{
			// Builds a fresh context on each call, so changes to one log never carry into another
			// test.
			return Seed.Context().WorkSchedule.Single(t => t.ID == Seed.DueTask).Log;
		}

		internal static void AnswerAll(LogInstance log)
		{
			// Entries with a null Answer, such as the instruction entry at index 7, are skipped.
			// The check, numeric and first grid cell entries then get values of their own type.
			foreach (var entry in log.Where(e => e.Answer != null))
				entry.Answer.Text = "x";
			((CheckEntry)log[3]).Answer.Value = true;
			((NumericEntry)log[8]).Answer.Value = 2.5;
			((GridEntry)log[6]).Records[0][0].Answer.Text = "r1";
		}

		[Fact]
		public void TheLogHoldsAnEntryForEachQuestionType()
		{
			var log = Log();

			// The types follow Seed's loop over control types 1..11 in sort order.
			Assert.Equal(Enumerable.Range(1, 11), log.Select(e => (int)e.Question.Type));
			Assert.Equal(new[] { typeof(Entry), typeof(ChoiceEntry), typeof(Entry), typeof(CheckEntry), typeof(Entry), typeof(Entry),
				typeof(GridEntry), typeof(Entry), typeof(NumericEntry), typeof(Entry), typeof(TemperatureEntry) }, log.Select(e => e.GetType()));
			Assert.Equal(new[] { typeof(TextQuestion), typeof(ChoiceQuestion), typeof(TextQuestion), typeof(CheckQuestion), typeof(DateQuestion),
				typeof(TimeQuestion), typeof(GridQuestion), typeof(InstructionQuestion), typeof(NumericQuestion), typeof(UserNameQuestion),
				typeof(TemperatureQuestion) }, log.Select(e => e.Question.GetType()));
			Assert.Equal("saved", log[0].Answer.Text);
			Assert.Equal(new[] { "Yes", "No" }, ((ChoiceEntry)log[1]).Question.Options);
			Assert.Null(log[7].Answer);
			// The grid starts with one record, built from the single seeded grid answer at row 1,
			// column 1.
			Assert.Equal("r1", Assert.Single(((GridEntry)log[6]).Records)[0].Answer.Text);
		}

		[Fact]
		public void GridRowsAreAddedAndRemoved()
		{
			var log = Log();
			var grid = (GridEntry)log[6];

			var row = grid.AddRecord();
			grid.AddRecord();
			Assert.Equal(new[] { "Reading", "Value" }, row.Select(e => e.Question.Text));
			Assert.Equal(3, grid.Records.Count);
			// 9 answers outside the grid (11 entries minus the instruction and the grid), plus 3
			// rows × 2 columns, gives 15.
			Assert.Equal(9 + 6, log.GetAllLogAnswers().Count);

			grid.Records.Remove(row);
			Assert.Equal(2, grid.Records.Count);
			// After one row is removed: 9 + 2 rows × 2 columns = 13.
			Assert.Equal(9 + 4, log.GetAllLogAnswers().Count);
		}

		[Fact]
		public void LogStatusFollowsTheRequiredAnswers()
		{
			var log = Log();

			// Passing only the unanswered choice entry gives AnswersIncomplete.
			Assert.Equal(Status.AnswersIncomplete, LogInstance.GetLogStatus(log.Skip(1).Take(1)));
			// The full log, with only the seeded "saved" answer, is partially complete.
			Assert.Equal(Status.PartiallyComplete, log.GetLogStatus());
			AnswerAll(log);
			// Index 9 is the type-10 question, the only optional one, so blanking it keeps the log
			// complete.
			log[9].Answer.Text = "";
			Assert.Equal(Status.TaskComplete, log.GetLogStatus());
			// Typed values are reflected as text: true becomes "True" and 2.5 becomes "2.5".
			Assert.Equal("True", log[3].Answer.Text);
			Assert.Equal("2.5", log[8].Answer.Text);

			((GridEntry)log[6]).AddRecord()[1].Answer.Text = "7";
			Assert.Equal(Status.PartiallyComplete, log.GetLogStatus());
		}
	}
}
