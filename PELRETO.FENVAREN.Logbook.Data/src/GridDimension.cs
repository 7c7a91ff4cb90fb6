using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted GridDimension.
  /// </summary>
  [Serializable]
  public sealed class GridDimension : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GridDimension" /> class.
    /// </summary>
    public GridDimension()
    {
    }

    /// <summary>
    /// Gets or sets the grid dimension's log question ID.
    /// </summary>
    /// <value>The grid dimension's log question ID.</value>
    public int LogQuestionID { get; set; }

    /// <summary>
    /// Gets or sets the grid dimension's log grid dimension ID.
    /// </summary>
    /// <value>The grid dimension's log grid dimension ID.</value>
    public short LogGridDimensionID { get; set; }

    /// <summary>
    /// Gets or sets the grid dimension's log sub question ID.
    /// </summary>
    /// <value>The grid dimension's log sub question ID.</value>
    public int LogSubQuestionID { get; set; }

    /// <summary>
    /// Gets or sets the grid dimension's sort order.
    /// </summary>
    /// <value>The grid dimension's sort order.</value>
    public short SortOrder { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="GridDimension" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private GridDimension(SerializationInfo info, StreamingContext context)
    {
      // Every key read here must have been written by GetObjectData under the same name.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LogQuestionID = info.GetInt32("LogQuestionID");
      // Here LogGridDimensionID is a non-nullable short, unlike the nullable one on Answer.
      this.LogGridDimensionID = info.GetInt16("LogGridDimensionID");
      this.LogSubQuestionID = info.GetInt32("LogSubQuestionID");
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

      // The key names and their short or int types must match the Get calls in the constructor.
      info.AddValue("LogQuestionID", this.LogQuestionID);
      info.AddValue("LogGridDimensionID", this.LogGridDimensionID);
      info.AddValue("LogSubQuestionID", this.LogSubQuestionID);
      info.AddValue("SortOrder", this.SortOrder);
    }
  }
}
