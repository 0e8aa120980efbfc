/*
 * Abstract disconnect response built like the connect response, with the reference looked up on
 * the DisconnectResponse tag. OnLoaded clears the cached reference through the base and picks up
 * communicationError. XML writes the error only when one is set.
 */
using System.Text;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public abstract class DRASATORDisconnectResponse : Communication
  {
    public DRASATORDisconnectResponse(Manager manager, string nms, string schemafile)
        : base(manager, nms, schemafile)
    {
    }

    protected override string CommunicationReferencePath
    {
      get { return "DisconnectResponse"; }
    }

    public override string XML
    {
      get
      {
        StringBuilder.Length = 0;
        StringBuilder.Append("<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"> ");
        StringBuilder.Append("<DisconnectResponse communicationReference=\"");
        StringBuilder.Append(CommunicationReference);

        // A null or empty error leaves out the communicationError attribute entirely; otherwise
        // the reference attribute is closed before the error is added.
        if (!string.IsNullOrEmpty(mCommunicationError))
        {
          StringBuilder.Append("\" communicationError=\"");
          StringBuilder.Append(mCommunicationError);
        }

        StringBuilder.Append("\"/></FDT>");
        return StringBuilder.ToString();
      }
    }

    protected override void OnLoaded()
    {
      base.OnLoaded();

      string ci = Attr("/FDT/DisconnectResponse", "communicationError");
      if (ci != null)
      {
        // An absent attribute keeps the earlier error value.
        mCommunicationError = ci;
      }
    }
  }
}
