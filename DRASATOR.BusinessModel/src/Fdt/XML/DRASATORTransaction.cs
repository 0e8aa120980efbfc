using Ixmetia.DTMKit.XML;

namespace DRASATOR.BusinessModel.Fdt.XML
{
  /// <summary>
  /// Base for data exchange messages: holds slave address and function code read from the element
  /// named by mNodename.
  /// </summary>
  public abstract class DRASATORTransaction : Communication
  {
    protected string mNodename;
    private int mFunctionCode;
    private int mSlaveAddress;

    public abstract string DataAsString { get; }

    public DRASATORTransaction(Manager _manager, string _nodename, string nms, string schemafile)
        : base(_manager, nms, schemafile)
    {
      mNodename = _nodename;
    }


    /// <summary>
    /// The element named by mNodename, so requests and responses are each looked up under
    /// their own root child.
    /// </summary>
    protected override string CommunicationReferencePath
    {
      get { return mNodename; }
    }

    /// <summary>
    /// Calls the base first, so a communication reference cached before reloading is refreshed.
    /// </summary>
    protected override void OnLoaded()
    {
      base.OnLoaded();
      string ci = Attr("/FDT/" + mNodename, "slaveAddress");
      if (ci != null)
      {
        // int.Parse throws on non-numeric text; a missing attribute leaves the previous value.
        mSlaveAddress = int.Parse(ci);
      }

      ci = Attr("/FDT/" + mNodename, "functionCode");
      if (ci != null)
      {
        mFunctionCode = int.Parse(ci);
      }

      ci = Attr("/FDT/" + mNodename, "slaveAddress");
      if (ci != null)
      {
        mSlaveAddress = int.Parse(ci);
      }

    }

    public int FunctionCode
    {
      get { return mFunctionCode; }
      set { mFunctionCode = value; }
    }


    public int SlaveAddress
    {
      get { return mSlaveAddress; }
      set { mSlaveAddress = value; }
    }

  }
}
