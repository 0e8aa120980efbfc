using Ixmetia.IDTMKitRemote;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    /// <summary>
    /// Interface for accessing functionality depending on DtmDevices.
    /// (Device DTM, detection of connected device, communication, ...)
    /// This package of functions is needed for firmware update.
    /// </summary>
    public interface IFirmwareUpdateServices
    {
        /// <summary>
        /// Close all device DTM functions.
        /// </summary>
        /// <returns>True if all is fine, else false.</returns>
        bool CloseAllDeviceDtmFunctions();

        /// <summary>
        /// Gets whether or not the DTM for the connected device is installed. This operation can only be performed if the device is connected.
        /// </summary>
        /// <returns>TRUE if the DTM for the appliance is installed, otherwise FALSE.</returns>
        bool DeviceDtmExists();

        /// <summary>
        /// Disconnect device DTM from server. 
        /// </summary>
        /// <returns>Return false if operation is not successful.</returns>
        bool DisconnectDeviceDtm();

        /// <summary>
        /// Closes the port to the device and logs out of the device. This operation can only be performed if the device is connected and the connection is completed.
        /// </summary>
        /// <returns>True if successfully closed port and logs out of device, otherwise false.</returns>
        bool GoOffline();

        /// <summary>
        /// Opens the serial port for communication to a device and logs into this device. This operation can only be performed if the device is connected.
        /// </summary>
        /// <returns>True if we successfully open port and log into device, otherwise false.</returns>
        bool GoOnline();

        /// <summary>
        /// Gets whether or not the Device DTM is connected.
        /// </summary>
        /// <returns>True if the device DTM is connected, otherwise false.</returns>
        bool IsDeviceDtmConnected();
        
        /// <summary>
        /// Gets whether or not the DTM for the connected device is installed. This operation can only be performed if the device is connected.
        /// </summary>
        /// <returns>True if the DTM for the device is installed, otherwise false.</returns>
        bool IsDtmForConnectedDeviceInstalled();

        /// <summary>
        /// Gets access rights depending on device DTM.
        /// </summary>
        /// <returns>Instance of access rights object.</returns>
        AccessRights GetAccessRights();

        /// <summary>
        /// Gets if firmware update is allowed in this session.
        /// </summary>
        /// <returns>True allowed otherwise false.</returns>
        bool IsFirmwareSelectionAllowed();
    }
}
