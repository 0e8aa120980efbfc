/*
 * Device parameter document holding a slave address and an FDT tag. BusInformation writes the
 * address into a SlaveAddress element. OnLoaded reads the address and the tag back through
 * x:-prefixed paths.
 */
using System.Text;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  public class XmlParameters : XMLParameters
  {
    public XmlParameters(Manager manager) : base(manager) { }

    /// <summary>
    /// Stays -1 until it is set or loaded, and is written as -1 in that case.
    /// </summary>
    private int mSlaveAddress = -1;
    private string mFdtTag = "";

    protected override string BusInformation
    {
      get
      {
        var sb = new StringBuilder();
        sb.Append("<BusInformation>");
        sb.AppendFormat("<SlaveAddress slaveAddress=\"{0}\"/>", mSlaveAddress);
        sb.Append("</BusInformation>");
        return sb.ToString();
      }
    }

    public int SlaveAddress
    {
      get { return mSlaveAddress; }
      set { mSlaveAddress = value; }
    }

    public string FdtTag
    {
      get { return mFdtTag; }
    }

    protected override void OnLoaded()
    {
      var xpath = "/x:FDT/x:DtmDevice/x:BusInformation/x:SlaveAddress";
      string ci = Attr(xpath, "slaveAddress");
      if (ci != null)
      {
        // int.Parse throws on non-numeric text, which stops the rest of the load.
        mSlaveAddress = int.Parse(ci);
      }

      xpath = "/x:FDT/x:DtmDevice";
      ci = Attr(xpath, "fdt:tag");
      if (ci != null)
      {
        // A missing tag leaves the empty default or the earlier value.
        mFdtTag = ci;
      }
    }

  }
}
