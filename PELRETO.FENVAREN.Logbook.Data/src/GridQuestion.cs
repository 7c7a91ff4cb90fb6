using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted GridQuestion.
  /// </summary>
  [Serializable]
  public sealed class GridQuestion : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GridQuestion" /> class.
    /// </summary>
    public GridQuestion()
    {
    }

    /// <summary>
    /// Gets or sets the grid question's log question ID.
    /// </summary>
    /// <value>The grid question's log question ID.</value>
    public int LogQuestionID { get; set; }

    /// <summary>
    /// Gets or sets the grid question's control type.
    /// </summary>
    /// <value>The grid question's control type.</value>
    public byte ControlType { get; set; }

    /// <summary>
    /// Gets or sets the grid question's initial width.
    /// </summary>
    /// <value>The grid question's initial width.</value>
    public byte InitialWidth { get; set; }

    /// <summary>
    /// Gets or sets the grid question's initial height.
    /// </summary>
    /// <value>The grid question's initial height.</value>
    public byte InitialHeight { get; set; }

    /// <summary>
    /// Gets or sets the grid question's default x axis log grid dimension ID.
    /// </summary>
    /// <value>The grid question's default x axis log grid dimension ID.</value>
    public short? DefaultXAxisLogGridDimensionID { get; set; }

    /// <summary>
    /// Gets or sets the grid question's default y axis log grid dimension ID.
    /// </summary>
    /// <value>The grid question's default y axis log grid dimension ID.</value>
    public short? DefaultYAxisLogGridDimensionID { get; set; }

    /// <summary>
    /// Gets or sets whether the grid is horizontal by default.
    /// </summary>
    /// <value><see langword="true" /> if the grid is horizontal by default, otherwise <see langword="false" />.</value>
    public bool IsDefaultOrientationHorizontal { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="GridQuestion" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private GridQuestion(SerializationInfo info, StreamingContext context)
    {
      // All seven keys are required; only the two default-axis IDs may carry null.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LogQuestionID = info.GetInt32("LogQuestionID");
      this.ControlType = info.GetByte("ControlType");
      // Width and height are bytes, so each is limited to 0 through 255.
      this.InitialWidth = info.GetByte("InitialWidth");
      this.InitialHeight = info.GetByte("InitialHeight");
      // The default axes are optional, so a null written below must be read back through the
      // nullable helper.
      this.DefaultXAxisLogGridDimensionID = info.GetNullableInt16("DefaultXAxisLogGridDimensionID");
      this.DefaultYAxisLogGridDimensionID = info.GetNullableInt16("DefaultYAxisLogGridDimensionID");
      this.IsDefaultOrientationHorizontal = info.GetBoolean("IsDefaultOrientationHorizontal");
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

      // The key names are the wire contract with the constructor; rename both sides together.
      info.AddValue("LogQuestionID", this.LogQuestionID);
      info.AddValue("ControlType", this.ControlType);
      info.AddValue("InitialWidth", this.InitialWidth);
      info.AddValue("InitialHeight", this.InitialHeight);
      // The nullable axis IDs are boxed, so an unset axis is written as null rather than 0.
      info.AddValue("DefaultXAxisLogGridDimensionID", this.DefaultXAxisLogGridDimensionID);
      info.AddValue("DefaultYAxisLogGridDimensionID", this.DefaultYAxisLogGridDimensionID);
      info.AddValue("IsDefaultOrientationHorizontal", this.IsDefaultOrientationHorizontal);
    }
  }
}
