/*
 * Holds a grid question's answers as rows of entries: one row per grid sequence ID and one entry
 * per sub-question, in SubQuestions order. The constructor groups the loaded answers by sequence
 * and creates new, unsaved answers for any missing cell. AddRecord appends a row numbered one past
 * the highest sequence in use. The task, procedure and item IDs are kept so that new answers carry
 * the same keys as the loaded ones.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELRETO.FENVAREN.Logbook.Data;
using GALRALIX.LordaLin.SingleMalt;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class GridEntry : Entry
	{
		private readonly int _taskInstanceID;
		private readonly int _taskInstanceLogDetailID;
		private readonly GridQuestion _gridQuestion;
		private readonly IList<IList<Entry>> _records;
		private readonly int? _procedureID;
		private readonly int? _itemID;

		/// <summary>
		/// The base constructor gets a null answer, which is allowed because the question is a
		/// GridQuestion. Values live in the cell entries instead.
		/// </summary>
		internal GridEntry(int taskInstanceID, int taskInstanceLogDetailID, GridQuestion question, IList<Answer> answers, int? procedureID, int? itemID) : base(question, null)
		{
			if (question == null)
			{
				throw new ArgumentNullException("question");
			}
			if (answers == null)
			{
				throw new ArgumentNullException("answers");
			}
			this._taskInstanceID = taskInstanceID;
			this._taskInstanceLogDetailID = taskInstanceLogDetailID;
			this._gridQuestion = question;
			this._procedureID = procedureID;
			this._itemID = itemID;
			
			var dimensions = question.SubQuestions;
			// Answers with sequences 1, 1 and 2 give two rows. Rows follow the order in which each
			// sequence first appears in answers.
			var answerRecords = from a in answers
								group a by a.LogGridSequenceID;
			var records = new List<IList<Entry>>();
			foreach (var answerRecord in answerRecords)
			{
				var row = new List<Entry>();
				foreach (var dimension in dimensions)
				{
					// Throws if two answers share both the sequence and the dimension. A cell with
					// no answer, such as row 2 missing dimension 3, gets a new empty answer.
					var answer = answers.SingleOrDefault(a => a.LogGridSequenceID == answerRecord.Key && a.LogGridDimensionID == dimension.LogGridDimensionID) ??
						 Answer.Create(taskInstanceID, taskInstanceLogDetailID, dimension,
						               logGridSequenceID: answerRecord.Key, logGridDimensionID: dimension.LogGridDimensionID,
						               procedureID: procedureID, itemID: itemID);
					// Unlike Entry.Construct, numeric and temperature cells fall through to a
					// plain Entry here.
					switch (dimension.Type)
					{
						case (Logbook.Question.Type_Code.CheckOff):
							row.Add(new CheckEntry((CheckQuestion)dimension, (CheckAnswer)answer));
							break;

						case (Logbook.Question.Type_Code.Choice):
							row.Add(new ChoiceEntry((ChoiceQuestion)dimension, answer));
							break;

						default:
							row.Add(new Entry(dimension, answer));
							break;
					}
				}
				records.Add(row);
			}
			this._records = records;
		}

		public GridQuestion Question
		{
			get
			{
				return this._gridQuestion;
			}
		}

		public int? ProcedureID
		{
			get
			{
				return this._procedureID;
			}
		}

		public int? ItemID
		{
			get
			{
				return this._itemID;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "FUTURE: Expose a different type?")]
		public IList<IList<Entry>> Records
		{
			get
			{
				return this._records;
			}
		}

		public IList<Entry> AddRecord()
		{
			var currentEntries = this._records.SelectMany(e => e);
			// Existing rows with sequences 1 and 3 give 4, and a grid with no entries gives 1.
			// Every existing cell's answer must carry a sequence ID, or .Value throws.
			short sequence = currentEntries.Count() == 0 ? (short)0 : currentEntries.Max(e => e.Answer.LogGridSequenceID.Value);
			sequence++;
			var row = new List<Entry>();
			foreach (var q in this.Question.SubQuestions)
			{
				var answer = Answer.Create(this._taskInstanceID, this._taskInstanceLogDetailID, q,
					logGridSequenceID: sequence, logGridDimensionID: q.LogGridDimensionID,
					procedureID: this._procedureID, itemID: this._itemID);
				switch (q.Type)
				{
					case (Logbook.Question.Type_Code.CheckOff):
						row.Add(new CheckEntry((CheckQuestion)q, (CheckAnswer)answer));
						break;

					case (Logbook.Question.Type_Code.Choice):
						row.Add(new ChoiceEntry((ChoiceQuestion)q, answer));
						break;

					default:
						row.Add(new Entry(q, answer));
						break;
				}
			}
			// The row exists only in memory here. Its answers are created the same way as the
			// filled-in cells in the constructor.
			this._records.Add(row);
			return row;
		}
	}
}
