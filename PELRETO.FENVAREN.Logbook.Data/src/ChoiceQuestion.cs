using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted ChoiceQuestion.
  /// </summary>
  [Serializable]
  public sealed class ChoiceQuestion : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ChoiceQuestion" /> class.
    /// </summary>
    public ChoiceQuestion()
    {
    }

    /// <summary>
    /// Gets or sets the choice question's log question ID.
    /// </summary>
    /// <value>The choice question's log question ID.</value>
    public int LogQuestionID { get; set; }

    /// <summary>
    /// Gets or sets the choice question's control type.
    /// </summary>
    /// <value>The choice question's control type.</value>
    public byte ControlType { get; set; }

    /// <summary>
    /// Gets or sets the choice question's default question option ID.
    /// </summary>
    /// <value>The choice question's default question option ID.</value>
    public int? DefaultQuestionOptionID { get; set; }

    /// <summary>
    /// Gets or sets the choice question's answer label.
    /// </summary>
    /// <value>The choice question's answer label.</value>
    public string AnswerLabel { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChoiceQuestion" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private ChoiceQuestion(SerializationInfo info, StreamingContext context)
    {
      // Each key read here must be written by GetObjectData under the same name.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LogQuestionID = info.GetInt32("LogQuestionID");
      // ControlType is a single byte; reading it with a wider getter would not match the byte
      // written below.
      this.ControlType = info.GetByte("ControlType");
      // A missing default option travels as null, so it must be read through the nullable helper.
      this.DefaultQuestionOptionID = info.GetNullableInt32("DefaultQuestionOptionID");
      this.AnswerLabel = info.GetString("AnswerLabel");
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

      // The key names and types form the contract with the constructor above.
      info.AddValue("LogQuestionID", this.LogQuestionID);
      info.AddValue("ControlType", this.ControlType);
      info.AddValue("DefaultQuestionOptionID", this.DefaultQuestionOptionID);
      info.AddValue("AnswerLabel", this.AnswerLabel);
    }
  }
}
