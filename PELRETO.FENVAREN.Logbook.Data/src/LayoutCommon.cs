using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.XPath;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted LayoutCommon.
  /// </summary>
  [Serializable]
  public sealed class LayoutCommon : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutCommon" /> class.
    /// </summary>
    public LayoutCommon()
    {
    }

    /// <summary>
    /// Gets or sets the layout common's layout common ID.
    /// </summary>
    /// <value>The layout common's layout common ID.</value>
    public int LayoutCommonID { get; set; }

    /// <summary>
    /// Gets or sets the layout common's name.
    /// </summary>
    /// <value>The layout common's name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the layout ommon's XSLT.
    /// </summary>
    /// <value>The layout ommon's XSLT.</value>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="XSLT",
      Justification = "This matches the field name on the table.")]
    public XmlReader XSLT { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutCommon" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private LayoutCommon(SerializationInfo info, StreamingContext context)
    {
      // All three keys are required on read.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LayoutCommonID = info.GetInt32("LayoutCommonID");
      this.Name = info.GetString("Name");
      // The XSLT value is fetched as an object of type XmlReader and cast. A null written below
      // comes back as null.
      this.XSLT = (XmlReader) info.GetValue("XSLT", typeof(XmlReader));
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

      // These keys and the XmlReader value type must match the reads in the constructor.
      info.AddValue("LayoutCommonID", this.LayoutCommonID);
      info.AddValue("Name", this.Name);
      // The XmlReader is added as an object value, so it must be serializable by the formatter in
      // use.
      info.AddValue("XSLT", this.XSLT);
    }
  }
}
