/*
 * Identifies what is connected on a Reel link and fills the device table over Modbus
 * holding-register reads and writes, all sent through the Reel IO handler given at construction.
 * Identification first pings the HMI for its found-devices value; if that fails, the error header
 * is checked for the boot-mode code, and otherwise a drive at id 1 is probed. The HMI entry is
 * read at id 247, and its software version is matched against the firmware zip files to get a
 * firmware version. Before the base class reads the rest of the table, fieldbus mapping is applied
 * and, if still needed, performed.
 */
using System;
using System.Text;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.PumpDrive;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel
{
    /// <summary>
    /// DeviceTableManager that fetches the DeviceDescriptions for all subdevice from the connected HMI using Modbus protocol.
    /// </summary>
    public class DeviceTableManagerPumpDriveReelModbus : DeviceTableManagerPumpDrive
    {
        /// <summary>
        /// Every register read and write goes through this handler, addressed by bus or CAN id.
        /// </summary>
        private readonly DeviceIOHandlerReel mDeviceIOHandlerReel;
        // Known versions which are not readable as part of the signal (see PDI2RE-52, PDI2RE-330).
        private const string FIRMWARE_VERSION_REEL_1_2_1 = "080606";
        private const string FIRMWARE_VERSION_REEL_1_2 = "060609";
        /// <summary>
        /// A device is taken as being in boot mode when the third byte of an error header equals
        /// this code.
        /// </summary>
        private const int ERR_CODE_BOOTMODE = 65;

        /// <summary>
        /// Initializes new instance of the <see cref="DeviceTableManagerPumpDriveReelModbus" /> class.
        /// </summary>
        /// <param name="deviceProtocolType">The device protocol type.</param>
        /// <param name="ioLogger">The io logger.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="deviceIoHandlerReel">The device io handler.</param>
        public DeviceTableManagerPumpDriveReelModbus(DeviceProtocolType deviceProtocolType, KitLogger ioLogger, DRASATOR.DTMLib.Engine.Kernel kernel, DeviceIOHandlerReel deviceIoHandlerReel, DRASATOR.DTMLib.Drivers.IDriver driver)
            : base(deviceProtocolType, ioLogger, kernel, new DeviceTableParametersPDReel(), driver)
        {
            // The base receives the Reel parameter table, whose addresses (e.g. 0x00 for the
            // serial number, 0x10 for the software version) arrive here as internalId in
            // OnReadParameter.
            mDeviceIOHandlerReel = deviceIoHandlerReel;
            mFieldbusMappingManager = new FieldbusMappingManager(kernel);
        }

        /// <summary>
        /// Reads the device information for a subdevice.
        /// </summary>
        /// <param name="deviceTable">The device table.</param>
        /// <param name="canId">The can id of the subdevice.</param>
        /// <returns></returns>
        protected override DeviceTableEntrySubDevice ReadDeviceInformationForSubdevice(DeviceTable deviceTable, int canId)
        {
            // Ids above 15 only cause a warning; the subdevice is still read by the base, so an id
            // of 20 is logged and then read normally.
            if (canId > 15)
            {
                // PDI2RE-252: Give a warning, if the CAN-DeviceId of the fieldbus module is not in the range of 8 - 15.
                string errorMessage = String.Format("Fieldbus module with the can-DeviceId '{0}' is outside the fieldbus range (8-15)!",canId);
                IOLogger.Warn(errorMessage);
            }
            return base.ReadDeviceInformationForSubdevice(deviceTable, canId);
        }

        protected override FirmwareZipfileManager OnCreateFirmwareZipfileManager(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // The cast expects the kernel to be a KernelCommDtm; another kernel type throws
            // InvalidCastException here.
            var configManager = ((DRASATOR.LevelControlLib.Engine.KernelCommDtm)Kernel).ConfigurationManager;
            var pumpDriveSettings = configManager.GetPumpDriveSettings();
            // Only the install directory is tested, but the manager is built from the firmware and
            // unpacked-firmware directories.
            if (!String.IsNullOrEmpty(pumpDriveSettings.InstallDirectory))
            {
                Kernel.ErrorLogger.Info(String.Format("DeviceTableManagerPumpDriveReelModbus has initialized FirmwareZipfileManager with install directory '{0}' and firmware directory '{1}'.", pumpDriveSettings.InstallDirectory, pumpDriveSettings.FirmwareDirectory));

                return new FirmwareZipfileManager(pumpDriveSettings.FirmwareDirectory, pumpDriveSettings.UnpackedFirmwareDirectory, DRASATOR.DTMLib.DeviceTypes.DeviceFamily.PumpDrive, isPumpDriveReel: true, zipfilePrefix: pumpDriveSettings.FirmwareZipfilePrefix);
            }

            // With no install directory, null is returned and no zip file manager is created.
            Kernel.ErrorLogger.Info("DeviceTableManagerPumpDriveReelModbus couldn't initialize FirmwareZipfileManager, because no install directory defined.");
            return null;
        }


        /// <summary>
        /// Created in the constructor and used by OnReadDeviceInformation to apply or perform the
        /// mapping of fieldbus modules to drives.
        /// </summary>
        public FieldbusMappingManager mFieldbusMappingManager;


        /// <summary>
        /// Copies the ping information to device identification info.
        /// </summary>
        /// <param name="pingInformation">The ping information.</param>
        /// <param name="deviceIdentificationInfo">The device identification information.</param>
        protected override void OnCopyPingInformationToDeviceIdentificationInfo(PingInformation pingInformation, ref DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // Reel HMI has no HL Modbus on other CAN-Ids (only via Fieldbus Mapping), so the ping is successfull, when the addressed drive has the specified CAN-ID.
            deviceIdentificationInfo.IsDeviceConnected = pingInformation.IsDeviceConnected;
            // The HMI counts as connected only when the ping reached it, and either flag is set
            // only for the matching device kind, so a drive in boot mode never marks the HMI as
            // being in boot mode.
            deviceIdentificationInfo.IsHmiConnected = pingInformation.IsHmi && pingInformation.IsDeviceConnected;
            deviceIdentificationInfo.IsHmiInBootloadMode = pingInformation.IsHmi && pingInformation.IsDeviceInBootmode;
            deviceIdentificationInfo.IsDriveInBootloadMode = !pingInformation.IsHmi && pingInformation.IsDeviceInBootmode;

            if (pingInformation.IsHmi && !pingInformation.IsDeviceInBootmode)
            {
                // A missing value or a negative one leaves CanIdsSubdevices untouched and only
                // logs an error.
                if (pingInformation.ServerIdsValue != null && pingInformation.ServerIdsValue.Value >= 0)
                {
                    deviceIdentificationInfo.CanIdsSubdevices = ExtractCanIds(pingInformation.ServerIdsValue.Value);
                }
                else
                {
                    string message = String.Format("Couldn't identify server-IDs of HMI (value: {0}).", (pingInformation.ServerIdsValue != null) ? pingInformation.ServerIdsValue.Value.ToString() : "Could not be read successfully from device");
                    IOLogger.Error(message);
                }
            }

            // A plain drive without HMI, out of boot mode, is treated as a single subdevice at id
            // 1; in boot mode the subdevice list is left as it was.
            if (!pingInformation.IsHmi && !pingInformation.IsDeviceInBootmode)
            {
                deviceIdentificationInfo.CanIdsSubdevices = new[] { 1 };
            }
        }

        protected override DeviceIdentificationInfo OnCheckDeviceIdentification(ProtocolSettings protocolSettings,bool checkProductId)
        {
            var deviceIdentificationInfo = new DeviceIdentificationInfo();
            bool isHMIPingSuccessfull;
            byte[] hdrInfoHMI;
            // One read of the found-devices parameter both acts as the HMI ping and supplies the
            // subdevice ids; hdrInfoHMI holds any error header for the checks below.
            var canIdsOfSubdevices = ReadParameterFoundDevices(protocolSettings, out isHMIPingSuccessfull, out hdrInfoHMI);

            // Hmi exits
            if (isHMIPingSuccessfull)
            {
                // With a successful ping the HMI and the device are both reported connected, and
                // the subdevice ids come from the value just read.
                deviceIdentificationInfo.IsDeviceConnected = true;
                deviceIdentificationInfo.IsHmiConnected = true;
                deviceIdentificationInfo.CanIdsSubdevices = canIdsOfSubdevices;
            }
            else if (!CheckHasByteArrayInitialValues(hdrInfoHMI))
            {
                // Hmi exits and ErrorCode from Serverfunction can be read
                if (CheckIsDeviceInBootloadeMode(hdrInfoHMI))
                {
                    // The HMI answered with the boot-mode code, so it is connected but no
                    // subdevice ids can be read.
                    deviceIdentificationInfo.IsDeviceConnected = true;
                    deviceIdentificationInfo.IsHmiConnected = true;
                    deviceIdentificationInfo.IsHmiInBootloadMode = true;
                }
                else
                {
                    // otherwise (no HMI, no HMI in boot mode) -> no drive?
                    SetIsDriveConnected(protocolSettings, deviceIdentificationInfo);
                }
            }
            else // no HMI or ErrorCode from Serverfunction can not be read
            {
                // Null, empty or all-zero headers mean no usable answer from an HMI, so a lone
                // drive is probed instead.
                SetIsDriveConnected(protocolSettings, deviceIdentificationInfo);
            }

            return deviceIdentificationInfo;
        }

        /// <summary>
        /// Fills deviceIdentificationInfo in place from the drive probe; a drive that answers or
        /// reports boot mode is connected as the single subdevice id 1.
        /// </summary>
        private void SetIsDriveConnected(ProtocolSettings protocolSettings, DeviceIdentificationInfo deviceIdentificationInfo)
        {
            bool isDriveInBootloadMode;
            if (CheckIsDriveConnected(protocolSettings, out isDriveInBootloadMode))
            {
                deviceIdentificationInfo.IsDeviceConnected = true;
                deviceIdentificationInfo.CanIdsSubdevices = new[] { 1 };
                if (isDriveInBootloadMode)
                {
                    deviceIdentificationInfo.IsDriveInBootloadMode = true;
                }
            }
            else
                deviceIdentificationInfo.IsDeviceConnected = false;
        }

        /// <summary>
        /// Null or empty arrays also count as initial, and any non-zero byte returns false at once,
        /// e.g. {0,0,0} gives true and {0,0,65} gives false.
        /// </summary>
        private bool CheckHasByteArrayInitialValues(byte[] hdrInfo)
        {
            // hdrInfo can be empty (all value 0)
            if (hdrInfo != null && hdrInfo.Length > 0)
            {
                foreach (byte value in hdrInfo)
                {
                    if (value != 0)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the device type of a drive at id 1; if that read fails, the returned error header
        /// decides whether the drive is in boot mode.
        /// </summary>
        private bool CheckIsDriveConnected(ProtocolSettings protocolSettings, out bool isDriveInBootloadMode)
        {
            bool isDriveConnected;
            byte[] errorInfoAddressedDeviceType;
            ReadDeviceType(1, ModuleType.Drive, protocolSettings, true, out isDriveConnected, out errorInfoAddressedDeviceType);
            if (isDriveConnected)
            {
                isDriveInBootloadMode = false;
                return true;
            }

            // A drive in boot mode still counts as connected, so true is returned with
            // isDriveInBootloadMode set.
            isDriveInBootloadMode = CheckIsDeviceInBootloadeMode(errorInfoAddressedDeviceType);
            if (isDriveInBootloadMode)
                return true;
            return false;
        }

        protected override DeviceTableEntryHmi ReadDeviceInformationHmi(ProtocolSettings protocolSettings, DeviceTable deviceTable, DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // The HMI entry is always at id 247 and is returned even when nothing is read, holding
            // its default values.
            var device = new DeviceTableEntryHmi(247);

            // Reading is skipped when the HMI is in boot mode or its description file is marked
            // invalid.
            if (!(deviceIdentificationInfo.IsHmiInBootloadMode)&& !(deviceTable.IsHmiDDFInvalid))
            {

                var errorInfoAddressedDeviceType = false;
                // Each read overwrites errorInfoAddressedDeviceType, so after the block it holds
                // only the last read's value.
                device.SerialNumber.Number = ReadSerialNumber(247, ModuleType.HMI, FieldbusModuleType.NoFieldbus, out errorInfoAddressedDeviceType);
                device.SoftwareVersion = ReadSoftwareVersion(247, ModuleType.HMI, FieldbusModuleType.NoFieldbus, out errorInfoAddressedDeviceType);
                device.BinfileVersion = ReadBinfileVersion(247, ModuleType.HMI, FieldbusModuleType.NoFieldbus, out errorInfoAddressedDeviceType);
                device.ServerGuardTime = ReadServerGuardTime(out errorInfoAddressedDeviceType);
                device.HmiType = ReadHmiType(out errorInfoAddressedDeviceType);

                // The panel type code is its device id (the HMI's device type) and its device type
                // code, so all describe the same value.
                device.DeviceId = device.DeviceTypeCode = (int)device.HmiType;
                // Uses the software version just read, so that read must come first.
                device.FirmwareVersion = GetMappedFirmwareVersion(device.SoftwareVersion);
                // The parameter set is the binfile version in decimal text form.
                device.ParameterSet = device.BinfileVersion.ToString();
            }
            return device;
        }

        private string GetMappedFirmwareVersion(string softwareVersion)
        {
            string firmwareVersion = string.Empty;
            string error = string.Empty;
            // Versions shorter than six characters skip the lookup, leave firmwareVersion empty
            // and are logged as an error below.
            if ((softwareVersion.Length - 6) >= 0)
            {
                try
                {
                    // Mapping software version to firmware version.
                    // Reel does not use an unique identifier like FWB or FWC, thus there's no better way of determining the firmware version.
                    var zipfile = GetZipfile(softwareVersion);
                    if (zipfile != null)
                        firmwareVersion = zipfile.Version;

                }
                catch (Exception exception)
                {
                    // Any exception from the zip file lookup is caught and added to the logged
                    // message instead of propagating.
                    error = exception.ToString();
                }
            }
            if (firmwareVersion == string.Empty)
            {
                firmwareVersion = "";
                var message = $"Error on trying to map software version '{softwareVersion}' of the device to Reel firmware version number '1.2' or '1.2.1'. {error}";
                KitLogger.GetErrorLogger().Error(message);
            }
            return firmwareVersion;
        }

        private FirmwareZipfile GetZipfile(string softwareVersion)
        {
            // The first zip file whose firmware description lists the version wins; if none
            // matches, the latest zip file is returned instead.
            foreach (FirmwareZipfile zipfile in FirmwareZipfileManager.ListOfZipfiles)
            {
                if (ContainsSoftwareVersion(zipfile,softwareVersion))
                    return zipfile;
            }
            return FirmwareZipfileManager.LatestFirmwareZipfile;
        }

        private static bool ContainsSoftwareVersion(FirmwareZipfile zipfile, string softwareVersion)
        {
            var fwBinFile = new FWFilesSelectionManager(zipfile, DRASATOR.DTMLib.PumpDriveConfig.FirmwareDescriptionFileShortName);
            // Only the last six characters are compared, e.g. "ABC123456" is looked up as
            // "123456".
            return fwBinFile.ContainsSoftwareVersion(softwareVersion.Substring(softwareVersion.Length - 6, 6));
        }



        protected override string ReadDeviceIdentification(byte deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            throw new Exception("Not implemented.");
        }

        protected override string OnReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode)
        {
            byte[] errorInfoAddressedDeviceType = null;

            // Length is a register count, not a byte count.
            var length = GetLength(internalId, parameterDataType);
            var errorBuild = "";
            var registerDataPart = IOFrame.GetByteArrayForRegister((ushort)internalId,length);
            bool hasByteReceived;
            // errorBuild starts as an empty string; the handler must set it to null for the read
            // to count as successful.
            var valueAsByteArray = mDeviceIOHandlerReel.IO(busId, DRASATOR.PumpDriveLib.Devices.Fieldbus.FunctionCodes.ReadHoldingRegisters, registerDataPart, false, usedForPing, ref errorBuild, ref errorInfoAddressedDeviceType, out hasByteReceived);

            var valueAsString = "";
            // A null reply gives an empty string rather than an exception.
            if (valueAsByteArray != null)
            {
                valueAsString = ConvertValue(internalId, valueAsByteArray, parameterDataType);
            }
            // Any failure is reported with a single generic NACK code, whatever the cause.
            commandSuccessfull = (errorBuild == null);
            nackErrorCode = commandSuccessfull ? NACKErrorCode.NO_NACK : NACKErrorCode.UNKOWN_IO_ERROR;
            // The error header from the handler is passed back so the callers can test it for the
            // boot-mode code.
            hdrInfo = errorInfoAddressedDeviceType;

            return valueAsString;
        }

        private int GetLength(int internalId, ParameterDataType parameterDataType)
        {
            // Only ids 0 (serial number) and 16 (software version) are valid string parameters;
            // any other string id throws.
            if (parameterDataType == ParameterDataType.String)
            {
                switch (internalId)
                {
                    case 0:
                        // Each register holds two bytes, so the byte length is halved, e.g. 20
                        // bytes means 10 registers.
                        return DRASATOR.PumpDriveLib.Devices.Fieldbus.Settings.SerialNumberlength >> 1;
                    case 16:
                        return DRASATOR.PumpDriveLib.Devices.Fieldbus.Settings.SoftwareversionStringLength >> 1;
                    default:
                        throw new Exception(string.Format("{0}.", internalId));
                }
            }
            // Numeric types are halved the same way, e.g. a 4-byte value needs 2 registers.
            return RegisterModbusSubCommand.GetLengthValueInBytes(parameterDataType) / 2;
        }

        private string ConvertValue(int internalId, byte[] valueAsByteArray, ParameterDataType parameterDataType)
        {
            if (parameterDataType == ParameterDataType.String)
            {
                switch (internalId)
                {
                    case 0:
                        return GetSerialNumberString(valueAsByteArray);
                    case 16:
                        // Software-version bytes are decoded with the system default code page.
                        return Encoding.Default.GetString(valueAsByteArray);
                    default:
                        return Encoding.Default.GetString(valueAsByteArray);
                }
            }
            // Numeric replies have their words swapped before being formatted as text.
            return IOFrame.SwapWords(valueAsByteArray).ToString();
        }

        private string GetSerialNumberString(byte[] valueAsByteArray)
        {
            string serialNumber = "";
            // Only the first SerialNumberlength-2 bytes are used; each byte becomes at least two
            // decimal digits, e.g. bytes 7 and 12 give "0712", while 123 gives "123".
            for (int counter = 0; counter < DRASATOR.PumpDriveLib.Devices.Fieldbus.Settings.SerialNumberlength-2; counter++)
            {
                var value = valueAsByteArray[counter];
                serialNumber = serialNumber + value.ToString("D2");
            }

            return serialNumber;
        }

        private bool CheckIsDeviceInBootloadeMode(byte[] hdrInfo)
        {
            // Headers shorter than three bytes, or null, never count as boot mode.
            if (hdrInfo != null && hdrInfo.Length >= 3 && hdrInfo[2] == ERR_CODE_BOOTMODE)
                return true;

            return false;
        }

        protected override void OnReadDeviceInformation(DeviceTable deviceTable, DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // PDI2RE-330: Solution for mapping the drives to the sps version.
            // Read version of FieldbusMapping.
            if (!(deviceTable.IsHmiDDFInvalid))
            {
                // Applies the known mapping first, and runs the full mapping only if the table
                // still needs one afterwards, so the costlier step is avoided whenever possible.
                if (deviceTable.CheckFieldbusMappingNeeded())
                {
                    mFieldbusMappingManager.ApplyFieldbusMapping(deviceTable);
                    if (deviceTable.CheckFieldbusMappingNeeded())
                    {
                        mFieldbusMappingManager.DoFieldbusMapping(deviceTable);
                    }
                }
            }
            // The base read runs after the mapping, so it sees the mapped table, and it runs even
            // when the HMI description file is invalid.
            base.OnReadDeviceInformation(deviceTable, deviceIdentificationInfo);
        }

        protected override void OnReadDeviceInformationFirstDrive(DeviceTable deviceTable, int canId)
        {
            // The base read comes first; the HMI type is then copied from the entry at id 247,
            // which ReadDeviceInformationHmi has set from the HMI type.
            base.OnReadDeviceInformationFirstDrive(deviceTable, canId);
            var hmiDevice = deviceTable.GetDeviceTableEntryByCanId(247) as DeviceTableEntryHmi;
            if (hmiDevice != null)
            {
                // Without an HMI entry at id 247, FirmwareMotorParameters.HMIType is left
                // unchanged.
                deviceTable.FirmwareMotorParameters.HMIType = (HMIType)hmiDevice.DeviceId;
            }
        }

        protected override bool IsSubDeviceInBootloadMode(byte[] hdrInfo)
        {
            // Subdevices use the same boot-mode rule: a third header byte equal to
            // ERR_CODE_BOOTMODE.
            return CheckIsDeviceInBootloadeMode(hdrInfo);
        }

        protected override bool WriteParameterUserId(int canId, int userId)
        {
            var errorInfoBuild = "";
            var errorInfoAddressedDeviceType = new byte[6];
            const DRASATOR.PumpDriveLib.Devices.Fieldbus.FunctionCodes functionCode = DRASATOR.PumpDriveLib.Devices.Fieldbus.FunctionCodes.WriteMultipleRegisters;
            var registerData = GetRegisterDataUserId(userId);
            // The user id is written with a multiple-register write to the given CAN id; the
            // returned error header is not examined afterwards.
            mDeviceIOHandlerReel.IO(canId, functionCode, registerData, false, ref errorInfoBuild, ref errorInfoAddressedDeviceType);
            // A non-null error text means failure; the localized rebuild-user-ids error is
            // reported through the kernel and false is returned.
            if (errorInfoBuild != null)
            {
                Kernel.OnError(Kernel.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERROR_TEXT_REBUILDUSERIDS_FAILED") + " : " + errorInfoBuild);
                return false;
            }
            return true;
        }

        private byte[] GetRegisterDataUserId(int userId)
        {
            // Only the low byte of userId is sent, so values above 255 wrap, e.g. 300 is sent as
            // 44.
            return new byte[] { 65, 42, 0, 2, 4, 0, (byte) userId}; //(*Es wird 4 gesendet, da das Modbus28Reel PDU 4 bytes vorgibt.(*
        }
    }
}
