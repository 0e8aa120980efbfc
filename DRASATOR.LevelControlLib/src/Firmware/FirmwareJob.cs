/*
 * Holds one firmware job: a function code, payload strings, raw bytes to and from the device, and
 * control flags. The constructor sets the function code, data, outgoing bytes, and the optional
 * file size and firmware type. Callers assign the other fields directly.
 */
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.LevelControlLib.Firmware
{
  public class FirmwareJob : DRASATOR.DTMLib.Firmware.FirmwareJob
  {
    public FunctionCodes FunctionCode;
    public string Data;
    public string Reply;
    public byte[] ToDevice;
    public byte[] FromDevice;
    public bool NoReponse;
    public bool withCRC;
    public bool LastJob;
    public bool ReselectTransporthandler;
    public uint NumberOfBytesUploadData;

    public bool IsLastDownloadJob;
    public bool IsResetJob;
    public int? DownloadFileSize;
    public ushort? FWType;
    public bool ForceSetActiveDevice = false;

    public FirmwareJob(string fnm, string description, int address, SerialNumber serialNumber,
      FunctionCodes fc, string data, byte[] toDevice, int? downloadFileSize = null, ushort? fwType = null)
      : base(fnm, description, address, serialNumber)
    {
      this.FunctionCode = fc;
      this.Data = data;
      this.ToDevice = toDevice;
      this.DownloadFileSize = downloadFileSize;
      this.FWType = fwType;
    }
  }
}
