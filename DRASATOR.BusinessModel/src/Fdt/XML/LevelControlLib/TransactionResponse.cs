/*
 * Concrete LevelControlLib data exchange response. After the base load, its data text is read from
 * the byteArray of fdt:CommunicationData, and it is written back through DataAsString.
 */
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML.LevelControlLib
{
  public class TransactionResponse : DRASATORTransactionResponse
  {
    public TransactionResponse(Manager manager) : base(manager, Communication.XMLNms, Communication.CommunicationSchema) { }

    public override string DataAsString
    {
      get { return Data; }
    }

    private string mData;

    public string Data
    {
      get { return mData; }
      set { mData = value; }
    }

    protected override void OnLoaded()
    {
      base.OnLoaded();

      var xpath = "/FDT/" + mNodename + "/fdt:CommunicationData";

      var ci = Attr(xpath, "byteArray");
      // An absent attribute keeps the earlier data.
      if (ci != null)
      {
        mData = ci;
      }
    }

  }
}
