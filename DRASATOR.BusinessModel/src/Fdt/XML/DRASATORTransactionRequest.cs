/*
 * Abstract data exchange request with its node name fixed to DataExchangeRequest. XML writes the
 * slave address, function code, reference and any subclass attributes on that element. The data
 * string goes in the byteArray attribute of an fdt:CommunicationData child.
 */
using System.Text;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public abstract class DRASATORTransactionRequest : DRASATORTransaction
  {
    public DRASATORTransactionRequest(Manager manager, string nms, string schemafile)
        : base(manager, "DataExchangeRequest", nms, schemafile)
    { }

    /// <summary>
    /// Inserted as raw attribute text after communicationReference. Subclasses return ready-made
    /// attribute text, and the empty default leaves only a trailing space inside the tag.
    /// </summary>
    protected virtual string AdditionalDataExchangeRequestInformation
    {
      get { return ""; }
    }

    public override string XML
    {
      get
      {
        StringBuilder.Length = 0;

        StringBuilder.AppendFormat("<FDT xmlns:{0}=\"x-schema:{1}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">", Nms, SchemaFile);
        StringBuilder.AppendFormat("    <DataExchangeRequest slaveAddress=\"{0}\" functionCode=\"{1}\" communicationReference=\"{2}\" {3}>", SlaveAddress.ToString(), FunctionCode.ToString(), CommunicationReference, AdditionalDataExchangeRequestInformation);
        StringBuilder.AppendFormat("        <fdt:CommunicationData byteArray=\"{0}\"/>", DataAsString);
        StringBuilder.Append("          </DataExchangeRequest>");
        StringBuilder.Append("      </FDT>");

        return StringBuilder.ToString();
      }
    }
  }
}
