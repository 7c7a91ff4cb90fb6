using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace PELRETO.FENVAREN.Logbook
{
	/// <summary>
	/// Represents an instance of a log instantiation by a user for an associated asset or building.
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "The collection is implied.")]
	public sealed class LogInstance :
		System.Collections.ObjectModel.ReadOnlyCollection<Entry>,
		GALRALIX.LordaLin.SingleMalt.Lifetime.IStateful {
		/// <summary>
		/// The IDs of the fields associated with the log.
		/// </summary>
		readonly global::PELRETO.FENVAREN.Logbook.Data.LogInstance.Identifier _identifier;

		/// <summary>
		/// Data relating to the log's instance.
		/// </summary>
		readonly global::PELRETO.FENVAREN.Logbook.Data.TaskInstanceLogDetail _fields;

		/// <summary>
		/// The template upon which this instance's data is based.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "FUTURE: Use this field?")]
		readonly Template _template;

		/// <summary>
		/// Initializes a new instance of the <see cref="PELRETO.FENVAREN.Logbook.LogInstance"/> class.
		/// </summary>
		/// <param name="identifier">The identifier will always be non-null.</param>
		/// <param name="fields">The data associated with the log instance.</param>
		/// <param name="template">The log's template.</param>
		/// <param name="entries">The entries associated with the log.</param>
		/// <exception cref="System.ArgumentNullException">Any parameter is null.</exception>
		LogInstance(global::PELRETO.FENVAREN.Logbook.Data.LogInstance.Identifier identifier, global::PELRETO.FENVAREN.Logbook.Data.TaskInstanceLogDetail fields, Template template, IList<Entry> entries)
			: base(entries)
		{
			if (fields == null)
				throw new ArgumentNullException("fields");
			if (template == null)
				throw new ArgumentNullException("template");
			if (entries == null)
				throw new ArgumentNullException("entries");
			
			_identifier = identifier;
			_fields = fields;
			_template = template;
			// Starts unchanged so that the first assignment to State loads the saved answers.
			IsChanged = false;
		}

		/// <summary>
		/// Constructs the log instance.
		/// </summary>
		/// <param name="identifier">The log instance identifier.</param>
		/// <returns>An instance of <see cref="PELRETO.FENVAREN.Logbook.LogInstance"/>.</returns>
		public static LogInstance ConstructFromContext(global::PELRETO.FENVAREN.Logbook.Data.LogInstance.Identifier identifier)
		{
			// Single throws unless exactly one task instance matches, and Value throws if that
			// instance has no log detail.
			var taskInstanceLogDetailID = GALRALIX.LordaLin.SingleMalt.Containment.Repository<PELRETO.FENVAREN.Scheduling.Data.TaskInstance>.Single(ti => ti.TaskInstanceID == identifier).TaskInstanceLogDetailID.Value;
			var fields = GALRALIX.LordaLin.SingleMalt.Containment.Repository<PELRETO.FENVAREN.Logbook.Data.TaskInstanceLogDetail>.Single(
					tild => tild.TaskInstanceLogDetailID == taskInstanceLogDetailID);
			
			var template = new Template(GALRALIX.LordaLin.SingleMalt.Containment.Repository<PELRETO.FENVAREN.Logbook.Data.TemplateRevision>.Single(t => t.LogTemplateRevisionID == fields.LogTemplateRevisionID));
			// Materialised once so the same question rows are reused for every building and asset.
			var questions = GALRALIX.LordaLin.SingleMalt.Containment.Repository<PELRETO.FENVAREN.Logbook.Data.TemplateRevisionQuestion>.Where(trq => trq.LogTemplateRevisionID == fields.LogTemplateRevisionID).ToList();
			var entries = new List<Entry>();

			// Entries are built per building first, then per asset. For example, 3 questions, 2
			// buildings and 1 asset give 9 entries. With no buildings or assets, the log has no
			// entries.
			if (fields.IsAnswerForEach) {
				var procedures = GALRALIX.LordaLin.SingleMalt.Containment.Repository<PELRETO.FENVAREN.Scheduling.Data.TaskInstanceBuilding>.Where(tip => tip.TaskInstanceID == identifier);
				var assets = GALRALIX.LordaLin.SingleMalt.Containment.Repository<PELRETO.FENVAREN.Scheduling.Data.TaskInstanceAsset>.Where(tii => tii.TaskInstanceID == identifier);
				
				// Building entries carry the ProcedureID and no asset. Asset entries carry the
				// AssetID and no procedure.
				foreach (var procedure in procedures)
					entries.AddRange(questions.Select(q => Entry.Construct(identifier, taskInstanceLogDetailID, q, procedure.ProcedureID, null)));

				foreach (var asset in assets)
					entries.AddRange(questions.Select(q => Entry.Construct(identifier, taskInstanceLogDetailID, q, null, asset.AssetID)));
			} else {
				// A shared set has neither a procedure nor an asset.
				entries.AddRange(questions.Select(q => Entry.Construct(identifier, taskInstanceLogDetailID, q, null, null)));
			}
			
			return new LogInstance(identifier, fields, template, entries);
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance has been changed.
		/// </summary>
		public bool IsChanged { get; set; }
		
		/// <summary>
		/// Gets or sets the state of the object.
		/// </summary>
		/// <value>The state.</value>
		/// <exception cref="System.NotSupportedException">The getter is not supported.</exception>
		IEnumerable<object> GALRALIX.LordaLin.SingleMalt.Lifetime.IStateful.State {
			// State can only be pushed in, never read back.
			get {
				throw new NotSupportedException();
			}
			[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "FUTURE: Move most of this code into [Grid|Instruction]Entry.cs.")]
			set {
				// Once the user has edited answers, a reload would overwrite them, so it is
				// skipped.
				if (IsChanged)
					return;

				// The context stays open until every entry has been filled.
				using (var context = new GALRALIX.LordaLin.SingleMalt.Containment.LoadContext(value)) {
					foreach (var entry in this) {
						var gridEntry = entry as GridEntry;
						
						if (gridEntry != null) {
							// Cleared first so repeated loads do not append duplicate rows.
							gridEntry.Records.Clear();

							// Each saved LogGridSequenceID becomes one table row, in the order the
							// groups are returned.
							var groupings =
								from a in GALRALIX.LordaLin.SingleMalt.Containment.Repository<PELRETO.FENVAREN.Logbook.Data.Answer>.Where(
									a => a.TaskInstanceID == _identifier &&
									     a.ItemID == gridEntry.ItemID &&
									     a.ProcedureID == gridEntry.ProcedureID &&
									     a.LogTemplateRevisionQuestionID == gridEntry.Question.LogTemplateRevisionQuestionID
									 )
								group a by a.LogGridSequenceID;

							foreach (var grouping in groupings) {
								// AddRecord yields one cell per dimension. Each cell takes the
								// saved answer for its dimension.
								foreach (var dimension in (IEnumerable<Entry>)gridEntry.AddRecord()) {
									var answer =
										from a in grouping
										where a.LogGridDimensionID == dimension.Question.LogGridDimensionID
										select a;

									// This throws if a row holds two answers for one dimension. A
									// missing answer leaves an empty cell.
									var found = answer.SingleOrDefault();
									dimension.Answer.Text = found != null ? found.AnswerText : string.Empty;
								}
							}
						} else if (!(entry.Question is InstructionQuestion)) {
							// This throws if more than one saved answer matches. A missing answer
							// becomes empty text rather than null.
							var answer = GALRALIX.LordaLin.SingleMalt.Containment.Repository<PELRETO.FENVAREN.Logbook.Data.Answer>.SingleOrDefault(
									a => a.TaskInstanceID == _identifier &&
									     a.ItemID == entry.Answer.ItemID &&
									     a.ProcedureID == entry.Answer.ProcedureID &&
									     a.LogTemplateRevisionQuestionID == entry.Question.LogTemplateRevisionQuestionID
									 );
							
							entry.Answer.Text = answer != null ? answer.AnswerText : string.Empty;
						}
					}
				}
			}
		}

		#region Status
		/// <summary>
		/// Indicates the state of the log.
		/// </summary>
		public enum Status_Code : byte
		{
			/// <summary>
			/// No answers have been given.
			/// </summary>
			AnswersIncomplete = 1,

			/// <summary>
			/// Some answers have been given, but at least one required answer is missing.
			/// </summary>
			PartiallyComplete = 2,
			
			/// <summary>
			/// All required answers have been given.
			/// </summary>
			TaskComplete = 3
		}
		
		/// <summary>
		/// Gets the status of the parent log.
		/// </summary>
		/// <returns>A value representing the status of the parent log.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "FUTURE: Rename this?")]
		public Status_Code GetLogStatus()
		{
			return GetLogStatus(this);
		}

		/// <summary>
		/// Gets the log's status.
		/// </summary>
		/// <param name="logs">The logs.</param>
		/// <returns>A value.</returns>
		/// <exception cref="System.ArgumentNullException"><c>logs</c> is <c>null</c>.</exception>
		public static Status_Code GetLogStatus(IEnumerable<Entry> logs)
		{
			if (logs == null)
				throw new ArgumentNullException("logs");
			
			var anyAnswers = false;
			var anyUnanswered = false;
			GridEntry grid;
			
			// A table counts as answered once it has a row, and any blank required cell marks it
			// unanswered. A table with no rows changes neither flag. Any instruction counts as an
			// answer, so a log with one is never AnswersIncomplete.
			foreach (var entry in logs) {
				switch (entry.Question.Type) {
					case Question.Type_Code.Table:
						// Table questions are assumed to belong to a GridEntry. Anything else
						// throws InvalidCastException.
						grid = (GridEntry)entry;

						foreach (var record in grid.Records) {
							anyUnanswered |= record.Any(dimension => !dimension.Question.IsOptional && string.IsNullOrEmpty(dimension.Answer.Text));
							anyAnswers = true;
						}
						break;
					case Question.Type_Code.Instruction:
						anyAnswers = true;
						break;
					default:
						anyAnswers |= !string.IsNullOrEmpty(entry.Answer.Text);
						anyUnanswered |= !entry.Question.IsOptional && string.IsNullOrEmpty(entry.Answer.Text);
						break;
				}
			}

			// Checked before the unanswered flag, so an empty log, or one whose required fields
			// are all blank, is AnswersIncomplete rather than PartiallyComplete.
			if (!anyAnswers)
				return Status_Code.AnswersIncomplete;
			
			if (!anyUnanswered)
				return Status_Code.TaskComplete;

			return Status_Code.PartiallyComplete;
		}
		#endregion

		/// <summary>
		/// Indicates whether or not this instance's answers are specific to a procedure or asset.
		/// </summary>
		public bool IsAnswerForEach { get { return _fields.IsAnswerForEach; } }

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "FUTURE: Rename this?")]
		public IList<object> GetAllLogAnswers()
		{
			// Table cells are flattened row by row and instructions are left out. The order
			// follows the entries.
			var allAnswers = new List<object>();

			foreach (var entry in this) {
				var grid = entry as GridEntry;

				if (grid != null) {
					foreach (var record in grid.Records)
						foreach (var dimension in record)
							allAnswers.Add(dimension.Answer.Fields);
				} else if (!(entry.Question is InstructionQuestion)) {
					allAnswers.Add(entry.Answer.Fields);
				}
			}

			return allAnswers;
		}
	}
}
