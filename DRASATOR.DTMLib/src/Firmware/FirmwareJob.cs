/*
 * Base for firmware jobs sent to one device address. The constructor keeps the bare file name, a
 * description with the full path appended, and the serial number. The public fields hold retry,
 * polling and result flags.
 */
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.Trace;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.DTMLib.Firmware
{
  public abstract class FirmwareJob : DeviceJob
  {
    #region Eigenschaften
    public SerialNumber SerialNumber;

    #endregion

    #region Event Management

    public delegate void DoneDelegate(FirmwareJob job);

    public event DoneDelegate DoneEvent;
    #endregion

    protected FirmwareJob(string fnm, string description, int address, SerialNumber serialNumber)
    {
      Address = address;
      FileName = System.IO.Path.GetFileName(fnm);
      Description = description + ":" + fnm;
      SerialNumber = serialNumber;
    }

    /// <summary>
    /// The response text is not used; completion only notifies DoneEvent subscribers with this job.
    /// </summary>
    public override void Done(string response)
    {
      if (DoneEvent != null) DoneEvent(this);
    }

    public string FileName;
    public string Description;
    public int Address;
    public string Error;
    public bool Success;
    public int Retries;
    public bool Poll;
    public bool IgnoreErrors;
    public bool RebuildDevicetable;

  }
}
