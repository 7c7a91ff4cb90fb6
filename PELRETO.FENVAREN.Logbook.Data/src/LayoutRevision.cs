using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.XPath;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
  /// <summary>
  /// Represents data about a persisted LayoutRevision.
  /// </summary>
  [Serializable]
  public sealed class LayoutRevision : ISerializable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutRevision" /> class.
    /// </summary>
    public LayoutRevision()
    {
    }

    /// <summary>
    /// Gets or sets the layout revision's layout ID.
    /// </summary>
    /// <value>The layout revision's layout ID.</value>
    public int LayoutID { get; set; }

    /// <summary>
    /// Gets or sets the layout revision's layout revision ID.
    /// </summary>
    /// <value>The layout revision's layout revision ID.</value>
    public int LayoutRevisionID { get; set; }

    /// <summary>
    /// Gets or sets the layout revision's HTML XSLT.
    /// </summary>
    /// <value>The layout revision's HTML XSLT.</value>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="XSLT",
      Justification = "This matches the field name on the table.")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="HTML",
      Justification = "This matches the field name on the table.")]
    [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores",
      Justification = "This matches the field name on the table.")]
    public XmlReader XSLT_HTML { get; set; }

    /// <summary>
    /// Gets or sets the layout revision's XLS XSLT.
    /// </summary>
    /// <value>The layout revision's XLS XSLT.</value>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="XSLT",
      Justification = "This matches the field name on the table.")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="XLS",
      Justification = "This matches the field name on the table.")]
    [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores",
      Justification = "This matches the field name on the table.")]
    public XmlReader XSLT_XLS { get; set; }

    /// <summary>
    /// Gets or sets the layout revision's PDF XSLT.
    /// </summary>
    /// <value>The layout revision's PDF XSLT.</value>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="XSLT",
      Justification = "This matches the field name on the table.")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="PDF",
      Justification = "This matches the field name on the table.")]
    [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores",
      Justification = "This matches the field name on the table.")]
    public XmlReader XSLT_PDF { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutRevision" /> class
    /// with the specified serialization information and streaming
    /// context.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The streaming context.</param>
    private LayoutRevision(SerializationInfo info, StreamingContext context)
    {
      // All five keys are required, but the three transform readers may each be null.
      if (info == null)
        throw new ArgumentNullException("info");

      this.LayoutID = info.GetInt32("LayoutID");
      this.LayoutRevisionID = info.GetInt32("LayoutRevisionID");
      // Each reader is fetched as an object of type XmlReader and cast. The three keys differ only
      // in suffix, so a swapped key string would silently mix up the outputs.
      this.XSLT_HTML = (XmlReader) info.GetValue("XSLT_HTML", typeof(XmlReader));
      this.XSLT_XLS = (XmlReader) info.GetValue("XSLT_XLS", typeof(XmlReader));
      this.XSLT_PDF = (XmlReader) info.GetValue("XSLT_PDF", typeof(XmlReader));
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

      // The key names and types here are the contract with the constructor reads.
      info.AddValue("LayoutID", this.LayoutID);
      info.AddValue("LayoutRevisionID", this.LayoutRevisionID);
      // The XmlReader values are added as objects, so each one must be serializable by the
      // formatter in use.
      info.AddValue("XSLT_HTML", this.XSLT_HTML);
      info.AddValue("XSLT_XLS", this.XSLT_XLS);
      info.AddValue("XSLT_PDF", this.XSLT_PDF);
    }
  }
}
