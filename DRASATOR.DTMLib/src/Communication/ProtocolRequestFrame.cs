using System;
using System.Text;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Struct representing a MIM request frame to send.
    /// </summary>
    public struct ProtocolRequestFrame
    {
        public int Address;
        public int FunctionCode;
        public string Data;
        public byte[] DownloadData;
        public SerialNumber SerialNumber;

        public int? DownloadFileSize;

        /// <summary>
        /// Firmware Files have a file type, which has to be send at the first part of the firmware, so the device knows what the file is containing.
        /// Example: if you upload firmware to your pump, the MIM_MasterProtocol sends MIM_Frames. Since Firmware Download is the Command to update the firmware, this struct represents one part/frame of the whole Firmware (before getting cut in 32 Byte blocks for the mim protocol frames). This parameter has to be set only by the first frame, since the device will check, if your first frame holds the correct file type, which depends on the device type you want to upload the firmware. Setting this parameter is ok, since it is not processed for other Firmware Download frames. The actual downloading of the firmware is controlled in FWH.Correction or FWH.Measurement which controls at the moment if this parameter is set and uses it accoridnginly, which creates the MIM_Frame and sends it.
        /// </summary>
        public ushort? FWFileType;

        /// <summary>
        /// Leaves all download fields null, so ToString prints none of the download parts for plain
        /// requests.
        /// </summary>
        public ProtocolRequestFrame(int address, SerialNumber serialNumber, int functionCode, string data)
        {
            this.Address = address;
            this.FunctionCode = functionCode;
            this.Data = data;
            this.DownloadData = null;
            this.DownloadFileSize = null;
            this.FWFileType = null;
            this.SerialNumber = serialNumber;
        }

        /// <summary>
        /// FWFileType is only meant for the first firmware frame; later frames may carry it too
        /// because it is not processed for them.
        /// </summary>
        public ProtocolRequestFrame(int address, SerialNumber serialNumber, int functionCode, string data,
            byte[] downloadData, int? downloadFileSize = null, ushort? fwType = null)
        {
            this.Address = address;
            this.FunctionCode = functionCode;
            this.Data = data;
            this.DownloadData = downloadData;
            this.DownloadFileSize = downloadFileSize;
            this.FWFileType = fwType;
            this.SerialNumber = serialNumber;
        }

        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            // The fields are appended with no separator between them, e.g.
            // "Address=5SerialNumber=123FunctionCode=7".
            strBuilder.AppendFormat("Address={0}", Address);
            // Falls back to an empty string when there is no serial number, so ToString never
            // fails on a missing one.
            strBuilder.AppendFormat("SerialNumber={0}", SerialNumber != null && SerialNumber.IsNumberAvailable ? SerialNumber.Number : "");
            strBuilder.AppendFormat("FunctionCode={0}", FunctionCode);
            strBuilder.AppendFormat("Data={0}", Data);

            if (DownloadFileSize.HasValue)
                strBuilder.AppendFormat("DownloadFileSize={0}", DownloadFileSize.Value);
            if (FWFileType.HasValue)
                strBuilder.AppendFormat("FWFileType={0}", FWFileType.Value);

            if (DownloadData != null)
            {
                strBuilder.Append("DownloadData=");
                foreach (byte data in DownloadData)
                {
                    // Each byte becomes two lowercase hex digits plus a colon, e.g. bytes 0x0A,
                    // 0xFF give "0a:ff:", with a trailing colon.
                    strBuilder.AppendFormat("{0:x2}:", data);
                }
            }
            return strBuilder.ToString();
        }
    }
}
