/*
 * Abstract disconnect request whose reference is looked up on the DisconnectRequest tag. It writes
 * a single DisconnectRequest element carrying that reference. It has no load step of its own, so
 * the base OnLoaded clears the cached reference.
 */
using System.Text;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public abstract class DRASATORDisconnectRequest : Communication
  {
    public DRASATORDisconnectRequest(Manager manager, string nms, string schemafile)
        : base(manager, nms, schemafile)
    {
    }

    protected override string CommunicationReferencePath
    {
      get { return "DisconnectRequest"; }
    }


    public override string XML
    {
      get
      {
        StringBuilder.Length = 0;
        StringBuilder.Append("<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"> ");
        StringBuilder.Append("<DisconnectRequest communicationReference=\"");
        // A null reference appends nothing, leaving the attribute empty.
        StringBuilder.Append(CommunicationReference);
        StringBuilder.Append("\"/></FDT>");
        return StringBuilder.ToString();
      }
    }
  }
}
