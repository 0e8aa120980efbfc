using System;

namespace DRASATOR.IDTMLib.DeviceInfo
{
    /// <summary>
    /// Properties from the specified device.
    /// </summary>
    [Obsolete]
    public interface IDeviceInfo
    {
        /// <summary>
        /// Returns the version of the binary file (biv).
        /// </summary>
        long BinFileVersion { get; }
    }

    /// <summary>
    /// All properties and methods of the devices, which are listed in the device table.
    /// </summary>
    [Obsolete]
    public interface IDevicesInfo
    {
        /// <summary>
        /// Device info from the specified device.
        /// </summary>
        /// <param name="userID">Unique ID from the device in the device table.</param>
        /// <returns>Properties from the specified device. <c>NULL</c> if userID does not exist.</returns>
        IDeviceInfo GetDeviceInfo(int userID);
    }
}
