/*
 * Base settings holding the serial driver settings, firmware information and high-level-protocol
 * flag, all fixed at construction, plus a device name, device type id and firmware zip prefix that
 * can be set later. DtmSettingsDtmGenerator and DtmSettings build on it.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Firmware;
using System;

namespace DRASATOR.LevelControlLib.Configuration
{
    public class DtmSettingsNewDeviceType
    {
        #region Construction
        /// <summary>
        /// Field initializers below run before this body, so the constructor's assignments replace
        /// their defaults.
        /// </summary>
        public DtmSettingsNewDeviceType(SerialDriverSettings serialDriverSettings, DTMFirmware firmwareInformation, bool isHighLevelProtocolRequired)
        {
            if (serialDriverSettings == null)
            {
                throw new ArgumentNullException("serialDriverSettings");
            }
            mSerialDriverSettings = serialDriverSettings;
            if (firmwareInformation == null)
            {
                throw new ArgumentNullException("firmwareInformation");
            }
            mFirmwareInformation = firmwareInformation;
            mIsHighLevelProtocolRequired = isHighLevelProtocolRequired;
        }
        #endregion


        #region Class-Internal NewDeviceType
        private DTMFirmware mFirmwareInformation;
        private string mDevicename = "";
        /// <summary>
        /// Stays -1 until SetDeviceType is called; the device name likewise stays empty until
        /// SetDevicename.
        /// </summary>
        private int mDeviceTypeId = -1;
        private SerialDriverSettings mSerialDriverSettings;
        private bool mIsHighLevelProtocolRequired = false;
        private string mFirmwareZipfilePrefix = "";
        #endregion

        public string DeviceName
        {
            get { return mDevicename; }
        }
        public int DeviceTypeId
        {
            get { return mDeviceTypeId; }
        }

        public DTMFirmware FirmwareInformation
        {
            get { return mFirmwareInformation; }
        }

        public SerialDriverSettings SerialDriverSettings
        {
            get { return mSerialDriverSettings; }
        }

        public bool IsHighLevelProtocolRequired
        {
            get { return mIsHighLevelProtocolRequired; }
        }

        /// <summary>
        /// Prefix added at the front of the firmware zip file. The prefix allows to emphasis a DTM with firmware from others.
        /// </summary>
        public string FirmwareZipfilePrefix
        {
            // Defaults to empty; DeviceTableManagerCommon passes it to the FirmwareZipfileManager
            // it creates.
            get { return mFirmwareZipfilePrefix; }
            set { mFirmwareZipfilePrefix = value; }
        }

        #region Methods NewDeviceType
        public void SetDevicename(string devicename)
        {
            mDevicename = devicename;
        }

        /// <summary>
        /// Stores the id without any range check.
        /// </summary>
        public void SetDeviceType(int deviceTypeId)
        {
            mDeviceTypeId = deviceTypeId;
        }
        #endregion
    }
}
