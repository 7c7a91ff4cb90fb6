using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.XPath;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted Answer.
  /// </summary>
  [Serializable]
  public sealed class Answer : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Answer" /> class.
    /// </summary>
    public Answer()
    {
    }

    /// <summary>
    /// Gets or sets the answer's log answer ID.
    /// </summary>
    /// <value>The answer's log answer ID.</value>
    public int LogAnswerID { get; set; }

    /// <summary>
    /// Gets or sets the answer's log task instance detail ID.
    /// </summary>
    /// <value>The answer's log task instance detail ID.</value>
    public int TaskInstanceLogDetailID { get; set; }

    /// <summary>
    /// Gets or sets the answer's task instance ID.
    /// </summary>
    /// <value>The answer's task instance ID.</value>
    public int TaskInstanceID { get; set; }

    /// <summary>
    /// Gets or sets the answer's item ID.
    /// </summary>
    /// <value>The answer's item ID.</value>
    public int? ItemID { get; set; }

    /// <summary>
    /// Gets or sets the answer's procedure ID.
    /// </summary>
    /// <value>The answer's procedure ID.</value>
    public int? ProcedureID { get; set; }

    /// <summary>
    /// Gets or sets whether the answer is an answer for each other item or procedure.
    /// </summary>
    /// <value><see langword="true" /> if the answer is an answer for each other item or procedure, otherwise <see langword="false" />.</value>
    public bool IsAnswerForEach { get; set; }

    /// <summary>
    /// Gets or sets the answer's log question ID.
    /// </summary>
    /// <value>The answer's log question ID.</value>
    public int LogQuestionID { get; set; }

    /// <summary>
    /// Gets or sets the answer's log template revision question ID.
    /// </summary>
    /// <value>The answer's log template revision question ID.</value>
    public int LogTemplateRevisionQuestionID { get; set; }

    /// <summary>
    /// Gets or sets the answer's log grid dimension ID.
    /// </summary>
    /// <value>The answer's log grid dimension ID.</value>
    public short? LogGridDimensionID { get; set; }

    /// <summary>
    /// Gets or sets the answer's log grid sequence ID.
    /// </summary>
    /// <value>The answer's log grid sequence ID.</value>
    public short? LogGridSequenceID { get; set; }

    /// <summary>
    /// Gets or sets the answer's answer text.
    /// </summary>
    /// <value>The answer's answer text.</value>
    public string AnswerText { get; set; }

    /// <summary>
    /// Gets or sets the answer's external entry indicator.
    /// </summary>
    /// <value>The answer's external entry indicator.</value>
    public bool IsExternalEntry { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Answer" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private Answer(SerializationInfo info, StreamingContext context)
    {
      // Runtime serialization calls this constructor with the keys written by GetObjectData, so
      // each key string here must match one written there.
      if (info == null)
        throw new ArgumentNullException("info");

      // Both branches read the same twelve keys; they differ only in how the four nullable IDs are
      // read. The branch must agree with the one GetObjectData took when writing.
      if (Versioning.IsServing2011Interface)
      {
        this.LogAnswerID = info.GetInt32("LogAnswerID");
        this.TaskInstanceLogDetailID = info.GetInt32("TaskInstanceLogDetailID");
        this.TaskInstanceID = info.GetInt32("TaskInstanceID");
        // The legacy format carries these IDs as plain numbers (see the 0 substitution in
        // GetObjectData). These reads therefore go through the legacy helpers rather than the
        // nullable ones.
        this.ItemID = info.GetLegacyNullableInt32("ItemID");
        this.ProcedureID = info.GetLegacyNullableInt32("ProcedureID");
        this.IsAnswerForEach = info.GetBoolean("IsAnswerForEach");
        this.LogQuestionID = info.GetInt32("LogQuestionID");
        this.LogTemplateRevisionQuestionID = info.GetInt32("LogTemplateRevisionQuestionID");
        this.LogGridDimensionID = info.GetLegacyNullableInt16("LogGridDimensionID");
        this.LogGridSequenceID = info.GetLegacyNullableInt16("LogGridSequenceID");
        this.AnswerText = info.GetString("AnswerText");
        this.IsExternalEntry = info.GetBoolean("IsExternalEntry");
      }
      else
      {
        // In the current format a null ID is written as null itself, so a 0 read here is a real 0.
        this.LogAnswerID = info.GetInt32("LogAnswerID");
        this.TaskInstanceLogDetailID = info.GetInt32("TaskInstanceLogDetailID");
        this.TaskInstanceID = info.GetInt32("TaskInstanceID");
        this.ItemID = info.GetNullableInt32("ItemID");
        this.ProcedureID = info.GetNullableInt32("ProcedureID");
        this.IsAnswerForEach = info.GetBoolean("IsAnswerForEach");
        this.LogQuestionID = info.GetInt32("LogQuestionID");
        this.LogTemplateRevisionQuestionID = info.GetInt32("LogTemplateRevisionQuestionID");
        this.LogGridDimensionID = info.GetNullableInt16("LogGridDimensionID");
        this.LogGridSequenceID = info.GetNullableInt16("LogGridSequenceID");
        this.AnswerText = info.GetString("AnswerText");
        this.IsExternalEntry = info.GetBoolean("IsExternalEntry");
      }
    }

    /// <summary>
    /// Populates a <see cref="SerializationInfo" /> object
    /// with the data needed to serialize this instance.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Keys written here are the wire names. Renaming a property is harmless, but renaming a key
      // string stops the other side from finding the value.
      if (info == null)
        throw new ArgumentNullException("info");

      // The legacy branch must write the same key set as the current branch. Only the
      // representation of the nullable IDs differs.
      if (Versioning.IsServing2011Interface)
      {
        info.AddValue("LogAnswerID", this.LogAnswerID);
        info.AddValue("TaskInstanceLogDetailID", this.TaskInstanceLogDetailID);
        info.AddValue("TaskInstanceID", this.TaskInstanceID);
        // Null is written as 0 here, so in the legacy format an absent ID and an ID of 0 look the
        // same on the wire.
        info.AddValue("ItemID", this.ItemID ?? 0); // No unsigned integers...
        info.AddValue("ProcedureID", this.ProcedureID ?? 0); // No unsigned integers...
        info.AddValue("IsAnswerForEach", this.IsAnswerForEach);
        info.AddValue("LogQuestionID", this.LogQuestionID);
        info.AddValue("LogTemplateRevisionQuestionID", this.LogTemplateRevisionQuestionID);
        info.AddValue("LogGridDimensionID", this.LogGridDimensionID ?? 0); // No unsigned integers...
        info.AddValue("LogGridSequenceID", this.LogGridSequenceID ?? 0); // No unsigned integers...
        info.AddValue("AnswerText", this.AnswerText);
        info.AddValue("IsExternalEntry", this.IsExternalEntry);
      }
      else
      {
        info.AddValue("LogAnswerID", this.LogAnswerID);
        info.AddValue("TaskInstanceLogDetailID", this.TaskInstanceLogDetailID);
        info.AddValue("TaskInstanceID", this.TaskInstanceID);
        // Nullable values are boxed, so a missing ID travels as null rather than as 0.
        info.AddValue("ItemID", this.ItemID);
        info.AddValue("ProcedureID", this.ProcedureID);
        info.AddValue("IsAnswerForEach", this.IsAnswerForEach);
        info.AddValue("LogQuestionID", this.LogQuestionID);
        info.AddValue("LogTemplateRevisionQuestionID", this.LogTemplateRevisionQuestionID);
        info.AddValue("LogGridDimensionID", this.LogGridDimensionID);
        info.AddValue("LogGridSequenceID", this.LogGridSequenceID);
        info.AddValue("AnswerText", this.AnswerText);
        info.AddValue("IsExternalEntry", this.IsExternalEntry);
      }
    }

    /// <summary>
    /// Returns the value of this Answer as a string.
    /// </summary>
    /// <returns>The value of this Answer as a string.</returns>
    public override string ToString()
    {
      // Null optional IDs are omitted and AnswerText and IsExternalEntry never appear. Example:
      // "ID #5, TILD #7, TI #9, AnswerForEach: False, Q #3, LTRQ #4".
      List<string> properties = new List<string>();

      properties.Add("ID #" + this.LogAnswerID);
      properties.Add("TILD #" + this.TaskInstanceLogDetailID);
      properties.Add("TI #" + this.TaskInstanceID);

      if (this.ItemID.HasValue)
        properties.Add("Item #" + this.ItemID.Value);

      if (this.ProcedureID.HasValue)
        properties.Add("Proc #" + this.ProcedureID.Value);

      properties.Add("AnswerForEach: " + this.IsAnswerForEach);
      properties.Add("Q #" + this.LogQuestionID);
      properties.Add("LTRQ #" + this.LogTemplateRevisionQuestionID);

      if (this.LogGridDimensionID.HasValue)
        properties.Add("Dim #" + this.LogGridDimensionID.Value);

      if (this.LogGridSequenceID.HasValue)
        properties.Add("Seq #" + this.LogGridSequenceID.Value);

      // The parts are joined with ", " and no trailing separator. An answer that has only its
      // required fields still yields six entries.
      return string.Join(", ", properties);
    }
  }
}
