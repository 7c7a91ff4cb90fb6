using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted LayoutQuestionGroup.
  /// </summary>
  [Serializable]
  public sealed class LayoutQuestionGroup : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutQuestionGroup" /> class.
    /// </summary>
    public LayoutQuestionGroup()
    {
    }

    /// <summary>
    /// Gets or sets the layout question group's layout revision ID.
    /// </summary>
    /// <value>The layout question group's layout revision ID.</value>
    public int LayoutRevisionID { get; set; }

    /// <summary>
    /// Gets or sets the layout question group's layout question group ID.
    /// </summary>
    /// <value>The layout question group's layout question group ID.</value>
    public int LayoutQuestionGroupID { get; set; }

    /// <summary>
    /// Gets or sets the layout question group's name.
    /// </summary>
    /// <value>The layout question group's name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutQuestionGroup" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private LayoutQuestionGroup(SerializationInfo info, StreamingContext context)
    {
      // All three keys are required on read; a missing one throws.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LayoutRevisionID = info.GetInt32("LayoutRevisionID");
      this.LayoutQuestionGroupID = info.GetInt32("LayoutQuestionGroupID");
      // Name may be null and round-trips as null.
      this.Name = info.GetString("Name");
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

      // These key strings must match the reads in the constructor.
      info.AddValue("LayoutRevisionID", this.LayoutRevisionID);
      info.AddValue("LayoutQuestionGroupID", this.LayoutQuestionGroupID);
      info.AddValue("Name", this.Name);
    }
  }
}
