/*
 * Concrete LevelControlLib data exchange request carrying data text, a data type, a variable name
 * and a wait time. XML adds the last three as extra attributes on the request element, and the
 * data text becomes the byteArray. OnLoaded reads all four back after the base steps.
 */
using System;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.XML;
using Ixmetia.ProtocolContract;
using Ixmetia.DTMKit.DeviceDescription;
using Manager = Ixmetia.DTMKit.XML.Manager;

namespace DRASATOR.BusinessModel.Fdt.XML.LevelControlLib
{
  public class TransactionRequest : DRASATORTransactionRequest
  {
    public TransactionRequest(Manager manager) : base(manager, Communication.XMLNms, Communication.CommunicationSchema) { }

    public override string DataAsString
    {
      get { return Data; }
    }

    private string mData;
    private ParameterDataType mDataType;
    private int mWaitAfterSeconds;
    private string mMapToVariable = "";

    public int WaitAfterSeconds
    {
      get { return mWaitAfterSeconds; }
      set { mWaitAfterSeconds = value; }
    }

    public string MapToVariable
    {
      get { return mMapToVariable; }
      set { mMapToVariable = value; }
    }

    public ParameterDataType DataType
    {
      get { return mDataType; }
      set { mDataType = value; }
    }

    public string Data
    {
      get { return mData; }
      set { mData = value; }
    }

    protected override string AdditionalDataExchangeRequestInformation
    {
      get
      {
        // The enum and the int are written with ToString, so WaitAfterSeconds 5 gives
        // waitAfterSeconds="5". MapToVariable is inserted as it stands.
        return string.Format("dataType=\"{0}\" mapToVariable=\"{1}\" waitAfterSeconds=\"{2}\"", DataType.ToString(), MapToVariable, WaitAfterSeconds.ToString());
      }
    }

    protected override void OnLoaded()
    {
      base.OnLoaded();

      string xpath = "/FDT/" + mNodename + "/fdt:CommunicationData";

      string ci = Attr(xpath, "byteArray");
      if (ci != null)
      {
        // A missing byteArray keeps the earlier data.
        mData = ci;

      }

      xpath = "/FDT/" + mNodename;

      ci = Attr(xpath, "dataType");
      // Runs even when the attribute is absent, in which case ParseDataType receives null.
      DataType = ParameterDataTypeUtil.ParseDataType(ci);

      ci = Attr(xpath, "mapToVariable");
      // An absent attribute resets the value to empty rather than keeping the old one.
      MapToVariable = (ci == null) ? "" : ci;

      this.WaitAfterSeconds = this.GetWaitAfterSeconds(mNodename);
    }

    private int GetWaitAfterSeconds(string nodename)
    {
      string ci = Attr("/FDT/" + mNodename, "waitAfterSeconds");
      if (ci != null)
      {
        try
        {
          // For example, "12" gives 12. Text that is not a number, such as "abc", is logged below
          // and falls through to 0 instead of aborting the load.
          return int.Parse(ci);
        }
        catch (Exception ex)
        {
          KitLogger.GetErrorLogger().Error("Error on parsing 'waitAfterSeconds' of TransactionRequest", ex);
        }
      }

      // Also the result when the attribute is missing.
      return 0;
    }

  }
}
