/*
 * Identifies a connected device over one protocol and builds a device table of its HMI and
 * subdevices, leaving the wire access to subclasses through OnReadParameter and the byte-coded
 * ReadDeviceIdentification. CheckDeviceIdentification runs first and records its result in a
 * shared PingInformation. That lets several protocol managers take turns, and later ones reuse the
 * first positive result instead of probing again. ReadDeviceInformation then stores the protocol
 * settings and creates the firmware zip manager once. It reads the HMI entry under bus id 247,
 * then the subdevices, calling virtual hooks along the way. State carried between calls: the
 * current ProtocolSettings, the config loader created per HMI read, and the active-device address
 * info it yields.
 */
using System;
using DRASATOR.BusinessModel.Firmware;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using ParameterDataType = Ixmetia.ProtocolContract.ParameterDataType;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Encapsulates common functions.
    /// </summary>
    public abstract class DeviceTableManager
    {
        /// <summary>
        /// Event is invoked when the serial driver settings are determined.
        /// </summary>
        public delegate void SerialDriverSettingsAvailableEventHandler(DeviceTableManager deviceTableManager, int deviceId);
        /// <summary>
        /// Raised only through RaiseSerialDriverSettingsAvailableEvent; nothing in this class calls
        /// that method itself.
        /// </summary>
        public event SerialDriverSettingsAvailableEventHandler SerialDriverSettingsAvailableEvent;


        /// <summary>
        /// Fixed per instance; it is the protocol this manager tests, records in PingInformation,
        /// and compares against PingInformation.DeviceProtocolType.
        /// </summary>
        protected readonly DeviceProtocolType mDeviceProtocolType;
        /// <summary>
        /// Replaced on every HMI read by InstanciateDeviceConfigLoader.
        /// GetParameterAddressInformationForParameterset dereferences it, so it must be set before
        /// ReadDeviceInfoRemaining reaches the parameter-set step.
        /// </summary>
        protected DRASATOR.DTMLib.Loader.IDeviceConfigLoaderCommDtm DeviceConfigLoader { get; set; }
        /// <summary>
        /// Stays null unless a subclass overrides OnCreateFirmwareZipfileManager;
        /// GetFirmwareZipfileManager hands out whatever is held here.
        /// </summary>
        protected FirmwareZipfileManager FirmwareZipfileManager { get; private set; }

        //Properties for using the FirmwareUpdater.exe as API
        private bool mOverwriteBootloaderFromFirmwareUpdaterExe = false;
        /// <summary>
        /// Read only by OnCheckDeviceIdentification, and there only when both the running and
        /// overwrite flags are set, so the -1 default is never used on its own.
        /// </summary>
        private int mDeviceIDFromFirmwareUpdaterExe = -1;
        private bool mIsRunningInFirmwareUpdaterExe = false;

        private Ixmetia.DTMKit.Trace.KitLogger mIOLogger;
        private Kernel mKernel;

        /// <summary>
        /// Default settings used by the helpers that take no explicit settings, until
        /// ReadDeviceInformation replaces them.
        /// </summary>
        private ProtocolSettings mProtocolSettings = new ProtocolSettings(100, 200, -1, -1);
    

        /// <summary>
        /// Overwritten by LoadDeviceTableParameter on each HMI read; its AddressAvailable flag
        /// decides whether the active device is reset after encryption setup.
        /// </summary>
        private ParameterAddressInfo mAddressInfoActiveDevice = new ParameterAddressInfo();

        protected DeviceTableManager(DeviceProtocolType deviceProtocolType, Ixmetia.DTMKit.Trace.KitLogger ioLogger, Kernel kernel)
        {
            mDeviceProtocolType = deviceProtocolType;
            mIOLogger = ioLogger;
            mKernel = kernel;
        }

        /// <summary>
        /// Maps a product id string to the integer device id; used when no device id could be read
        /// or the ping carried -1.
        /// </summary>
        protected abstract int GetMappedDeviceId(string productId);

        protected Ixmetia.DTMKit.Trace.KitLogger IOLogger
        {
            get { return mIOLogger; }
        }

        protected Kernel Kernel
        {
            get { return mKernel; }
        }

        protected ProtocolSettings ProtocolSettings
        {
            get { return mProtocolSettings; }
            set { mProtocolSettings = value; }
        }

        /// <summary>
        /// Fallback parameter-set address and scaling, applied by
        /// GetParameterAddressInformationForParameterset only when the config loader reports no
        /// address. These are public mutable fields, so callers can change them per instance.
        /// </summary>
        public int PARAMETERSET_ID = 1984;
        public double PARAMETERSET_FACTOR = 0.0001;

        public DeviceTableBase ReadDeviceInformation(DeviceIdentificationInfo deviceIdentificationInfo, ProtocolSettings protocolSettings)
        {
            // OnBeforeReadDeviceInformation runs before the new settings are stored, so inside
            // that hook the ProtocolSettings property still holds the previous value.
            mIOLogger.Info("Start building device table...");
            OnBeforeReadDeviceInformation(deviceIdentificationInfo, protocolSettings);
            // Must precede CreateDeviceTable because GetDeviceId, GetProductId, ReadVariantCode,
            // ReadSerialNumber and ReadFirmwareVersion all read through this property rather than
            // through the passed settings.
            this.ProtocolSettings = protocolSettings;
            // CheckDeviceIdentification may already have created the manager for a connected
            // device; the null check keeps it to one creation per instance.
            if (FirmwareZipfileManager == null)
            {
                InitializeFirmwareZipfileManager(deviceIdentificationInfo);
            }
            DeviceTableBase deviceTable = CreateDeviceTable(deviceIdentificationInfo, protocolSettings);
            mIOLogger.Info("...finished building device table");
            return deviceTable;
        }

        private void InitializeFirmwareZipfileManager(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // Null is a valid result here, since the base hook returns null; only a non-null
            // manager is logged.
            FirmwareZipfileManager = OnCreateFirmwareZipfileManager(deviceIdentificationInfo);
            if (FirmwareZipfileManager!=null)
            {
                mKernel.ErrorLogger.Info("FirmwareZipfileManager successfully created.");
            }
        }

        protected virtual FirmwareZipfileManager OnCreateFirmwareZipfileManager(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            return null;
        }
    

        /// <summary>
        /// Without a connected device the table comes back with only DeviceConnected false.
        /// Available and IsCompleted are then left as the table's defaults.
        /// </summary>
        protected virtual DeviceTableBase CreateDeviceTable(DeviceIdentificationInfo deviceIdentificationInfo, ProtocolSettings protocolSettings)
        {
            DeviceTable deviceTable = new DeviceTable(mDeviceProtocolType);

            if (deviceIdentificationInfo.IsDeviceConnected)
            {
                deviceTable.DeviceConnected = true;
                deviceTable.HmiExists = deviceIdentificationInfo.IsHmiConnected;

                if (deviceIdentificationInfo.IsHmiConnected)
                {
                    // Only the HMI path reads identification data in the base class; with no HMI,
                    // subdevices are still enumerated but no HMI entry exists.
                    DeviceTableEntryHmi hmiDevice = ReadDeviceInformationHmi(protocolSettings, deviceTable, deviceIdentificationInfo);
                    if (deviceIdentificationInfo.IsHmiInBootloadMode)
                    {
                        hmiDevice.IsInBootloadMode = true;
                    }
                    // The HMI is always stored under key 247, the same id its entry is constructed
                    // with and one of the ids IsHmiCanId accepts.
                    deviceTable.Add(247, hmiDevice);
                    deviceTable.IsHmiDDFInvalid = hmiDevice.IsDDFInvalid;
                }

                // Subdevices are skipped when the HMI's DDF was found invalid or the
                // identification marked the HMI as in bootload mode. In those cases the HMI cannot
                // be relied on to address other devices.
                if (!deviceTable.IsHmiDDFInvalid && !deviceIdentificationInfo.IsHmiInBootloadMode)
                {
                    // Identification results take precedence; the protocol hook OnGetSubDevices is
                    // only asked when the identification carried no CAN ids.
                    int[] canIds = GetSubDevices(deviceIdentificationInfo, protocolSettings);
                    if (canIds.Length > 0)
                    {
                        AddDeviceTableEntriesForSubdevices(deviceIdentificationInfo, deviceTable, canIds);

                        if (deviceTable.HmiExists && !deviceTable.HmiEntry.IsInBootloadMode)//restore address to 0 only in the case an HMI exists
                        {
                            ResetActiveDevice();
                        }
                    }
                }

                // Runs for every connected device, including when the HMI is in bootload mode or
                // its DDF is invalid. Overrides must handle a table without subdevice entries.
                OnReadDeviceInformation(deviceTable, deviceIdentificationInfo);

                deviceTable.Available = true;
                deviceTable.IsCompleted = true;
            }
            else
            {
                deviceTable.DeviceConnected = false;
            }
            return deviceTable;
        }

        /// <summary>
        /// Alle Properties für einen Drive sind zu setzen.
        /// </summary>
        /// <param name="busId">Citybus Id.</param>
        protected DeviceTableEntryUnit AddDeviceTableEntryForDeviceUnit(int busId, DeviceIdentificationInfo deviceIdentificationInfo, ProtocolSettings protocolSettings, DeviceTable deviceTable)
        {
            DeviceTableEntryUnit deviceTableEntryUnit = new DeviceTableEntryUnit(busId);

            bool emptySerialNumber;
            // The out flag is ReadDeviceInfoMain's DDF-invalid result from the firmware version
            // read. It is handed on as isInvalidDDF so a NACK there suppresses the parameter-set
            // read.
            ReadDeviceInfoMain(deviceTableEntryUnit, null, out emptySerialNumber);

            // The empty serial string forces ReadDeviceInfoRemaining to read the serial number
            // itself.
            ReadDeviceInfoRemaining(deviceTableEntryUnit, protocolSettings, "", emptySerialNumber);
            deviceTable.Add(busId, deviceTableEntryUnit);
            return deviceTableEntryUnit;
        }

        /// <summary>
        /// Completes an entry after ReadDeviceInfoMain. An empty serial string means no serial has
        /// been read yet, so one is fetched here. A non-empty string came from InitializeEncryption
        /// and is reused without another read.
        /// </summary>
        private void ReadDeviceInfoRemaining(DeviceTableEntryHmi deviceTableEntryHmi, ProtocolSettings protocolSettings, string serialNumberDevice, bool isInvalidDDF, DeviceIdentificationInfo deviceIdentificationInfo = null)
        {
            bool commandSuccessfull;
            if (string.IsNullOrEmpty(serialNumberDevice))
            {
                serialNumberDevice = GetSerialNumberHmi(deviceIdentificationInfo, out commandSuccessfull);
            }
            deviceTableEntryHmi.SerialNumber.Number = serialNumberDevice;
            ReadDeviceTypeCode(deviceTableEntryHmi, protocolSettings);
            // GetProductId keeps a product id already present in the identification info and only
            // reads from the device when it is absent.
            deviceTableEntryHmi.ProductID = GetProductId(deviceIdentificationInfo);
            deviceTableEntryHmi.VariantCode = ReadVariantCode(out commandSuccessfull);
            deviceTableEntryHmi.HmiType = HMIType.None;

            // The parameter-set read is skipped in bootload mode and after a NACK on the firmware
            // version. In both cases IsDDFInvalid simply keeps the incoming flag.
            if (!deviceTableEntryHmi.IsInBootloadMode && !isInvalidDDF)
            {
                ParameterAddressInfo parameterAddressInfoParameterSet = GetParameterAddressInformationForParameterset();
                if (parameterAddressInfoParameterSet.AddressAvailable)
                {
                    // The out isInvalidDDF overwrites the incoming flag. It only runs when that
                    // flag was false, so the final value becomes true only if this read was
                    // NACKed.
                    deviceTableEntryHmi.ParameterSet = ReadParameterParameterSet((int)parameterAddressInfoParameterSet.InternalId, parameterAddressInfoParameterSet.ParameterDataType, parameterAddressInfoParameterSet.Factor, out commandSuccessfull,out isInvalidDDF);
                }
            }
            deviceTableEntryHmi.IsDDFInvalid = isInvalidDDF;
        }

        private void ReadDeviceTypeCode(DeviceTableEntryHmi deviceTableEntryHmi, ProtocolSettings protocolSettings)
        {
            bool commandSuccessfull;
            // The result is parsed as decimal, for example "42" gives 42. An empty result or a
            // failed read leaves DeviceTypeCode unchanged.
            string deviceTypeCode = ReadDeviceIdentification(DeviceIdentificationCode.DeviceTypeCode, protocolSettings, out commandSuccessfull);
            if (!string.IsNullOrEmpty(deviceTypeCode))
            {
                try
                {
                    deviceTableEntryHmi.DeviceTypeCode = Convert.ToInt32(deviceTypeCode);
                }
                catch (FormatException)
                {
                    // intentionally ignored because some drives have non numeric values as device type codes
                }
            }
        }

        /// <summary>
        /// Chooses the value passed to OnEncryptionInformationAvailable. It prefers the product
        /// identifier, and only if that read fails does it read the serial number. An empty
        /// serialNumberDevice on return tells ReadDeviceInfoRemaining that the serial still has to
        /// be read.
        /// </summary>
        private void InitializeEncryption(DeviceTableEntryHmi deviceTableEntryHmi, DeviceIdentificationInfo deviceIdentificationInfo, ProtocolSettings protocolSettings, out string serialNumberDevice)
        {
            bool commandSuccessfull;
            string myHash = "";
            string serialHashDrive = ReadDeviceIdentification(DeviceIdentificationCode.ProductIdentifier, protocolSettings, out commandSuccessfull);

            if (commandSuccessfull)
            {
                // The product identifier is not the serial number, so the serial is left empty for
                // ReadDeviceInfoRemaining to fetch later.
                serialNumberDevice = "";
                myHash = serialHashDrive;
            }
            else
            {
                // Here the serial number doubles as the encryption input. Returning it saves a
                // second read later on.
                serialNumberDevice = GetSerialNumberHmi(deviceIdentificationInfo, out commandSuccessfull);
                myHash = serialNumberDevice;
            }
            mIOLogger.Info(string.Format("Configure encryption: DeviceId: {0}, SerialNumber or ProductIdent: {1}", deviceTableEntryHmi.DeviceId, myHash));
            OnEncryptionInformationAvailable(myHash, deviceTableEntryHmi.DeviceId);
        }

        /// <summary>
        /// Runs first on every entry because CreateConfigLoader needs the device id and firmware
        /// version it fills in.
        /// </summary>
        private void ReadDeviceInfoMain(DeviceTableEntryHmi deviceTableEntryHmi, DeviceIdentificationInfo deviceIdentificationInfo, out bool isInvalidDDF)
        {
            deviceTableEntryHmi.DeviceId = GetDeviceId(deviceIdentificationInfo);
            // Bootload mode is inferred purely from the device id; only Int32.MaxValue counts, see
            // IsDeviceInBootloadMode(int).
            deviceTableEntryHmi.IsInBootloadMode = IsDeviceInBootloadMode(deviceTableEntryHmi.DeviceId);
            bool commandSuccessfull;
            // isInvalidDDF becomes true only when the firmware version read failed with a NACK; a
            // plain failure without NACK leaves it false.
            deviceTableEntryHmi.FirmwareVersion = ReadFirmwareVersion(out commandSuccessfull, out isInvalidDDF);
        }

        /// <summary>
        /// Creates a device config loader for a protocol specific device id.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        /// <param name="firmwareVersion">Firmware version.</param>
        protected virtual DRASATOR.DTMLib.Loader.IDeviceConfigLoaderCommDtm CreateConfigLoader(int deviceId, string firmwareVersion)
        {
            return new DRASATOR.DTMLib.Loader.DeviceConfigLoader();
        }

        /// <summary>
        /// Perform protocol specific assigning of parameter addresses.
        /// </summary>
        /// <param name="addressInfoActiveDevice">Parameter information</param>
        protected virtual void AssignActiveDeviceParameter(ParameterAddressInfo addressInfoActiveDevice)
        {
        }

        protected virtual void OnBeforeReadDeviceInformation(DeviceIdentificationInfo deviceIdentificationInfo, ProtocolSettings protocolSettings)
        {
        }

        /// <summary>
        /// An identification result with an empty CAN id array falls through to the protocol hook,
        /// which by default also returns an empty array; CreateDeviceTable then adds no subdevices.
        /// </summary>
        private int[] GetSubDevices(DeviceIdentificationInfo deviceIdentificationInfo, ProtocolSettings protocolSettings)
        {
            if (deviceIdentificationInfo.CanIdsSubdevices.Length > 0)
            {
                return deviceIdentificationInfo.CanIdsSubdevices;
            }
            return OnGetSubDevices(protocolSettings);
        }

        protected virtual int[] OnGetSubDevices(ProtocolSettings protocolSettings)
        {
            return new int[0];
        }

        /// <summary>
        /// Extract the CANIds of the subdevices from the measuring of the subdevices.
        /// </summary>
        /// <param name="foundDevices">Measuring result of the subdevices on the busbar.</param>
        /// <returns>CAN Ids of the subdevices.</returns>
        protected virtual int[] ExtractCanIds(uint foundDevices)
        {
            return new int[0];
        }

        /// <summary>
        /// Adds all device table entries for each subdevice.
        /// Therefore get subdevices of specific device managers overriding this method.
        /// </summary>
        /// <param name="deviceIdentificationInfo">Device identification information.</param>
        /// <param name="deviceTable">Working device table.</param>
        /// <param name="canIds">CanBus ids of subdevices.</param>
        protected virtual void AddDeviceTableEntriesForSubdevices(DeviceIdentificationInfo deviceIdentificationInfo, DeviceTable deviceTable, int[] canIds)
        {

        }

    
        /// <summary>
        /// Default: no protocol-dependent acces to drives based on the first drive.
        /// </summary>
        /// <param name="deviceTable">Working device table.</param>
        /// <param name="canId">CanId of first drive.</param>
        protected virtual void OnReadDeviceInformationFirstDrive(DeviceTable deviceTable, int canId)
        {
        }


        /// <summary>
        /// Passes a fresh PingInformation. Because a fresh ping records no protocol and no checks,
        /// this overload always probes the device with this manager's protocol.
        /// </summary>
        public DeviceIdentificationInfo CheckDeviceIdentification(ProtocolSettings protocolSettings)
        {
            PingInformation dummy = new PingInformation();
            return CheckDeviceIdentification(protocolSettings, ref dummy);
        }

        /// <summary>
        /// Identifies the connected device. When no protocol has been detected yet and this protocol was not checked before,
        /// the device is identified with this protocol and the ping information is updated.
        /// When the ping information already names this protocol, the identification is taken from the ping information.
        /// </summary>
        /// <param name="protocolSettings"></param>
        /// <param name="pingInformation"></param>
        /// <returns></returns>
        public DeviceIdentificationInfo CheckDeviceIdentification(ProtocolSettings protocolSettings, ref PingInformation pingInformation)
        {
            mIOLogger.Info("Start device identification...");
            DeviceIdentificationInfo deviceIdentificationInfo = new DeviceIdentificationInfo();

            // Three outcomes. With no protocol detected yet and this one unchecked, the device is
            // probed. If the ping already names this protocol, its data is copied. In every other
            // case, including this protocol already checked without success or another protocol
            // detected, an empty DeviceIdentificationInfo is returned.
            if (pingInformation.DeviceProtocolType == DeviceProtocolType.Unknown)
            {
                if (!pingInformation.IsDeviceProtocolChecked(this.mDeviceProtocolType))
                {
                    deviceIdentificationInfo = OnCheckDeviceIdentification(protocolSettings);
                    if (deviceIdentificationInfo.IsDeviceConnected)
                    {
                        InitializeFirmwareZipfileManager(deviceIdentificationInfo);
                    }
                    // Runs even when nothing was found, so the ping records this protocol as
                    // checked and later calls with the same ping skip the probe.
                    UpdatePingInformation(deviceIdentificationInfo, ref pingInformation);
                }
            }
            else if (pingInformation.DeviceProtocolType == this.mDeviceProtocolType)
            {
                deviceIdentificationInfo = CopyPingInformationToDeviceIdentificationInfo(pingInformation);
            }

            mIOLogger.Info("...device identification finished.");
            return deviceIdentificationInfo;
        }



        /// <summary>
        /// </summary>
        /// <returns>true when an hmi or drive is available</returns>
        public bool IsDeviceIdentified(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // A device still in bootload mode counts as not identified even though it is
            // connected.
            return deviceIdentificationInfo.IsDeviceConnected && !IsDeviceInBootloadMode(deviceIdentificationInfo);
        }

        private bool IsDeviceInBootloadMode(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // The HMI's bootload flag applies when an HMI is connected; otherwise the drive's flag
            // decides.
            return (deviceIdentificationInfo.IsHmiConnected && deviceIdentificationInfo.IsHmiInBootloadMode) || (!deviceIdentificationInfo.IsHmiConnected && deviceIdentificationInfo.IsDriveInBootloadMode);
        }

        private void UpdatePingInformation(DeviceIdentificationInfo deviceIdentificationInfo, ref PingInformation pingInformation)
        {
            // The hook runs before the protocol type is set, so overrides see the ping as it was
            // before this result.
            OnUpdatePingInformation(deviceIdentificationInfo, ref pingInformation);
            if (deviceIdentificationInfo.IsDeviceConnected)
            {
                // Only a connected device claims the ping for this protocol; a failed probe just
                // adds to the checked set.
                pingInformation.DeviceProtocolType = mDeviceProtocolType;
            }
            pingInformation.AddDeviceProtocolChecked(mDeviceProtocolType);
        }

        protected virtual void OnUpdatePingInformation(DeviceIdentificationInfo deviceIdentificationInfo, ref PingInformation pingInformation)
        {
            pingInformation.DeviceId = deviceIdentificationInfo.DeviceId;
            pingInformation.IsDeviceConnected = deviceIdentificationInfo.IsDeviceConnected;
            // The ping keeps a single bootload flag for HMI and drive;
            // CopyPingInformationToDeviceIdentificationInfo splits it again using IsHmi.
            pingInformation.IsDeviceInBootmode = deviceIdentificationInfo.IsHmiInBootloadMode || deviceIdentificationInfo.IsDriveInBootloadMode;
            pingInformation.IsHmi = deviceIdentificationInfo.IsHmiConnected;
            pingInformation.ProductId = deviceIdentificationInfo.ProductId;
        }

        private DeviceIdentificationInfo CopyPingInformationToDeviceIdentificationInfo(PingInformation pingInformation)
        {
            DeviceIdentificationInfo deviceIdentificationInfo = new DeviceIdentificationInfo();
            OnCopyPingInformationToDeviceIdentificationInfo(pingInformation, ref deviceIdentificationInfo);
            return deviceIdentificationInfo;
        }

        protected virtual void OnCopyPingInformationToDeviceIdentificationInfo(PingInformation pingInformation, ref DeviceIdentificationInfo deviceIdentificationInfo)
        {
            deviceIdentificationInfo.DeviceId = pingInformation.DeviceId;
            // -1 is the marker for a ping that carried no device id. This matches the CRC choice
            // in OnCheckDeviceIdentification, where a failed device id read also means
            // CRC_DRASATOR.
            if (pingInformation.DeviceId == -1)//the ping provides no device id, so it is mapped from the product id
            {
                deviceIdentificationInfo.DeviceId = GetMappedDeviceId(pingInformation.ProductId);
                deviceIdentificationInfo.CRCCalcMode = CRCEnum.CRC_DRASATOR;
            }
            else
            {
                deviceIdentificationInfo.CRCCalcMode = CRCEnum.CRC_New;
            }
            deviceIdentificationInfo.ProductId = pingInformation.ProductId;
            // An HMI only counts as connected when the device itself is; bootload state goes to
            // the HMI flag or the drive flag by IsHmi.
            deviceIdentificationInfo.IsHmiConnected = pingInformation.IsDeviceConnected && pingInformation.IsHmi;
            deviceIdentificationInfo.IsDriveInBootloadMode = !pingInformation.IsHmi && pingInformation.IsDeviceInBootmode;
            deviceIdentificationInfo.IsHmiInBootloadMode = pingInformation.IsHmi && pingInformation.IsDeviceInBootmode;
            deviceIdentificationInfo.IsDeviceConnected = pingInformation.IsDeviceConnected;
        }

        public bool OverwriteBootloaderFromFirmwareUpdaterExe
        {
            get { return mOverwriteBootloaderFromFirmwareUpdaterExe; }
            set { mOverwriteBootloaderFromFirmwareUpdaterExe = value; }
        }

        public int DeviceIDFromFirmwareUpdaterExe
        {
            get { return mDeviceIDFromFirmwareUpdaterExe; }
            set { mDeviceIDFromFirmwareUpdaterExe = value; }
        }

        public bool IsRunningInFirmwareUpdaterExe
        {
            get { return mIsRunningInFirmwareUpdaterExe; }
            set { mIsRunningInFirmwareUpdaterExe = value; }
        }

        /// <summary>
        /// When the device id cannot be read, check "ProductIdentification".
        /// ProductId Hex String must be mapped on Device Id Integer, because this is one unique value for any Protocol and device.
        /// </summary>
        /// <returns></returns>
        protected DeviceIdentificationInfo OnCheckDeviceIdentification(ProtocolSettings protocolSettings)
        {
            return OnCheckDeviceIdentification(protocolSettings, true);
        }

        /// <summary>
        /// Decides connection, HMI presence, device id, CRC mode and bootload state from at most
        /// two reads: the device id and, if that fails after bytes arrived, the product name.
        /// </summary>
        protected virtual DeviceIdentificationInfo OnCheckDeviceIdentification(ProtocolSettings protocolSettings, bool checkProductId)
        {
            bool boolCommandSuccessful;
            bool boolHasBytesReceived;
            bool overwritebootloader = false;

            DeviceIdentificationInfo deviceIdentificationInfo = new DeviceIdentificationInfo();
            int deviceId = ReadDeviceId(protocolSettings, out boolCommandSuccessful, out boolHasBytesReceived);
            // A successful device id read selects CRC_New; any failure, including a timeout,
            // selects CRC_DRASATOR. This is decided before the product id fallback, so a device
            // found only through its product id always gets CRC_DRASATOR.
            deviceIdentificationInfo.CRCCalcMode = boolCommandSuccessful ? CRCEnum.CRC_New : CRCEnum.CRC_DRASATOR;

            // Firmware updater case: a device reporting the bootload id Int32.MaxValue is given
            // the updater's device id instead. The bootload state then has to travel in
            // overwritebootloader, because IsDeviceInBootloadMode on the replaced id would no
            // longer see it.
            if(IsRunningInFirmwareUpdaterExe == true)
            {
                if(OverwriteBootloaderFromFirmwareUpdaterExe == true)
                {
                    if(deviceId == Int32.MaxValue)
                    {                        
                        overwritebootloader = true;
                        deviceId = DeviceIDFromFirmwareUpdaterExe;                        
                    }
                }

            }                        

            // A readable device id alone marks both device and HMI as connected.
            if (boolCommandSuccessful)
            {
                deviceIdentificationInfo.IsDeviceConnected = true;
                deviceIdentificationInfo.IsHmiConnected = true;
            }
            else if (boolHasBytesReceived && checkProductId)//device reaction > Timeout => drive is connected
            {
                deviceIdentificationInfo.ProductId = ReadProductId(protocolSettings, out boolCommandSuccessful, out boolHasBytesReceived);
                if (boolCommandSuccessful)
                {
                    deviceIdentificationInfo.IsDeviceConnected = true;
                    deviceIdentificationInfo.IsHmiConnected = true;
                }
                else
                {
                    deviceIdentificationInfo.IsDeviceConnected = false;
                }
            }
            // Mapping from the product id needs both the product check enabled and no device id.
            // When no product read happened, ProductId is whatever a new DeviceIdentificationInfo
            // holds.
            if (checkProductId && deviceId == -1)
            {
                deviceIdentificationInfo.DeviceId = GetMappedDeviceId(deviceIdentificationInfo.ProductId);
            }
            else
            {
                deviceIdentificationInfo.DeviceId = deviceId;
            }

            // For example, a device answering "7FFFFFFF" parses to Int32.MaxValue and is marked as
            // an HMI in bootload mode.
            deviceIdentificationInfo.IsHmiInBootloadMode = overwritebootloader || IsDeviceInBootloadMode(deviceIdentificationInfo.DeviceId);

            return deviceIdentificationInfo;
        }

        /// <summary>
        /// Parses the reply as hexadecimal, for example "1A" gives 26. Any failure returns -1, the
        /// same marker used throughout for an unknown device id.
        /// </summary>
        protected int ReadDeviceId(ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            NACKErrorCode nackErrorCode;

            string strDeviceId = ReadDeviceIdentification(DeviceIdentificationCode.DeviceId, protocolSettings, out commandSuccessfull, out hasBytesReceived, out nackErrorCode);

            
            if (commandSuccessfull)
            {
                int deviceId = -1;
                try
                {
                    deviceId = Convert.ToInt32(strDeviceId, 16);
                }
                catch (Exception)
                {
                    // A reply that does not parse as hex is treated like a failed read, so callers
                    // fall back as if nothing valid was returned, and deviceId is still -1.
                    commandSuccessfull = false;                    
                }
                
                return deviceId;
            }
            else
            {
                return -1;
            }
        }

        private string ReadProductId(ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            NACKErrorCode nackErrorCode;
            return ReadDeviceIdentification(DeviceIdentificationCode.ProductName, protocolSettings, out commandSuccessfull, out hasBytesReceived, out nackErrorCode);
        }

        /// <summary>
        /// Order matters here. Main info first, because the config loader needs the id and
        /// firmware. The loader comes before the table parameters that use it. Encryption and the
        /// active-device reset come before the remaining reads, and all three of those steps are
        /// skipped in bootload mode.
        /// </summary>
        protected virtual DeviceTableEntryHmi ReadDeviceInformationHmi(ProtocolSettings protocolSettings, DeviceTable deviceTable, DeviceIdentificationInfo deviceIdentificationInfo)
        {
            bool isInvalidDDF;
            string serialNumberDevice = "";

            DeviceTableEntryHmi deviceTableEntryHmi = new DeviceTableEntryHmi(247);
            ReadDeviceInfoMain(deviceTableEntryHmi, deviceIdentificationInfo, out isInvalidDDF);

            InstanciateDeviceConfigLoader(deviceTableEntryHmi);

            // Refreshes mAddressInfoActiveDevice from the new loader; the check below reads that
            // refreshed value.
            LoadDeviceTableParameter();

            if (!deviceTableEntryHmi.IsInBootloadMode)
            {
                InitializeEncryption(deviceTableEntryHmi, deviceIdentificationInfo, protocolSettings, out serialNumberDevice);
                if (mAddressInfoActiveDevice.AddressAvailable)
                {
                    ResetActiveDevice();
                }

            }

            ReadDeviceInfoRemaining(deviceTableEntryHmi, protocolSettings, serialNumberDevice, isInvalidDDF, deviceIdentificationInfo);

            // The CRC mode comes from identification, not from this read, so it reflects how the
            // device id was first obtained.
            deviceTableEntryHmi.CRCCalcMode = deviceIdentificationInfo.CRCCalcMode;
            return deviceTableEntryHmi;
        }

        private void InstanciateDeviceConfigLoader(DeviceTableEntryHmi deviceTableEntryHmi)
        {
            mIOLogger.Info(string.Format("Instantiate DeviceConfigLoader with parameters: DeviceId: {0}, Firmware-version: {1}", deviceTableEntryHmi.DeviceId, deviceTableEntryHmi.FirmwareVersion));
            DeviceConfigLoader = CreateConfigLoader(deviceTableEntryHmi.DeviceId, deviceTableEntryHmi.FirmwareVersion);
        }

        /// <summary>
        /// Generic implementation of loading list of device table parameters
        /// </summary>
        private void LoadDeviceTableParameter()
        {
          
            // The loader must already be created; InstanciateDeviceConfigLoader runs just before
            // this in ReadDeviceInformationHmi.
            mAddressInfoActiveDevice = GetDeviceTableParameterActiveDevice(DeviceConfigLoader);
                        
            if (mAddressInfoActiveDevice.AddressAvailable)
            {
                AssignActiveDeviceParameter(mAddressInfoActiveDevice);
            }
        }

        /// <summary>
        /// Takes the loader's address when available; otherwise it fills in PARAMETERSET_ID as
        /// UInt32 with PARAMETERSET_FACTOR, so the parameter set is always attempted.
        /// </summary>
        protected virtual ParameterAddressInfo GetParameterAddressInformationForParameterset()
        {
            ParameterAddressInfo parameterSetAddressInfo = DeviceConfigLoader.LoadDeviceTableParameter(DeviceTableParameterType.ParameterSet);

            if (!parameterSetAddressInfo.AddressAvailable)
            {
                parameterSetAddressInfo.SetAddressInformation((uint)PARAMETERSET_ID, ParameterDataType.UInt32, PARAMETERSET_FACTOR);
            }

            return parameterSetAddressInfo;
        }

        protected virtual void ResetActiveDevice()
        {
        }

        protected virtual ParameterAddressInfo GetDeviceTableParameterActiveDevice(DRASATOR.DTMLib.Loader.IDeviceConfigLoaderCommDtm deviceConfigLoader)
        {
            return deviceConfigLoader.LoadDeviceTableParameter(DeviceTableParameterType.ActiveDevice);
        }

        /// <summary>
        /// Returns the device id of the identification information or reads it from the device.
        /// </summary>
        /// <param name="deviceIdentificationInfo"></param>
        /// <returns></returns>
        private int GetDeviceId(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // Null identification means the device is read directly, and -1 comes back if that
            // read fails; used by AddDeviceTableEntryForDeviceUnit.
            if (deviceIdentificationInfo == null)
            {
                bool commandSuccessfull;
                bool hasBytesReceived;
                return ReadDeviceId(this.ProtocolSettings, out commandSuccessfull, out hasBytesReceived);
            }
            return deviceIdentificationInfo.DeviceId;
        }

        private string GetProductId(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            if (deviceIdentificationInfo == null || deviceIdentificationInfo.ProductId == null)
            {
                bool commandSuccessfull;
                bool hasBytesReceived;
                return ReadProductId(this.ProtocolSettings, out commandSuccessfull, out hasBytesReceived);
            }
            return deviceIdentificationInfo.ProductId;
        }

        private string GetSerialNumberHmi(DeviceIdentificationInfo deviceIdentificationInfo, out bool commandSuccessfull)
        {
            // A serial already in the identification info is reused and reported as successful
            // without touching the device.
            if(deviceIdentificationInfo!=null && deviceIdentificationInfo.SerialNumber.IsNumberAvailable)
            {
                commandSuccessfull = true;
                return deviceIdentificationInfo.SerialNumber.Number;
            }


            string serialNumberDevice = ReadSerialNumber(out commandSuccessfull);

            return serialNumberDevice;
        }

        protected virtual void OnEncryptionInformationAvailable(string serialNumber, int deviceId)
        {
        }



        /// <summary>
        /// Reads the raw integer from bus 247 and scales it by factor. Commas are replaced by dots,
        /// so a culture writing "1,5" yields "1.5". On failure the result is an empty string, and
        /// the DDF is marked invalid only if a NACK was received.
        /// </summary>
        protected string ReadParameterParameterSet(int internalId, ParameterDataType parameterDataType, double factor, out bool commandSuccessfull, out bool isDDFInvalid)
        {
            NACKErrorCode nackErrorCode = NACKErrorCode.NO_NACK;
            isDDFInvalid = false;
            byte[] hdrInfo;
            int iParameterSetId = ReadParameterInt(247, internalId, parameterDataType, out commandSuccessfull, out hdrInfo, out nackErrorCode);
            if (commandSuccessfull)
            {
                // Convert.ToString uses the current culture, hence the comma replacement to keep a
                // dot as decimal separator.
                return Convert.ToString(iParameterSetId * factor).Replace(",", ".");
            }
            isDDFInvalid = (nackErrorCode != NACKErrorCode.NO_NACK);
            string WarningStr = "Read Parameterset failed. Perhaps an invalid DDF.";
            mIOLogger.Warn(WarningStr);
            return "";
        }

        /// <summary>
        /// Reads a parameter when its address is available.
        /// </summary>
        /// <param name="canId"></param>
        /// <param name="parameterAddressInformation">Contains the internal address and the data type</param>
        /// <param name="commandSuccessfull"></param>
        /// <returns>The value without scaling</returns>
        protected string ReadParameter(int canId, ParameterAddressInfo parameterAddressInformation, out bool commandSuccessfull)
        {
            string parameterValue = string.Empty;
            commandSuccessfull = false;

            if (parameterAddressInformation.AddressAvailable)
            {
                parameterValue = ReadParameter(canId, (int)parameterAddressInformation.InternalId, parameterAddressInformation.ParameterDataType, out commandSuccessfull);
                if (!commandSuccessfull)
                {
                    string warningStr = string.Format("Read Parameter '{0}' failed.", parameterAddressInformation.InternalId);
                    mIOLogger.Warn(warningStr);
                }
            }
            return parameterValue;
        }

        /// <summary>
        /// Parses the string result as decimal and returns -1 when the read failed or returned an
        /// empty string.
        /// </summary>
        protected int ReadParameterInt(int busId, int internalId, ParameterDataType parameterDataType, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode)
        {
            var parameterValueString = ReadParameter(busId, internalId, parameterDataType, this.ProtocolSettings, false, out commandSuccessfull, out hdrInfo, out nackErrorCode);
            if (commandSuccessfull && !string.IsNullOrEmpty(parameterValueString))
            {
                return Convert.ToInt32(parameterValueString);
            }

            return -1;
        }

        /// <summary>
        /// Same as the NACK-returning overload, but with explicit settings and ping flag; the NACK
        /// code is discarded.
        /// </summary>
        protected int ReadParameterInt(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo)
        {
            var parameterValueString = ReadParameter(busId, internalId, parameterDataType, protocolSettings, usedForPing, out commandSuccessfull, out hdrInfo);
            if (commandSuccessfull && !string.IsNullOrEmpty(parameterValueString))
            {
                return Convert.ToInt32(parameterValueString);
            }

            return -1;
        }

        /// <summary>
        /// Returns null instead of -1 on failure, since every uint value is a possible result.
        /// </summary>
        protected uint? ReadParameterUInt(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo)
        {
            var parameterValueString = ReadParameter(busId, internalId, parameterDataType, protocolSettings, usedForPing, out commandSuccessfull, out hdrInfo);
            if (commandSuccessfull && !string.IsNullOrEmpty(parameterValueString))
            {
                return Convert.ToUInt32(parameterValueString);
            }

            return null;
        }

        /// <summary>
        /// Parses to long; -1 on a failed or empty read.
        /// </summary>
        protected long ReadParameterLong(int busId, int internalId, ParameterDataType parameterDataType, out bool commandSuccessfull)
        {
            var parameterValueString = ReadParameter(busId, internalId, parameterDataType, out commandSuccessfull);
            if (commandSuccessfull && !string.IsNullOrEmpty(parameterValueString))
            {
                return Convert.ToInt64(parameterValueString);
            }

            return -1;
        }

        /// <summary>
        /// The ReadParameter overloads all end in the abstract OnReadParameter. The shorter ones
        /// fill in the stored ProtocolSettings, usedForPing false, and discard hdrInfo or the NACK
        /// code.
        /// </summary>
        protected string ReadParameter(int busId, int internalId, ParameterDataType parameterDataType, out bool commandSuccessfull, out byte[] hdrInfo)
        {
            return ReadParameter(busId, internalId, parameterDataType, this.ProtocolSettings, out commandSuccessfull, out hdrInfo);
        }

        protected string ReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo)
        {
            NACKErrorCode nackErrorCode;
            return this.OnReadParameter(busId, internalId, parameterDataType, protocolSettings, usedForPing, out commandSuccessfull, out hdrInfo, out nackErrorCode);
        }

        protected string ReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode )
        {            
            return this.OnReadParameter(busId, internalId, parameterDataType, protocolSettings, usedForPing, out commandSuccessfull, out hdrInfo, out nackErrorCode);
        }

        protected string ReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, out bool commandSuccessfull, out byte[] hdrInfo)
        {
            return ReadParameter(busId, internalId, parameterDataType, protocolSettings, false, out commandSuccessfull, out hdrInfo);
        }

        protected string ReadParameter(int busId, int internalId, ParameterDataType parameterDataType, out bool commandSuccessfull)
        {
            byte[] hdrInfo;
            return ReadParameter(busId, internalId, parameterDataType, out commandSuccessfull, out hdrInfo);
        }

        protected string ReadSerialNumber(out bool commandSuccessfull)
        {
            return ReadDeviceIdentification(DeviceIdentificationCode.DeviceSerial, out commandSuccessfull);
        }

        /// <summary>
        /// Int32.MaxValue as device id is the only bootload marker this class recognises.
        /// </summary>
        private bool IsDeviceInBootloadMode(int deviceId)
        {
            return deviceId == 0x7FFFFFFF;
        }

        private string ReadVariantCode(out bool commandSuccessfull)
        {
            return ReadDeviceIdentification(DeviceIdentificationCode.VariantCode, out commandSuccessfull);
        }

        /// <summary>
        /// Reads the firmware version. A NACK marks the DDF as invalid.
        /// </summary>
        /// <param name="commandSuccessfull"></param>
        /// <param name="isDDFInvalid"></param>
        /// <returns></returns>
        private string ReadFirmwareVersion(out bool commandSuccessfull, out bool isDDFInvalid)
        {
            // Default false, so a successful read never marks the DDF invalid.
            isDDFInvalid = false;
            NACKErrorCode nackErrorCode;
            string firmwareVersionValue = ReadDeviceIdentification(DeviceIdentificationCode.DeviceFirmwareVersion, this.ProtocolSettings, out commandSuccessfull, out nackErrorCode);
            if (!commandSuccessfull)
            {
                isDDFInvalid = (nackErrorCode != NACKErrorCode.NO_NACK);
            }
            return firmwareVersionValue;
        }

        private string ReadDeviceIdentification(DeviceIdentificationCode deviceIdentificationCode, out bool commandSuccessfull)
        {
            return ReadDeviceIdentification(deviceIdentificationCode, this.ProtocolSettings, out commandSuccessfull);
        }

        private string ReadDeviceIdentification(DeviceIdentificationCode deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull)
        {
            bool hasBytesReceived;
            NACKErrorCode nackErrorCode;
            return ReadDeviceIdentification(deviceIdentificationCode, protocolSettings, out commandSuccessfull, out hasBytesReceived, out nackErrorCode);
         
        }

        private string ReadDeviceIdentification(DeviceIdentificationCode deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out NACKErrorCode nackErrorCode)
        {
            bool hasBytesReceived;
            return ReadDeviceIdentification(deviceIdentificationCode, protocolSettings, out commandSuccessfull, out hasBytesReceived, out nackErrorCode);

        }

        /// <summary>
        /// Translates the enum to the protocol's byte code first. A protocol that throws
        /// ArgumentOutOfRangeException there lacks that code. The call then returns an empty string
        /// with failure and NO_NACK, so callers never mark the DDF invalid because of it.
        /// </summary>
        private string ReadDeviceIdentification(DeviceIdentificationCode deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            byte byteDeviceIdentificationCode;
            try
            {
                byteDeviceIdentificationCode = this.GetByteOfDeviceIdentification(deviceIdentificationCode);
            }
            catch (ArgumentOutOfRangeException)
            {
                mIOLogger.Error(string.Format("DeviceIdentificationcode '{0}' for protocol not defined.", Enum.GetName(typeof (DeviceIdentificationCode), deviceIdentificationCode)));
                commandSuccessfull = false;
                hasBytesReceived = false;
                nackErrorCode = NACKErrorCode.NO_NACK;
                return "";
            }
            return ReadDeviceIdentification(byteDeviceIdentificationCode, protocolSettings, out commandSuccessfull, out hasBytesReceived, out nackErrorCode);
        }

        /// <summary>
        /// The default uses the enum's numeric value directly; protocols with other codes override
        /// this and may throw ArgumentOutOfRangeException for codes they lack.
        /// </summary>
        protected virtual byte GetByteOfDeviceIdentification(DeviceIdentificationCode deviceIdentificationCode)
        {
            return (byte) deviceIdentificationCode;
        }

        protected virtual void OnReadDeviceInformation(DeviceTable deviceTable, DeviceIdentificationInfo deviceIdentificationInfo)
        {
        }        

        protected void RaiseSerialDriverSettingsAvailableEvent(int deviceId)
        {
            // With no subscribers the call does nothing; the null check avoids invoking a null
            // delegate.
            if (SerialDriverSettingsAvailableEvent != null)
            {
                SerialDriverSettingsAvailableEvent.Invoke(this, deviceId);
            }
        }

        protected bool IsHmiCanId(int canId)
        {
            // True for 247 and the range 16 to 23 inclusive; for example 20 is an HMI id and 24 is
            // not.
            return canId == 247 || ((canId >= 16) && (canId <= 23));
        }

        public IFirmwareZipfileManager GetFirmwareZipfileManager()
        {
            // Null until a subclass override of OnCreateFirmwareZipfileManager has produced a
            // manager during identification or device table reading.
            return this.FirmwareZipfileManager;
        }

        protected abstract string OnReadParameter(int busId, int internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode);
        protected abstract string ReadDeviceIdentification(byte deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode);
    }


    /// <summary>
    /// Carries one DeviceIdentificationInfo, fixed at construction and exposed read-only.
    /// </summary>
    public class DeviceIdentifiedEventArgs : EventArgs
    {
        private DeviceIdentificationInfo mDeviceIdentificationInfo;

        public DeviceIdentifiedEventArgs(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            mDeviceIdentificationInfo = deviceIdentificationInfo;
        }

        public DeviceIdentificationInfo DeviceIdentificationInfo
        {
            get { return mDeviceIdentificationInfo; }
        }
    }
}
