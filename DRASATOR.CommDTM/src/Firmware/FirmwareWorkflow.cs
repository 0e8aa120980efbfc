/*
 * Builds a tree of firmware-update worksteps for the devices in a channel's device table and runs
 * it through the base Workflow. Build(channel) fills the channel, device table, config loader and
 * ID calculator that every builder method and GetWorkstepId read, so it has to run before those
 * are used. With an HMI present, Build adds groups for drives, fieldbusses, the HMI and other
 * device units, and for pump-drive reel systems wraps them in safe-mode steps; without an HMI it
 * builds a fixed 1:1 drive sequence. Device-unit steps get IDs from a nested calculator that hands
 * out power-of-two bits per device type code. Execution errors are reported through
 * InformationEvent instead of being thrown to the caller.
 */
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.Firmware.Worksteps;
using DRASATOR.CommDTM.PumpDrive;
using DRASATOR.CommDTM.PumpDrive.Firmware.Worksteps;
using DRASATOR.CommDTM.PumpControl.Firmware.Worksteps;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.Firmware;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Sequencing;
using Workstep = Ixmetia.DTMKit.Sequencing.Workstep;
using Ixmetia.IDTMKit;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.CommDTM.Firmware
{
    /// <summary>
    /// Workflow whose root workstep gets its children from Build; the worksteps receive this
    /// instance so they can report through OnInformation.
    /// </summary>
    public class FirmwareWorkflow : Workflow
    {
        /// <summary>
        /// Receives a message text and a flag that is true when the message reports an error.
        /// </summary>
        public delegate void InformationDelegate(string msg, bool error);

        /// <summary>
        /// Channel given to Build; it is passed to every device-facing workstep and read for
        /// DtmSettings.
        /// </summary>
        private Channel mChannel;
        /// <summary>
        /// Device table taken from the channel in Build; every branch of the tree layout is decided
        /// from it.
        /// </summary>
        private DeviceTable mDeviceTable;
        /// <summary>
        /// Business object passed to the keep-parameter-values steps.
        /// </summary>
        private DTMBOComm mBO;
        /// <summary>
        /// Set in Build, and by CreateDeviceConfigLoader's result, from the pump-drive reel
        /// decision; null until Build runs.
        /// </summary>
        private IDeviceConfigLoaderCommDtm mDeviceConfigLoader;
        /// <summary>
        /// Created anew in each Build call, so device-unit workstep IDs start again from the first
        /// bit for every build.
        /// </summary>
        private DeviceUnitWorkstepIdCalculator mDeviceUnitWorkstepIdCalculator;

        /// <summary>
        /// Passed through unchanged to each workstep that is built with it.
        /// </summary>
        private Control InvokeControl { get; set; }

        /// <summary>
        /// Takes the localization from the business object's kernel for the base Workflow; no
        /// worksteps exist until Build is called.
        /// </summary>
        public FirmwareWorkflow(DTMBOComm bo, System.Windows.Forms.Control invokeControl)
        : base(bo.Kernel.Localization)
        {
            InvokeControl = invokeControl;
            mBO = bo;
        }

        /// <summary>
        /// Returns true even when execution throws, because StartFirmwareUpdate catches the
        /// exception; callers learn about failures only through InformationEvent.
        /// </summary>
        public bool Start()
        {
            StartFirmwareUpdate();
            return true;
        }

        private void StartFirmwareUpdate()
        {
            try
            {
                Excecute();
            }
            catch (Exception ex)
            {
                // Any exception is turned into one message of the form "error:<message>:<stack
                // trace>" with the error flag set.
                OnInformation("error:" + ex.Message + ":" + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Loader chosen by Build; null before Build.
        /// </summary>
        public IDeviceConfigLoaderCommDtm DeviceConfigLoader
        {
            get
            {
                return mDeviceConfigLoader;
            }
        }

        /// <summary>
        /// Root node labelled "Device" with ID int.MaxValue; Build and its helpers add every group
        /// under it.
        /// </summary>
        protected override Workstep CreateRootWorkstep()
        {
            return new FirmwareWorkstep(Localization, "Device", int.MaxValue, this);
        }

        /// <summary>
        /// Uses the calculator created in Build, so it only works after Build; the same type code
        /// and step type always give the same ID within one build.
        /// </summary>
        public WorkstepId GetWorkstepId(int deviceTypeCode, FirmwareWorkstepType workstepType)
        {
            return mDeviceUnitWorkstepIdCalculator.GetWorkstepId(deviceTypeCode, workstepType);
        }

        /// <summary>
        /// Order of root children: keep-values start, safe mode on, drives, fieldbusses, optional
        /// server-guard-time step, HMI, device-unit steps, safe mode off, keep-values end.
        /// </summary>
        public void Build(Channel channel)
        {
            mChannel = channel;
            mDeviceTable = ((DeviceTable)channel.DeviceTable);

            // Reel means PumpDrive family without insourcing; LevelControl and insourced pump
            // drives are both non-reel.
            DeviceFamily deviceFamily = FirmwareManager.GetDeviceFamily(mDeviceTable);
            bool isPumpDriveInsourcing = FirmwareManager.IsPumpDriveInsourcing(mDeviceTable);
            bool isPumpDriveReel = deviceFamily == DeviceFamily.PumpDrive && !isPumpDriveInsourcing;

            // Must come after mChannel is set above, since the non-reel loader reads the channel's
            // device table and settings.
            mDeviceConfigLoader = CreateDeviceConfigLoader(isPumpDriveReel);
            mDeviceUnitWorkstepIdCalculator = new DeviceUnitWorkstepIdCalculator();

            // Stays null when the device is in boot mode or the HMI DDF is invalid; the end step
            // below uses the same condition, so it only gets a non-null start step.
            WorkstepKeepParameterValuesStart wks = null;
            if (!mDeviceTable.CheckIsDeviceInBootmode() && !mDeviceTable.IsHmiDDFInvalid)
            {
                wks = new WorkstepKeepParameterValuesStart(this, mBO, channel);
                RootWorkstep.Add(wks);
            }

            if (mDeviceTable.HmiExists)
            {
                // Switches all drives to safe mode before anything else; the helper returns null
                // when there are no drive subdevices, and then nothing is added.
                if (isPumpDriveReel && !mDeviceTable.CheckIsHmiInBootmode())
                {
                    FirmwareWorkstep wsdrives = BuildWorkstepSafeModeAllDrives(RegisterOnOff.On);
                    if (wsdrives != null)
                    {
                        RootWorkstep.Add(wsdrives);
                    }
                }

                // While the HMI is in boot mode, drive and fieldbus steps are left out, but the
                // HMI and device-unit steps are still built.
                if (!mDeviceTable.CheckIsHmiInBootmode())
                {
                    if (mDeviceTable.NumberOfDrives > 0)
                    {
                        BuildWorkstepsForDrives(isPumpDriveReel);
                    }

                    if (mDeviceTable.NumberOfFieldbusses > 0)
                    {
                        BuildWorkstepsForFieldbusses(isPumpDriveReel);
                    }
                }

                BuildWorkstepsForHmi(deviceFamily, isPumpDriveReel, isPumpDriveInsourcing);

                if (mDeviceTable.NumberOfDeviceUnits > 0)
                {
                    BuildWorkstepsForDeviceUnits();
                }

                if (isPumpDriveReel && !mDeviceTable.CheckIsHmiInBootmode())
                {
                    // Mirror of the opening safe-mode step with Off; it is also stored as the base
                    // class's FinalizingWorkstep.
                    FirmwareWorkstep wsdrives = BuildWorkstepSafeModeAllDrives(RegisterOnOff.Off);
                    if (wsdrives != null)
                    {
                        FinalizingWorkstep = wsdrives;
                        RootWorkstep.Add(FinalizingWorkstep);
                    }
                }
            }
            else
            {
                // No HMI means a direct connection to a single drive.
                BuildWorkflowOneToOneConnection();
            }

            // Same condition as the start step, so each start step gets its matching end step,
            // which receives it.
            if (!mDeviceTable.CheckIsDeviceInBootmode() && !mDeviceTable.IsHmiDDFInvalid)
            {
                RootWorkstep.Add(new WorkstepKeepParameterValuesEnd(this, mBO, wks, channel));
            }
        }

        /// <summary>
        /// Non-reel systems get a loader from HighLevelIOTransportHandler, keyed by the HMI's
        /// device id and a firmware version; reel systems get a plain DeviceConfigLoader. An empty
        /// or null selectedFirmwareVersion means the HMI's reported version is used. Needs mChannel
        /// to be set.
        /// </summary>
        public IDeviceConfigLoaderCommDtm CreateDeviceConfigLoader(bool isPumpDriveReel, string selectedFirmwareVersion = "")
        {
            if (!isPumpDriveReel)
            {
                DeviceTable deviceTable = ((DeviceTable)mChannel.DeviceTable);
                int deviceTypeCode = deviceTable.HmiEntry.DeviceId;
                string firmwareVersion = string.IsNullOrEmpty(selectedFirmwareVersion) ? deviceTable.HmiEntry.FirmwareVersion : selectedFirmwareVersion;

                return DRASATOR.CommDTM.Communication.HighLevelIOTransportHandler.CreateDeviceConfigLoader(
                    mChannel.DtmSettings as LevelControlLib.Configuration.DtmSettings, deviceTypeCode, firmwareVersion);
            }

            return new DeviceConfigLoader();
        }

        /// <summary>
        /// Groups device units by type code. Example: three units of one type produce a group node
        /// named after the type with children "&lt;name&gt; 1" to "&lt;name&gt; 3"; a single unit
        /// is added directly under the root with no index.
        /// </summary>
        private void BuildWorkstepsForDeviceUnits()
        {
            foreach (int deviceTypeCode in mDeviceTable.GetDeviceTypeCodesOfDeviceUnits())
            {
                DeviceTableEntryUnit[] deviceTableEntryUnitsDeviceType = mDeviceTable.GetDeviceTableEntryUnitsForDeviceType(deviceTypeCode);

                // A null or empty type name from the loader falls back to "Device Type " plus the
                // code, e.g. "Device Type 12".
                string deviceUnitName = mDeviceConfigLoader.LoadTypeName(deviceTypeCode);
                if (string.IsNullOrEmpty(deviceUnitName))
                {
                    deviceUnitName = "Device Type " + deviceTypeCode;
                }

                FirmwareWorkstep parentWorkstep = GetDeviceUnitParentWorkstep(deviceTableEntryUnitsDeviceType, deviceUnitName);

                // Numbering is used only when the type has more than one unit; otherwise the index
                // stays null and the label gets no suffix.
                int? indexDeviceUnit = null;
                if (deviceTableEntryUnitsDeviceType.Length > 1)
                {
                    indexDeviceUnit = 1;
                }

                foreach (DeviceTableEntryUnit deviceTableEntryUnit in deviceTableEntryUnitsDeviceType)
                {
                    WorkstepDevice workstepDeviceUnit = BuildWorkstepsForDeviceUnit(deviceTableEntryUnit, deviceUnitName, indexDeviceUnit);
                    workstepDeviceUnit.WorkstepIndex = indexDeviceUnit;

                    // Every unit of one type gets the same ID from the cached calculator, so the
                    // group node ends up with that combined firmware-plus-parameter ID.
                    if (parentWorkstep != RootWorkstep)
                    {
                        parentWorkstep.WorkstepID = workstepDeviceUnit.WorkstepID;
                    }

                    parentWorkstep.Add(workstepDeviceUnit);
                    // A null index stays null; otherwise it counts up 1, 2, 3 in table order.
                    indexDeviceUnit = indexDeviceUnit == null ? null : indexDeviceUnit + 1;
                }
            }
        }

        /// <summary>
        /// One entry puts the unit straight under the root. Any other count, zero included, creates
        /// a group node with ID 0 that is added to the root at once, so it comes before later
        /// types.
        /// </summary>
        private FirmwareWorkstep GetDeviceUnitParentWorkstep(DeviceTableEntryUnit[] deviceTableEntryUnitsDeviceType, string deviceUnitName)
        {
            FirmwareWorkstep parentWorkstep = null;

            if (deviceTableEntryUnitsDeviceType.Length == 1)
            {
                parentWorkstep = ((FirmwareWorkstep)RootWorkstep);
            }
            else
            {
                FirmwareWorkstep workstepDeviceUnitType = new FirmwareWorkstep(Localization, deviceUnitName, 0, this);
                RootWorkstep.Add(workstepDeviceUnitType);
                parentWorkstep = workstepDeviceUnitType;
            }

            return parentWorkstep;
        }

        /// <summary>
        /// Builds one device node holding the firmware steps followed by the parameter step.
        /// </summary>
        private WorkstepDevice BuildWorkstepsForDeviceUnit(DeviceTableEntryUnit deviceTableEntryUnit, string deviceUnitName, int? indexDeviceUnit)
        {
            int deviceTypeCode = deviceTableEntryUnit.DeviceTypeCode;
            
            WorkstepId workstepIdFirmware = mDeviceUnitWorkstepIdCalculator.GetWorkstepId(deviceTypeCode, FirmwareWorkstepType.Firmware);
            WorkstepId workstepIdParameter = mDeviceUnitWorkstepIdCalculator.GetWorkstepId(deviceTypeCode, FirmwareWorkstepType.Parameter);

            // Firmware and parameter IDs are distinct powers of two, so their sum sets both bits.
            // Example: for the first type code, 65536 + 131072 = 196608.
            WorkstepId workstepIdDeviceUnit = (WorkstepId)((int)workstepIdFirmware + (int)workstepIdParameter);

            // Example: name "Sensor" with index 2 gives "Sensor 2"; with a null index the name is
            // used unchanged.
            string deviceHeaderNodeName = deviceUnitName + (indexDeviceUnit == null ? "" : " " + indexDeviceUnit);

            WorkstepDevice workstepDevice = new WorkstepDevice(Localization, deviceHeaderNodeName, (int)workstepIdDeviceUnit, this,
                deviceTableEntryUnit.SerialNumber, deviceTableEntryUnit.BusId);
            if (deviceTableEntryUnit.IsInBootloadMode)
            {
                workstepDevice.Label = string.Format("{0} (Boot Mode)", deviceHeaderNodeName);
            }

            FirmwareWorkstep[] workstepsFirmware = CreateFirmwareWorkstepsForDeviceUnit(workstepIdFirmware, deviceTableEntryUnit);
            workstepDevice.Add(workstepsFirmware);

            WorkstepBinary workstepParameter = CreateParameterWorkstepForDeviceUnit(workstepIdParameter, deviceTableEntryUnit);
            workstepDevice.Add(workstepParameter);

            return workstepDevice;
        }

        /// <summary>
        /// The file filter follows the loader's parameter file: when LoadBinFile returns a file,
        /// "*" plus its Extension is used, otherwise "*.bin".
        /// </summary>
        private WorkstepBinary CreateParameterWorkstepForDeviceUnit(WorkstepId workstepIdParameter, DeviceTableEntryUnit deviceTableEntryUnit)
        {
            int deviceTypeCode = deviceTableEntryUnit.DeviceTypeCode;

            var fi = mDeviceConfigLoader.LoadBinFile(null, deviceTypeCode);
            string filterExtension = fi == null ? "*.bin" : "*" + fi.Extension;

            WorkstepBinary workstepParameter = BuildWorkstepBinary("Parameter", 
                workstepIdParameter, 
                BinaryFileType.Parameter,
                deviceTableEntryUnit.BusId, 
                deviceTableEntryUnit.SerialNumber, 
                filterExtension);

            // The type code is stored on the step so the binary download can be tied to this
            // device type.
            workstepParameter.DeviceTypeCode = deviceTypeCode;

            return workstepParameter;
        }

        /// <summary>
        /// Firmware steps for a device unit; isPumpDriveReel is passed as false, so no boot-mode
        /// step is put in front of them.
        /// </summary>
        private FirmwareWorkstep[] CreateFirmwareWorkstepsForDeviceUnit(WorkstepId workstepIdFirmware, DeviceTableEntryUnit deviceTableEntryUnit)
        {
            int deviceTypeCode = deviceTableEntryUnit.DeviceTypeCode;
            // Channel-level HMI flag; false when the channel has no DtmSettings.
            bool isHmi = mChannel.DtmSettings == null ? false : ((DTMFirmwareStandard)mChannel.DtmSettings.FirmwareInformation).IsHMI;
            DTMFirmwareStandard fi = mDeviceConfigLoader.LoadFirmwareInformation(deviceTypeCode, null);
            // The loader's firmware information for this type code takes precedence; the channel
            // flag is used only when the loader returns null.
            bool isHMI = fi == null ? isHmi : fi.IsHMI;

            var fileInfo = mDeviceConfigLoader.LoadMhxFile(null, deviceTypeCode);
            // Filter from the loader's firmware file extension, falling back to "*.mhx".
            string filterExtension = fileInfo == null ? "*.mhx" : "*" + fileInfo.Extension;

            return BuildWorkstepsForFirmware(workstepIdFirmware,
                deviceTableEntryUnit.BusId, 
                deviceTableEntryUnit.SerialNumber,
                filterExtension,
                isHMI,
                false,
                deviceTypeCode);
        }

        /// <summary>
        /// Reboot step using WorkstepId.Reset as its ID.
        /// </summary>
        private WorkstepSystemReboot BuildWorkstepSystemReboot(int busId, SerialNumber serialNumber)
        {
            return new WorkstepSystemReboot(Localization, 
                InvokeControl, 
                "System Reboot", 
                (int)WorkstepId.Reset, 
                this, 
                mChannel, 
                serialNumber, 
                busId, "");
        }

        /// <summary>
        /// Adds one "Drives" group to the root, with a device node per entry in DriveEntries order
        /// labelled Drive1, Drive2, and so on.
        /// </summary>
        private void BuildWorkstepsForDrives(bool isPumpDriveReel)
        {
            FirmwareWorkstep workstepDrives = new FirmwareWorkstep(Localization, "Drives", (int)WorkstepId.DriveFirmware,
                this);

            int number = 1;
            foreach (DeviceTableEntryDrive driveEntry in mDeviceTable.DriveEntries)
            {
                int driveCanId = driveEntry.BusId;

                string label = "Drive" + number.ToString();
                if (driveEntry.IsInBootloadMode)
                {
                    label = label + " (Boot Mode)";
                }

                // Firmware uses "*.s" files and device type code 0; for reel systems a boot-mode
                // step comes in front of it.
                WorkstepDevice workstepDrive = new WorkstepDevice(Localization, label, (int)WorkstepId.DriveFirmware, this,
                    driveEntry.SerialNumber, driveCanId);
                workstepDrive.Add(BuildWorkstepsForFirmware(WorkstepId.DriveFirmware, driveCanId, driveEntry.SerialNumber,
                    "*.s", false, isPumpDriveReel, 0));

                // Drives in boot-load mode get firmware only; parameters need the normal mode.
                if (!driveEntry.IsInBootloadMode)
                {
                    workstepDrive.Add(BuildWorkstepsForParameterDrive("Parameter",
                        WorkstepId.DriveParameter, BinaryFileType.Parameter,
                        driveCanId, driveEntry.SerialNumber, "*.ddf", isPumpDriveReel));
                }

                workstepDrives.Add(workstepDrive);

                number++;
            }

            RootWorkstep.Add(workstepDrives);
        }

        /// <summary>
        /// Parameter download for a drive; for reel systems it is preceded by a safe-mode-On step
        /// for the same bus id.
        /// </summary>
        private FirmwareWorkstep[] BuildWorkstepsForParameterDrive(string label, WorkstepId workstepId, BinaryFileType binaryFileType, int canId, SerialNumber serialNumber,
            string fileExtension, bool isPumpDriveReel)
        {
            WorkstepBinary workstepDriveParam = BuildWorkstepBinary(label, workstepId,
                    binaryFileType, canId, serialNumber, fileExtension);

            if (isPumpDriveReel)
            {
                WorkstepSafeMode workstepDriveEnable = BuildWorkstepSafeMode(canId, serialNumber, RegisterOnOff.On);
                // The safe-mode step is registered on the parameter step through
                // AddDependentWorkstep, and the returned array lists it first so it runs first.
                workstepDriveParam.AddDependentWorkstep(workstepDriveEnable);
                return new FirmwareWorkstep[] { workstepDriveEnable, workstepDriveParam };
            }
            else
            {
                return new FirmwareWorkstep[] { workstepDriveParam };
            }
        }

        /// <summary>
        /// Adds one "Fieldbusses" group to the root, with Fieldbus1, Fieldbus2, and so on, in
        /// FieldbusEntries order.
        /// </summary>
        private void BuildWorkstepsForFieldbusses(bool isPumpDriveReel)
        {
            FirmwareWorkstep workstepFieldbusses = new FirmwareWorkstep(Localization, "Fieldbusses",
                (int)WorkstepId.FieldbusFirmware, this);

            int number = 1;
            foreach (DeviceTableEntryFieldbus fieldbusEntry in mDeviceTable.FieldbusEntries)
            {
                int fieldbusCanId = fieldbusEntry.BusId;

                string label = "Fieldbus" + number.ToString();
                if (fieldbusEntry.IsInBootloadMode)
                {
                    label = label + " (Boot Mode)";
                }
                WorkstepDevice workstepFieldbus = new WorkstepDevice(Localization, label, (int)WorkstepId.FieldbusFirmware, this,
                    fieldbusEntry.SerialNumber, fieldbusCanId);

                // Only reel systems with an HMiTouch1300_Base11 module that is not in boot-load
                // mode get a system reboot ahead of the firmware step.
                if (isPumpDriveReel && !fieldbusEntry.IsInBootloadMode && fieldbusEntry.FieldbusType == FieldbusModuleType.HMiTouch1300_Base11)
                {
                    workstepFieldbus.Add(BuildWorkstepSystemReboot(fieldbusCanId, fieldbusEntry.SerialNumber));
                }

                workstepFieldbus.Add(BuildWorkstepsForFirmware(WorkstepId.FieldbusFirmware, fieldbusCanId, fieldbusEntry.SerialNumber,
                    "*.mhx", false, isPumpDriveReel, 0));

                // Parameters ("*.ddf") only outside boot-load mode; unlike drives, no safe-mode
                // step is added here.
                if (!fieldbusEntry.IsInBootloadMode)
                {
                    workstepFieldbus.Add(
                            BuildWorkstepBinary("Parameter",
                            WorkstepId.FieldbusParameter, BinaryFileType.Parameter,
                            fieldbusCanId, fieldbusEntry.SerialNumber, "*.ddf")
                        );
                }

                workstepFieldbusses.Add(workstepFieldbus);

                number++;
            }

            RootWorkstep.Add(workstepFieldbusses);
        }

        /// <summary>
        /// Builds the HMI node, and for reel systems first a server-guard-time step at the root.
        /// </summary>
        private void BuildWorkstepsForHmi(DeviceFamily deviceFamily, bool isPumpDriveReel, bool isPumpDriveInsourcing)
        {
            // The HMI is always addressed with bus id 247 here, whatever the table's HMI entry
            // holds.
            int hmiCanId = 247;
            SerialNumber hmiSerialNumber = mDeviceTable.HmiEntry.SerialNumber;
            // Reel systems with the HMI out of boot mode get the guard time raised to 3.5 when it
            // is lower. Example: 2.0 adds the step; 3.5 or more does not. The step goes to the
            // root before the HMI node, so it runs before the HMI download.
            if (!mDeviceTable.CheckIsHmiInBootmode() & isPumpDriveReel && mDeviceTable.HmiEntry.ServerGuardTime < 3.5)
            {
                RootWorkstep.Add(BuildWorkstepSetServerGuardTime(hmiCanId, hmiSerialNumber, 3.5));
            }

            WorkstepDevice workstepHmi = new WorkstepDevice(Localization, "HMI", (int)WorkstepId.HMI, this, hmiSerialNumber, hmiCanId);
            if (mDeviceTable.CheckIsHmiInBootmode())
            {
                workstepHmi.Label = "HMI (Boot Mode)";
            }
            // Uses the channel-level flag, unlike device units, which ask the loader first.
            bool isHMI = IsHmi();
            int deviceTypeCode = mDeviceTable.HmiEntry.DeviceTypeCode;
            workstepHmi.Add(BuildWorkstepsForFirmware(WorkstepId.HMIFirmware,
                hmiCanId, hmiSerialNumber, "*.mhx", isHMI, isPumpDriveReel, deviceTypeCode));

            // A parameter step is added for LevelControl, for insourced pump drives, and for reel
            // drives whose HMI isn't in boot mode. Only the first two also reset after download.
            if (deviceFamily == DeviceFamily.LevelControl || isPumpDriveInsourcing
                    || (isPumpDriveReel && !mDeviceTable.CheckIsHmiInBootmode()))
            {
                // Reel systems take "*.ddf" parameter files; LevelControl and insourced pump
                // drives take "*.bin".
                string filterExtension = isPumpDriveReel ? "*.ddf" : "*.bin";
                WorkstepBinary workstepParameter = BuildWorkstepBinary("Parameter",
                            WorkstepId.HMIParameter, BinaryFileType.Parameter,
                            hmiCanId, hmiSerialNumber, filterExtension);
                workstepParameter.DeviceTypeCode = deviceTypeCode;
                workstepHmi.Add(workstepParameter);

                if (deviceFamily == DeviceFamily.LevelControl || isPumpDriveInsourcing)
                {
                    workstepParameter.DoReset = true;
                }

                // Help ("*.phf") and unit ("*.rrf") files are added only for reel systems whose
                // HMI type is not HMi1300.
                if (isPumpDriveReel && mDeviceTable.HmiEntry.HmiType != HMIType.HMi1300)
                {
                    workstepHmi.Add(BuildWorkstepBinary("Help",
                                    WorkstepId.HMIHelp, BinaryFileType.Help,
                                    hmiCanId, hmiSerialNumber, "*.phf"));
                    workstepHmi.Add(BuildWorkstepBinary("Unit",
                                    WorkstepId.HMIUnit, BinaryFileType.Unit,
                                    hmiCanId, hmiSerialNumber, "*.rrf"));
                }
            }

            RootWorkstep.Add(workstepHmi);
        }

        /// <summary>
        /// Reset step with the given ID and bus id.
        /// </summary>
        private WorkstepReset BuildWorkstepReset(WorkstepId workstepId, int canId, SerialNumber serialNumber)
        {
            return new WorkstepReset(Localization, InvokeControl,
                "Reset", (int)workstepId, this,
                mChannel, serialNumber, canId, "");
        }

        /// <summary>
        /// False when the channel has no DtmSettings; otherwise the firmware information's IsHMI
        /// flag.
        /// </summary>
        private bool IsHmi()
        {
            return mChannel.DtmSettings == null ? false : ((DTMFirmwareStandard)mChannel.DtmSettings.FirmwareInformation).IsHMI;
        }

        /// <summary>
        /// Returns a hidden group with one safe-mode step per drive, or null when there are none,
        /// so callers can skip it.
        /// </summary>
        private FirmwareWorkstep BuildWorkstepSafeModeAllDrives(RegisterOnOff onOff)
        {
            FirmwareWorkstep wssafe = new FirmwareWorkstep(Localization, "SafeMode for all Drives", (int)WorkstepId.SafeModeAll, this);
            wssafe.Visible = false;

            if (mDeviceTable.NumberOfDrives > 0)
            {
                // Drives are taken from SubdeviceEntries by ModuleType, not from DriveEntries,
                // which the per-drive build uses.
                foreach (DeviceTableEntrySubDevice entrySubDevice in mDeviceTable.SubdeviceEntries)
                {
                    if (entrySubDevice.ModuleType == ModuleType.Drive)
                    {
                        int driveCanId = entrySubDevice.BusId;
                        wssafe.Add(BuildWorkstepSafeMode(driveCanId, entrySubDevice.SerialNumber, onOff));
                    }
                }
            }

            if (wssafe.Childs.Count > 0)
            {
                return wssafe;
            }
            return null;
        }

        private WorkstepSetServerGuardTime BuildWorkstepSetServerGuardTime(int busId, SerialNumber serialNumber, double value)
        {
            return new WorkstepSetServerGuardTime(Localization, InvokeControl,
                "Set Server Guard Time", (int)WorkstepId.SetServerGuardTime, this,
                mChannel, serialNumber, busId, "", value);
        }

        private FirmwareWorkstep[] BuildWorkstepsForFirmware(WorkstepId workstepId, int busId, SerialNumber serialNumber,
            string filterExtension, bool isHmi, bool isPumpDriveReel, int deviceTypeCode = 0)
        {
            WorkstepFirmware workstepFirmware = new WorkstepFirmware(Localization, InvokeControl,
                "Firmware", (int)workstepId, this,
                mChannel, serialNumber, busId, "", filterExtension, isHmi);
            workstepFirmware.DeviceTypeCode = deviceTypeCode;
            if (isPumpDriveReel)
            {
                WorkstepBootMode workstepDriveBootMode = new WorkstepBootMode(Localization, InvokeControl,
                "Boot Mode", (int)WorkstepId.BootMode, this,
                mChannel, serialNumber, busId, "");
                workstepFirmware.AddDependentWorkstep(workstepDriveBootMode);
                return new FirmwareWorkstep[] { workstepDriveBootMode, workstepFirmware };
            }
            else
            {
                return new FirmwareWorkstep[] { workstepFirmware };
            }
        }

        private WorkstepBootMode BuildWorkstepBootMode(int busId, SerialNumber serialNumber)
        {
            return new WorkstepBootMode(Localization, InvokeControl,
                "Boot Mode", (int)WorkstepId.BootMode, this,
                mChannel, serialNumber, busId, "");
        }

        /// <summary>
        /// Direct connection: bus id 1 and the first subdevice entry, which must be a drive entry
        /// for the cast to succeed. The sequence is safe mode On, parameter, safe mode Off, with no
        /// firmware step.
        /// </summary>
        private void BuildWorkflowOneToOneConnection()
        {
            int driveCanId = 1;

            DeviceTableEntryDrive driveEntry = (DeviceTableEntryDrive)mDeviceTable.SubdeviceEntries[0];

            RootWorkstep.Label = "PumpDrive (1:1 connection)";

            WorkstepDevice workstepDrive = new WorkstepDevice(Localization,
                "Drive1", (int)WorkstepId.DriveFirmware, this,
                driveEntry.SerialNumber, driveCanId);

            workstepDrive.Add(BuildWorkstepSafeMode(driveCanId, driveEntry.SerialNumber, RegisterOnOff.On));
            workstepDrive.Add(BuildWorkstepBinary("Parameter", WorkstepId.DriveParameter, BinaryFileType.Parameter,
                    driveCanId, driveEntry.SerialNumber, "*.ddf"));
            workstepDrive.Add(BuildWorkstepSafeMode(driveCanId, driveEntry.SerialNumber, RegisterOnOff.Off));

            RootWorkstep.Add(workstepDrive);
        }

        /// <summary>
        /// Shared builder for binary downloads; the filter limits which files can be chosen.
        /// </summary>
        private WorkstepBinary BuildWorkstepBinary(string label, WorkstepId workstepID, BinaryFileType binFileType, int busId,
            SerialNumber serialNumber, string filterExtension)
        {
            return new WorkstepBinary(Localization, InvokeControl,
                label, (int)workstepID, this,
                mChannel, serialNumber, busId, "", filterExtension);
        }

        /// <summary>
        /// Safe-mode steps use WorkstepId.BootMode as their ID, the same one the boot-mode steps
        /// use.
        /// </summary>
        private WorkstepSafeMode BuildWorkstepSafeMode(int busId, SerialNumber serialNumber, RegisterOnOff onOff)
        {
            return new WorkstepSafeMode(Localization, InvokeControl,
               "Safe Mode", (int)WorkstepId.BootMode, this,
               mChannel, serialNumber, busId, "", onOff);
        }

        public event InformationDelegate InformationEvent;

        /// <summary>
        /// Public so worksteps can report through it; with no subscribers the message is dropped.
        /// </summary>
        public void OnInformation(string msg, bool error)
        {
            if (InformationEvent != null)
            {
                InformationEvent(msg, error);
            }
        }

        /// <summary>
        /// Gives each device type code a pair of adjacent bits: firmware at an even offset starting
        /// at 16, parameter at the next bit.
        /// </summary>
        private class DeviceUnitWorkstepIdCalculator
        {
            public class WorkstepCalculatorEntry
            {
                public int DeviceTypeCode { get; set; }
                public FirmwareWorkstepType WorkstepType { get; set; }
                public WorkstepId WorkstepId { get; set; }
            }

            /// <summary>
            /// Cache of IDs already issued, looked up by type code and step type.
            /// </summary>
            private List<WorkstepCalculatorEntry> mWorkstepCalcalculatorEntries = new List<WorkstepCalculatorEntry>();
            /// <summary>
            /// Firmware bit offset per device type code, assigned in the order the codes are first
            /// seen.
            /// </summary>
            private Dictionary<int, int> mBitPositionOffsets = new Dictionary<int, int>();

            /// <summary>
            /// Linear search of the cache; on a miss the ID is calculated and stored, so repeated
            /// calls for the same pair return the same value.
            /// </summary>
            public WorkstepId GetWorkstepId(int deviceTypeCode, FirmwareWorkstepType workstepType)
            {
                WorkstepCalculatorEntry wcEntry = mWorkstepCalcalculatorEntries
                                      .Find(wcEntry1 => wcEntry1.DeviceTypeCode == deviceTypeCode && wcEntry1.WorkstepType == workstepType);
                if (wcEntry == null)
                {
                    WorkstepId workstepId = CalculateNewWorkstepId(deviceTypeCode, workstepType);
                    wcEntry = new WorkstepCalculatorEntry { DeviceTypeCode = deviceTypeCode, WorkstepType = workstepType, WorkstepId = workstepId };
                    mWorkstepCalcalculatorEntries.Add(wcEntry);
                }

                return wcEntry.WorkstepId;
            }

            /// <summary>
            /// Example: the second type code seen gets offset 18, so firmware is 2^18 = 262144 and
            /// parameter is 2^19 = 524288.
            /// </summary>
            private WorkstepId CalculateNewWorkstepId(int deviceTypeCode, FirmwareWorkstepType workstepType)
            {
                int bitPositionOffset = CalculateBitPositionOffset(deviceTypeCode);
                if (workstepType == FirmwareWorkstepType.Parameter)
                {
                    bitPositionOffset++;
                }

                // The ninth distinct type code reaches offset 32, and Convert.ToUInt32 throws an
                // OverflowException for 2^32.
                return (WorkstepId)Convert.ToUInt32(Math.Pow(2.0, bitPositionOffset));
            }

            /// <summary>
            /// Known codes return their stored offset. The first new code gets 16 and each later
            /// one gets the current highest plus 2, e.g. 16, 18, 20.
            /// </summary>
            private int CalculateBitPositionOffset(int deviceTypeCode)
            {
                if (mBitPositionOffsets.ContainsKey(deviceTypeCode))
                    return mBitPositionOffsets[deviceTypeCode];

                int bitPositionOffset = 16;
                if (mBitPositionOffsets.Count > 0)
                {
                    List<int> values = new List<int>(mBitPositionOffsets.Values);
                    values.Sort();
                    bitPositionOffset = values[values.Count - 1] + 2;
                }

                mBitPositionOffsets.Add(deviceTypeCode, bitPositionOffset);

                return bitPositionOffset;
            }
        }
    }

    /// <summary>
    /// Base for the firmware-update steps; keeps the typed workflow so steps can report and cancel.
    /// </summary>
    public class FirmwareWorkstep : Workstep
    {
        protected FirmwareWorkflow mWorkflow;

        public FirmwareWorkstep(ILocalizationManager localization, string label, int workstepID, FirmwareWorkflow workflow)
        : base(localization, label, workstepID, workflow)
        {
            mWorkflow = workflow;
        }

        /// <summary>
        /// Marks the current step as not succeeded when there is one, reports the localized message
        /// with the error flag false, then raises the workflow-finished event.
        /// </summary>
        protected void CancelWorkflow()
        {
            if (mWorkflow.CurrentWorkstep != null)
            {
                mWorkflow.CurrentWorkstep.Succeeded = false;
            }
            mWorkflow.OnInformation(Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_TEXT_DETECT_CHILDS"), false);
            mWorkflow.OnWorkflowFinishedEvent();
        }

        /// <summary>
        /// 1-based position among units of the same device type; null when the type has only one
        /// unit or for steps that are not device units.
        /// </summary>
        public int? WorkstepIndex { get; set; }
    }
}
