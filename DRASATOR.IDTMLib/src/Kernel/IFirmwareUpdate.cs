using System;

namespace DRASATOR.IDTMLib.Kernel
{
    /// <summary>
    /// [ReplacedBy(IFirmwareUpdater2)]
    /// Interface for a device to provide firmware features.
    /// </summary>
    [Obsolete]
    public interface IFirmwareUpdate
    {
        /// <summary>
        /// Firmware update archive URI.
        /// </summary>
        /// <param name="deviceID">Identifier of device or subdevice.</param>
        /// <returns>Path of archive representing complete firmware update package.</returns>
        string GetArchivePath(uint deviceID);

        /// <summary>
        /// Gets the FirmwareVersion.
        /// </summary>
        /// <param name="deviceID">UserId/DeviceID of device or subdevice</param>
        /// <returns>Version, Variant, BUI_M, BUI_S and UUI</returns>
        string[] GetFirmwareVersions(UInt32 deviceID);

        /// <summary>
        /// Retrieves the binary file of a specific device for the specified version and variant. The files will be transferred to the device.
        /// If there is a sub device to update the device will find the sub device itself.
        /// </summary>
        /// <param name="deviceID">Device or SubDevice Id</param>
        /// <param name="version">version</param>
        /// <param name="variant">variant</param>
        /// <returns>error code</returns>
        RemoteErrorCodes UpdateBinfile(UInt32 deviceID, string version, string variant);

        /// <summary>
        /// Retrieves the firmware file of a specific device for the specified version. The files will be transferred to the device.
        /// If there is a sub device to update the device will find the sub device itself.
        /// </summary>
        /// <param name="deviceID">Device or SubDevice Id</param>
        /// <param name="version">firmware version</param>
        RemoteErrorCodes UpdateFirmware(UInt32 deviceID, string version);
    }
}
