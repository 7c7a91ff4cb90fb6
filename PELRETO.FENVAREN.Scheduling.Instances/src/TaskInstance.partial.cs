/*
 * Declares the persistent shell of TaskInstance: its enums, constructor, static registration, and
 * the IStateful members that persistence uses to save and reload it. Construct assembles an
 * instance from a stored row by reading its detail node, procedures, assets and optional log from
 * repositories. The static constructor registers the surrogate so that entity loads build
 * instances through it. Load and LoadFromLocationID fetch through the PersistenceManager, and Save
 * writes the row together with any log answers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using GALRALIX.LordaLin.SingleMalt;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;

using PELRETO.FENVAREN.Scheduling.Data;
using PELRETO.FENVAREN.Logbook;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Equipment;

namespace PELRETO.FENVAREN.Scheduling
{
	/// <summary>
	/// Provides an assembled view of a task instance.
	/// This implementation merges a persistent task instance with the associated,
	/// derived data that is useful to the user at the time a query is executed.
	/// </summary>
	[Serializable]
	public sealed partial class TaskInstance
		: IStateful<PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier>
	{
		#region Statuses

		/// <summary>
		/// Provides data enumerated as status types.
		/// </summary>
		public enum Status_Code
			: byte
		{
			/// <summary>
			/// Open starts at 1, so Done is stored as 2 and Skipped as 3. Every later member is a
			/// terminal status that CompletionStatus rejects.
			/// </summary>
			Open = 1,
			Done,
			Skipped,
			Killed_NoEquipmentOrBuildings,
			Killed_ScheduleStartDateChange,
			SystemRetired,
			Killed_TaskOrPlanOrScheduleDeactivation,
			Killed_FrequencyChange,
			Killed_LocationStatusChange,
			Killed_LocationOrChainDeactivation,
			Killed_OutsideOfRange,
			[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Unsubscription")]
			Killed_ProgramUnsubscription
		}

		/// <summary>
		/// Provides data enumerated as possible completion statuses.
		/// </summary>
		public enum TaskInstanceCompletionStatus : byte
		{
			All,			// For querying purposes only.
			DoneOnTime,
			DoneLate,
			Skipped,
			NoActionRecorded
		}

		#endregion

		#region Types

		/// <summary>
		/// Provides data enumerated as possible types.
		/// </summary>
		public enum Type_Code : byte
		{
			RegulatoryRequirement = 0,
			PreventiveMaintenance,
			Unspecified,
			LossPrevention
		}

		/// <summary>
		/// Provides data enumerated as activity types, cast from the stored ScheduleGroupType byte;
		/// 0 is a service.
		/// </summary>
		public enum ScheduleGroupType_Code : byte
		{
			Meeting = 1,
			Inspection,
			Task,
			Survey
		}

		#endregion

		#region Construction

		private TaskInstance(PELRETO.FENVAREN.Scheduling.Data.TaskInstance fields, SharedNode sharedNode, IList<Procedure> procedures, IList<Asset> assets, LogInstance log)
		{
			_fields = fields;
			_sharedNode = sharedNode;
			_procedures = procedures;
			_assets = assets;
			_log = log;
		}

		/// <summary>
		/// Runs once, before the first instance is created or a static member is used, and
		/// registers the surrogate with EntityFactory.
		/// </summary>
		static TaskInstance()
		{
			EntityFactory.Register<TaskInstance>(new TaskInstance.Surrogate());
		}

		#endregion

		#region IStateful members

		IEnumerable<object> IStateful.State
		{
			get
			{
				#region Save

				// The task row is yielded first, followed by every log answer when a log is
				// attached.
				yield return _fields;
				if (Log != null)
					foreach (object answer in Log.GetAllLogAnswers())
						yield return answer;

				#endregion
			}

			set
			{
				#region Load

				using (new LoadContext(value))
				{
					// Re-reads the row by the current ID from the supplied state, replacing
					// _fields. The attached log's state is then set to null inside the same
					// LoadContext.
					_fields = Repository<PELRETO.FENVAREN.Scheduling.Data.TaskInstance>.Single(ti => ti.TaskInstanceID == _fields.TaskInstanceID);
					if (_log != null)
						((IStateful) _log).State = null;
				}

				#endregion
			}
		}

		PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier IStateful<PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier>.Identifier
		{
			get { return new PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier(_fields.TaskInstanceID); }
		}

		#endregion

		#region Factories

		public static TaskInstance Construct(ref PELRETO.FENVAREN.Scheduling.Data.TaskInstance fields)
		{
			int taskInstanceID = fields.TaskInstanceID;
			SharedNode sharedNode = SharedNode.Construct(fields.TaskInstanceDetailID);
			// Each TaskInstanceBuilding row links one procedure. The result is an array, so
			// Procedures cannot grow or shrink, while Assets is a List that can.
			Procedure[] procedures = Repository<TaskInstanceBuilding>.Where(tip => tip.TaskInstanceID == taskInstanceID).Select(tip =>
				Procedure.FromProcedureID(tip.ProcedureID)).ToArray();
			List<Asset> assets = Repository<TaskInstanceAsset>.Where(tii => tii.TaskInstanceID == taskInstanceID).Select(tii =>
				Asset.FromItemID(tii.AssetID)).ToList();
			// A log is built only when the row has a log detail ID, and it is keyed by the task
			// instance ID.
			LogInstance log = fields.TaskInstanceLogDetailID.HasValue ? LogInstance.ConstructFromContext(new Logbook.Data.LogInstance.Identifier(taskInstanceID)) : null;

			return new TaskInstance(fields, sharedNode, procedures, assets, log);
		}

		public static IList<TaskInstance> ConstructAllForLocation(int locationID)
		{
			// Builds instances straight from the repository rows for the location, without going
			// through the PersistenceManager as LoadFromLocationID does.
			return Repository<PELRETO.FENVAREN.Scheduling.Data.TaskInstance>.Where(ti =>
			   ti.LocationBusinessUnitID == locationID).Select(fields => Construct(ref fields)).ToList();
		}

		#endregion

		#region Operations

		public static TaskInstance Load(int taskInstanceID)
		{
			return PersistenceManager<TaskInstance>.LoadEntity(new PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier(taskInstanceID));
		}

		public static IEnumerable<TaskInstance> LoadFromLocationID(int locationID)
		{
			return PersistenceManager<TaskInstance>.LoadSet(new PELRETO.FENVAREN.Scheduling.Data.TaskInstance.FromLocationCriteria(locationID));
		}

		public void Save()
		{
			PersistenceManager.Save<PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier>(this);
		}

		#endregion
	}
}
