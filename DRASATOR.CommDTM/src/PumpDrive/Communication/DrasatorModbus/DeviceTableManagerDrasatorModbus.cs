/*
 * Adapts the pump-drive device table manager to the DrasatorModbus protocol. Every parameter read,
 * parameter write and device-identification request goes through a LowLevelIOWrapper, which is
 * first pointed at the target bus address with SetActiveDeviceByCanId. The base class runs
 * discovery and calls the overrides here. They classify drive, fieldbus and HMI modules, fill in
 * HMI details, list sub-devices from an HMI parameter, and reset the active device to bus address
 * 247. DeviceTableParametersPDDrasatorModbus supplies the register addresses these reads and
 * writes use for each module type.
 */
using DRASATOR.CommDTM.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpDrive.Communication.DrasatorModbus
{
    /// <summary>
    /// DeviceTable Manager processess DrasatorModbus Messages
    /// <remarks>The <see cref="DeviceTable"/> is an enduser information about a connected device topology.</remarks>
    /// </summary>
    public class DeviceTableManagerPumpDriveDrasatorModbus : DeviceTableManagerPumpDrive
    {
        /// <summary>
        /// Shared IO channel for every request in this class; each read or write selects its target
        /// bus address on it immediately before sending.
        /// </summary>
        private LowLevelIOWrapper mLowLevelIOWrapper;
        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceTableManagerPumpDriveDrasatorModbus(
            DeviceProtocolType deviceProtocolType,
            KitLogger ioLogger,
            DRASATOR.DTMLib.Engine.Kernel kernel,
            LowLevelIOWrapper lowLevelIOWrapper,
            IDriver driver)
            : base(deviceProtocolType, ioLogger, kernel, new DeviceTableParametersPDDrasatorModbus(), driver)
        {
            // The protocol-specific parameter table is created inside the base constructor call,
            // so DeviceTableParameters already holds the DrasatorModbus addresses when any
            // override runs.
            mLowLevelIOWrapper = lowLevelIOWrapper;
        }

        /// <summary>
        /// Identify device
        /// </summary>
        /// <remarks>adds implementation for checking device type</remarks>
        protected override DeviceIdentificationInfo OnCheckDeviceIdentification(ProtocolSettings protocolSettings, bool checkProductId)
        {
            // The base check always runs with product-id checking disabled, whatever
            // checkProductId is; the result is then refined below.
            DeviceIdentificationInfo deviceIdentificationInfo = base.OnCheckDeviceIdentification(protocolSettings, false);

            // Specific handling of DrasatorModbus UDAP
            if (!deviceIdentificationInfo.IsHmiInBootloadMode &&
                 deviceIdentificationInfo.IsDeviceConnected)
            {
                // 0x020002 is an indicator to check if HMI is connected
                if (deviceIdentificationInfo.DeviceId == 0x020002) //Drive(131072) + HMI(2)
                {
                    deviceIdentificationInfo.IsHmiConnected = true;
                }

                // Raised only for a connected device that is not in bootload mode, and it carries
                // the device id just read.
                RaiseSerialDriverSettingsAvailableEvent(deviceIdentificationInfo.DeviceId);
            }
            return deviceIdentificationInfo;
        }

        /// <summary>
        /// Sub-devices never count as being in bootload mode, and hdrInfo is not inspected.
        /// </summary>
        protected override bool IsSubDeviceInBootloadMode(byte[] hdrInfo)
        {
            return false;	// DRASATOR Modbus only uses the master node address !
        }


        protected override DeviceTypesId ReadDeviceType(
                        int canId,
                        ModuleType moduleType,
                        ProtocolSettings protocolSettings,
                        bool usedForPing,
                        out bool commandSuccessfull,
                        out byte[] hdrInfo)
        {
            // Each case below either assigns deviceType or throws, so the -1 start value is never
            // returned.
            int  deviceType = -1;

            switch (moduleType)
            {
                case ModuleType.Drive:
                    // For a drive the raw code read from the device is cast directly to
                    // DeviceTypesId with no mapping.
                    deviceType = ReadParameterInt(
                        canId,
                        DeviceTableParameters.DeviceTypeCode,
                        moduleType,
                        FieldbusModuleType.NoFieldbus,
                        out commandSuccessfull,
                        out hdrInfo);
                    break;
                case ModuleType.Fieldbus:
                    // For a fieldbus module only whether the read worked matters: success means
                    // DRASATORModbus, failure means the DRQ variant.
                    ReadParameterInt(
                        canId,
                        DeviceTableParameters.DeviceTypeCode,
                        moduleType,
                        FieldbusModuleType.Modbus,
                        out commandSuccessfull,
                        out hdrInfo);

                    if (commandSuccessfull)
                    {
                        deviceType = (int)DeviceTypesId.DRASATORModbus;
                    }
                    else
                    {
                        deviceType = (int)DeviceTypesId.DRASATORModbusDRQ;
                    }
                    break;
                case ModuleType.HMI:
                    deviceType = ReadParameterInt(
                        canId,
                        DeviceTableParameters.DeviceTypeCode,
                        moduleType,
                        FieldbusModuleType.NoFieldbus,
                        out commandSuccessfull,
                        out hdrInfo);
                    // The raw code of an HMI module is mapped to a device type; unknown
                    // codes give NoDeviceType.
                    deviceType = (int)GetMappedDeviceType(deviceType);
                    break;
                default:
                    // Only Drive, Fieldbus and HMI are handled; any other module type stops
                    // discovery with an exception.
                    throw new System.ArgumentOutOfRangeException("moduleType");
            }

            return (DeviceTypesId)deviceType;
        }

        protected override DeviceTableEntryHmi ReadDeviceInformationHmi(ProtocolSettings protocolSettings,
            DeviceTable deviceTable, DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // The base class builds the entry; this override only adds HMI type and server guard
            // time.
            DeviceTableEntryHmi deviceTableEntryHmi = base.ReadDeviceInformationHmi(protocolSettings, deviceTable, deviceIdentificationInfo);

            bool commandSuccessfull;
            // This is the fallback type, used when the device is in bootload mode, when the DDF is
            // invalid, or when the read returns None.
            HMIType hmiType = HMIType.ThermalExchangerWithSplashcoolersBurkert;
            if (!deviceIdentificationInfo.IsHmiInBootloadMode &&
                !deviceTableEntryHmi.IsDDFInvalid)
            {
                // The success flags of both reads are not checked; the returned values are used as
                // they come.
                hmiType = this.ReadHmiType(out commandSuccessfull);
                deviceTableEntryHmi.ServerGuardTime = this.ReadServerGuardTime(out commandSuccessfull);
            }
            // A device reporting None still gets the fallback type, so HmiType is never left as
            // None.
            deviceTableEntryHmi.HmiType = hmiType == HMIType.None ? HMIType.ThermalExchangerWithSplashcoolersBurkert : hmiType;

            return deviceTableEntryHmi;
        }

        protected override int[] OnGetSubDevices(ProtocolSettings protocolSettings)
        {
            bool commandSuccessfull;
            byte[] hdrInfo;
            // The list of found devices is read from the HMI's FoundDevices address, set in the
            // parameter table constructor.
            int[] devices = ReadParameterFoundDevices(protocolSettings, out commandSuccessfull, out hdrInfo);

            if (commandSuccessfull)
            {
                return devices;
            }

            // If the read fails, discovery falls back to the base class's way of finding
            // sub-devices.
            return base.OnGetSubDevices(protocolSettings);
        }

        protected override bool WriteParameterUserId(int canId, int userId)
        {
            // The address is looked up as a Drive address, whichever kind of module canId refers
            // to.
            ParameterAddressInfo userIdAddressInfo = this.DeviceTableParameters.UserId.GetAddressInformation(ModuleType.Drive);

            if (userIdAddressInfo.AddressAvailable)
            {
                // The write goes to whichever device is active, so the target must be selected
                // first.
                this.mLowLevelIOWrapper.SetActiveDeviceByCanId(canId, this.ProtocolSettings,false);
                DRASATOR.DTMLib.Communication.RequestSettings requestSettings = new DRASATOR.DTMLib.Communication.RequestSettings(true, CRCEnum.CRC_None, "", userIdAddressInfo.ParameterDataType);
                this.mLowLevelIOWrapper.DownloadParameterOnce(
                    userIdAddressInfo.InternalId,
                    userId.ToString(),
                    requestSettings,
                    this.ProtocolSettings);
                // Returns true as soon as the download has been issued; the download's own outcome
                // is not examined here.
                return true;
            }
            else
            {
                this.IOLogger.Error("No address found for user id.");
                return false;
            }
        }

        protected override FirmwareZipfileManager OnCreateFirmwareZipfileManager(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // The cast requires the kernel to be a KernelCommDtm; any other kernel type throws
            // InvalidCastException.
            PumpDriveSettings settings = ((KernelCommDtm)this.Kernel).ConfigurationManager.GetPumpDriveSettings();

            if (!string.IsNullOrEmpty(settings.InstallDirectory))
            {
                return new FirmwareZipfileManager(settings.FirmwareDirectory, settings.UnpackedFirmwareDirectory, settings.FirmwareZipfilePrefix);
            }

            // Without an install directory no manager is created, so callers must handle a null
            // result.
            return null;
        }


        /// <summary>
        /// Maps the device type code read from a sub module to a valid DeviceTypesId
        /// </summary>
        private DeviceTypesId GetMappedDeviceType(int deviceTypeAsInt)
        {
            // Example: an HMI that reports code 1 becomes DRASATORModbusHMI; a code of 5 becomes
            // NoDeviceType.
            switch (deviceTypeAsInt)
            {
                case 0:
                    return DeviceTypesId.DRASATORModbusCoolerExt;
                case 1:
                    return DeviceTypesId.DRASATORModbusHMI;
                case 2:
                    return DeviceTypesId.DRASATORModbusMeasModule;
                default:
                    return DeviceTypesId.NoDeviceType;
            }
        }

        protected override string OnReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode)
        {
            // Selects the target bus before the upload; the false flag differs from the true used
            // by ResetActiveDevice.
            mLowLevelIOWrapper.SetActiveDeviceByCanId(busId, protocolSettings,false);
            // This protocol supplies no header bytes, so callers always receive an empty array
            // rather than null.
            hdrInfo = new byte[0];
            // internalId is sent as an unsigned value; a negative id would wrap to a large
            // address.
            return mLowLevelIOWrapper.UploadParameterOnce((uint)internalId, parameterDataType, protocolSettings, out commandSuccessfull, out nackErrorCode);
        }

        protected override string ReadDeviceIdentification(byte deviceIdentificationCode, ProtocolSettings protocolSettings,
            out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            string val = mLowLevelIOWrapper.ReadDeviceIdentification(
                (DeviceIdentificationCode)deviceIdentificationCode,
                protocolSettings,
                out commandSuccessfull);

            // The wrapper reports only success or failure, so "bytes received" simply mirrors
            // success.
            hasBytesReceived = commandSuccessfull;
            // Only two NACK codes can come out of this path: NO_NACK on success, UNKOWN_IO_ERROR
            // otherwise.
            nackErrorCode = (commandSuccessfull == true) ? NACKErrorCode.NO_NACK : NACKErrorCode.UNKOWN_IO_ERROR;

            return val;
        }

        protected override void AssignActiveDeviceParameter(ParameterAddressInfo addressInfoActiveDevice)
        {
            // Hands the active-device register address to the wrapper; see
            // GetDeviceTableParameterActiveDevice for where it comes from.
            this.mLowLevelIOWrapper.SetActiveDeviceParameter = addressInfoActiveDevice;
        }

        protected override void ResetActiveDevice()
        {
            // Returns the wrapper to bus address 247, the same address GetCanId passes through
            // unchanged and ResetExecuterReel treats as the HMI.
            this.mLowLevelIOWrapper.SetActiveDeviceByCanId(247, this.ProtocolSettings, true);
        }

        protected override ParameterAddressInfo GetDeviceTableParameterActiveDevice(IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            // The config loader argument is ignored; the HMI ActiveDevice address from this
            // protocol's parameter table is always used.
            return this.DeviceTableParameters.ActiveDevice.GetAddressInformation(ModuleType.HMI);
        }
    }

    /// <summary>
    /// Parameters for the protocol DrasatorModbus.
    /// </summary>
    public class DeviceTableParametersPDDrasatorModbus : DeviceTableParameters
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceTableParametersPDDrasatorModbus()
        {
            // ActiveDevice, FoundDevices and ServerGuardTime get an HMI address only, so they can
            // be read or written on the HMI alone.
            this.ActiveDevice.SetAddressInformationHmi(20596, ParameterDataType.UInt16);
            this.FoundDevices.SetAddressInformationHmi(20592, ParameterDataType.UInt32);
            this.ServerGuardTime.SetAddressInformationHmi(0x30E2, ParameterDataType.UInt16);

            // Sub-device setters take one address and data type per sub-device module; the
            // four-address setters below add an HMI address as the first pair.
            this.UserId.SetAddressInformationSubdevices(16682, ParameterDataType.UInt32,32786, ParameterDataType.UInt32, 28688, ParameterDataType.UInt32);
            this.SerialNumber.SetAddressInformation(14592, ParameterDataType.Binary,1, ParameterDataType.Binary, 33281, ParameterDataType.Binary, 28928, ParameterDataType.Binary);
            this.DeviceTypeCode.SetAddressInformation(20594, ParameterDataType.Int32, 81, ParameterDataType.UInt32, 33284, ParameterDataType.UInt8, 28931, ParameterDataType.UInt8);
            this.BinfileVersion.SetAddressInformationSubdevices(82, ParameterDataType.UInt32, 33285, ParameterDataType.UInt8, 28932, ParameterDataType.UInt8);
            this.SoftwareVersion.SetAddressInformationSubdevices(16, ParameterDataType.Binary, 33282, ParameterDataType.Binary, 28929, ParameterDataType.Binary);

            // DriveIndependent
            this.StatusWord.SetAddressInformationDrive(17472, ParameterDataType.UInt32);
        }
    }
}
