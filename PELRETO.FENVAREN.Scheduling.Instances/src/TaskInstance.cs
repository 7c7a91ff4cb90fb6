/*
 * Holds the runtime half of TaskInstance. It has the factory surrogate that builds instances from
 * loaded data, a shared node carrying detail text, and properties that turn stored bytes into
 * enums and derived values. Status changes are checked against the attached log. CompletionStatus
 * maps between a single completion value and the stored status plus on-time flag.
 * EffectiveBuilding picks a building only when all procedures, or else all assets, agree on one.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using GALRALIX.LordaLin.SingleMalt;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;

using PELRETO.FENVAREN.Logbook;
using PELRETO.FENVAREN.Equipment;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling.Data;

namespace PELRETO.FENVAREN.Scheduling
{
	partial class TaskInstance
	{
		#region Surrogate

		private sealed class Surrogate
			: IEntityFactory<TaskInstance>
		{
			#region IEntityFactory<TaskInstance> Members

			/// <summary>
			/// Builds one TaskInstance per loaded row through Construct, inside a LoadContext over
			/// the supplied data. On a remote server, all assets in that context are constructed
			/// first, before Construct looks them up.
			/// </summary>
			public ICollection<TaskInstance> ConstructAll(IEnumerable<object> data, PersistenceOptions options)
			{
				using (new LoadContext(data))
				{
					if (RemotingManager.IsRemoteServer)
						Asset.ConstructAllFromContext();

					return Repository<PELRETO.FENVAREN.Scheduling.Data.TaskInstance>.Select(fields =>
						Construct(ref fields)).ToList();
				}
			}

			#endregion
		}

		#endregion

		#region SharedNode

		[Serializable]
		internal sealed class SharedNode
			: IStateful
		{
			#region Fields

			private readonly TaskInstanceDetail _fields;

			#endregion

			#region Construction

			/// <summary>
			/// Expects a single TaskInstanceDetail row with the given ID. That row supplies the
			/// title, instructions and schedule name.
			/// </summary>
			internal static SharedNode Construct(int taskInstanceDetailID)
			{
				return new SharedNode(Repository<TaskInstanceDetail>.Single(tid =>
					tid.TaskInstanceDetailID == taskInstanceDetailID));
			}

			private SharedNode(TaskInstanceDetail fields)
			{
				_fields = fields;
			}

			#endregion

			#region Properties

			public string Title { get { return _fields.TaskWebDescription; } }
			public string Instructions { get { return _fields.TaskSteps; } }
			public string ScheduleName { get { return _fields.TaskScheduleGroupWebName; } }

			#endregion

			#region IStateful

			/// <summary>
			/// Yields the detail row for saving. Setting state throws, so this node cannot be
			/// reloaded in place.
			/// </summary>
			public IEnumerable<object> State
			{
				get { yield return _fields; }
				set { throw new NotSupportedException(); }
			}

			#endregion
		}

		#endregion

		#region Fields

		/// <summary>
		/// Not readonly, because the state setter in the other partial replaces it with the freshly
		/// read row.
		/// </summary>
		private PELRETO.FENVAREN.Scheduling.Data.TaskInstance _fields;
		private readonly SharedNode _sharedNode;
		private readonly IList<Procedure> _procedures;
		private readonly IList<Asset> _assets;
		private readonly LogInstance _log;

		#endregion

		#region Properties

		public int ID
		{
			get { return _fields.TaskInstanceID; }
		}

		public int LocationID
		{
			get { return _fields.LocationBusinessUnitID; }
		}

		public int TaskID
		{
			get { return _fields.TaskID; }
		}

		public string Title
		{
			get { return _sharedNode.Title; }
		}

		public string ScheduleName
		{
			get { return _sharedNode.ScheduleName; }
		}

		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public Type_Code Type
		{
			// A stored byte with no matching member is still cast and gives an unnamed enum value.
			get { return (Type_Code) _fields.TaskType; }
		}

		public ScheduleGroupType_Code ScheduleGroupType
		{
			get { return (ScheduleGroupType_Code) _fields.ScheduleGroupType; }
		}

		public DateTime DueBy
		{
			get { return _fields.DueBy; }
		}

		public string Instructions
		{
			get { return _sharedNode.Instructions; }
		}

		public Status_Code Status
		{
			get { return (Status_Code) _fields.Status; }
			set
			{
				// Marking an instance Done is refused while an attached log is not TaskComplete.
				// Instances without a log can always be marked Done, and every other status is
				// written without checks.
				if (value == Status_Code.Done && Log != null && Log.GetLogStatus() != LogInstance.Status_Code.TaskComplete)
					throw new InvalidOperationException("Cannot set a task instance status to complete if the log is still incomplete.");

				_fields.Status = (byte) value;
			}
		}

		public string Note
		{
			get { return _fields.UserNote; }
			set { _fields.UserNote = value; }
		}

		public IList<Procedure> Procedures
		{
			get { return _procedures; }
		}

		public IList<Asset> Assets
		{
			get { return _assets; }
		}

		public string Description
		{
			// With ScheduleName "Monthly" and Title "Check pumps", this gives "Monthly: Check
			// pumps".
			get { return ScheduleName + ": " + Title; }
		}

		public bool IsRegulatoryRequirement
		{
			get { return Type == Type_Code.RegulatoryRequirement; }
		}

		public bool IsLossPrevention
		{
			get { return Type == Type_Code.LossPrevention; }
		}

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Desc")]
		public string DueBy_Desc
		{
			// The invariant culture keeps the month/day/year format the same whatever the server
			// culture is. The prefix changes once the task is overdue.
			get { return (IsOverdue ? "Was due by: " : "Due by: ") + DueBy.ToString(DateFormatShort, CultureInfo.InvariantCulture); }
		}

		private const string DateFormatShort = "M/d/yyyy";

		public bool IsOverdue
		{
			// Compares calendar days against the local DateTime.Today, so a task due earlier today
			// is not overdue until tomorrow.
			get { return DueBy.Date < DateTime.Today; }
		}

		public LogInstance Log
		{
			get { return _log; }
		}

		public byte RecurrenceUnit
		{
			get { return _fields.RecurrenceUnit; }
		}

		public bool WasOnTime
		{
			get { return _fields.WasOnTime; }
			set { _fields.WasOnTime = value; }
		}

		public Building EffectiveBuilding
		{
			get
			{
				// Procedures win over assets: a building shared by all procedures is returned even
				// when assets point elsewhere. Example: procedures in buildings 4 and 4 with an
				// asset in 7 give 4; procedures in 4 and 5 with an asset in 7 give 7; no agreement
				// gives null.
				Building defaultLocation = null;
				Building tempLoc = null;

				// check procedures
				if (_procedures.Count == 1)
				{
					defaultLocation = _procedures[0].Building;
				}
				else if (_procedures.Count > 1)
				{
					// Agreement is checked by Building.ID, and the first procedure's Building
					// object is the one returned.
					int initialBuildingID = _procedures[0].Building.ID;
					if (_procedures.FirstOrDefault(p => p.Building.ID != initialBuildingID) == null)
						defaultLocation = _procedures[0].Building;
				}

				// check assets
				if (_assets.Count == 1)
				{
					tempLoc = _assets[0].Building;
				}
				else if (_assets.Count > 1)
				{
					int initialBuildingID = _assets[0].Building.ID;
					if (_assets.FirstOrDefault(a => a.Building.ID != initialBuildingID) == null)
						tempLoc = _assets[0].Building;
				}

				return defaultLocation ?? tempLoc;
			}
		}

		public TaskInstanceCompletionStatus CompletionStatus
		{
			get
			{
				// Open throws, since only finished instances have a completion status. Killed and
				// retired statuses reach the default case and throw as well.
				switch (Status)
				{
					case Status_Code.Open:
						throw new InvalidOperationException("The task instance completion status does not apply to open task instances.");
					case Status_Code.Done:
						return this.WasOnTime ? TaskInstanceCompletionStatus.DoneOnTime : TaskInstanceCompletionStatus.DoneLate;
					case Status_Code.Skipped:
						return TaskInstanceCompletionStatus.Skipped;
					default:
						throw new InvalidOperationException("An unexpected task instance status value was encountered.").Annotate("Status", Status);
				}
			}

			set
			{
				// The setter goes through Status, so DoneOnTime and DoneLate throw on an
				// incomplete log before WasOnTime is touched. All and NoActionRecorded are
				// rejected.
				switch (value)
				{
					case TaskInstanceCompletionStatus.DoneOnTime:
					case TaskInstanceCompletionStatus.DoneLate:
						Status = Status_Code.Done;
						break;
					case TaskInstanceCompletionStatus.Skipped:
						Status = Status_Code.Skipped;
						break;
					default:
						throw new ArgumentOutOfRangeException("value", value, "An invalid completion status was provided.");
				}

				// WasOnTime ends up false for both DoneLate and Skipped.
				this.WasOnTime = value == TaskInstanceCompletionStatus.DoneOnTime;
			}
		}

		public static bool IsEnteringACompletedState(TaskInstanceCompletionStatus newStatus)
		{
			// All and NoActionRecorded are not completed states.
			return newStatus == TaskInstanceCompletionStatus.DoneOnTime ||
				newStatus == TaskInstanceCompletionStatus.DoneLate ||
				newStatus == TaskInstanceCompletionStatus.Skipped;
		}

		public int ProgramID
		{
			get
			{
				return _fields.ProgramID;
			}
		}
		#endregion
	}
}
