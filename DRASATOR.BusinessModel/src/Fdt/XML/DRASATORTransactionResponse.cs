/*
 * Abstract data exchange response bound to the DataExchangeResponse node. Loading runs the base
 * steps, then reads communicationError and passes the response attribute through Util.FromString
 * into ResponseHeader. XML writes the reference and the data string. It adds the error and the
 * header only when an error is set.
 */
using System.Text;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public abstract class DRASATORTransactionResponse : DRASATORTransaction
  {
    private byte[] mResponseHeader;
    private string mErrorInfo;

    public DRASATORTransactionResponse(Manager manager, string nms, string schemafile)
        : base(manager, "DataExchangeResponse", nms, schemafile)
    { }


    public byte[] ResponseHeader
    {
      get { return mResponseHeader; }
      set { mResponseHeader = value; }
    }


    public string ErrorInfo
    {
      get { return mErrorInfo; }
      set { mErrorInfo = value; }
    }


    protected override void OnLoaded()
    {
      base.OnLoaded();

      // Unlike the header, the error is replaced on every load and becomes null when the attribute
      // is absent.
      mErrorInfo = Attr("/FDT/" + mNodename, "communicationError");
      string ci = Attr("/FDT/" + mNodename, "response");
      if (ci != null)
      {
        // An absent response attribute keeps the earlier header.
        mResponseHeader = Util.FromString(ci);
      }
    }


    public override string XML
    {
      get
      {
        StringBuilder.Length = 0;
        // The namespace declarations are fixed text here and do not use Nms or SchemaFile.
        StringBuilder.Append("<FDT xmlns:modbus=\"x-schema:FDTModbusCommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">");
        StringBuilder.Append("<DataExchangeResponse communicationReference=\"");
        StringBuilder.Append(CommunicationReference);
        StringBuilder.Append("\" ");

        // The header is written only together with a non-empty error, converted back through
        // Util.ToString.
        if (ErrorInfo != null && ErrorInfo.Length > 0)
        {
          StringBuilder.Append(" communicationError=\"");
          StringBuilder.Append(ErrorInfo);
          StringBuilder.Append("\" response=\"");
          StringBuilder.Append(Util.ToString(ResponseHeader));
          StringBuilder.Append("\" ");
        }

        StringBuilder.Append("><fdt:CommunicationData byteArray=\"");
        StringBuilder.Append(DataAsString);
        StringBuilder.Append("\"/></DataExchangeResponse></FDT>");
        return StringBuilder.ToString();

      }
    }
  }
}
