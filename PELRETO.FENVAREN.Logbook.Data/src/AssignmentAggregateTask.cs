using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted AssignmentAggregateTask.
  /// </summary>
  [Serializable]
  public sealed class AssignmentAggregateTask : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AssignmentAggregateTask" /> class.
    /// </summary>
    public AssignmentAggregateTask()
    {
    }

    /// <summary>
    /// Gets or sets the assignment aggregate task's assignment ID.
    /// </summary>
    /// <value>The assignment aggregate task's assignment ID.</value>
    public int AssignmentID { get; set; }

    /// <summary>
    /// Gets or sets the assignment aggregate task's task ID.
    /// </summary>
    /// <value>The assignment aggregate task's task ID.</value>
    public int TaskID { get; set; }

    /// <summary>
    /// Gets or sets the assignment aggregate task's task short name,
    /// via the assignment's override if present.
    /// </summary>
    /// <value>The assignment aggregate task's task short name, via the assignment's override if present.</value>
    public string TaskShortName { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssignmentAggregateTask" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private AssignmentAggregateTask(SerializationInfo info, StreamingContext context)
    {
      // All three keys are required on read; TaskID here is a plain int, so unlike Assignment it
      // cannot carry null.
      if (info == null)
        throw new ArgumentNullException("info");

      this.AssignmentID = info.GetInt32("AssignmentID");
      this.TaskID = info.GetInt32("TaskID");
      // TaskShortName may be null and round-trips as null.
      this.TaskShortName = info.GetString("TaskShortName");
    }

    /// <summary>
    /// Populates a <see cref="SerializationInfo" /> object
    /// with the data needed to serialize this instance.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new ArgumentNullException("info");

      // Any key renamed here must also be renamed in the constructor, or deserialization throws.
      info.AddValue("AssignmentID", this.AssignmentID);
      info.AddValue("TaskID", this.TaskID);
      info.AddValue("TaskShortName", this.TaskShortName);
    }
  }
}
