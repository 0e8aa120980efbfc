/*
 * Identifies a Service/M device over Modbus and builds its device table from parameters read off
 * that device. OnCheckDeviceIdentification reads the extended identification objects into a
 * DeviceIdentificationInfo. It also sets the parameter read command's encryption flag to match the
 * device. CreateDeviceTable then takes that info and picks a device config loader from the
 * firmware zip that matches the compatibility version. Through that loader it reads device table
 * parameters to add the directly connected device, its modules and any further devices named in a
 * bitmask. Every device table parameter read here goes through ReadParameterValue, which gets the
 * address from the config loader and logs a failed read without stopping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM
{
    /// <summary>
    /// Creates the device and module table of a DRASATOR device.
    /// </summary>
    public class DeviceTableManagerDrasatorServiceM : DeviceTableManagerModbus
    {
        /// <summary>
        /// Prefix that the protocol version object must start with, ignoring case; the digits after
        /// it are parsed as the protocol version number, so 'Service/M2' gives 2.
        /// </summary>
        private const string PROTOCOL_VERSION_STRING_NEW_DRASATOR_MODBUS = "Service/M";
        /// <summary>
        /// Encryption counts as active only when the DTM settings enable it and the parsed protocol
        /// version is at least this value.
        /// </summary>
        private const int MIN_PROTOCOL_VERSION_FOR_ENCRYPTION = 2;
        /// <summary>
        /// Matched exactly against identification object 0x06 for the HMI, but only as a prefix of
        /// a module's firmware version in CreateModule.
        /// </summary>
        private const string BOOTLOADER_LABEL = "Bootloader";

        /// <summary>
        /// Device number used for every read aimed at the device on the other end of the
        /// connection; devices found through the bitmask get numbers starting at 1.
        /// </summary>
        private const int DEVICENUMBER_DIRECTLY_CONNECTED_DEVICE = 0;

        /// <summary>
        /// Reads a single identification object for ReadDeviceIdentification.
        /// </summary>
        private readonly PumpControl.Communication.ModbusCommands.ReadDeviceIdentificationSubCommand mReadDeviceIdentificationCommand;

        /// <summary>
        /// Its EncryptionActivated flag starts as the constructor argument and is overwritten each
        /// time a Service/M device is identified.
        /// </summary>
        private readonly Communication.Modbus.DrasatorServiceM.Commands.ReadSingleParameterDrasatorServiceMCommand mReadSingleParameterCommand;

        /// <summary>
        /// Reads all extended identification objects in one go for OnCheckDeviceIdentification.
        /// </summary>
        private readonly PumpControl.Communication.CustomerModbusCommands.ReadDeviceIdentificationExtendedCommand mReadDeviceIdentificationExtendedCommand;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceProtocolType"></param>
        /// <param name="ioLogger"></param>
        /// <param name="kernel"></param>
        /// <param name="driver"></param>
        /// <param name="encryptionActivated"></param>
        public DeviceTableManagerDrasatorServiceM(IDTMLib.DeviceInformation.DeviceProtocolType deviceProtocolType, Ixmetia.DTMKit.Trace.KitLogger ioLogger, LevelControlLib.Engine.KernelCommDtm kernel, DTMLib.Drivers.IDriverTransaction2 driver, bool encryptionActivated) : base(deviceProtocolType, ioLogger, kernel, driver)
        {
            // Each identification command gets its own StringBuilder.
            mReadDeviceIdentificationCommand = new PumpControl.Communication.ModbusCommands.ReadDeviceIdentificationSubCommand(driver, new System.Text.StringBuilder());
            // All three commands report their traffic through OnLogCommunication, so the IO of
            // every command ends up in the same IOLogger.
            mReadDeviceIdentificationCommand.AssignLoggingDelegate(OnLogCommunication);

            mReadSingleParameterCommand = new Communication.Modbus.DrasatorServiceM.Commands.ReadSingleParameterDrasatorServiceMCommand(driver, encryptionActivated);
            mReadSingleParameterCommand.AssignLoggingDelegate(OnLogCommunication);

            mReadDeviceIdentificationExtendedCommand = new PumpControl.Communication.CustomerModbusCommands.ReadDeviceIdentificationExtendedCommand(driver, new System.Text.StringBuilder());
            mReadDeviceIdentificationExtendedCommand.AssignLoggingDelegate(OnLogCommunication);
        }

        /// <summary>
        /// Logs the communication.
        /// </summary>
        /// <param name="e"></param>
        private void OnLogCommunication(LevelControlLib.Communication.LoggingCommandEventArgs e)
        {
            LevelControlLib.Communication.IOTransportHandler.LogIOResult(IOLogger, e);
        }

        /// <summary>
        /// Checks the type of the protocol via device identification.
        /// </summary>
        /// <param name="protocolSettings"></param>
        /// <param name="checkProductId"></param>
        /// <returns></returns>
        protected override DTMLib.Communication.DeviceIdentificationInfo OnCheckDeviceIdentification(DTMLib.Communication.ProtocolSettings protocolSettings, bool checkProductId)
        {
            // Returned without any field set here when the device does not answer with both
            // protocol version and device id objects, or when its protocol version lacks the
            // Service/M prefix.
            DTMLib.Communication.DeviceIdentificationInfo deviceIdentificationInfo = new DTMLib.Communication.DeviceIdentificationInfo();

            PumpControl.Communication.CustomerModbusCommands.ExtendedDeviceIdentificationReponse extendedDeviceIdentification = mReadDeviceIdentificationExtendedCommand.ReadExtendedDeviceIdentification(protocolSettings);
            // Object 0x80 is read as the protocol version and 0x81 as the device id; both must be
            // present before anything else is taken from the response.
            if (extendedDeviceIdentification.ObjectsFound && extendedDeviceIdentification.ObjectIdExists(0x81) && extendedDeviceIdentification.ObjectIdExists(0x80))
            {
                string protocolVersion = extendedDeviceIdentification.GetDeviceIdentificationInfo(0x80);
                if (!string.IsNullOrEmpty(protocolVersion) && protocolVersion.StartsWith(PROTOCOL_VERSION_STRING_NEW_DRASATOR_MODBUS, true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    // Object 0x81 is parsed as hexadecimal, so '1A' gives 26; a value that is not
                    // hex throws FormatException here.
                    int deviceId = System.Convert.ToInt32(extendedDeviceIdentification.GetDeviceIdentificationInfo(0x81), 16);
                    deviceIdentificationInfo.DeviceId = deviceId;

                    deviceIdentificationInfo.IsDeviceConnected = deviceIdentificationInfo.IsHmiConnected = true;
                    // The encryption decision needs the device id to load the DTM settings, and it
                    // is pushed into the read command before CreateDeviceTable issues any
                    // parameter reads.
                    deviceIdentificationInfo.IsEncryptionActivated = IsEncryptionActivated(protocolVersion, deviceId);
                    UpdateEncryptionOfServiceCommands(deviceIdentificationInfo.IsEncryptionActivated);

                    if (extendedDeviceIdentification.ObjectIdExists(0x06))
                    {
                        // True only for an exact match with 'Bootloader', ignoring case; without
                        // object 0x06 the flag is left as it was.
                        deviceIdentificationInfo.IsHmiInBootloadMode = System.String.Compare(extendedDeviceIdentification.GetDeviceIdentificationInfo(0x06), BOOTLOADER_LABEL, System.StringComparison.OrdinalIgnoreCase) == 0;
                    }

                    if (extendedDeviceIdentification.ObjectIdExists(0x82))
                    {
                        string serialNumber = extendedDeviceIdentification.GetDeviceIdentificationInfo(0x82);
                        deviceIdentificationInfo.SerialNumber.Number = serialNumber;

                        // Called with an empty serial number when object 0x82 is absent, so it
                        // runs once for every identified Service/M device.
                        OnEncryptionInformationAvailable(serialNumber, deviceId);
                    }
                    else
                        OnEncryptionInformationAvailable("", deviceId);

                    if (extendedDeviceIdentification.ObjectIdExists(0x04))
                    {
                        deviceIdentificationInfo.ProductId = extendedDeviceIdentification.GetDeviceIdentificationInfo(0x04);
                    }

                    if (extendedDeviceIdentification.ObjectIdExists(0x87))
                    {
                        deviceIdentificationInfo.CompatibilityVersion = extendedDeviceIdentification.GetDeviceIdentificationInfo(0x87);
                    }

                    // A device that sends no 0x87 object, or an empty one, gets compatibility
                    // version '1'; FindRightDeviceConfigLoader uses that value to choose the
                    // firmware zip.
                    if (System.String.IsNullOrEmpty(deviceIdentificationInfo.CompatibilityVersion))
                    {
                        deviceIdentificationInfo.CompatibilityVersion = "1";
                    }

                    if (extendedDeviceIdentification.ObjectIdExists(0x84))
                    {
                        deviceIdentificationInfo.SoftwareVersion = extendedDeviceIdentification.GetDeviceIdentificationInfo(0x84);
                    }
                }
            }

            return deviceIdentificationInfo;
        }

        /// <summary>
        /// Keeps the parameter read command in line with the identified device, because the
        /// constructor's flag only lasts until the first identification.
        /// </summary>
        private void UpdateEncryptionOfServiceCommands(bool isEncryptionActivated)
        {
            mReadSingleParameterCommand.EncryptionActivated = isEncryptionActivated;
        }

        /// <summary>
        /// Needs both the stored settings flag and a protocol version of at least 2. With
        /// encryption enabled in the settings, 'Service/M1' gives false and 'Service/M3' gives
        /// true. Missing settings are logged and count as disabled, but the version is still
        /// parsed.
        /// </summary>
        private bool IsEncryptionActivated(string protocolVersion, int deviceId)
        {
            bool encryptionActivated = false;
            LevelControlLib.Configuration.DtmSettings dtmSettings = mKernelCommDtm.ConfigurationManager.LoadDtmSettings(deviceId, "");
            if (dtmSettings != null)
                encryptionActivated = dtmSettings.ParameterSettings.EncryptionActivated;
            else
            {
                string errorMessage = String.Format("Can't find dtm settings for dtm with device Id '{0}'.", deviceId);
                mKernelCommDtm.ErrorLogger.Error(errorMessage);
            }

            // Removes the prefix and parses the rest as a decimal number; a bare 'Service/M'
            // leaves an empty string and throws FormatException.
            int protocolVersionNumberOnly = System.Convert.ToInt32(protocolVersion.Replace(PROTOCOL_VERSION_STRING_NEW_DRASATOR_MODBUS, ""));
            if (encryptionActivated && protocolVersionNumberOnly >= MIN_PROTOCOL_VERSION_FOR_ENCRYPTION)
                return true;

            return false;
        }

        /// <summary>
        /// Executes a read command.
        /// </summary>
        /// <param name="busId"></param>
        /// <param name="internalId"></param>
        /// <param name="parameterDataType"></param>
        /// <param name="protocolSettings"></param>
        /// <param name="usedForPing"></param>
        /// <param name="commandSuccessfull"></param>
        /// <param name="hdrInfo"></param>
        /// <param name="nackErrorCode"></param>
        /// <returns></returns>
        protected override string OnReadParameter(int busId, int internalId, Ixmetia.ProtocolContract.ParameterDataType parameterDataType, DTMLib.Communication.ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out DTMLib.Communication.NACKErrorCode nackErrorCode)
        {
            // The cast keeps only the low 16 bits of internalId, so 65537 is sent as 1.
            var commandResult = mReadSingleParameterCommand.ReadParameter(busId, (ushort)internalId, parameterDataType, protocolSettings);

            // The three out values are copied unchanged from the command result, and the read
            // value is returned even when Succeeded is false.
            commandSuccessfull = commandResult.Succeeded;
            nackErrorCode = commandResult.NACKErrorCode;
            hdrInfo = commandResult.HdrInfo;

            return commandResult.Value;
        }

        /// <summary>
        /// Executes a device identification command.
        /// </summary>
        /// <param name="deviceIdentificationCode"></param>
        /// <param name="protocolSettings"></param>
        /// <param name="commandSuccessfull"></param>
        /// <param name="hasBytesReceived"></param>
        /// <param name="nackErrorCode"></param>
        /// <returns></returns>
        protected override string ReadDeviceIdentification(byte deviceIdentificationCode, DTMLib.Communication.ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out DTMLib.Communication.NACKErrorCode nackErrorCode)
        {
            // The out value stays UNDEFINED on success; callers should look at
            // commandSuccessfull first.
            nackErrorCode = DTMLib.Communication.NACKErrorCode.UNDEFINED;

            // The request is built with Modbus CRC settings.
            DTMLib.Communication.RequestSettings requestSettings = new DTMLib.Communication.RequestSettings(true, DTMLib.Communication.CRCEnum.Modbus);
            PumpControl.Communication.ModbusCommands.CustomerModbusResponseFrame response = mReadDeviceIdentificationCommand.ReadDeviceIdentifictionInformation(requestSettings, protocolSettings, deviceIdentificationCode);
            hasBytesReceived = response.HasBytesReceived;

            if (response.IsError)
            {
                commandSuccessfull = false;
                // Every error response is reported as ACCESS_DENIED, whatever the device sent.
                nackErrorCode = DTMLib.Communication.NACKErrorCode.ACCESS_DENIED;
                return "";
            }
            else
            {
                commandSuccessfull = true;
                // The whole response data body is decoded as UTF-8 text.
                return System.Text.Encoding.UTF8.GetString(response.ResponseDataBody);
            }
        }

        /// <summary>
        /// Gets the value of the device identification code.
        /// </summary>
        /// <param name="deviceIdentificationCode"></param>
        /// <returns></returns>
        protected override byte GetByteOfDeviceIdentification(DTMLib.Communication.DeviceIdentificationCode deviceIdentificationCode)
        {
            // Only these four codes have an object byte; any other code throws
            // ArgumentOutOfRangeException.
            switch (deviceIdentificationCode)
            {
                case DTMLib.Communication.DeviceIdentificationCode.VendorName:
                    return 0x00;    // VendorName
                case DTMLib.Communication.DeviceIdentificationCode.ProductName:
                    return 0x81;    // ProductName
                case DTMLib.Communication.DeviceIdentificationCode.DeviceSerial:
                    return 0x82;     // Serial number 
                case DTMLib.Communication.DeviceIdentificationCode.DeviceFirmwareVersion:
                    return 0x84;     // Software version 
                default:
                    throw new System.ArgumentOutOfRangeException("deviceIdentificationCode");
            }
        }

        /// <summary>
        /// Gets the parameter address information for the parameterset protocol type.
        /// </summary>
        /// <returns></returns>
        protected override DTMLib.Parameter.ParameterAddressInfo GetParameterAddressInformationForParameterset()
        {
            // Returns a fresh address info with nothing set; the device table parameters in this
            // class take their addresses from the device config loader instead.
            return new DTMLib.Parameter.ParameterAddressInfo();
        }

        /// <summary>
        /// Entry for a device found through the FoundDevices bitmask. Main control and device
        /// detection are read for deviceNumber itself, while compatibility version, firmware
        /// version and device id are copied from the identification of the directly connected
        /// device.
        /// </summary>
        private DTMLib.Communication.ServiceM.DeviceTableEntryMainDevice CreateDeviceTableEntry(int deviceNumber, string serialNumber, DTMLib.Communication.DeviceIdentificationInfo deviceIdentificationInfo, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            return new DTMLib.Communication.ServiceM.DeviceTableEntryMainDevice(deviceNumber)
            {
                IsMainControl = ReadIsMainControl(deviceNumber, deviceConfigLoader),
                SerialNumber = serialNumber,
                CompatibilityVersion = deviceIdentificationInfo.CompatibilityVersion,
                FirmwareVersion = deviceIdentificationInfo.SoftwareVersion,
                DeviceDetection = ReadDeviceDetection(deviceNumber, deviceConfigLoader),
                DeviceId = deviceIdentificationInfo.DeviceId
            };
        }

        /// <summary>
        /// Unlike the entries for found devices, this one takes its serial number and bootload flag
        /// from the identification and is marked as directly connected.
        /// </summary>
        private DTMLib.Communication.ServiceM.DeviceTableEntryMainDevice CreateDeviceTableEntryOfDirectlyConnectedDevice(DTMLib.Communication.DeviceIdentificationInfo deviceIdentificationInfo, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            return new DTMLib.Communication.ServiceM.DeviceTableEntryMainDevice(DEVICENUMBER_DIRECTLY_CONNECTED_DEVICE)
            {
                IsMainControl = ReadIsMainControl(DEVICENUMBER_DIRECTLY_CONNECTED_DEVICE, deviceConfigLoader),
                SerialNumber = deviceIdentificationInfo.SerialNumber.Number,
                CompatibilityVersion = deviceIdentificationInfo.CompatibilityVersion,
                FirmwareVersion = deviceIdentificationInfo.SoftwareVersion,
                IsInBootloadMode = deviceIdentificationInfo.IsHmiInBootloadMode,
                DeviceId = deviceIdentificationInfo.DeviceId,
                DeviceDetection = ReadDeviceDetection(DEVICENUMBER_DIRECTLY_CONNECTED_DEVICE, deviceConfigLoader),
                IsDirectlyConnected = true
            };
        }

        private string ReadDeviceDetection(int deviceNumber, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            return ReadParameterValue(deviceNumber, DTMLib.Parameter.DeviceTableParameterType.DeviceDetection, deviceConfigLoader);
        }

        private bool ReadIsMainControl(int deviceNumber, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            string mainControlValue = ReadParameterValue(deviceNumber, DTMLib.Parameter.DeviceTableParameterType.IsMainControl, deviceConfigLoader);
            return string.IsNullOrEmpty(mainControlValue) || System.Convert.ToInt32(mainControlValue) == 0;
        }

        private string ReadFirmwareVersion(int deviceNumber, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            return ReadParameterValue(deviceNumber, DTMLib.Parameter.DeviceTableParameterType.FirmwareVersion, deviceConfigLoader);
        }

        /// <summary>
        /// Used to skip found devices whose serial number is already in the table.
        /// </summary>
        private string ReadSerialNumber(int deviceNumber, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            return ReadParameterValue(deviceNumber, DTMLib.Parameter.DeviceTableParameterType.SerialNumber, deviceConfigLoader);
        }

        /// <summary>
        /// Creates the device table.
        /// </summary>
        /// <param name="deviceIdentificationInfo"></param>
        /// <param name="protocolSettings"></param>
        /// <returns></returns>
        protected override DTMLib.Communication.DeviceTableBase CreateDeviceTable(DTMLib.Communication.DeviceIdentificationInfo deviceIdentificationInfo, DTMLib.Communication.ProtocolSettings protocolSettings)
        {
            // The table starts with the protocol type, the HMI flag and the device id, even when
            // no device was identified.
            DTMLib.Communication.ServiceM.DeviceTableServiceM deviceTable = new DTMLib.Communication.ServiceM.DeviceTableServiceM(mDeviceProtocolType);
            deviceTable.HmiExists = deviceIdentificationInfo.IsHmiConnected;
            deviceTable.DeviceId = deviceIdentificationInfo.DeviceId;

            string firmwareZipfileVersion = "";
            // Without an identified device, Available and IsCompleted are not set, no reads are
            // made, and FirmwareZipfileVersion becomes an empty string.
            if (deviceIdentificationInfo.IsDeviceConnected)
            {
                DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader = FindRightDeviceConfigLoader(deviceIdentificationInfo.DeviceId, deviceIdentificationInfo.CompatibilityVersion, out firmwareZipfileVersion);  
                // Null only when the DTM settings for the device id can't be loaded;
                // FindRightDeviceConfigLoader has already logged why.
                if (deviceConfigLoader == null)
                    throw new System.NullReferenceException("The device table couldn't be created, because the device config loader is null. Please look into the IO log for more information.");

                var mainDeviceTableEntry = CreateDeviceTableEntryOfDirectlyConnectedDevice(deviceIdentificationInfo, deviceConfigLoader);
                deviceTable.Add(mainDeviceTableEntry);

                // A device in bootload mode gets only an empty main module, with no reads of
                // modules or found devices. Its firmware zip version becomes the latest zip's
                // rather than the one chosen by compatibility version.
                if (deviceIdentificationInfo.IsHmiInBootloadMode)
                {
                    DTMLib.Communication.ServiceM.DeviceModule mainModuleOfHmi = CreateEmptyMainModule(deviceConfigLoader);
                    mainDeviceTableEntry.Modules.Add(mainModuleOfHmi.DeviceType, mainModuleOfHmi);
                    firmwareZipfileVersion = FirmwareZipfileManager.LatestFirmwareZipfile.Version;
                }
                else
                {
                    // Modules of the directly connected device are added before the found devices
                    // are read.
                    AddModulesToDevice(deviceConfigLoader, mainDeviceTableEntry);

                    // FoundDevices is read from device 0 as a decimal bitmask; an empty value
                    // means there are no further devices.
                    string foundDevicesParameterValue = ReadParameterValue(DEVICENUMBER_DIRECTLY_CONNECTED_DEVICE, DTMLib.Parameter.DeviceTableParameterType.FoundDevices, deviceConfigLoader);
                    if (!string.IsNullOrEmpty(foundDevicesParameterValue))
                    {
                        // For example, the value '6' is binary 110, so devices 2 and 3 are read.
                        foreach (int deviceNumber in GetFoundDevices(foundDevicesParameterValue))
                        {
                            string serialNumber = ReadSerialNumber(deviceNumber, deviceConfigLoader);
                            // A device whose serial number already appears in the table, ignoring
                            // case, is skipped; this includes one that matches the directly
                            // connected device.
                            if (!deviceTable.Devices.Any(dev => dev.SerialNumber.Equals(serialNumber, StringComparison.OrdinalIgnoreCase)))
                            {
                                var deviceTableEntry = CreateDeviceTableEntry(deviceNumber, serialNumber, deviceIdentificationInfo, deviceConfigLoader);
                                AddModulesToDevice(deviceConfigLoader, deviceTableEntry);
                                deviceTable.Add(deviceTableEntry);
                            }
                        }
                    }
                }

                // Set only after all reads have run, so an exception thrown during the reads
                // leaves these flags unset.
                deviceTable.Available = true;
                deviceTable.IsCompleted = true;
            }

            deviceTable.DeviceConnected = deviceIdentificationInfo.IsDeviceConnected;

            // Overwritten on every call, including with an empty string.
            this.FirmwareZipfileVersion = firmwareZipfileVersion;

            return deviceTable;
        }

        /// <summary>
        /// Reads FoundModules for the entry's device number, and each set bit becomes a module
        /// type. Types the config loader doesn't know come back null and are left out. An empty
        /// value gives a single empty main module instead.
        /// </summary>
        private void AddModulesToDevice(DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader, DTMLib.Communication.ServiceM.DeviceTableEntryMainDevice deviceTableEntry)
        {
            string moduleTypeParameterValue = ReadParameterValue(deviceTableEntry.DeviceNumber, DTMLib.Parameter.DeviceTableParameterType.FoundModules, deviceConfigLoader);
            if (!string.IsNullOrEmpty(moduleTypeParameterValue))
            {
                foreach (int moduleType in GetFoundModuleTypes(moduleTypeParameterValue))
                {
                    DTMLib.Communication.ServiceM.DeviceModule module = CreateModule(deviceTableEntry.DeviceNumber, deviceConfigLoader, moduleType);

                    if (module != null)
                    {
                        deviceTableEntry.Modules.Add(moduleType, module);
                    }
                }
            }
            else
            {
                DTMLib.Communication.ServiceM.DeviceModule mainModule = CreateEmptyMainModule(deviceConfigLoader);
                deviceTableEntry.Modules.Add(mainModule.DeviceType, mainModule);
            }
        }

        private static IEnumerable<int> GetFoundModuleTypes(string foundModulesParameterValue)
        {
            return GetBitsSet(foundModulesParameterValue);
        }

        private static IEnumerable<int> GetBitsSet(string bitmaskParameterValue)
        {
            var foundDevices = new List<int>();

            // The value is parsed as a decimal integer and turned into a binary string, so '13'
            // becomes '1101'; a value that is not numeric throws FormatException.
            var binary = System.Convert.ToString(System.Convert.ToInt32(bitmaskParameterValue), 2);
            // The least significant bit maps to number 1, so '1101' yields 1, 3 and 4.
            int moduleType = 1;

            // index from: begin with least significant bit
            for (int i = binary.Length - 1; i >= 0; i--)
            {
                if (binary[i] == '1')
                {
                    foundDevices.Add(moduleType);
                }
                moduleType++;
            }

            return foundDevices;
        }

        private static IEnumerable<int> GetFoundDevices(string foundDevicesParameterValue)
        {
            return GetBitsSet(foundDevicesParameterValue);
        }

        private DTMLib.Communication.ServiceM.DeviceModule CreateEmptyMainModule(DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            int? deviceTypeMainModule = deviceConfigLoader.GetDeviceTypeMainModule();
            if (!deviceTypeMainModule.HasValue)
                mKernelCommDtm.OnError("No mainmodule defined in DeviceConfig.xml.");

            // Without a main module in the config, the error is reported and module type 0x00 is
            // used, so the table can still be built.
            int moduleType = deviceTypeMainModule.HasValue ? deviceTypeMainModule.Value : 0x00;
            string moduleDescription = deviceConfigLoader.LoadTypeName(moduleType);

            // Gets a placeholder name when the config has no type name for the module type.
            var mainModule = new DTMLib.Communication.ServiceM.DeviceModule(string.IsNullOrEmpty(moduleDescription) ? "Unknown name of main module" : moduleDescription)
            {
                DeviceType = moduleType,
                IsMainModule = true
            };
            // File indices come from the config only; no device parameters are read for an empty
            // main module.
            mainModule.DTMFileIndices.AddRange(GetDTMFileIndicesOfModule(deviceConfigLoader, moduleType));

            return mainModule;
        }

        private static IEnumerable<int> GetDTMFileIndicesOfModule(DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader, int moduleType)
        {
            return deviceConfigLoader.LoadDeviceFileInfos(moduleType).Select(fi => fi.DTMFileIndex);
        }

        private DTMLib.Loader.IDeviceConfigLoaderCommDtm FindRightDeviceConfigLoader(int deviceId, string compatibilityVersion, out string firmwareZipfileVersion)
        {
            // Loads the settings in the same way as IsEncryptionActivated; without them no loader
            // can be built.
            LevelControlLib.Configuration.DtmSettings dtmSettings = mKernelCommDtm.ConfigurationManager.LoadDtmSettings(deviceId, "");
            firmwareZipfileVersion = "";
            if (dtmSettings != null)
            {
                DTMLib.Firmware.FirmwareZipfile firmwareZipfile = FirmwareZipfileManager.GetFirmwareZipfileByCompatibilityVersion(compatibilityVersion);
                if(firmwareZipfile != null)
                {
                    string selectedFirmwareZipfileVersion = firmwareZipfile.Version;

                    firmwareZipfileVersion = selectedFirmwareZipfileVersion;
                    // The out version and the loader's version are the zip that matches the
                    // compatibility version.
                    return CreateDeviceConfigLoader(dtmSettings, selectedFirmwareZipfileVersion);
                }
                else
                {
                    IOLogger.Warn(string.Format("No DeviceConfig.xml-file found for device id '{0}' and compatibility version '{1}'. The DeviceConfig.xml-file of the latest zip file is used.", deviceId, compatibilityVersion));

                    // Falls back to the latest zip; the out version stays an empty string in this
                    // branch, so CreateDeviceTable stores that as FirmwareZipfileVersion.
                    return CreateDeviceConfigLoader(dtmSettings, FirmwareZipfileManager.LatestFirmwareZipfile.Version);
                }
            }
            else
                IOLogger.Error(string.Format("DTM settings for device with id '{0}' could't be loaded. Create devicetable not possible!", deviceId));

            return null;
        }

        private static DTMLib.Loader.DeviceConfigLoader CreateDeviceConfigLoader(LevelControlLib.Configuration.DtmSettings dtmSettings, string firmwareVersion)
        {
            // The loader is built from the firmware and unpacked firmware directories, the zip
            // prefix from the settings, and the chosen zip version.
            return new DTMLib.Loader.DeviceConfigLoader(dtmSettings.DtmFileSettings.FirmwareDirectory.FullName, dtmSettings.DtmFileSettings.UnpackedFirmwareDirectory.FullName, dtmSettings.FirmwareZipfilePrefix, firmwareVersion);
        }

        private DTMLib.Communication.ServiceM.DeviceModule CreateModule(int deviceNumber, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader, int moduleType)
        {
            DTMLib.Communication.ServiceM.DeviceModule module = null;
            // Module types that are not in the config are logged below and return null, which
            // AddModulesToDevice drops.
            if (deviceConfigLoader.IsDeviceTypeExists(moduleType))
            {
                string deviceDescription = deviceConfigLoader.LoadTypeName(moduleType);
                int? deviceTypeMainModule = deviceConfigLoader.GetDeviceTypeMainModule();

                DTMLib.Firmware.ServiceM.DeviceFileInfo[] deviceFileInfos = deviceConfigLoader.LoadDeviceFileInfos(moduleType);

                module = new DTMLib.Communication.ServiceM.DeviceModule(deviceDescription);
                module.DeviceType = moduleType;
                // A module is marked as the main module only when the config names a main module
                // type equal to this module's type.
                module.IsMainModule = deviceTypeMainModule.HasValue && deviceTypeMainModule.Value == moduleType;

                // Firmware and compatibility versions are read with the module type, so their
                // addresses are looked up per module type.
                module.FirmwareVersion = ReadParameterValue(deviceNumber, DTMLib.Parameter.DeviceTableParameterType.FirmwareVersion, deviceConfigLoader, moduleType);
                module.CompatibilityVersion = ReadParameterValue(deviceNumber, DTMLib.Parameter.DeviceTableParameterType.CompatibleVersion, deviceConfigLoader, moduleType);
                // Bootload mode is detected by the firmware version starting with 'Bootloader',
                // ignoring case under the current thread's culture.
                module.IsInBootloadMode = module.FirmwareVersion.StartsWith(BOOTLOADER_LABEL, true, Thread.CurrentThread.CurrentCulture);

                module.DTMFileIndices.AddRange(deviceFileInfos.Select(fi => fi.DTMFileIndex));

                // A module in bootload mode keeps its DTM file indices, but no file versions or
                // mappings are read for it.
                if (module.IsInBootloadMode)
                {
                    IOLogger.Info(string.Format("Device module with deviceType '{0}' is in bootloadmode!", moduleType));
                }
                else
                {
                    foreach (DTMLib.Firmware.ServiceM.DeviceFileInfo deviceFileInfo in deviceFileInfos)
                    {
                        string deviceFileVersion = ReadDeviceFileVersion(deviceNumber, deviceConfigLoader, deviceFileInfo);
                        module.DeviceFileVersions.Add(deviceFileInfo.DTMFileIndex, deviceFileVersion);

                        // A mapping is read only for files whose info supports it; both
                        // dictionaries are keyed by DTM file index.
                        if (deviceFileInfo.IsFileMappingSupported)
                        {
                            string deviceFileMapping = ReadDtmFileIndexParameterValue(deviceNumber, DTMLib.Parameter.DeviceTableParameterType.DeviceFileMapping, deviceConfigLoader, deviceFileInfo.DTMFileIndex);
                            module.DeviceFileMappings.Add(deviceFileInfo.DTMFileIndex, deviceFileMapping);
                        }
                    }
                }
            }
            else
            {
                IOLogger.Info(string.Format("Description of module with deviceType '{0}' is missing inside the 'DeviceConfig.xml'!", moduleType));
            }

            return module;
        }

        private string ReadDeviceFileVersion(int deviceNumber, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader, DTMLib.Firmware.ServiceM.DeviceFileInfo fileInfo)
        {
            var deviceFileVersion = ReadDtmFileIndexParameterValue(deviceNumber, DTMLib.Parameter.DeviceTableParameterType.DeviceFileVersion, deviceConfigLoader, fileInfo.DTMFileIndex) ?? string.Empty;
            // A null read becomes empty, and embedded NUL characters are removed, so '1.2\0\0'
            // becomes '1.2'.
            deviceFileVersion = deviceFileVersion.Replace("\0", "");
            return deviceFileVersion;
        }

        /// <summary>
        /// Loads the parameter address for a device table parameter matching to a parameter type (like serial number) from the device configuration.
        /// </summary>
        /// <param name="deviceConfigLoader"></param>
        /// <param name="deviceTableParameter"></param>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        private DTMLib.Parameter.ParameterAddressInfo GetDeviceTableParameter(DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader, DTMLib.Parameter.DeviceTableParameterType deviceTableParameter, int? moduleType = null)
        {
            DTMLib.Parameter.ParameterAddressInfo parameterAddressInfo = null;
            if (moduleType.HasValue)
                parameterAddressInfo = deviceConfigLoader.LoadDeviceTableParameterByDeviceType(deviceTableParameter, moduleType.Value);
            else
                parameterAddressInfo = deviceConfigLoader.LoadDeviceTableParameter(deviceTableParameter);

            // A missing address only causes a warning; the unavailable address info is still
            // returned and then read.
            if (!parameterAddressInfo.AddressAvailable)
            {
                string deviceTypeInfo = moduleType.HasValue ? String.Format(" for module with deviceType '{0}'", moduleType.Value) : String.Empty;
                IOLogger.Warn(String.Format("DeviceTable parameter '{0}'{1} could not be found inside the 'DeviceConfig.xml'. The parameter is not being uploaded!", deviceTableParameter, deviceTypeInfo));
            }
            return parameterAddressInfo;
        }

        private string ReadDtmFileIndexParameterValue(int deviceNumber, DTMLib.Parameter.DeviceTableParameterType deviceTableParameter, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader, int dtmFileIndex)
        {
            // The address is looked up by DTM file index rather than by module type; a missing
            // address is warned about and still read.
            DTMLib.Parameter.ParameterAddressInfo parameterAddressInfo = deviceConfigLoader.LoadDeviceTableParameterByDTMFileIndex(deviceTableParameter, dtmFileIndex);
            if (!parameterAddressInfo.AddressAvailable)
            {
                IOLogger.Warn(string.Format("DeviceTable parameter '{0}' for file info with DTM file index '{1}' could not be found inside the 'DeviceConfig.xml'. The parameter is not being uploaded!", deviceTableParameter, dtmFileIndex));
            }
            return ReadParameterValue(deviceNumber, parameterAddressInfo);
        }

        private string ReadParameterValue(int deviceNumber, DTMLib.Parameter.DeviceTableParameterType deviceTableParameter, DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader, int? moduleType = null)
        {
            DTMLib.Parameter.ParameterAddressInfo parameterAddressInfo = GetDeviceTableParameter(deviceConfigLoader, deviceTableParameter, moduleType);
            return ReadParameterValue(deviceNumber, parameterAddressInfo);
        }

        private string ReadParameterValue(int deviceNumber, DTMLib.Parameter.ParameterAddressInfo parameterAddressInfo)
        {
            bool commandSuccessfull;
            string value = ReadParameter(deviceNumber, parameterAddressInfo, out commandSuccessfull);

            // A failed read is logged, but its value is still returned, so callers get whatever
            // ReadParameter gave instead of an exception.
            if (!commandSuccessfull)
                IOLogger.Error(string.Format("Reading of parameter with internalid: '{0}' fails. Command was unsuccessful", parameterAddressInfo.InternalId));

            return value;
        }

        /// <summary>
        /// Set by CreateDeviceTable to the version of the firmware zip chosen for the device config
        /// loader.
        /// </summary>
        public string FirmwareZipfileVersion { get; set; }
    }
}
