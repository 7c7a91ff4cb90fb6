using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted AssignmentParameterValue.
  /// </summary>
  [Serializable]
  public sealed class AssignmentParameterValue : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AssignmentParameterValue" /> class.
    /// </summary>
    public AssignmentParameterValue()
    {
    }

    /// <summary>
    /// Gets or sets the assignment parameter value's assignment ID.
    /// </summary>
    /// <value>The assignment parameter value's assignment ID.</value>
    public int AssignmentID { get; set; }

    /// <summary>
    /// Gets or sets whether the assignment parameter value is a logbook layout value.
    /// </summary>
    /// <value><see langword="true" /> if the assignment parameter value is a logbook layout value, otherwise <see langword="false" />.</value>
    public bool IsLogbookLayout { get; set; }

    /// <summary>
    /// Gets or sets the assignment parameter value's layout parameter ID.
    /// </summary>
    /// <value>The assignment parameter value's layout parameter ID.</value>
    public int LayoutParameterID { get; set; }

    /// <summary>
    /// Gets or sets the assignment parameter value's parameter value.
    /// </summary>
    /// <value>The assignment parameter value's parameter value.</value>
    public string ParameterValue { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssignmentParameterValue" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private AssignmentParameterValue(SerializationInfo info, StreamingContext context)
    {
      // Every key read here must have been written by GetObjectData; a missing key throws rather
      // than defaulting.
      if (info == null)
        throw new ArgumentNullException("info");

      this.AssignmentID = info.GetInt32("AssignmentID");
      // The IsLogbookLayout flag is carried alongside the ID rather than derived from it.
      this.IsLogbookLayout = info.GetBoolean("IsLogbookLayout");
      this.LayoutParameterID = info.GetInt32("LayoutParameterID");
      // ParameterValue is a free string and may be null; it round-trips unchanged.
      this.ParameterValue = info.GetString("ParameterValue");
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

      // These key names are the serialized contract with the constructor; change both together.
      info.AddValue("AssignmentID", this.AssignmentID);
      info.AddValue("IsLogbookLayout", this.IsLogbookLayout);
      info.AddValue("LayoutParameterID", this.LayoutParameterID);
      info.AddValue("ParameterValue", this.ParameterValue);
    }
  }
}
