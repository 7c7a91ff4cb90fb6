using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted DateQuestion.
  /// </summary>
  [Serializable]
  public sealed class DateQuestion : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DateQuestion" /> class.
    /// </summary>
    public DateQuestion()
    {
    }

    /// <summary>
    /// Gets or sets the date question's log question ID.
    /// </summary>
    /// <value>The date question's log question ID.</value>
    public int LogQuestionID { get; set; }

    /// <summary>
    /// Gets or sets the date question's control type.
    /// </summary>
    /// <value>The date question's control type.</value>
    public byte ControlType { get; set; }

    /// <summary>
    /// Gets or sets whether the date question has auto fill enabled.
    /// </summary>
    /// <value><see langword="true" /> if the date question has auto fill enabled, otherwise <see langword="false" />.</value>
    public bool IsAutoFill { get; set; }

    /// <summary>
    /// Gets or sets the date question's auto fill offset.
    /// </summary>
    /// <value>The date question's auto fill offset.</value>
    public byte AutoFillOffset { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateQuestion" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private DateQuestion(SerializationInfo info, StreamingContext context)
    {
      // All four keys are required on read; none of them is nullable.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LogQuestionID = info.GetInt32("LogQuestionID");
      this.ControlType = info.GetByte("ControlType");
      this.IsAutoFill = info.GetBoolean("IsAutoFill");
      // AutoFillOffset is a byte, so it is limited to 0 through 255 and cannot be negative.
      this.AutoFillOffset = info.GetByte("AutoFillOffset");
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

      // Keep each key and its value type in step with the constructor reads.
      info.AddValue("LogQuestionID", this.LogQuestionID);
      info.AddValue("ControlType", this.ControlType);
      info.AddValue("IsAutoFill", this.IsAutoFill);
      info.AddValue("AutoFillOffset", this.AutoFillOffset);
    }
  }
}
