/*
 * A table question whose sub-questions are built from the grid's dimension rows. Construct loads
 * the single grid record. For each dimension with the table's LogQuestionID, it calls
 * Question.Construct with that dimension as the parent. Each sub-question therefore takes its
 * shared fields from the dimension's sub-question ID, and its sort order and dimension ID from the
 * dimension. All sub-questions share the grid's template revision record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.Logbook.Data;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class GridQuestion : Question
	{
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "FUTURE: Use these fields?")]
		private readonly Data.GridQuestion _gridFields;
		private readonly IList<Question> _subQuestions;

		/// <summary>
		/// No parent grid record is passed on, so the grid itself reports a null LogGridDimensionID
		/// and its own template sort order.
		/// </summary>
		private GridQuestion(PELRETO.FENVAREN.Logbook.Data.TemplateRevisionQuestion fields, PELRETO.FENVAREN.Logbook.Data.Question sharedFields, Data.GridQuestion gridFields, IList<Question> subQuestions) : base(fields, sharedFields)
		{
			if (gridFields == null)
			{
				throw new ArgumentNullException("gridFields");
			}
			if (subQuestions == null)
			{
				throw new ArgumentNullException("subQuestions");
			}
			this._gridFields = gridFields;
			this._subQuestions = subQuestions;
		}

		internal static GridQuestion Construct(TemplateRevisionQuestion fields, Data.Question sharedFields)
		{
			if (fields == null)
			{
				throw new ArgumentNullException("fields");
			}
			var gridFields = Repository<Data.GridQuestion>
				.Single(g => g.LogQuestionID == fields.LogQuestionID);
			// Sub-questions stay in the order the repository returns them. They are not sorted by
			// SortOrder.
			var subQuestions = Repository<Data.GridDimension>
				.Where(d => d.LogQuestionID == fields.LogQuestionID)
				.Select(d => Question.Construct(fields, d)).ToList();
			return new GridQuestion(fields, sharedFields, gridFields, subQuestions);
		}

		public IList<Question> SubQuestions
		{
			get
			{
				return this._subQuestions;
			}
		}
	}
}
