/*
 * Puts task instances into groups keyed by program ID and effective building, then orders the
 * groups for display by program-feature name and then building name. CreateTaskGroupsFromInstances
 * searches the groups built so far for each instance, so instances keep their input order within a
 * group. The sort uses Compare, which looks up names through Codes.ProgramFeatures and falls back
 * to CompareBuildingsForSchedulePage on ties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using PELRETO.FENVAREN.Customers;

namespace PELRETO.FENVAREN.Scheduling
{
	public class TaskGroup
	{
		#region Constructors

		// Need this signature to comply with the generic constraint on EntityList
		internal TaskGroup() { }

		public TaskGroup(int programFeature, Building building)
		{
			_programFeature = programFeature;
			_building = building;
		}

		#endregion

		#region Fields

		/// <summary>
		/// The field is readonly, so callers add to and remove from this same list through
		/// TaskInstances and it is never replaced.
		/// </summary>
		private readonly IList<TaskInstance> _taskInstances = new List<TaskInstance>();
		private int _programFeature;
		private Building _building;

		#endregion

		#region Properties

		public IList<TaskInstance> TaskInstances
		{
			get { return _taskInstances; }
		}

		public int ProgramFeature
		{
			get { return _programFeature; }
			set { _programFeature = value; }
		}

		public Building Building
		{
			get { return _building; }
			set { _building = value; }
		}

		#endregion

		[SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification="The message is correct...")]
		public static IList<TaskGroup> CreateTaskGroupsFromInstances(IList<TaskInstance> instances)
		{
			if (instances == null)
			{
				throw new ArgumentNullException("The list of task instances cannot be null");
			}

			List<TaskGroup> taskGroups = new List<TaskGroup>();

			foreach (TaskInstance instance in instances)
			{
				// A group matches only on both program ID and building. A new group is made only
				// when none matches, so at most one ever matches and SingleOrDefault cannot find
				// two. Example: instances (P1,B1), (P2,B1), (P1,B1) give two groups, the first
				// holding two instances.
				TaskGroup taskGroup = taskGroups.SingleOrDefault(tgrp => tgrp.ProgramFeature == instance.ProgramID && tgrp.Building == instance.EffectiveBuilding);

				if (taskGroup == null)
				{
					TaskGroup newGroup = new TaskGroup(instance.ProgramID, instance.EffectiveBuilding);
					newGroup.TaskInstances.Add(instance);
					taskGroups.Add(newGroup);
				}
				else
				{
					taskGroup.TaskInstances.Add(instance);
				}
			}

			taskGroups.Sort(Compare);

			return taskGroups;
		}

		[SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison", MessageId = "System.String.Compare(System.String,System.String,System.StringComparison)", Justification="Comparison option is correct...")]
		private static int Compare(TaskGroup tg1, TaskGroup tg2)
		{
			// Null groups sort before non-null ones, and two nulls compare equal.
			if (tg1 == null)
			{
				if (tg2 == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (tg2 == null)
				{
					return 1;
				}
				else
				{
					// A program ID with no entry in Codes.ProgramFeatures makes the dictionary
					// indexer throw KeyNotFoundException.
					string pftile1 = Codes.ProgramFeatures[tg1.ProgramFeature];
					string pftile2 = Codes.ProgramFeatures[tg2.ProgramFeature];

					// The comparison is culture-aware and ignores case, so "Fire Alarm" and "fire
					// alarm" tie and fall through to the building comparison.
					int pftileComparison = String.Compare(pftile1, pftile2, StringComparison.CurrentCultureIgnoreCase);
					if (pftileComparison != 0)
					{
						return pftileComparison;
					}
					else
					{
						return CompareBuildingsForSchedulePage(tg1.Building, tg2.Building);
					}
				}
			}
		}

		[SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison", MessageId = "System.String.Compare(System.String,System.String,System.StringComparison)", Justification="Comparison option is correct...")]
		private static int CompareBuildingsForSchedulePage(Building building1, Building building2)
		{
			// Uses the same null ordering as Compare: a missing building sorts first.
			if (building1 == null)
			{
				if (building2 == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (building2 == null)
				{
					return 1;
				}
				else
				{
					return String.Compare(building1.Name, building2.Name, StringComparison.CurrentCultureIgnoreCase);
				}
			}
		}
	}
}
