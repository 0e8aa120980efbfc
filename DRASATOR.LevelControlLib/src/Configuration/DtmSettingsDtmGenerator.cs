/*
 * Extends the device-type settings with the parameter settings, device, DTM information, config
 * file and description a DTM generator needs. The base constructor validates the serial driver and
 * firmware arguments first; this constructor then null-checks its own arguments in order and
 * stores them, and all five are read-only afterwards.
 */
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using System;
using System.IO;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.LevelControlLib.Configuration
{
    /// <summary>
    /// Settings for DtmGenerator DLL
    /// </summary>
    public class DtmSettingsDtmGenerator : DtmSettingsNewDeviceType
    {
        #region Class-Internal DtmGenerator
        private FileInfo mDtmConfigfile;
        private DTMInformation mDtmInformation;
        private DRASATORDevice mDrasatorDevice;
        private ParameterSettings mParameterSettings;
        private string mDeviceTypeDecription = "";
        #endregion
        #region Construction
        /// <summary>
        /// Checking stops at the first null argument, which the ArgumentNullException names.
        /// </summary>
        public DtmSettingsDtmGenerator(SerialDriverSettings serialDriverSettings, DTMFirmware firmwareInformation, ParameterSettings parameterSettings, DRASATORDevice drasatorDevice, DTMInformation dtmInformation, FileInfo dtmConfigfile, string deviceTypeDescription, bool isHighLevelProtocolRequired)
            : base(serialDriverSettings, firmwareInformation, isHighLevelProtocolRequired)
        {
            if (parameterSettings == null)
            {
                throw new ArgumentNullException("parameterSettings");
            }
            mParameterSettings = parameterSettings;
            if (drasatorDevice == null)
            {
                throw new ArgumentNullException("drasatorDevice");
            }
            mDrasatorDevice = drasatorDevice;
            if (dtmInformation == null)
            {
                throw new ArgumentNullException("dtmInformation");
            }
            mDtmInformation = dtmInformation;
            if (dtmConfigfile == null)
            {
                throw new ArgumentNullException("dtmConfigfile");
            }
            mDtmConfigfile = dtmConfigfile;
            // Only null is rejected; an empty description is accepted, unlike the install path
            // check in DtmSettings.
            if (deviceTypeDescription == null)
            {
                throw new ArgumentNullException("deviceTypeDescription");
            }
            mDeviceTypeDecription = deviceTypeDescription;
        }
        #endregion
        #region Properties
        public string DeviceTypeDecription
        {
            get { return mDeviceTypeDecription; }
        }

        /// <summary>
        /// Returns the FileInfo passed to the constructor, not a fresh instance per read.
        /// </summary>
        public FileInfo DTMConfigFile
        {
            get { return mDtmConfigfile; }
        }

        public DTMInformation DTMInformation
        {
            get { return mDtmInformation; }
        }

        public DRASATORDevice DRASATORDevice
        {
            get { return mDrasatorDevice; }
        }
        public ParameterSettings ParameterSettings
        {
            get { return mParameterSettings; }
        }
        #endregion
    }
}
