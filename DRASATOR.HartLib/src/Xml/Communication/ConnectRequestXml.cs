/*
 * Builds the HART connect request XML with the target's short address, filled in by the online
 * manager before the XML is read.
 */
using System.Text;
using Ixmetia.DTMKit.XML;
using DRASATOR.BusinessModel.Fdt.XML;

namespace DRASATOR.HartLib.Xml.Communication
{
  /// <summary>
  /// Class representing the connect request message
  /// in HART protocol context
  /// </summary>
  public class ConnectRequestXml : DRASATORConnectRequest
  {
    private int mShortAddress;

    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="manager">xml manager reference.</param>
    public ConnectRequestXml(Ixmetia.DTMKit.XML.Manager manager)
      : base(manager, Communication.XMLNms, Communication.CommunicationSchema)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Short address
    /// </summary>
    public int ShortAddress
    {
      get { return mShortAddress; }
      set { mShortAddress = value; }
    }

    #endregion

    public override string XML
    {
      get
      {
        // The inherited builder is reused, so it is emptied each time; every read of XML produces
        // a fresh document.
        StringBuilder.Length = 0;
        StringBuilder.AppendFormat("<FDT xmlns=\"x-schema:{0}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">", SchemaFile);
        // Escaping the tag keeps characters such as quotes or ampersands from breaking the
        // attribute.
        StringBuilder.AppendFormat("    <ConnectRequest fdt:tag=\"{0}\">", System.Security.SecurityElement.Escape(Tag));
        // The short address is written as a plain decimal integer.
        StringBuilder.AppendFormat("        <ShortAddress shortAddress=\"{0}\" />", ShortAddress);
        StringBuilder.AppendFormat("    </ConnectRequest>");
        StringBuilder.Append("</FDT>");

        return StringBuilder.ToString();
      }
    }

  }
}
