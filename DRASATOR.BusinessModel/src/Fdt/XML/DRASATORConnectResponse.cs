/*
 * Abstract connect response whose communication reference is found on the ConnectResponse tag.
 * OnLoaded clears the cached reference through the base, then reads communicationError. XML writes
 * the reference and, only when one is set, the error.
 */
using System.Text;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public abstract class DRASATORConnectResponse : Communication
  {
    public DRASATORConnectResponse(Manager manager, string nms, string schemafile)
        : base(manager, nms, schemafile)
    {
    }

    protected override string CommunicationReferencePath
    {
      get { return "ConnectResponse"; }
    }

    public override string XML
    {
      get
      {
        StringBuilder.Length = 0;
        StringBuilder.Append("<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"> ");
        StringBuilder.Append("<ConnectResponse communicationReference=\"");
        StringBuilder.Append(CommunicationReference);

        // Adding the error first closes the reference attribute, and the final append closes
        // whichever attribute comes last. For example, reference "r" with error "E1" gives
        // communicationReference="r" communicationError="E1"/>.
        if (!string.IsNullOrEmpty(mCommunicationError))
        {
          StringBuilder.Append("\" communicationError=\"");
          StringBuilder.Append(mCommunicationError);
        }

        StringBuilder.Append("\"/></FDT>");
        return StringBuilder.ToString();
      }
    }


    /// <summary>
    /// Calls the base first, so a reference cached before reloading is refreshed.
    /// </summary>
    protected override void OnLoaded()
    {
      base.OnLoaded();
      string ci = Attr("/FDT/ConnectResponse", "communicationError");
      if (ci != null)
      {
        // An absent attribute keeps the earlier error text instead of clearing it.
        mCommunicationError = ci;
      }
    }
  }
}
