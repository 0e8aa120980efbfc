/*
 * Abstract connect request. On load it reads a tag from /FDT/ConnectRequest, and XML writes a
 * ConnectRequest element carrying that tag. Its OnLoaded does not call the base, so a
 * communication reference cached before reloading stays in place.
 */
using System.Text;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public abstract class DRASATORConnectRequest : Communication
  {
    public DRASATORConnectRequest(Manager manager, string nms, string schemafile)
        : base(manager, nms, schemafile)
    {
    }

    private string mTag;

    protected override void OnLoaded()
    {
      string tag = this.Attr("/FDT/ConnectRequest", "tag");
      if (tag != null)
      {
        // A missing attribute leaves the previous tag unchanged.
        this.mTag = tag;
      }
    }

    public string Tag
    {
      get { return mTag; }
      set { mTag = value; }
    }

    protected override string CommunicationReferencePath
    {
      get { return ""; }
    }

    public override string XML
    {
      get
      {
        // The tag is escaped for the attribute.
        StringBuilder.Length = 0;
        StringBuilder.Append("<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"> ");
        StringBuilder.Append("<ConnectRequest tag=\"");
        // SecurityElement.Escape returns null for a null tag, and appending null adds nothing, so
        // the attribute is written empty.
        StringBuilder.Append(System.Security.SecurityElement.Escape(mTag));
        StringBuilder.Append("\"/></FDT>");
        return StringBuilder.ToString();
      }
    }
  }
}
