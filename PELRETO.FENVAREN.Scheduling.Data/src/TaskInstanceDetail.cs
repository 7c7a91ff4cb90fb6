using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data
{
    /// <summary>
    /// Object carrying representation of a task instance detail.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "FUTURE: Fix this.")]
    public struct TaskInstanceDetail : ISerializable
    {
        // Store in private readonly fields & expose getters to ensure readonly behaviour. 
        readonly int _taskInstanceDetailID;
        readonly int _taskID;
        readonly string _taskWebDescription;
        readonly string _taskSteps;
        readonly int _taskStepsCheckSum;
        readonly string _taskScheduleGroupWebName;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskInstanceDetail"/> structure.
        /// </summary>
        /// <param name="taskInstanceDetailID">Unique identifier of the database row that this object represents.</param>
        /// <param name="taskID">ID of the task associated with this task instance.</param>
        /// <param name="taskWebDescription">A custom description of this task of practice.</param>
        /// <param name="taskSteps">Provides a captured snapshot of the current steps in the task or practice.</param>
        /// <param name="taskStepsCheckSum">Checksum of the task steps.</param>
        /// <param name="taskScheduleGroupWebName">Name of task schedule group for schedule group filter feature.</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "CheckSum", Justification = "This matches the field name.")]
        public TaskInstanceDetail(int taskInstanceDetailID, int taskID, string taskWebDescription, string taskSteps, int taskStepsCheckSum, string taskScheduleGroupWebName)
        {
            // The values are stored exactly as given, without checks. Null strings and zero or
            // negative IDs are accepted and are serialized as they are.
            _taskInstanceDetailID = taskInstanceDetailID;
            _taskID = taskID;
            _taskWebDescription = taskWebDescription;
            _taskSteps = taskSteps;
            _taskStepsCheckSum = taskStepsCheckSum;
            _taskScheduleGroupWebName = taskScheduleGroupWebName;
        }

        /// <summary>
        /// Gets a unique identifier of the database row that this object represents.
        /// </summary>
        public int TaskInstanceDetailID { get { return _taskInstanceDetailID; } }

        /// <summary>
        /// Gets the ID of the task associated with this task instance.
        /// </summary>
        public int TaskID { get { return _taskID; } }

        /// <summary>
        /// Gets a custom description of this task of practice.
        /// </summary>
        public string TaskWebDescription { get { return _taskWebDescription; } }

        /// <summary>
        /// Gets a captured snapshot of the current steps in the task or practice.
        /// </summary>
        public string TaskSteps { get { return _taskSteps; } }

        /// <summary>
        /// Gets the checksum of the task steps.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "CheckSum", Justification = "This matches the field name.")]
        public int TaskStepsCheckSum { get { return _taskStepsCheckSum; } }

        /// <summary>
        /// Gets the name of task schedule group, for schedule group filter selection.
        /// </summary>
        public string TaskScheduleGroupWebName { get { return _taskScheduleGroupWebName; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskInstanceDetail"/> struct using deserialization.
        /// </summary>
        /// <param name="info">The object to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        private TaskInstanceDetail(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected up front, so a bad call fails with a clear argument error
            // before any field is read.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The same flag chooses the key set in GetObjectData, so a stream is read back
            // correctly only when this flag has the value it had when the stream was written.
            if (Versioning.IsServing2011Interface)
            {
                // Every field is assigned in each branch because a struct constructor must set all
                // fields before it returns.
                _taskInstanceDetailID = info.GetInt32("TaskInstanceDetailID");
                _taskID = info.GetInt32("TaskID");
                _taskWebDescription = info.GetString("TaskWebDescription");
                _taskSteps = info.GetString("TaskSteps");
                _taskStepsCheckSum = info.GetInt32("TaskStepsCheckSum");
                _taskScheduleGroupWebName = info.GetString("TaskScheduleGroupWebName");
            }
            else
            {
                // The legacy layout stores the row ID as TaskInstanceSharedID, the description as
                // Title, the steps as Steps and the group name as PlanName. TaskID and
                // TaskStepsCheckSum keep the same names in both layouts.
                _taskInstanceDetailID = info.GetInt32("TaskInstanceSharedID");
                _taskID = info.GetInt32("TaskID");
                _taskWebDescription = info.GetString("Title");
                _taskSteps = info.GetString("Steps");
                _taskStepsCheckSum = info.GetInt32("TaskStepsCheckSum");
                _taskScheduleGroupWebName = info.GetString("PlanName");
            }
        }

        /// <summary>
        /// Stores in the target SerializationInfo object, all the data contained in this instance, so it can be recreated later, using the
        /// private constructor.
        /// </summary>
        /// <param name="info">A SerializationInfo object containing the information required to serialize the TaskInstanceDetail instance.</param>
        /// <param name="context">The StreamingContext structure representing the source and destination of a serialized stream associated with the
        /// TaskInstanceDetail instance.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected here for the same reason as in the constructor.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The current layout writes under the property names and keeps the real type. The
            // legacy layout renames the keys so older clients can still read the record.
            if (Versioning.IsServing2011Interface)
            {
                info.AddValue("TaskInstanceDetailID", _taskInstanceDetailID);
                info.AddValue("TaskID", _taskID);
                info.AddValue("TaskWebDescription", _taskWebDescription);
                info.AddValue("TaskSteps", _taskSteps);
                info.AddValue("TaskStepsCheckSum", _taskStepsCheckSum);
                info.AddValue("TaskScheduleGroupWebName", _taskScheduleGroupWebName);
            }
            else
            {
                // Unless crossing app domains, serialize as the old data type so that older clients can deserialize it.
                if (context.State != StreamingContextStates.CrossAppDomain)
                {
                    // The stream names TaskInstanceShared as its type, so an older client rebuilds
                    // its own type from the legacy field names written below. Skipped for
                    // cross-app-domain copies, where both sides have this struct and read it back
                    // through the private constructor.
                    info.SetType(typeof(TaskInstanceShared));
                }

                // The legacy names must mirror the else branch of the deserialization constructor
                // one for one. Renaming any key here without changing it there, or the reverse,
                // makes GetInt32 or GetString throw SerializationException for the missing entry.
                info.AddValue("TaskInstanceSharedID", _taskInstanceDetailID);
                info.AddValue("TaskID", _taskID);
                info.AddValue("Title", _taskWebDescription);
                info.AddValue("Steps", _taskSteps);
                info.AddValue("TaskStepsCheckSum", _taskStepsCheckSum);
                info.AddValue("PlanName", _taskScheduleGroupWebName);
            }
        }
    }
}
