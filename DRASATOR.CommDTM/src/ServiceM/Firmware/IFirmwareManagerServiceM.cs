using System;
using DRASATOR.DTMLib.Loader;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DTMLib.Firmware.ServiceM;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    /// <summary>
    /// Interface for working with firmware serviceM.
    /// </summary>
    public interface IFirmwareManagerServiceM
    {

        /// <summary>
        /// Get firmware version for detected device.
        /// </summary>
        /// <param name="compatibilityVersion">Compatibility version for which firmware should load</param>
        /// <returns>Device configuration loaders</returns>
        IDeviceConfigLoaderCommDtm GetDeviceConfigLoaderCommDtm(string compatibilityVersion);

        /// <summary>
        /// Get firmware version for detected device. 
        /// </summary>
        /// <param name="deviceId">Connected device id</param>
        /// <param name="compatibilityVersion">Compatibility version for which firmware should load</param>
        /// <returns>Device configuration loaders</returns>
        IDeviceConfigLoaderCommDtm GetDeviceConfigLoaderCommDtm(int deviceId, string compatibilityVersion);       

        /// <summary>
        /// Update firmware file for binary update on current pump.
        /// </summary>
        /// <param name="mainDevice">Connected device.</param>
        /// <param name="deviceFileInfo">Local serviceM device file information</param>
        /// <param name="updateFirmwareVersion">Firmware version for update.</param>
        /// <param name="updateCallback">Callback parameters showing state of update:
        /// first and - successful update
        /// second - new file information component with updated version</param>
        /// <returns>Update state</returns>
        bool UpdateFileAsync(IDeviceMain mainDevice, DeviceFileInfo deviceFileInfo, string updateFirmwareVersion, Action<bool, DeviceFileInfo> updateCallback);     
    }
}
