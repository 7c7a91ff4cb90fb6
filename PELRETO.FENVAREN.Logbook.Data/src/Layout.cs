using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted Layout.
  /// </summary>
  [Serializable]
  [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces",
    Justification = "This name matches the table name.")]
  public sealed class Layout : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Layout" /> class.
    /// </summary>
    public Layout()
    {
    }

    /// <summary>
    /// Gets or sets the layout's layout ID.
    /// </summary>
    /// <value>The layout's layout ID.</value>
    public int LayoutID { get; set; }

    /// <summary>
    /// Gets or sets the layout's name.
    /// </summary>
    /// <value>The layout's name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the layout's description.
    /// </summary>
    /// <value>The layout's description.</value>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets whether this is the Layout marked as global default.
    /// </summary>
    /// <value><see langword="true" /> if this is the Layout marked as global default, otherwise <see langword="false" />.</value>
    public bool IsDefault { get; set; }

    /// <summary>
    /// Gets or sets whether the layout is a log instance layout.
    /// </summary>
    /// <value><see langword="true" /> if the layout is a log instance layout, otherwise <see langword="false" />.</value>
    public bool IsLogInstanceLayout { get; set; }

    /// <summary>
    /// Gets or sets whether the layout is a logbook layout.
    /// </summary>
    /// <value><see langword="true" /> if the layout is a logbook layout, otherwise <see langword="false" />.</value>
    public bool IsLogbookLayout { get; set; }

    /// <summary>
    /// Gets or sets whether the layout is active.
    /// </summary>
    /// <value><see langword="true" /> if the layout is active, otherwise <see langword="false" />.</value>
    public bool IsActive { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Layout" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private Layout(SerializationInfo info, StreamingContext context)
    {
      // Every key read here must be present in the stream; a missing one throws.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LayoutID = info.GetInt32("LayoutID");
      // Name and Description may be null; null strings round-trip as null.
      this.Name = info.GetString("Name");
      this.Description = info.GetString("Description");
      // The four flags are carried independently and nothing here keeps them consistent with each
      // other.
      this.IsDefault = info.GetBoolean("IsDefault");
      this.IsLogInstanceLayout = info.GetBoolean("IsLogInstanceLayout");
      this.IsLogbookLayout = info.GetBoolean("IsLogbookLayout");
      this.IsActive = info.GetBoolean("IsActive");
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

      // These key strings must match the constructor reads exactly.
      info.AddValue("LayoutID", this.LayoutID);
      info.AddValue("Name", this.Name);
      info.AddValue("Description", this.Description);
      info.AddValue("IsDefault", this.IsDefault);
      info.AddValue("IsLogInstanceLayout", this.IsLogInstanceLayout);
      info.AddValue("IsLogbookLayout", this.IsLogbookLayout);
      info.AddValue("IsActive", this.IsActive);
    }
  }
}
