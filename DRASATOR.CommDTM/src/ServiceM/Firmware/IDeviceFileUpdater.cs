using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.ServiceM;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    /// <summary>
    /// Builds a device file before it is transferred. The return value and the callback decide what
    /// is actually sent.
    /// </summary>
    public interface IDeviceFileUpdater
    {
        /// <summary>
        /// Creates the device file.
        /// </summary>
        /// <param name="deviceFileInfo">The device file information.</param>
        /// <param name="dtmFirmwareStandard">The DTM firmware standard.</param>
        /// <param name="firmwareTimings">The firmware timings.</param>
        /// <param name="protocolTimings">The protocol timings.</param>
        /// <param name="updateCallback">The update callback.</param>
        /// <returns>
        /// true, if the generated file shall be transferred to the device, else false.
        /// </returns>
        bool UpdateDeviceFile(DeviceFileInfo deviceFileInfo, DTMFirmwareStandard dtmFirmwareStandard,
            FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings,
            Action<bool, DeviceFileInfo> updateCallback);
    }
}
