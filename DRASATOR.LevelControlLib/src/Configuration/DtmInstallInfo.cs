using System;

namespace DRASATOR.LevelControlLib.Configuration
{
    /// <summary>
    /// Once constructed, the device id is always greater than 0 and both strings are non-empty, so
    /// the -1 and "" defaults are never observable.
    /// </summary>
    public class DtmInstallInfo
    {
        #region Class-Internal
        private int mDeviceId = -1;
        private string mInstallPath = "";
        private string mDeviceTypeDescription = "";
        #endregion
        /// <summary>
        /// Initializes a new instance of the DtmInstallInfo class.
        /// </summary>
        internal DtmInstallInfo(int deviceId, string installPath, string deviceTypeDescription)
        {
            // Zero and negative ids are rejected, so only positive ids reach DeviceId.
            if (deviceId <= 0)
            {
                throw new ArgumentException("DeviceId '{0}' not valid. The value must be greater than 0.", "deviceId");
            }
            mDeviceId = deviceId;

            if (installPath == null || installPath.Length == 0)
            {
                throw new ArgumentException("InstallPath not specified.", "deviceId");
            }
            mInstallPath = installPath;

            // Null and empty descriptions are both rejected; whitespace-only descriptions pass.
            if (deviceTypeDescription == null || deviceTypeDescription.Length == 0)
            {
                throw new ArgumentException("DeviceTypeDescription not specified.", "deviceTypeDescription");
            }
            mDeviceTypeDescription = deviceTypeDescription;
        }

        #region Properties
        /// <summary>
        /// Get the device id used for installing this device type.
        /// </summary>
        public int DeviceId
        {
            get { return mDeviceId; }
        }
        /// <summary>
        /// Get the path where the device type installation files are stored.
        /// </summary>
        public string InstallPath
        {
            get { return mInstallPath; }
        }
        /// <summary>
        /// Get the description of the device type. 
        /// </summary>
        /// <remarks>
        /// The description is used to identify the a device type
        /// and contains: product name and version.
        /// </remarks>
        public string DeviceTypeDescription
        {
            get { return mDeviceTypeDescription; }
        }
        #endregion
    }
}
