/*
 * Builds a choice question from three things fetched through Repository: its shared question
 * record, its choice-specific record and its option rows. Options are sorted by SortOrder and
 * exposed as a read-only list of answer strings. For a grid cell, sharedFields is the
 * sub-question's record, so options are looked up by the sub-question's ID.
 */
using GALRALIX.LordaLin.SingleMalt.Containment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Data = PELRETO.FENVAREN.Logbook.Data;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class ChoiceQuestion : Question
	{
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "FUTURE: Use the default question option and answer label.")]
		private readonly Data.ChoiceQuestion _choiceFields;
		private readonly IList<string> _options;
		
		internal ChoiceQuestion(Data.TemplateRevisionQuestion fields, Data.Question sharedFields, Data.ChoiceQuestion choiceFields, IList<string> options, Data.GridDimension parentGridFields = null) : base(fields, sharedFields, parentGridFields)
		{
			if (choiceFields == null)
			{
				throw new ArgumentNullException("choiceFields");
			}
			if (options == null)
			{
				throw new ArgumentNullException("options");
			}
			this._choiceFields = choiceFields;
			// The read-only wrapper stops callers of Options from adding or removing items in the
			// list passed in.
			this._options = new ReadOnlyCollection<string>(options);
		}

		internal static ChoiceQuestion Construct(Data.TemplateRevisionQuestion fields, Data.Question sharedFields, Data.GridDimension parentGridFields = null)
		{
			if (fields == null)
			{
				throw new ArgumentNullException("fields");
			}
			if (sharedFields == null)
			{
				throw new ArgumentNullException("sharedFields");
			}
			// Exactly one choice record is expected per question ID.
			var choiceFields = Repository<Data.ChoiceQuestion>
				.Single(cq => cq.LogQuestionID == sharedFields.LogQuestionID);
			var questionOptionFields = Repository<Data.QuestionOption>
				.Where(qo => qo.LogQuestionID == sharedFields.LogQuestionID);
			// Rows with SortOrder 2 "No" and 1 "Yes" give the list ["Yes", "No"].
			var options = questionOptionFields.OrderBy(qo => qo.SortOrder)
				.Select(qo => qo.Answer).ToList();
			return new ChoiceQuestion(fields, sharedFields, choiceFields, options, parentGridFields);
		}

		public IList<string> Options
		{
			get
			{
				return this._options;
			}
		}
	}
}
