using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted LayoutParameter.
  /// </summary>
  [Serializable]
  public sealed class LayoutParameter : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutParameter" /> class.
    /// </summary>
    public LayoutParameter()
    {
    }

    /// <summary>
    /// Gets or sets the layout parameter's layout revision ID.
    /// </summary>
    /// <value>The layout parameter's layout revision ID.</value>
    public int LayoutRevisionID { get; set; }

    /// <summary>
    /// Gets or sets the layout parameter's layout parameter ID.
    /// </summary>
    /// <value>The layout parameter's layout parameter ID.</value>
    public int LayoutParameterID { get; set; }

    /// <summary>
    /// Gets or sets the layout parameter's name.
    /// </summary>
    /// <value>The layout parameter's name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutParameter" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private LayoutParameter(SerializationInfo info, StreamingContext context)
    {
      // Every key read here must have been written by GetObjectData.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LayoutRevisionID = info.GetInt32("LayoutRevisionID");
      this.LayoutParameterID = info.GetInt32("LayoutParameterID");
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

      // The key names are the contract with the constructor; keep them identical.
      info.AddValue("LayoutRevisionID", this.LayoutRevisionID);
      info.AddValue("LayoutParameterID", this.LayoutParameterID);
      info.AddValue("Name", this.Name);
    }
  }
}
