#region Imports

using DRASATOR.CommDTM.PumpDrive.Communication.Reel;
using DRASATOR.DTMLib.Communication;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;

#endregion

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    /// <summary>
    /// Executer for device ios for firmware download via reel.
    /// Contains a device io handler which will be provided to firmware download, so that during
    /// firmware download all device ios will be transmitted only via reel protocol not via Modbus or BACnet.
    /// </summary>
    public class FirmwareDownloadExecuterReel
    {
        #region Fields

        /// <summary>
        /// All requests go through this handler, so while the download runs they stay on the reel
        /// protocol even if Modbus or BACnet is configured.
        /// </summary>
        private DeviceIOHandlerReel mDeviceIOHandler;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructs instance of <see cref="FirmwareDownloadExecuterReel"/>.
        /// </summary>
        /// <param name="deviceIOHandlerReel">Instance of reel device io handler. Will be used to execute a device io.</param>
        public FirmwareDownloadExecuterReel(DeviceIOHandlerReel deviceIOHandlerReel)
        {
            mDeviceIOHandler = deviceIOHandlerReel;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Executes a device io request via reel protocol.
        /// </summary>
        /// <param name="id">device id</param>
        /// <param name="codes">function codes</param>
        /// <param name="bytes">bytes to send</param>
        /// <param name="noresponse">true if no response expected</param>
        /// <param name="protocolSettings">currently not used</param>
        /// <param name="error">error message of the device io</param>
        /// <param name="hdr">header of the response</param>
        /// <returns>byte[] containing received data or null</returns>
        public byte[] Execute(int id, FunctionCodes codes, byte[] bytes, bool noresponse, ProtocolSettings protocolSettings, ref string error, ref byte[] hdr)
        {
            // protocolSettings is deliberately not forwarded; error and hdr are filled in by the
            // handler for the caller to read.
            return mDeviceIOHandler.IO(id, codes, bytes, noresponse, ref error, ref hdr);
        }

        #endregion
    }
}
