/*
 * Holds an immutable key of task instance, procedure and building IDs, with value equality and
 * custom serialization. When Versioning.IsServing2011Interface is set, serialization outside
 * cloning is written under the TaskInstanceProcedure type. Deserialization in that mode reads the
 * building ID only from clone data and sets it to zero otherwise.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data
{
	[Serializable]
	public struct TaskInstanceBuilding : IEquatable<TaskInstanceBuilding>, ISerializable
	{
		readonly int _taskInstanceID;
		readonly int _procedureID;
		readonly int _buildingID;

		public TaskInstanceBuilding(int taskInstanceID, int procedureID, int buildingID)
		{
			_taskInstanceID = taskInstanceID;
			_procedureID = procedureID;
			_buildingID = buildingID;
		}

		public int TaskInstanceID
		{
			get
			{
				return _taskInstanceID;
			}
		}

		public int ProcedureID
		{
            get
			{
				return _procedureID;
			}
		}

		public int BuildingID
		{
			get
			{
				return _buildingID;
			}
		}

		/// <summary>
		/// XOR of the three IDs keeps equal values on equal hashes but ignores field order, e.g.
		/// (1,2,3) and (3,2,1) both give 0.
		/// </summary>
		public override int GetHashCode()
		{
			return TaskInstanceID ^ ProcedureID ^ BuildingID;
		}

		public override bool Equals(object obj)
		{
			// The nullable cast yields null for null or any object that is not a boxed
			// TaskInstanceBuilding, so those compare unequal.
			TaskInstanceBuilding? other = obj as TaskInstanceBuilding?;

			return null != other && Equals(other.Value);
		}

		public bool Equals(TaskInstanceBuilding other)
		{
			return other.TaskInstanceID == TaskInstanceID
				&& other.ProcedureID == ProcedureID
				&& other.BuildingID == BuildingID;
		}

		/// <summary>
		/// Both operators call the typed Equals overload, so comparing two structs does not box
		/// either of them.
		/// </summary>
		public static bool operator ==(TaskInstanceBuilding left, TaskInstanceBuilding right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TaskInstanceBuilding left, TaskInstanceBuilding right)
		{
			return !left.Equals(right);
		}

		#region ISerializable Members
		/// <summary>
		/// The formatter calls this constructor, which must read the same names GetObjectData
		/// writes.
		/// </summary>
		TaskInstanceBuilding(SerializationInfo info, StreamingContext context)
		{
			if (null == info)
				throw new ArgumentNullException("info");

			if (Versioning.IsServing2011Interface)
			{
				_taskInstanceID = info.GetInt32("TaskInstanceID");
				_procedureID = info.GetInt32("ProcedureID");
				// The 2011 format has no building, so it reads back as zero; clones store it.
				_buildingID = context.State == StreamingContextStates.Clone ? info.GetInt32("BuildingID") : 0;
			}
			else
			{
				_taskInstanceID = info.GetInt32("TaskInstanceID");
				_procedureID = info.GetInt32("ProcedureID");
				_buildingID = info.GetInt32("BuildingID");
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (null == info)
				throw new ArgumentNullException("info");

			if (Versioning.IsServing2011Interface)
			{
				// Outside cloning, the receiver is told to build a TaskInstanceProcedure, while
				// clones keep this type.
				if (context.State != StreamingContextStates.Clone)
				{
					info.SetType(typeof(TaskInstanceProcedure));
				}
				info.AddValue("TaskInstanceID", _taskInstanceID);
				info.AddValue("ProcedureID", _procedureID);
				info.AddValue("BuildingID", _buildingID);
			}
			else
			{
				info.AddValue("TaskInstanceID", _taskInstanceID);
				info.AddValue("ProcedureID", _procedureID);
				info.AddValue("BuildingID", _buildingID);
			}
		}
		#endregion
	}
}
