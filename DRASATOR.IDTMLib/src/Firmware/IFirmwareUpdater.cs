using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.Kernel;

namespace DRASATOR.IDTMLib.Firmware
{
    /// <summary>
    /// Updater for the firmware of the device and its containing subdevices.
    /// </summary>
    public interface IFirmwareUpdater
    {
        /// <summary>
        /// Updates a binary file of the device and its containing subdevices.
        /// </summary>
        /// <param name="device">The device to update.</param>
        /// <param name="binaryFileType">The type of the binary file.</param>
        /// <param name="version">The firmware version of the binary file.</param>
        /// <param name="filename">The name of the binary file.</param>
        /// <returns>True if the update was successful.</returns>
        bool UpdateBinary(IDevice2 device, BinaryFileType binaryFileType, string version, string filename);

        /// <summary>
        /// Updates a binary file of the device and its containing subdevices.
        /// Deprecated! This function is not flexible.
        /// Please use UpdateBinary if possible.
        /// Note: The pump driver with twin core will only be updated for the core 0
        /// </summary>
        /// <param name="device">The device to update.</param>
        /// <param name="binaryFileType">The type of the binary file.</param>
        /// <param name="fullfilename">The name with path of the binary file.</param>
        /// <returns>True if the update was successful.</returns>
        [System.Obsolete]
        bool UpdateBinaryByFile(IDevice2 device, BinaryFileType binaryFileType, string fullfilename);

        /// <summary>
        /// Updates the firmware of the device and its containing subdevices.
        /// </summary>
        /// <param name="device">The device to update.</param>
        /// <param name="version">The firmware version to update to.</param>
        /// <param name="filename">The name of the firmware file.</param>
        /// <returns>True if the update was successful.</returns>
        bool UpdateFirmware(IDevice2 device, string version, string filename);

        /// <summary>
        /// Updates the firmware with the specified file that includes the full path.
        /// Deprecated! This function is not flexible.
        /// Please use UpdateFirmware if possible.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="fullfilename">The name with path of the firmware file.</param>
        /// <returns>True if the update was successful.</returns>
        [System.Obsolete]
        bool UpdateFirmwareByFile(IDevice2 device, string fullfilename);

        /// <summary>
        /// Returns the file directory of a device.
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>The file directory that the given device.</returns>
        string GetFirmwareDirectory(IDevice2 device);

        /// <summary>
        /// Returns the firmware locator of a device.
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>The firmware locator of the device.</returns>
        string[] GetFirmwareVersions(IDevice2 device);
    }

    /// <summary>
    /// Values are explicit, so they stay stable if members are reordered or added.
    /// </summary>
    public enum BinaryFileType
    {
        /// <summary>
        /// Zero is the default, so an uninitialised value reads as Parameter.
        /// </summary>
        Parameter = 0,
        Help = 1,
        Unit = 2
    }

    /// <summary>
    /// Zero means no protocol, which is also the default of an unset field.
    /// </summary>
    public enum FirmwareUpdateProtocol
    {
        None = 0,
        /// <summary>
        /// The other values name a tunnel route through Modbus to a target; this one names a file
        /// transfer over ServiceM.
        /// </summary>
        ServiceM_File = 1,
        Tunnel_ReelModbus_MotionControl = 2,
        Tunnel_DRASATORModbus_Pumpmeter = 3
    }

    /// <summary>
    /// Zero means no file type, so an unset value is not read as a real file kind.
    /// </summary>
    public enum DeviceFileType
    {
        None = 0,
        /// <summary>
        /// The numbers are explicit, so a stored or exchanged value keeps its meaning when members
        /// are added.
        /// </summary>
        Firmware = 1,
        LanguagePack = 2,
        Configuration = 3,
        Binfile = 4,
        /// <summary>
        /// SSPTable and Batch follow the earlier kinds as 5 and 6; new kinds should take new
        /// numbers rather than reuse these.
        /// </summary>
        SSPTable = 5,
        Batch = 6,
        /// <summary>
        /// The comm DTM's device file updater sends a file either as a Service/M V1 file or as an
        /// S-record file (tunnelled to the pump drive).
        /// </summary>
        ServicemV1 = 7,
        SRecordFile = 8
    }
}
