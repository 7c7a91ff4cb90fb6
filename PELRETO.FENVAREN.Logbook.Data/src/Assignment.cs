using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted Assignment.
  /// </summary>
  [Serializable]
  public sealed class Assignment : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Assignment" /> class.
    /// </summary>
    public Assignment()
    {
    }

    /// <summary>
    /// Gets or sets the assignment's assignment ID.
    /// </summary>
    /// <value>The assignment's assignment ID.</value>
    public int AssignmentID { get; set; }

    /// <summary>
    /// Gets or sets the assignment's business unit ID.
    /// </summary>
    /// <value>The assignment's business unit ID.</value>
    public int BusinessUnitID { get; set; }

    /// <summary>
    /// Gets or sets the assignment's task ID.
    /// </summary>
    /// <value>The assignment's task ID.</value>
    public int? TaskID { get; set; }

    /// <summary>
    /// Gets or sets whether the assignment is a current assignment.
    /// </summary>
    /// <value><see langword="true" /> if the assignment is a current assignment, otherwise <see langword="false" />.</value>
    public bool IsCurrent { get; set; }

    /// <summary>
    /// Gets or sets the assignment's log template ID.
    /// </summary>
    /// <value>The assignment's log template ID.</value>
    public int LogTemplateID { get; set; }

    /// <summary>
    /// Gets or sets the assignment's log instance layout ID.
    /// </summary>
    /// <value>The assignment's log instance layout ID.</value>
    public int LogInstanceLayoutID { get; set; }

    /// <summary>
    /// Gets or sets the assignment's logbook layout ID.
    /// </summary>
    /// <value>The assignment's logbook layout ID.</value>
    public int LogbookLayoutID { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Assignment" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private Assignment(SerializationInfo info, StreamingContext context)
    {
      // This constructor is the deserialization entry point. Every key it reads must have been
      // written by GetObjectData, or the Get calls throw.
      if (info == null)
        throw new ArgumentNullException("info");

      this.AssignmentID = info.GetInt32("AssignmentID");
      this.BusinessUnitID = info.GetInt32("BusinessUnitID");
      // TaskID is the only optional field, so a null written by GetObjectData must be read back
      // through the nullable helper.
      this.TaskID = info.GetNullableInt32("TaskID");
      this.IsCurrent = info.GetBoolean("IsCurrent");
      this.LogTemplateID = info.GetInt32("LogTemplateID");
      this.LogInstanceLayoutID = info.GetInt32("LogInstanceLayoutID");
      this.LogbookLayoutID = info.GetInt32("LogbookLayoutID");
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

      // The key strings double as the wire format and must match the reads in the constructor
      // exactly.
      info.AddValue("AssignmentID", this.AssignmentID);
      info.AddValue("BusinessUnitID", this.BusinessUnitID);
      // The nullable TaskID is boxed, so null goes out as null rather than 0; the reader expects
      // that.
      info.AddValue("TaskID", this.TaskID);
      info.AddValue("IsCurrent", this.IsCurrent);
      info.AddValue("LogTemplateID", this.LogTemplateID);
      info.AddValue("LogInstanceLayoutID", this.LogInstanceLayoutID);
      info.AddValue("LogbookLayoutID", this.LogbookLayoutID);
    }
  }
}
