namespace DRASATOR.IDTMLib.DeviceInformation
{
    /// <summary>
    /// Interface provides the GetFirmwareManager and GetDeviceTable methods.
    /// </summary>
    public interface IChannelServices
    {
        /// <summary>
        /// Get the firmwaremanager object.
        /// </summary>
        /// <returns>FirmwareManager object.</returns>
        object GetFirmwareManager();

        /// <summary>
        /// Get the device table object.
        /// </summary>
        /// <returns>
        /// DeviceTable object.
        /// </returns>
        IDevices GetDeviceTable();
    }
}
