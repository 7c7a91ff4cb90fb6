using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted AssignmentAggregate.
  /// </summary>
  [Serializable]
  public sealed class AssignmentAggregate : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AssignmentAggregate" /> class.
    /// </summary>
    public AssignmentAggregate()
    {
    }

    /// <summary>
    /// Gets or sets the assignment aggregate's assignment ID.
    /// </summary>
    /// <value>The assignment aggregate's assignment ID.</value>
    public int AssignmentID { get; set; }

    /// <summary>
    /// Gets or sets the assignment aggregate's task name override.
    /// </summary>
    /// <value>The assignment aggregate's task name override.</value>
    public string OverrideTaskName { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssignmentAggregate" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private AssignmentAggregate(SerializationInfo info, StreamingContext context)
    {
      // Both fields must be present in the stream; a missing key makes the Get call throw instead
      // of leaving a default.
      if (info == null)
        throw new ArgumentNullException("info");

      this.AssignmentID = info.GetInt32("AssignmentID");
      // OverrideTaskName may be null; a null string is stored and read back as null.
      this.OverrideTaskName = info.GetString("OverrideTaskName");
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

      // These keys form the wire contract with the constructor above, so keep their names in step.
      info.AddValue("AssignmentID", this.AssignmentID);
      info.AddValue("OverrideTaskName", this.OverrideTaskName);
    }
  }
}
