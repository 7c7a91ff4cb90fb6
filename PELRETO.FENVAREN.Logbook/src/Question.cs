/*
 * Abstract base for every question kind. It combines a template revision record, the shared
 * question record and, for grid cells, the parent grid dimension record. Construct is the factory.
 * It takes the question ID from the dimension when one is given, loads the shared record, and
 * switches on its control type to build the matching subclass. Where a subclass needs them, it
 * also loads type-specific records. When a dimension is present, it supplies the sort order and
 * the dimension ID used to match cell answers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GALRALIX.LordaLin.SingleMalt.Containment;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public abstract class Question
	{
		private readonly Data.TemplateRevisionQuestion _fields;
		private readonly Data.GridDimension _parentGridFields;
		private readonly Data.Question _sharedFields;

		/// <summary>
		/// parentGridFields is null for top-level questions and set for grid sub-questions.
		/// </summary>
		internal Question(Data.TemplateRevisionQuestion fields, Data.Question sharedFields, Data.GridDimension parentGridFields = null)
		{
			if (fields == null)
			{
				throw new ArgumentNullException("fields");
			}
			if (sharedFields == null)
			{
				throw new ArgumentNullException("sharedFields");
			}
			this._fields = fields;
			this._sharedFields = sharedFields;
			this._parentGridFields = parentGridFields;
		}

		internal static Question Construct(Data.TemplateRevisionQuestion fields, Data.GridDimension parentGridFields = null)
		{
			// For a grid cell, fields is the grid's own template revision record, so
			// LogTemplateRevisionQuestionID stays the grid's. For example, a dimension whose
			// LogSubQuestionID is 41 loads shared record 41, not the grid's.
			int logQuestionID = parentGridFields != null ? parentGridFields.LogSubQuestionID : fields.LogQuestionID;
			var sharedFields = Repository<Data.Question>
				.Single(q => q.LogQuestionID == logQuestionID);
			// TextSingleLine and TextMultiLine both produce a TextQuestion. Any stored value
			// outside the listed cases throws InvalidOperationException.
			switch ((Type_Code)sharedFields.ControlType)
			{
				case Type_Code.TextSingleLine:
				case Type_Code.TextMultiLine:
					var textFields = Repository<Data.TextQuestion>
						.Single(tq => tq.LogQuestionID == logQuestionID);
					return new TextQuestion(fields, sharedFields, textFields, parentGridFields);

				case Type_Code.Choice:
					return ChoiceQuestion.Construct(fields, sharedFields, parentGridFields);

				case Type_Code.CheckOff:
					return new CheckQuestion(fields, sharedFields, parentGridFields);

				case Type_Code.Date:
					var dateFields = Repository<Data.DateQuestion>
						.Single(dq => dq.LogQuestionID == logQuestionID);
					return new DateQuestion(fields, sharedFields, dateFields, parentGridFields);

				case Type_Code.Time:
					return new TimeQuestion(fields, sharedFields, parentGridFields);

				case Type_Code.Table:
					// parentGridFields is not passed on, so a table is always built as a top-level
					// grid.
					return GridQuestion.Construct(fields, sharedFields);

				case Type_Code.Instruction:
					return new InstructionQuestion(fields, sharedFields, parentGridFields);

				case Type_Code.Numeric:
					return new NumericQuestion(fields, sharedFields, parentGridFields);

				case Type_Code.UserName:
					return new UserNameQuestion(fields, sharedFields, parentGridFields);

				case Type_Code.Temperature:
					return new TemperatureQuestion(fields, sharedFields, parentGridFields);

				default:
					throw new InvalidOperationException("An unexpected control type was encountered.");
			}
		}

		internal int LogTemplateRevisionQuestionID
		{
			get
			{
				return this._fields.LogTemplateRevisionQuestionID;
			}
		}

		/// <summary>
		/// Returns null for top-level questions. ConstructForGrid and GridEntry compare this value
		/// with each answer's LogGridDimensionID to place cells.
		/// </summary>
		internal short? LogGridDimensionID
		{
			get
			{
				if (this._parentGridFields == null)
				{
					return null;
				}
				return this._parentGridFields.LogGridDimensionID;
			}
		}

		internal int LogQuestionID
		{
			get
			{
				return this._sharedFields.LogQuestionID;
			}
		}

		/// <summary>
		/// A grid cell uses its dimension's sort order; any other question uses the template's.
		/// </summary>
		public short SortOrder
		{
			get
			{
				if (this._parentGridFields == null)
				{
					return this._fields.SortOrder;
				}
				return this._parentGridFields.SortOrder;
			}
		}

		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public Type_Code Type
		{
			get
			{
				return (Type_Code)this._sharedFields.ControlType;
			}
		}

		public string Text
		{
			get
			{
				return this._sharedFields.QuestionText;
			}
		}

		public string ShortText
		{
			get
			{
				return this._sharedFields.ShortQuestion;
			}
		}

		public bool IsOptional
		{
			get
			{
				return this._sharedFields.IsOptional;
			}
		}

		[SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		[SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public enum Type_Code
		{
			TextSingleLine = 1,
			Choice = 2,
			[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "MultiLine")]
			[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
			TextMultiLine = 3,
			CheckOff = 4,
			Date = 5,
			Time = 6,
			Table = 7,
			Instruction = 8,
			Numeric = 9,
			UserName = 10,
			Temperature = 11,
		}
	}
}
