using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted AssignmentQuestionLayout.
  /// </summary>
  [Serializable]
  public sealed class AssignmentQuestionLayout : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AssignmentQuestionLayout" /> class.
    /// </summary>
    public AssignmentQuestionLayout()
    {
    }

    /// <summary>
    /// Gets or sets the assignment question layout's assignment ID.
    /// </summary>
    /// <value>The assignment question layout's assignment ID.</value>
    public int AssignmentID { get; set; }

    /// <summary>
    /// Gets or sets whether the assignment question layout is a logbook layout question.
    /// </summary>
    /// <value><see langword="true" /> if the assignment question layout is a logbook layout question, otherwise <see langword="false" />.</value>
    public bool IsLogbookLayout { get; set; }

    /// <summary>
    /// Gets or sets the assignment question layout's log template question ID.
    /// </summary>
    /// <value>The assignment question layout's log template question ID.</value>
    public int LogTemplateQuestionID { get; set; }

    /// <summary>
    /// Gets or sets the assignment question layout's sort order.
    /// </summary>
    /// <value>The assignment question layout's sort order.</value>
    public short SortOrder { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssignmentQuestionLayout" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private AssignmentQuestionLayout(SerializationInfo info, StreamingContext context)
    {
      // All four keys are required; a missing one makes its Get call throw.
      if (info == null)
        throw new ArgumentNullException("info");

      this.AssignmentID = info.GetInt32("AssignmentID");
      this.IsLogbookLayout = info.GetBoolean("IsLogbookLayout");
      this.LogTemplateQuestionID = info.GetInt32("LogTemplateQuestionID");
      // SortOrder is an Int16 on both sides; the read must stay GetInt16 to match the short
      // written below.
      this.SortOrder = info.GetInt16("SortOrder");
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

      // The key strings and their value types must stay in step with the reads in the constructor.
      info.AddValue("AssignmentID", this.AssignmentID);
      info.AddValue("IsLogbookLayout", this.IsLogbookLayout);
      info.AddValue("LogTemplateQuestionID", this.LogTemplateQuestionID);
      info.AddValue("SortOrder", this.SortOrder);
    }
  }
}
