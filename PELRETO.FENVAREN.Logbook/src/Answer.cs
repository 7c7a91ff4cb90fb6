/*
 * Wraps one stored answer record and exposes some of its fields for reading and writing. The
 * static factories either load a matching record through Repository or build a new record with no
 * ID that is not yet saved. Load picks the subclass from the question type, so check-off and
 * numeric questions get typed answers. Construct serves ordinary questions and returns null for
 * grids and instructions. ConstructForGrid returns the stored cell answers of a grid.
 */
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.Logbook.Data;
using Answer_ = PELRETO.FENVAREN.Logbook.Data.Answer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public class Answer
	{
		/// <summary>
		/// The setters below write straight into this record, so any change shows through Fields.
		/// </summary>
		private readonly Answer_ _fields;

		internal Answer(Answer_ fields)
		{
			if (fields == null)
			{
				throw new ArgumentNullException("fields");
			}
			this._fields = fields;
		}

		internal short? LogGridSequenceID
		{
			get
			{
				return _fields.LogGridSequenceID;
			}
		}

		internal short? LogGridDimensionID
		{
			get
			{
				return _fields.LogGridDimensionID;
			}
		}

		public string Text
		{
			get
			{
				return _fields.AnswerText;
			}
			set
			{
				_fields.AnswerText = value;
			}
		}

		public int? ProcedureID
		{
			get
			{
				return _fields.ProcedureID;
			}
			set
			{
				_fields.ProcedureID = value;
			}
		}

		public int? ItemID
		{
			get
			{
				return _fields.ItemID;
			}
			set
			{
				_fields.ItemID = value;
			}
		}

		public bool IsExternalEntry
		{
			get
			{
				return _fields.IsExternalEntry;
			}
			set
			{
				_fields.IsExternalEntry = value;
			}
		}

		internal Answer_ Fields
		{
			get
			{
				return this._fields;
			}
		}

		/// <summary>
		/// Maps CheckOff to CheckAnswer, Numeric to NumericAnswer and every other type to the base
		/// class. Entry.Construct and GridEntry cast on this mapping, so the two must stay in step.
		/// </summary>
		private static Answer Load(Question question, Answer_ fields)
		{
			if (question == null)
			{
				throw new ArgumentNullException("question");
			}
			if (fields == null)
			{
				throw new ArgumentNullException("fields");
			}
			switch (question.Type)
			{
				case (Question.Type_Code.CheckOff):
					return new CheckAnswer(fields);

				case(Question.Type_Code.Numeric):
					return new NumericAnswer(fields);

				default:
					return new Answer(fields);
			}
		}

		/// <summary>
		/// The record has LogAnswerID 0 and empty text. IsAnswerForEach is set when either ID is
		/// given: for example, itemID 5 with procedureID null gives true. Nothing is stored here.
		/// </summary>
		internal static Answer Create(int taskInstanceID, int taskInstanceLogDetailID, Question question, short? logGridSequenceID = null, short? logGridDimensionID = null, int? procedureID = null, int? itemID = null)
		{
			if (question == null)
			{
				throw new ArgumentNullException("question");
			}
			return Answer.Load(question, new Answer_
				{
					LogAnswerID = 0,
					TaskInstanceLogDetailID = taskInstanceLogDetailID,
					TaskInstanceID = taskInstanceID,
					ItemID = itemID, 
					ProcedureID = procedureID,
					IsAnswerForEach = (itemID.HasValue || procedureID.HasValue),
					LogQuestionID = question.LogQuestionID,
					LogTemplateRevisionQuestionID = question.LogTemplateRevisionQuestionID,
					LogGridDimensionID = logGridDimensionID,
					LogGridSequenceID = logGridSequenceID,
					AnswerText = string.Empty
				});
		}

		internal static Answer Construct(int taskInstanceID, int taskInstanceLogDetailID, Question question, int? procedureID = null, int? itemID = null)
		{
			if (question == null)
			{
				throw new ArgumentNullException("question");
			}
			// These two question types have no single answer of their own. Entry's constructor
			// accepts a null answer only for them.
			if (question is GridQuestion || question is InstructionQuestion)
			{
				return null;
			}
			// Requiring both grid IDs to be null keeps grid cell answers, which share the grid's
			// template revision question ID, out of this match.
			Answer_ answerRecord = Repository<Answer_>.SingleOrDefault(a =>
				a.TaskInstanceLogDetailID == taskInstanceLogDetailID &&
				a.TaskInstanceID == taskInstanceID &&
				a.ItemID == itemID &&
				a.ProcedureID == procedureID &&
				a.LogQuestionID == question.LogQuestionID &&
				a.LogTemplateRevisionQuestionID == question.LogTemplateRevisionQuestionID &&
				(int?)a.LogGridDimensionID == null &&
				(int?)a.LogGridSequenceID == null);
			// If no record is stored, a new empty answer is returned in its place.
			if (answerRecord == null)
			{
				return Answer.Create(taskInstanceID, taskInstanceLogDetailID, question, procedureID: procedureID, itemID: itemID);
			}
			return Answer.Load(question, answerRecord);
		}

		internal static IList<Answer> ConstructForGrid(int taskInstanceID, int taskInstanceLogDetailID, GridQuestion question, int? procedureID, int? itemID)
		{
			if (question == null)
			{
				throw new ArgumentNullException("question");
			}
			// Keeps only records with both grid IDs set whose question is one of the
			// sub-questions. Each one is loaded with the sub-question that has the same dimension
			// ID, so its subclass follows that cell's type. Enumerable.Single throws if no
			// sub-question, or more than one, has that dimension ID. Cells with no stored answer
			// are left for GridEntry to fill.
			return Repository<Answer_>.
				Where(a =>
					a.TaskInstanceLogDetailID == taskInstanceLogDetailID &&
					a.TaskInstanceID == taskInstanceID &&
					a.ItemID == itemID &&
					a.ProcedureID == procedureID &&
					question.SubQuestions.Any(q => q.LogQuestionID == a.LogQuestionID) &&
					a.LogTemplateRevisionQuestionID == question.LogTemplateRevisionQuestionID &&
					(int?)a.LogGridDimensionID != null &&
					(int?)a.LogGridSequenceID != null)
				.Select(a => Answer.Load(question.SubQuestions.Single(q => q.LogGridDimensionID == a.LogGridDimensionID), a))
				.ToList();
		}
	}
}
