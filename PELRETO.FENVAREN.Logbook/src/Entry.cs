/*
 * Pairs a question with its answer. Construct builds the matching entry subtype for one template
 * revision question. Question.Construct resolves the question first. A grid gets a GridEntry
 * holding all its cell answers. Any other type gets an answer, loaded or new, from
 * Answer.Construct, and then an entry subtype chosen by the question type.
 */
using System;
using PELRETO.FENVAREN.Logbook.Data;
using GALRALIX.LordaLin.SingleMalt;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public class Entry
	{
		private readonly Question _question;
		private readonly Answer _answer;

		internal Entry(Question question, Answer answer)
		{
			if (question == null)
			{
				throw new ArgumentNullException("question");
			}
			// A null answer is allowed only for grid and instruction questions, the two cases
			// where Answer.Construct returns null.
			if (answer == null && !(question is GridQuestion) && !(question is InstructionQuestion))
			{
				throw new ArgumentNullException("answer",
					"Answers are required for all question types except grids and instructions.");
			}
			this._question = question;
			this._answer = answer;
		}

		public Question Question
		{
			get
			{
				return this._question;
			}
		}

		public Answer Answer
		{
			get
			{
				return this._answer;
			}
		}

		internal static Entry Construct(int taskInstanceID, int taskInstanceLogDetailID, TemplateRevisionQuestion templateRevisionQuestionFields, int? procedureID, int? itemID)
		{
			if (templateRevisionQuestionFields == null)
			{
				throw new ArgumentNullException("templateRevisionQuestionFields");
			}
			// Grids are split off before Answer.Construct, which returns null for them. A grid's
			// answers come per cell instead.
			var questionFields = Question.Construct(templateRevisionQuestionFields);
			var gridEntryQuestion = questionFields as GridQuestion;
			if (gridEntryQuestion != null)
			{
				var answersFields = Answer.ConstructForGrid(taskInstanceID, taskInstanceLogDetailID, gridEntryQuestion, procedureID, itemID);
				return new GridEntry(taskInstanceID, taskInstanceLogDetailID, gridEntryQuestion, answersFields, procedureID, itemID);
			}
			var answerFields = Answer.Construct(taskInstanceID, taskInstanceLogDetailID, questionFields, procedureID, itemID);
			// The casts depend on Answer.Load giving CheckAnswer for CheckOff and NumericAnswer
			// for Numeric. Both choices read the same question's Type, so they agree. Choice and
			// Temperature entries keep the plain Answer.
			switch (questionFields.Type)
			{
				case Question.Type_Code.CheckOff:
					return new CheckEntry((CheckQuestion)questionFields, (CheckAnswer)answerFields);

				case Question.Type_Code.Choice:
					return new ChoiceEntry((ChoiceQuestion)questionFields, answerFields);

				case Question.Type_Code.Numeric:
					return new NumericEntry((NumericQuestion)questionFields, (NumericAnswer)answerFields);

				case Question.Type_Code.Temperature:
					return new TemperatureEntry((TemperatureQuestion)questionFields, answerFields);
				default:
					// Instruction questions end up here with a null answer.
					return new Entry(questionFields, answerFields);
			}
		}
	}
}
