/*
 * Builds the device table for a pump drive system over Modbus. It reads the device type, identity
 * and state of each subdevice on the bus, marks which drive sits inside the HMI, assigns free user
 * IDs while commissioning, and loads motor parameters for the first drive from firmware zip files.
 * AddDeviceTableEntriesForSubdevices walks the CAN IDs, skips HMI IDs, builds each entry through
 * ReadDeviceInfoSubdevice and fires the first-drive hook once. After the base reading,
 * OnReadDeviceInformation marks the HMI drive and copies the HMI and fieldbus types into the
 * table's FirmwareMotorParameters. Every parameter read resolves a DeviceTableParameter to an
 * address for the module and fieldbus type, and throws when that combination has no address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixmetia.DTMKit.Trace;
using DRASATOR.CommDTM.Communication;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware.PumpDrive;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Engine;

namespace DRASATOR.CommDTM.PumpDrive.Communication
{
    public abstract class DeviceTableManagerPumpDrive : DeviceTableManagerModbus
    {
        /// <summary>
        /// Parameter descriptors used by every read here. Each one yields an address and data type
        /// per module type and fieldbus type, and the read overloads below resolve them.
        /// </summary>
        protected DeviceTableParameters mDeviceTableParameters;

        protected DeviceTableManagerPumpDrive(DeviceProtocolType deviceProtocolType, KitLogger ioLogger,
            DRASATOR.DTMLib.Engine.Kernel kernel, DeviceTableParameters deviceTableParameters, IDriver driver) :
            base(deviceProtocolType, ioLogger, kernel, driver)
        {
            mDeviceTableParameters = deviceTableParameters;
        }

        protected DeviceTableParameters DeviceTableParameters => mDeviceTableParameters;

        /// <summary>
        /// Runs the base reading first, so the entries and the HMI DDF state exist before they are
        /// used. The HMI drive is only looked up when the HMI DDF is valid. Firmware types are
        /// copied last, so they reflect the final HMI and fieldbus entries.
        /// </summary>
        protected override void OnReadDeviceInformation(DeviceTable deviceTable,
            DeviceIdentificationInfo deviceIdentificationInfo)
        {
            base.OnReadDeviceInformation(deviceTable, deviceIdentificationInfo);

            if (!deviceTable.IsHmiDDFInvalid) DetermineDriveInsideOfHmi(deviceTable);

            UpdateFirmwareParameters(deviceTable);
        }

        /// <summary>
        /// Overwrites only the type fields of the current FirmwareMotorParameters. HMIType is left
        /// unchanged when no HMI exists. Only the first fieldbus entry counts, so with two fieldbus
        /// modules the second one is ignored; with none the type becomes NoFieldbus.
        /// </summary>
        private void UpdateFirmwareParameters(DeviceTable deviceTable)
        {
            if (deviceTable.HmiExists) deviceTable.FirmwareMotorParameters.HMIType = deviceTable.HmiEntry.HmiType;

            if (deviceTable.FieldbusEntries.Length == 0)
                deviceTable.FirmwareMotorParameters.FieldbusType = FieldbusModuleType.NoFieldbus;
            else
                deviceTable.FirmwareMotorParameters.FieldbusType = deviceTable.FieldbusEntries[0].FieldbusType;
        }

        /// <summary>
        /// Reads the device type code of the HMI module at bus ID 247 and casts the number straight
        /// to HMIType. The two enums must therefore share numeric codes. On a failed read the error
        /// is logged and HMIType.None is returned, while the caller still sees the false flag.
        /// </summary>
        protected HMIType ReadHmiType(out bool commandSuccessfull)
        {
            byte[] hdrInfo;
            var hmiTypeCode = (int)ReadDeviceType(247,
                ModuleType.HMI, out commandSuccessfull, out hdrInfo);

            if (commandSuccessfull) return (HMIType)hmiTypeCode;

            var errormsg = "Couldn't determine hmi type of Reel Modbus hmi.";
            IOLogger.Error(errormsg);

            return HMIType.None;
        }

        /// <summary>
        /// Marks no drive when the HMI drive's CAN ID can't be determined, for example when the
        /// table has no user-ID drives.
        /// </summary>
        private void DetermineDriveInsideOfHmi(DeviceTable deviceTable)
        {
            bool successfull;
            var canIdDriveInsideHmi = DetermineHmiDriveCanId(deviceTable, out successfull);
            if (successfull) SetInsideHmiDrive(deviceTable, canIdDriveInsideHmi);
        }

        /// <summary>
        /// An ID that isn't in the table, or that belongs to an entry that is not a drive, is
        /// silently ignored by the 'as' cast and null check.
        /// </summary>
        private void SetInsideHmiDrive(DeviceTable deviceTable, int canIdDriveInsideHmi)
        {
            var ddeInsideHmi = deviceTable.GetDeviceTableEntryByCanId(canIdDriveInsideHmi) as DeviceTableEntryDrive;
            if (ddeInsideHmi != null) ddeInsideHmi.InsideHmi = true;
        }

        /// <summary>
        /// Chooses the CAN ID of the drive inside the HMI. With exactly one drive it is that
        /// drive's CAN ID, and nothing is read. With several drives it comes from the HMI
        /// parameter, and if that read fails it falls back to the lowest drive CAN ID, so the
        /// result still counts as successful. With zero drives it returns -1 and reports failure.
        /// </summary>
        private int DetermineHmiDriveCanId(DeviceTable deviceTable, out bool successfull)
        {
            successfull = false;
            var result = -1;

            if (deviceTable.UserIdDrives.Length == 1)
            {
                result = deviceTable.GetCanId(deviceTable.UserIdDrives[0]);
                successfull = true;
            }
            else if (deviceTable.UserIdDrives.Length > 1)
            {
                bool commandSuccessfull;
                result = ReadParameterHmiDriveCanId(out commandSuccessfull);
                if (commandSuccessfull)
                {
                    successfull = true;
                }
                else
                {
                    result = deviceTable.GetLowestDriveCanId();
                    successfull = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the address first, because the ReadParameterInt overload throws when the HMI has
        /// no address for this parameter. Without an address it returns -1 with commandSuccessfull
        /// false, which sends the caller to the lowest-CAN-ID fallback.
        /// </summary>
        private int ReadParameterHmiDriveCanId(out bool commandSuccessfull)
        {
            commandSuccessfull = false;
            if (mDeviceTableParameters.HMIDriveCanId.GetAddressInformation(ModuleType.HMI).AddressAvailable)
                return ReadParameterInt(247, mDeviceTableParameters.HMIDriveCanId,
                    ModuleType.HMI, FieldbusModuleType.NoFieldbus, out commandSuccessfull);
            return -1;
        }

        /// <summary>
        /// Gives every drive entry whose UserId is 0 the lowest free ID in 1 to 6, writes it to the
        /// device by its bus ID and stores it in the entry. Entries of other module types and
        /// drives that already have a user ID are left alone. The method always returns true,
        /// whatever the writes return.
        /// </summary>
        private bool DoCommissioning(DeviceTable deviceTable)
        {
            var minUserID = 1;
            var maxUserId = 6;

            foreach (var entry in deviceTable.SubdeviceEntries)
            {
                if (entry.ModuleType != ModuleType.Drive) continue;

                if (entry.UserId == 0)
                {
                    var freeUserID = GetFreeUserID(deviceTable.UserIdDrives, minUserID, maxUserId);
                    WriteParameterUserId(entry.BusId, freeUserID);
                    entry.UserId = freeUserID;
                }
            }

            return true;
        }

        /// <summary>
        /// Scans upward from minUserID and returns the first ID not in use. For example, with used
        /// IDs {1, 2, 4} and the range 1 to 6 it returns 3. When every ID in the range is taken it
        /// returns -1.
        /// </summary>
        private int GetFreeUserID(ICollection usedUserIDs, int minUserID, int maxUserID)
        {
            for (var i = minUserID; i <= maxUserID; i++)
                if (!IsUsedUserID(usedUserIDs, i))
                    return i;

            return -1;
        }

        private bool IsUsedUserID(ICollection usedUserIDs, int userID)
        {
            // An empty collection short-circuits to "not used". Otherwise the values are copied
            // into an ArrayList so that Contains can compare them through Equals with the boxed
            // int.
            return usedUserIDs.Count > 0 && new ArrayList(usedUserIDs).Contains(userID);
        }

        /// <summary>
        /// Writes a user ID to the subdevice at canId; the return value reports whether the write
        /// worked.
        /// </summary>
        protected abstract bool WriteParameterUserId(int canId, int userId);
        /// <summary>
        /// Decides from the header bytes of the device type response whether a subdevice is in
        /// bootload mode. In that case ReadDeviceInfoSubdevice skips the identity reads.
        /// </summary>
        protected abstract bool IsSubDeviceInBootloadMode(byte[] hdrInfo);

        /// <summary>
        /// Adds one entry per non-HMI CAN ID, in the order of canIds. The first-drive hook runs
        /// once, right after the first drive entry is added, so that entry is already in the table
        /// when the hook looks it up. Commissioning runs after all entries exist.
        /// </summary>
        protected override void AddDeviceTableEntriesForSubdevices(DeviceIdentificationInfo deviceIdentificationInfo,
            DeviceTable deviceTable, int[] canIds)
        {
            var firstDrive = true;

            foreach (var canId in canIds)
                if (!IsHmiCanId(canId))
                {
                    var ddeSubdevice = AddDeviceTableEntrySubdevice(deviceTable, canId);
                    if (ddeSubdevice.ModuleType == ModuleType.Drive && firstDrive)
                    {
                        OnReadDeviceInformationFirstDrive(deviceTable, canId);
                        firstDrive = false;
                    }
                }

            OnAfterAddSubdeviceEntries(deviceTable);
        }

        /// <summary>
        /// Only a non-null entry is added under its CAN ID; the entry, or null, is returned to the
        /// caller either way.
        /// </summary>
        private DeviceTableEntrySubDevice AddDeviceTableEntrySubdevice(DeviceTable deviceTable, int canId)
        {
            var ddeSubDevice = ReadDeviceInformationForSubdevice(deviceTable, canId);

            if (ddeSubDevice != null) deviceTable.Add(canId, ddeSubDevice);

            return ddeSubDevice;
        }

        /// <summary>
        /// Commissioning is started here when a fieldbus ID comes up during a commissioning scan,
        /// so drives added before it get user IDs at that point. OnAfterAddSubdeviceEntries then
        /// repeats it for the whole table.
        /// </summary>
        protected virtual DeviceTableEntrySubDevice ReadDeviceInformationForSubdevice(DeviceTable deviceTable,
            int canId)
        {
            if (IsHmiCanId(canId)) return null;

            if (GetModuleType(canId) == ModuleType.Fieldbus && deviceTable.IsCommissioning) DoCommissioning(deviceTable);

            return ReadDeviceInfoSubdevice(canId);
        }

        private void OnAfterAddSubdeviceEntries(DeviceTable deviceTable)
        {
            if (deviceTable.IsCommissioning) DoCommissioning(deviceTable);
        }

        /// <summary>
        /// Starts from defaults with no HMI and no fieldbus, which are returned unchanged when no
        /// install directory or zip files exist. Otherwise FWFilesSelectionManager selects the
        /// parameter set for this software and binfile version. Each parameter is read from the
        /// drive as Int64. Valid stays true only if every read succeeds. The first failure sets
        /// Valid false, logs a warning and stops the loop, so later parameters keep their unread
        /// values.
        /// </summary>
        private MotorParameters ReadMotorParameters(int canId, string softwareVersion, long binfileVersion)
        {
            var motorParameters = new MotorParameters();
            motorParameters.HMIType = HMIType.None;
            motorParameters.FieldbusType = FieldbusModuleType.NoFieldbus;

            // Casts Kernel to KernelCommDtm; an InvalidCastException is thrown if the kernel is of
            // another type.
            var installDir = ((LevelControlLib.Engine.KernelCommDtm) Kernel).ConfigurationManager
                .GetPumpDriveSettings().InstallDirectory;
            if (string.IsNullOrEmpty(installDir))
            {
                var styledErrorMessage =
                    "DTM for pumpdrive is not installed. No zip files are available.";
                Kernel.ErrorLogger.Warn(styledErrorMessage);
            }
            else if (FirmwareZipfileManager != null && FirmwareZipfileManager.ListOfZipfiles.Length > 0)
            {
                var fwFileSelectionManager =
                    new FWFilesSelectionManager(FirmwareZipfileManager.ListOfZipfiles,
                        PumpDriveConfig.FirmwareDescriptionFileShortName);
                motorParameters = fwFileSelectionManager.GetMotorParameters(softwareVersion,
                    binfileVersion, ModuleType.Drive, HMIType.None, FieldbusModuleType.NoFieldbus);
                if (motorParameters != null && motorParameters.MotorParameterCollection != null &&
                    motorParameters.MotorParameterCollection.Count > 0)
                {
                    foreach (var motorParameter in motorParameters.MotorParameterCollection)
                    {
                        bool commandSuccessfull;
                        byte[] hdrInfo;
                        var result = ReadParameterInt(canId, motorParameter.InternalId,
                            Ixmetia.ProtocolContract.ParameterDataType.Int64, ProtocolSettings, false,
                            out commandSuccessfull, out hdrInfo);

                        if (commandSuccessfull)
                        {
                            motorParameter.RawValue = result;
                            motorParameters.Valid = true;
                        }
                        else
                        {
                            var styledErrorMessage = Kernel.Localization.GetResString(
                                DTMLib.Config.DefaultResource + "Error_while_trying_to_read_motor_parameter",
                                motorParameter.InternalId, canId, softwareVersion, binfileVersion);
                            motorParameters.Valid = false;
                            Kernel.ErrorLogger.Warn(styledErrorMessage);
                            break;
                        }
                    }
                }
                else
                {
                    motorParameters.Valid = false;
                    var styledErrorMessage = Kernel.Localization.GetResString(
                        DTMLib.Config.DefaultResource + "Error_while_trying_to_read_motor_parameters_for_first_drive",
                        softwareVersion, binfileVersion);
                    Kernel.ErrorLogger.Warn(styledErrorMessage);
                }
            }

            return motorParameters;
        }

        /// <summary>
        /// The raw value is in milliseconds and is scaled to seconds, so 2500 becomes 2.5. The
        /// scaling is applied even when the read fails, so callers must check commandSuccessfull.
        /// </summary>
        protected double ReadServerGuardTime(out bool commandSuccessfull)
        {
            return ReadParameterInt(247,
                mDeviceTableParameters.ServerGuardTime, ModuleType.HMI, FieldbusModuleType.NoFieldbus,
                out commandSuccessfull) * 0.001; //convert ms to s
        }

        /// <summary>
        /// Replaces the table's FirmwareMotorParameters with parameters read for this drive, but
        /// only when the drive is not in bootload mode. In bootload mode no version is known and
        /// the parameters are left as they were. The entry has to be added before this is called,
        /// or an exception is thrown.
        /// </summary>
        protected override void OnReadDeviceInformationFirstDrive(DeviceTable deviceTable, int canId)
        {
            base.OnReadDeviceInformationFirstDrive(deviceTable, canId);

            string softwareVersion = string.Empty;
            var binfileVersion = -1L;

            var deviceTableEntry = deviceTable.GetDeviceTableEntryByCanId(canId);
            if (deviceTableEntry != null)
            {
                if (deviceTableEntry.IsInBootloadMode == false)
                {
                    softwareVersion = deviceTableEntry.SoftwareVersion;
                    binfileVersion = deviceTableEntry.BinfileVersion;
                    deviceTable.FirmwareMotorParameters = ReadMotorParameters(canId, softwareVersion, binfileVersion);
                }
            }
            else
            {
                throw new Exception(
                    $"Error on reading device information for first drive. No entry in device table found for can ID={canId}.");
            }
        }

        /// <summary>
        /// Builds one table entry. The module type comes from the CAN ID range, and the fieldbus
        /// type comes from the device type that is read. A drive gets its state word decoded into
        /// States, a fieldbus gets its FieldbusType, and any other module type throws. The fieldbus
        /// type also selects the parameter addresses for the identity reads below.
        /// </summary>
        private DeviceTableEntrySubDevice ReadDeviceInfoSubdevice(int canId)
        {
            bool commandSuccessfull;

            byte[] hdrInfo;

            var moduleType = GetModuleType(canId);
            // The success flag of this read is overwritten by the later reads. A failed type read
            // is caught only through the bootload and NoDeviceType handling below.
            DTMLib.DeviceTypes.DeviceTypesId deviceType = ReadDeviceType(canId, moduleType, out commandSuccessfull,
                out hdrInfo);
            var fieldbusType = GetFieldbusType(deviceType);

            DeviceTableEntrySubDevice deviceTableEntry;
            switch (moduleType)
            {
                case ModuleType.Drive:
                    deviceTableEntry = new DeviceTableEntryDrive(canId);
                    var driveState = ReadDriveState(canId, out commandSuccessfull);
                    ((DeviceTableEntryDrive)deviceTableEntry).States = driveState;
                    break;
                case ModuleType.Fieldbus:
                    deviceTableEntry = new DeviceTableEntryFieldbus(canId);
                    ((DeviceTableEntryFieldbus)deviceTableEntry).FieldbusType = fieldbusType;
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Can't read subdevice info for moduletype '{moduleType}'");
            }

            deviceTableEntry.ModuleType = moduleType;
            deviceTableEntry.DeviceType = deviceType;

            // A device in bootload mode gets no identity reads. If it reported NoDeviceType, it
            // gets a default type for its module, PumpDrive for a drive and PumpDriveLON for a
            // fieldbus.
            if (IsSubDeviceInBootloadMode(hdrInfo))
            {
                deviceTableEntry.IsInBootloadMode = true;
                if (deviceType == DTMLib.DeviceTypes.DeviceTypesId.NoDeviceType)
                {
                    if (moduleType == ModuleType.Drive)
                        deviceTableEntry.DeviceType = DTMLib.DeviceTypes.DeviceTypesId.PumpDrive;
                    else if (moduleType == ModuleType.Fieldbus)
                        deviceTableEntry.DeviceType = DTMLib.DeviceTypes.DeviceTypesId.PumpDriveLON;
                }
            }
            else
            {
                // Normal mode: reads user ID, serial number, software version and binfile version
                // in turn. Each read overwrites commandSuccessfull, and only the last result
                // survives, unchecked.
                deviceTableEntry.UserId = ReadUserId(canId, moduleType, fieldbusType, out commandSuccessfull);
                deviceTableEntry.SerialNumber.Number =
                    ReadSerialNumber(canId, moduleType, fieldbusType, out commandSuccessfull);
                deviceTableEntry.SoftwareVersion =
                    ReadSoftwareVersion(canId, moduleType, fieldbusType, out commandSuccessfull);
                deviceTableEntry.BinfileVersion =
                    ReadBinfileVersion(canId, moduleType, fieldbusType, out commandSuccessfull);
            }

            return deviceTableEntry;
        }

        /// <summary>
        /// A failed status word read gives a default-constructed DriveStates instead of an
        /// exception.
        /// </summary>
        private DriveStates ReadDriveState(int canId, out bool commandSuccessFull)
        {
            var driveState = ReadParameterInt(canId, DeviceTableParameters.StatusWord,
                ModuleType.Drive, FieldbusModuleType.NoFieldbus, out commandSuccessFull);

            if (commandSuccessFull) return new DriveStates(driveState);

            return new DriveStates();
        }

        protected long ReadBinfileVersion(int canId, ModuleType moduleType,
            FieldbusModuleType fieldbusModuleType, out bool commandSuccessFull)
        {
            return ReadParameterLong(canId, mDeviceTableParameters.BinfileVersion, moduleType,
                fieldbusModuleType, out commandSuccessFull);
        }

        protected string ReadSoftwareVersion(int canId, ModuleType moduleType, FieldbusModuleType fieldbusModuleType,
            out bool commandSuccessFull)
        {
            return ReadParameter(canId, mDeviceTableParameters.SoftwareVersion, moduleType,
                fieldbusModuleType, out commandSuccessFull);
        }

        protected string ReadSerialNumber(int canId, ModuleType moduleType, FieldbusModuleType fieldbusModuleType,
            out bool commandSuccessfull)
        {
            return ReadParameter(canId, mDeviceTableParameters.SerialNumber, moduleType, fieldbusModuleType,
                out commandSuccessfull);
        }

        private int ReadUserId(int canId, ModuleType moduleType, FieldbusModuleType fieldbusModuleType,
            out bool commandSuccessfull)
        {
            return ReadParameterInt(canId, mDeviceTableParameters.UserId, moduleType,
                fieldbusModuleType, out commandSuccessfull);
        }

        /// <summary>
        /// A fieldbus device is read through its LON address variant, because its real fieldbus
        /// type is only derived from this result. Drives and the HMI use the address without a
        /// fieldbus. Being virtual, it can be overridden to change this lookup.
        /// </summary>
        protected virtual DTMLib.DeviceTypes.DeviceTypesId ReadDeviceType(int canId, ModuleType moduleType,
            ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo)
        {
            var fieldbusModuleType = FieldbusModuleType.NoFieldbus;
            if (moduleType == ModuleType.Fieldbus)
                fieldbusModuleType = FieldbusModuleType.LON;

            return (DTMLib.DeviceTypes.DeviceTypesId)ReadParameterInt(canId, mDeviceTableParameters.DeviceTypeCode,
                moduleType,
                fieldbusModuleType, protocolSettings, usedForPing, out commandSuccessfull, out hdrInfo);
        }

        /// <summary>
        /// Convenience overload with the manager's ProtocolSettings and usedForPing false.
        /// </summary>
        protected DTMLib.DeviceTypes.DeviceTypesId ReadDeviceType(int canId, ModuleType moduleType,
            out bool commandSuccessfull, out byte[] hdrInfo)
        {
            return ReadDeviceType(canId, moduleType, ProtocolSettings, false, out commandSuccessfull, out hdrInfo);
        }

        /// <summary>
        /// Maps the CAN ID to a module type by fixed ranges: 1 to 7 are drives, 8 to 15 and 24 to
        /// 31 are fieldbus modules, 16 to 23 is the HMI. For example, 12 gives Fieldbus and 20
        /// gives HMI. Any other value, such as 0 or 32, is logged and aborts with an exception.
        /// </summary>
        private ModuleType GetModuleType(int canId)
        {
            if (1 <= canId && canId <= 7)
                return ModuleType.Drive;
            if ((8 <= canId && canId <= 15)
                || (24 <= canId && canId <= 31))
                return ModuleType.Fieldbus;
            if (16 <= canId && canId <= 23) return ModuleType.HMI;

            var errorMessage = $"Can-Id '{canId}' is out of the expected range.";
            IOLogger.Error(errorMessage);
            throw new Exception(errorMessage);
        }

        /// <summary>
        /// Only PumpDriveLON and PumpDrivePROFI map to a fieldbus. Every other device type,
        /// NoDeviceType included, gives NoFieldbus.
        /// </summary>
        private FieldbusModuleType GetFieldbusType(DTMLib.DeviceTypes.DeviceTypesId deviceTypesId)
        {
            switch (deviceTypesId)
            {
                case DTMLib.DeviceTypes.DeviceTypesId.PumpDriveLON:
                    return FieldbusModuleType.LON;
                case DTMLib.DeviceTypes.DeviceTypesId.PumpDrivePROFI:
                    return FieldbusModuleType.Profibus;
                default:
                    return FieldbusModuleType.NoFieldbus;
            }
        }

        /// <summary>
        /// Reads the found-devices value from the HMI at bus ID 247 with usedForPing set, and turns
        /// it into CAN IDs with ExtractCanIds. A failed read or a null value gives an empty array,
        /// not an exception.
        /// </summary>
        protected int[] ReadParameterFoundDevices(ProtocolSettings protocolSettings, out bool commandSuccessfull,
            out byte[] hdrInfo)
        {
            var responseFoundDevices =
                ReadParameterUInt(247, mDeviceTableParameters.FoundDevices,
                    ModuleType.HMI, FieldbusModuleType.NoFieldbus, protocolSettings,
                    true, out commandSuccessfull, out hdrInfo);
            if (commandSuccessfull && responseFoundDevices != null)
                return ExtractCanIds(responseFoundDevices.Value);
            return new int[0];
        }

        /// <summary>
        /// Each ReadParameterInt overload below fills in one default and passes the call on. These
        /// defaults are NoFieldbus, a discarded hdrInfo, the manager's ProtocolSettings and
        /// usedForPing false.
        /// </summary>
        protected int ReadParameterInt(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, out bool commandSuccessfull)
        {
            return ReadParameterInt(busId, deviceTableParameter, moduleType, FieldbusModuleType.NoFieldbus,
                out commandSuccessfull);
        }

        protected int ReadParameterInt(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, FieldbusModuleType fieldbusModuleType, out bool commandSuccessfull)
        {
            byte[] hdrInfo = null;
            return ReadParameterInt(busId, deviceTableParameter, moduleType, fieldbusModuleType, out commandSuccessfull,
                out hdrInfo);
        }

        protected int ReadParameterInt(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, FieldbusModuleType fieldbusModuleType, out bool commandSuccessfull,
            out byte[] hdrInfo)
        {
            return ReadParameterInt(busId, deviceTableParameter, moduleType, fieldbusModuleType, ProtocolSettings,
                out commandSuccessfull, out hdrInfo);
        }

        protected int ReadParameterInt(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, FieldbusModuleType fieldbusModuleType, ProtocolSettings protocolSettings,
            out bool commandSuccessfull, out byte[] hdrInfo)
        {
            return ReadParameterInt(busId, deviceTableParameter, moduleType, fieldbusModuleType, protocolSettings, false,
                out commandSuccessfull, out hdrInfo);
        }

        /// <summary>
        /// The last step of the chain. It resolves the address for the module and fieldbus
        /// combination and reads by internal ID and data type. A parameter that has no address for
        /// that combination throws "Parameter doesn't exist.", so callers must pass a combination
        /// the descriptor defines.
        /// </summary>
        protected int ReadParameterInt(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, FieldbusModuleType fieldbusModuleType, ProtocolSettings protocolSettings,
            bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo)
        {
            var addressInformation = deviceTableParameter.GetAddressInformation(moduleType, fieldbusModuleType);
            if (addressInformation.AddressAvailable)
                return ReadParameterInt(busId, (int)addressInformation.InternalId,
                    addressInformation.ParameterDataType, protocolSettings, usedForPing, out commandSuccessfull,
                    out hdrInfo);

            throw new Exception("Parameter doesn't exist.");
        }

        /// <summary>
        /// Same resolution as the int read. The nullable result lets ReadParameterFoundDevices tell
        /// a missing value apart from zero.
        /// </summary>
        protected uint? ReadParameterUInt(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, FieldbusModuleType fieldbusModuleType, ProtocolSettings protocolSettings,
            bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo)
        {
            var addressInformation = deviceTableParameter.GetAddressInformation(moduleType, fieldbusModuleType);
            if (addressInformation.AddressAvailable)
                return ReadParameterUInt(busId, (int)addressInformation.InternalId,
                    addressInformation.ParameterDataType, protocolSettings, usedForPing, out commandSuccessfull,
                    out hdrInfo);

            throw new Exception("Parameter doesn't exist.");
        }

        /// <summary>
        /// Used for the binfile version. The address is resolved the same way, with no protocol
        /// settings or ping flag passed on.
        /// </summary>
        protected long ReadParameterLong(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, FieldbusModuleType fieldbusModuleType, out bool commandSuccessfull)
        {
            var addressInformation = deviceTableParameter.GetAddressInformation(moduleType, fieldbusModuleType);
            if (addressInformation.AddressAvailable)
                return ReadParameterLong(busId, (int)addressInformation.InternalId,
                    addressInformation.ParameterDataType, out commandSuccessfull);

            throw new Exception("Parameter doesn't exist.");
        }

        private string ReadParameter(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, out bool commandSuccessfull)
        {
            return ReadParameter(busId, deviceTableParameter, moduleType, FieldbusModuleType.NoFieldbus,
                out commandSuccessfull);
        }

        /// <summary>
        /// Reads the raw parameter as a string, as used for serial numbers and software versions,
        /// and throws the same exception when no address exists.
        /// </summary>
        private string ReadParameter(int busId, DeviceTableParameter deviceTableParameter,
            ModuleType moduleType, FieldbusModuleType fieldbusModuleType, out bool commandSuccessfull)
        {
            var addressInformation = deviceTableParameter.GetAddressInformation(moduleType, fieldbusModuleType);
            if (addressInformation.AddressAvailable)
                return ReadParameter(busId, (int)addressInformation.InternalId, addressInformation.ParameterDataType, out commandSuccessfull);

            throw new Exception("Parameter doesn't exist.");
        }

    }
}
