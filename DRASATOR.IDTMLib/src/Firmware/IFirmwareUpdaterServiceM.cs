using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.IDTMLib.Firmware
{
    /// <summary>
    /// Extends the FirmwareUpdater interface to be able to federate Huse calls into the DTM Lib.
    /// The DTM Lib IFirmwareUpdater is header-only interface which can not be changed in HUSE.
    /// </summary>
    public interface IFirmwareUpdaterServiceM
    {
        /// <summary>
        /// Retrieves the Xml-Config of a specific Device from Hermes.
        /// </summary>
        string GetDeviceConfigXml(int deviceId, string firmwareVersion);
        /// <summary>
        /// Takes the main device and a firmware version; the result reports success as a bool
        /// rather than an error code.
        /// </summary>
        bool Update(IDeviceMain mainDevice, string firmwareVersion);
        bool UpdateFile(IDeviceMain mainDevice, string firmwareVersion, int dtmFileIndex, string fileName);
        /// <summary>
        /// Overload without a file name; the file is chosen by the index alone.
        /// </summary>
        bool UpdateFile(IDeviceMain mainDevice, string firmwareVersion, int dtmFileIndex);
        bool UpdateModule(IDeviceMain mainDevice, string firmwareVersion, int moduleType);
        /// <summary>
        /// Takes no device or version, unlike the other members.
        /// </summary>
        bool UpdateDeviceTable();
    }
}
