/*
 * Models one sub device of a pump drive on top of DRASATORSubDevice. It adds a binfile version, a
 * software version and a motor parameter list. It also lets the HMI sub device change its kind at
 * run time. ChangeHmiDeviceType rewrites the inherited type identifier, type name and firmware
 * object together, so that all three match the chosen HMIType.
 */
using System.Collections.Generic;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.PumpDriveLib.Devices.Firmware.BasicDTM;
using DRASATOR.PumpDriveLib.Devices.Firmware.DpmDTM;

namespace DRASATOR.PumpDriveLib.Devices
{
    public class PumpDriveSubDevice : DRASATORSubDevice
    {
        /// <summary>
        /// These strings become mTypeName when the HMI type is changed to Advanced, Basic or Dpm.
        /// </summary>
        public static readonly string A_HMI_F = "A-HMI-F";
        public static readonly string HMI_F = "HMI-F";
        public static readonly string DPM = "DPM";

        public long BinfileVersion { get; set; }

        public string SoftwareVersion { get; set; }

        public List<MotorParameter> MotorParameterCollection { get; set; }

        /// <summary>
        /// All arguments go straight to DRASATORSubDevice, so nSubDev should be a
        /// PumpDriveSubDeviceIndexes value.
        /// </summary>
        public PumpDriveSubDevice( string typeIdentifier, string typeName, DeviceTypesId devTypeId, 
            DeviceAddress address, int nSubDev, DTMFirmware firmWare, bool isEnabled, ModuleType moduleType, 
            HMIType hmiType, FieldbusModuleType fieldbusModuleType) 
            : base(typeIdentifier, typeName, devTypeId, address, nSubDev, firmWare, isEnabled, moduleType, hmiType, fieldbusModuleType) { }

        #region ChangeHmiDeviceType( HMIType hmiType )
        /// <summary>
        /// Changes the HmiType.
        /// </summary>
        /// <param name="hmiType">The desired HmiType.</param>
        public override void ChangeHmiDeviceType(HMIType hmiType)
        {
            // This is stored before the switch. An HMIType outside the four handled cases
            // therefore still updates mHmiType, while the identifier, name and firmware keep their
            // old values.
            mHmiType = hmiType;
            switch (hmiType)
            {
                case HMIType.Advanced:
                    mTypeIdentifierString = DeviceTypeIdentifierString.AdvancedHmi;
                    mTypeName = A_HMI_F;
                    // Every call builds a new firmware object that replaces the previous one, so
                    // any settings made on the old object are lost.
                    mFirmware = new BasicDTMFirmware();
                    break;
                case HMIType.Basic:
                    mTypeIdentifierString = DeviceTypeIdentifierString.BasicHmi;
                    mTypeName = HMI_F;
                    mFirmware = new BasicDTMFirmware();
                    break;
                case HMIType.Dpm:
                    mTypeIdentifierString = DeviceTypeIdentifierString.DpmHmi;
                    mTypeName = DPM;
                    // DpmDTMFirmware keeps the Basic address ranges and the .mhx extension but
                    // turns off the help and unit files.
                    mFirmware = new DpmDTMFirmware();
                    break;
                case HMIType.None:
                    // The identifier and the name both become "NoHMI", and the firmware becomes
                    // null, so any later reader of mFirmware has to handle null.
                    mTypeIdentifierString = mTypeName = "NoHMI";
                    mFirmware = null;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
