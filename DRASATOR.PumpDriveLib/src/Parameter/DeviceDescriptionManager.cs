/*
 * Adapts the shared device description manager to the PumpDrive family, with behaviour chosen by
 * the parameter loader type fixed at construction. For the XML loader most calls go straight to
 * the base class. For the Binary loader, device binaries are fetched from the communication device
 * table (online) or offline storage, handed one per enabled subdevice to that subdevice's view and
 * parsed. After each subdevice is loaded, binary mode reshapes its parameter tree by device type:
 * it hides, locks or excludes parameters and adds or moves groups. When loading completes,
 * OnLoaded links global parameters to their siblings on other modules and then localizes them in
 * binary mode. Every path reads the shared fields mParameterLoaderType, mFirmwareZipfileManager
 * and mBO.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.PumpDriveLib.Devices;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using DRASATOR.PumpDriveLib.Loader;
using System;
using System.Xml.Serialization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Trace;

// ReSharper disable once CheckNamespace
namespace DRASATOR.PumpDriveLib.Parameter
{
    using DeviceDescription = Ixmetia.DTMKit.DeviceDescription;
    using Label = Ixmetia.Common.Localization.Label;

    /// <summary>
    /// PumpDrive specialisation; its methods act on the manager and subdevice objects passed in by
    /// the base loading flow, not on state of their own.
    /// </summary>
    public class DeviceDescriptionManager : DTMLib.Parameter.DeviceDescriptionManager
    {
        /// <summary>
        /// The same firmware directories and family go to the base constructor and to the zip
        /// manager created below.
        /// </summary>
        public DeviceDescriptionManager(DTMLib.DTMBO bo, ParameterLoaderType loaderType)
            : base(bo, PumpDriveConfig.FirmwareDirectory, PumpDriveConfig.UnpackedFirmwareDirectory, DeviceFamily.PumpDrive, loaderType)
        {
            // Only the Binary loader is treated as the reel variant; XML gives false.
            bool isPumpDriveReel = loaderType == ParameterLoaderType.Binary;
            // Assigned after the base constructor has run, so this instance is the one the later
            // Binary paths read through mFirmwareZipfileManager.
            mFirmwareZipfileManager = CreateFirmwareZipfileManager(PumpDriveConfig.FirmwareDirectory, PumpDriveConfig.UnpackedFirmwareDirectory,
                                                                   DeviceFamily.PumpDrive, isPumpDriveReel, PumpDriveConfig.FirmwareZipfilePrefix);

              // Dependencies are compared in both the offline and online cases.
              DoCompareDependenciesOffline=true;
              DoCompareDependenciesOnline = true;
            
            // Lets the configured XML description file name be found as well as the default name.
            AddAlternativeDeviceDescriptionFilename(PumpDriveConfig.XMLDeviceDescriptionFile.Name);

            // Firmware version address used by the base class; the value is kept exactly as given.
            AdressFirmwareVersion = 0x3960;
            UseTypeIdentfierStringForParsing = true;
        }

        /// <summary>
        /// Runs once per loaded subdevice. The base handling runs first so the tree exists before
        /// the adjustments below change it.
        /// </summary>
        protected override void OnLoadedSubDevice(DTMLib.Parameter.Manager manager, DRASATORSubDevice subdevice)
        {
            base.OnLoadedSubDevice(manager, subdevice);

            // In XML mode the tree is left exactly as the base produced it.
            if (mParameterLoaderType == ParameterLoaderType.Binary)
            {
                switch (subdevice.DeviceTypesId)
                {
                    // The plain HMI gets four adjustments. The advanced HMI below gets the same
                    // four plus the teach profile hiding.
                    case DeviceTypesId.PumpDriveHMI:
                        HideParameterLanguage(manager, subdevice);
                        HideParameterWithIncorrectFunctions(manager, subdevice);
                        DisablePrintoutAndDownloadOfPasswordParameters(manager, subdevice);
                        AvoidDownloadOfAlarmAndWarningParameters(manager, subdevice);
                        break;
                    case DeviceTypesId.PumpDriveAdvancedHMI:
                        HideParameterLanguage(manager, subdevice);
                        HideParameterWithIncorrectFunctions(manager, subdevice);
                        DisablePrintoutAndDownloadOfPasswordParameters(manager, subdevice);
                        AvoidDownloadOfAlarmAndWarningParameters(manager, subdevice);
                        HideParameterTeachProfile(manager, subdevice);
                        break;
                    // Drive subdevice: it gets the factory reset group (register
                    // FactoryResetDrive), and control mode 3-5-1-4 then needs a live device.
                    case DeviceTypesId.PumpDrive:
                        // No module of this device set carries the factory reset, so the drive gets the group.
                        AddParameterAndGroupBackFactorySettings(manager, subdevice);
                        HideControlModeParameterInOfflineDialogs(manager);
                        break;
                    // LON gets no added alarm/warning group, only the read-only marking and the
                    // info group move.
                    case DeviceTypesId.PumpDriveLON:
                        SetAlarmWarningDeviceParametersReadOnly(manager, subdevice);
                        MoveInfoGroup(manager, subdevice);
                        break;
                    case DeviceTypesId.PumpDrivePROFI:
                        // The group is added before the read-only pass, so the new 0x4442/0x4444
                        // parameters are among those it finds.
                        AddParametersAndGroupForAlarmAndWarning(manager, subdevice);
                        SetAlarmWarningDeviceParametersReadOnly(manager, subdevice);
                        MoveInfoGroup(manager, subdevice);
                        break;
                    // DPM gets both the alarm/warning group and a factory reset entry;
                    // GetRegisterForFactoryReset maps DPM to the HMI register.
                    case DeviceTypesId.PumpDriveDPM:
                        AddParametersAndGroupForAlarmAndWarning(manager, subdevice);
                        AvoidDownloadOfAlarmAndWarningParameters(manager, subdevice);
                        AddParameterAndGroupBackFactorySettings(manager, subdevice);
                        break;
                }
            }
        }

        /// <summary>
        /// Override point that passes every argument unchanged to the shared
        /// FirmwareZipfileManager.
        /// </summary>
        protected override DTMLib.Firmware.FirmwareZipfileManager CreateFirmwareZipfileManager(string firmwareDirectory, string unzipDirectory, DeviceFamily deviceFamily, bool isPumpDriveReel, string firmwareZipfilePrefix)
        {
            return new DTMLib.Firmware.FirmwareZipfileManager(firmwareDirectory, unzipDirectory, deviceFamily, isPumpDriveReel, firmwareZipfilePrefix);
        }

        /// <summary>
        /// Loads the newest description available without a device. Any loader type other than XML
        /// or Binary throws.
        /// </summary>
        public override void LoadLatestDeviceDecription(DTMLib.Parameter.Manager manager)
        {
            switch (mParameterLoaderType)
            {
                case ParameterLoaderType.XML:
                    base.LoadLatestDeviceDecription(manager);
                    break;
                case ParameterLoaderType.Binary:
                    // Binary mode takes the version of the latest firmware zip as the firmware
                    // version to load.
                    FirmwareZipfile firmwareZipfile = mFirmwareZipfileManager.LatestFirmwareZipfile;
                    // Empty parameter set, no device table information, and the same manager
                    // passed as the old manager.
                    LoadDeviceDecription(manager, firmwareZipfile.Version, string.Empty, false, manager);
                    break;
                default:
                    ThrowParameterLoaderTypeNotSupportedException();
                    break;
            }
        }

        /// <summary>
        /// Binary mode ignores parameterSet and variantCode and passes an empty parameter set
        /// instead.
        /// </summary>
        protected override void LoadDeviceDecriptionForConnectedDevice(DTMLib.Parameter.Manager manager, string firmwareVersion, bool isDeviceTableInformationAvailable, string parameterSet, string variantCode, DTMLib.Parameter.Manager oldManager)
        {
            switch (mParameterLoaderType)
            {
                case ParameterLoaderType.XML:
                    base.LoadDeviceDecriptionForConnectedDevice(manager, firmwareVersion, isDeviceTableInformationAvailable, parameterSet, variantCode, oldManager);
                    break;
                case ParameterLoaderType.Binary:
                    LoadDeviceDecription(manager, firmwareVersion, string.Empty, isDeviceTableInformationAvailable, oldManager);
                    break;
                default:
                    ThrowParameterLoaderTypeNotSupportedException();
                    break;
            }
        }

        /// <summary>
        /// Only the XML loader is actually checked; any other loader type reports consistent
        /// without calling the base.
        /// </summary>
        public override Boolean DeviceDescriptionIsConsistent(string firmwareVersion, string variantCode, string parameterSet)
        {
            return mParameterLoaderType != ParameterLoaderType.XML || base.DeviceDescriptionIsConsistent(firmwareVersion, variantCode, parameterSet);
        }

        /// <summary>
        /// XML defers to the base check, Binary compares bin file versions against the device
        /// table, and other types throw.
        /// </summary>
        public override bool CheckIsDeviceDescriptionUpToDate(DTMLib.Parameter.Manager manager, DeviceDescriptionLoadParameters descriptionLoadParameters)
        {
            switch (mParameterLoaderType)
            {
                case ParameterLoaderType.XML:
                    return base.CheckIsDeviceDescriptionUpToDate(manager, descriptionLoadParameters);
                case ParameterLoaderType.Binary:
                    return CheckIsDeviceDescriptionUpToDateBinary(manager);
                default:
                    ThrowParameterLoaderTypeNotSupportedException();
                    break;
            }

            // ThrowParameterLoaderTypeNotSupportedException always throws, so this line only
            // satisfies the return type.
            return false;

        }

        /// <summary>
        /// Returns false when no device table is available or at the first enabled subdevice whose
        /// bin file version differs from the connected one. Disabled subdevices are skipped.
        /// Example: projected version 3 against connected 4 logs an info line and returns false.
        /// </summary>
        private bool CheckIsDeviceDescriptionUpToDateBinary(DTMLib.Parameter.Manager manager)
        {
            IDevices4 deviceTable = GetCommDtmDeviceTable();
            
            if (deviceTable != null && deviceTable.IsAvailable)
            {
                // The foreach cast requires every subdevice here to be a PumpDriveSubDevice.
                foreach (PumpDriveSubDevice subdevice in manager.DRASATORKernel.DRASATORDeviceType.SubDevices)
                {
                    if (subdevice.IsEnabled)
                    {
                        // Looks the connected device up by the projected subdevice's bus ID.
                        IDevice2 connectedDevice = (IDevice2)deviceTable.GetDevice(subdevice.Address.BusId);
                        // A missing bus ID aborts the whole check with an exception instead of
                        // returning false.
                        if (connectedDevice == null)
                            throw new Exception(string.Format("No device with bus ID={0} found in device table. Could not complete the 'device description up to date check'.", subdevice.Address.BusId));

                        if (connectedDevice.BinfileVersion != subdevice.BinfileVersion)
                        {
                            mBO.Kernel.ErrorLogger.Info(string.Format("Device description for at least one subdevice (bus ID={0}, ddf version of projected subdevice={1}, ddf version of connected subdevice={2}) is not up to date. ", connectedDevice.BusId, subdevice.BinfileVersion, connectedDevice.BinfileVersion));
                            return false;
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses one of three sources for the binaries. With a device table or the
        /// connected-device flag, binaries come from the device. After persistence, the views keep
        /// the binaries they already hold. Otherwise the offline copies are used.
        /// </summary>
        protected override void LoadBinaryBasedDeviceDescription(DTMLib.Parameter.Manager manager, bool loadDataStructuresForConnectedDevice)
        {
            // For each subdevice load the binary from file (offline case) or the binary name from the device table (online case)
            // The binary loader class handles all loading internals.
            DeviceBinary[] deviceBinaries = null;
            BinaryFileLoader binaryLoader = new BinaryFileLoader(mBO);
            // An available device table forces the online path even when the caller passed false.
            loadDataStructuresForConnectedDevice = loadDataStructuresForConnectedDevice || IsCalledByBuildTopolgyOrAutomaticScanUseCase();

            if (loadDataStructuresForConnectedDevice)
            {
                deviceBinaries = binaryLoader.LoadDeviceBinaries();
                ParseBinariesAndLoadDeviceDescriptionForEachEnabledSubdevice(manager, deviceBinaries);
            }
            //Parse present device description after this was loaded via persistence
            else if (mBO.Kernel.IsLoadedByPersistence)
                ParseBinariesAndLoadDeviceDescriptionForEachEnabledSubdevice(manager, null);
            else
            {
                deviceBinaries = binaryLoader.LoadDeviceBinariesOffline();
                ParseBinariesAndLoadDeviceDescriptionForEachEnabledSubdevice(manager, deviceBinaries);
            }

            // The persistence path leaves deviceBinaries null, so no warning check runs there.
            if (deviceBinaries != null)
                LogWarningIfDdfCouldNotBeLoadedViaMotorParameters(deviceBinaries);
        }

        /// <summary>
        /// Logs the localized warning at most once, for the first binary not loaded via motor
        /// parameters. The break stops further warnings for the same load.
        /// </summary>
        private void LogWarningIfDdfCouldNotBeLoadedViaMotorParameters(DeviceBinary[] deviceBinaries)
        {
            if (deviceBinaries == null)
                return;

            foreach (DeviceBinary deviceBinary in deviceBinaries)
            {
                // Every element must be a DeviceBinary2, or the cast throws.
                if (!((DeviceBinary2)deviceBinary).LoadedViaMotorParameters)
                {
                    string warningMessage = Ixmetia.DTMKit.Localisation.Manager.GetResString(DTMLib.Config.DefaultResource + "WARN_TEXT_DDF_LOADED_VIA_BINFILE_VERSION");
                    mBO.Kernel.ErrorLogger.Warn(warningMessage);
                    break;
                }
            }
        }

        /// <summary>
        /// Pairs binaries with enabled subdevices by position: the i-th binary goes to the i-th
        /// enabled subdevice. The array therefore needs at least as many entries as there are
        /// enabled subdevices, in the same order.
        /// </summary>
        private void ParseBinariesAndLoadDeviceDescriptionForEachEnabledSubdevice(DTMLib.Parameter.Manager manager, DeviceBinary[] deviceBinaries)
        {
            DRASATORDevice drasaTorDevice = ((DTMLib.Engine.Kernel)mBO.Kernel).DRASATORDeviceType;
            int i = 0;
            foreach (DRASATORSubDevice subdevice in drasaTorDevice.EnabledSubDevices)
            {
                // The view is selected by the subdevice index NSubDev, not by the loop counter i.
                DeviceView deviceView = (DeviceView)manager.Views[subdevice.NSubDev];
                // With null, the view's existing Binary is parsed as is; this is the persistence
                // case.
                if (deviceBinaries != null)
                {
                    deviceView.Binary = deviceBinaries[i];
                    i++;
                }

                // A fresh loader parses each subdevice into the shared manager.
                BinaryParameterLoader parameterLoader = new BinaryParameterLoader();
                parameterLoader.Parse(manager, deviceView);
            }
        }

        /// <summary>
        /// This use case is recognised purely by whether a device table is currently available.
        /// </summary>
        private bool IsCalledByBuildTopolgyOrAutomaticScanUseCase()
        {
           return IsDeviceTableAvailable();
        }

        private bool IsDeviceTableAvailable()
        {
            IDevices4 deviceTable = GetCommDtmDeviceTable();

            return deviceTable != null && deviceTable.IsAvailable;
        }

        /// <summary>
        /// Returns null when the communication DTM has no active channel or the channel does not
        /// implement IDevices4.
        /// </summary>
        private IDevices4 GetCommDtmDeviceTable()
        {
            IDevices4 deviceTable = null;
            object o = ((DTMLib.TopologyManager)mBO.Kernel.TopologyManager).GetActiveChannelOfCommDtm();
            if (o != null)
                deviceTable = o as IDevices4;

            return deviceTable;
        }

        /// <summary>
        /// Always throws ArgumentOutOfRangeException carrying the field name and its actual value.
        /// </summary>
        private void ThrowParameterLoaderTypeNotSupportedException()
        {
            string message = string.Format("The parameter loader type '{0}' is not supported.", mParameterLoaderType);
            throw new ArgumentOutOfRangeException("mParameterLoaderType", mParameterLoaderType, message);
        }

        /// <summary>
        /// Global siblings are linked first; localization is fetched only for binary loading.
        /// </summary>
        protected override void OnLoaded(DTMLib.Parameter.Manager manager)
        {
            UpdateAllGlobalParameters(manager);

            if (mParameterLoaderType == ParameterLoaderType.Binary)
                LocalizedParameters.GetLocalizedParameters(manager.Parameters, mBO.Kernel);
        }

        /// <summary>
        /// Links each global parameter to the parameters at the same slot address on other enabled
        /// subdevices of the same module type. Example: a global parameter on subdevice 1, with
        /// enabled subdevices 1, 2 and 3 where only 2 shares its module type, gains only subdevice
        /// 2's parameter as a sibling.
        /// </summary>
        private void UpdateAllGlobalParameters(DTMLib.Parameter.Manager manager)
        {
            foreach (DeviceDescription.Parameter parameter in manager.Parameters) {
                if (parameter.Domain == DomainEnum.Global)
                {
                    foreach (DRASATORSubDevice subDevice in manager.DRASATORKernel.DRASATORDeviceType.EnabledSubDevices)
                    {
                        // The parameter's own subdevice is excluded, and the module type comes
                        // from the parameter's subdevice index.
                        if (subDevice.NSubDev != parameter.DeviceAddressIndex &&
                            manager.DRASATORKernel.DRASATORDeviceType.GetModuleTypeBySubDeviceIndex(parameter.DeviceAddressIndex) == subDevice.ModuleType)
                        {
                            DeviceDescription.Parameter siblingParameter = manager.GetParameter((uint)subDevice.NSubDev, parameter.SlotAddress);

                            // Each matching sibling must exist at that slot address, otherwise
                            // loading fails with an exception.
                            if (siblingParameter == null)
                                throw new Exception(string.Format("Global sibling parameter for internalId={0} and sub deivce index={1} (userId={2}) not found!"
                                ,parameter.SlotAddress.ToString("x"), subDevice.NSubDev, subDevice.Address.BusId));

                            parameter.GlobalSiblingParameters.Add(siblingParameter);
                        }
                    }
                 }
            }
        }

        /// <summary>
        /// Drive subdevices use FactoryResetDrive and the five HMI and fieldbus types use
        /// FactoryResetHMI; any other type throws.
        /// </summary>
        private Registers GetRegisterForFactoryReset(DeviceTypesId deviceTypesId)
        {
            switch (deviceTypesId)
            {
                case DeviceTypesId.PumpDrive:
                   return Registers.FactoryResetDrive;
                case DeviceTypesId.PumpDriveHMI:
                case DeviceTypesId.PumpDriveAdvancedHMI:
                case DeviceTypesId.PumpDriveLON:
                case DeviceTypesId.PumpDrivePROFI:
                case DeviceTypesId.PumpDriveDPM:
                    return Registers.FactoryResetHMI;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Adds a "Functions" group under group 3-1 that holds one factory reset function
        /// parameter. It does nothing if the manager is not a DTMLib parameter manager or group 3
        /// is missing. An error is logged if 3-1 is missing.
        /// </summary>
        private void AddParameterAndGroupBackFactorySettings(DeviceDescription.Manager manager, DRASATORSubDevice subdevice)
        {
            var p = manager as DRASATOR.DTMLib.Parameter.Manager;

            if (p != null)
            {
                int deviceAddressIndex = subdevice.NSubDev;
                if (p.Views[deviceAddressIndex].Group.GetGroupByID("3") != null)
                {
                    if (p.Views[deviceAddressIndex].Group.GetGroupByID("3").GetGroupByID("3-1") != null)
                    {
                        // This repeats the lookup already checked non-null above.
                        DeviceDescription.ParameterGroup button = p.Views[deviceAddressIndex].Group.GetGroupByID("3").GetGroupByID("3-1");
                        if (button != null)
                        {
                            // The group label's text comes from the panel commands resource ID.
                            Label label = new Label(mBO.Kernel.Localization, "Functions", "Functions");
                            label.Text.ResourceID = DTMLib.PumpDriveConfig.DefaultResource + "LBL_TEXT_PARAMETERS_PANELCOMMANDS";
                            Label helpText = new Label(mBO.Kernel.Localization, "3-1-5", "3-1-5");

                            // The new group shares the manager's instance data set, so its
                            // parameter values live with the others.
                            DeviceDescription.ParameterGroup paraGroupBackFactory = new DeviceDescription.ParameterGroup("Functions", label, helpText, p.InstanceDataSet);
                            button.Groups.Add(paraGroupBackFactory);

                            // Marked as a function, kept out of upload and download, and read in
                            // direct mode. The slot address depends on the device type.
                            FactorValueParameter paraBackFactory = new FactorValueParameter(mBO.Kernel.Localization)
                            {
                                IsFunction = true,
                                ExcludeUpDownload = true,
                                DirectMode = DeviceDescription.Parameter.DirectModeInformation.Read,
                                ID = "3-1-5-5",
                                Label = new Label(mBO.Kernel.Localization, "", "")
                                {
                                    Text =
                                    {
                                        ResourceID =
                                                DTMLib.PumpDriveConfig.DefaultResource
                                                + "LBL_TEXT_PARAMETERS_BACKFACTORY"
                                    },
                                    Help =
                                    {
                                        ResourceID =
                                                DTMLib.PumpDriveConfig.DefaultResource
                                                + "LBL_HELP_PARAMETERS_BACKFACTORY"
                                    }
                                },
                                SlotAddress = (uint)GetRegisterForFactoryReset(subdevice.DeviceTypesId),
                                DeviceAddressIndex = (uint)subdevice.NSubDev
                            };

                            // The parameter is registered with the manager first and then listed
                            // in the group; both steps are needed for it to be found and shown.
                            p.Add(paraBackFactory, new ParameterValue(mBO.Kernel.Localization, paraBackFactory, p.InstanceDataSet));
                            paraGroupBackFactory.Parameters.Add(paraBackFactory);
                        }
                        else
                        {
                            // Group 3-1 could not be found; the error is only logged, and loading
                            // goes on without the group.
                            const string message = "Failed to execute OnsetDevice HACK 'AddParameterAndGroupBackFactorySettings'.";
                            KitLogger.GetErrorLogger().Error(message);
                        }
                    }
                    else
                    {
                        const string message = "Failed to execute OnsetDevice HACK 'AddParameterAndGroupBackFactorySettings'.";
                        KitLogger.GetErrorLogger().Error(message);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a read-only alarm/warning group under 3-14 holding two parameters, at 0x4442 and
        /// 0x4444. Nothing is added if group 3-14 is missing.
        /// </summary>
        private void AddParametersAndGroupForAlarmAndWarning(DeviceDescription.Manager manager, DRASATORSubDevice subDevice)
        {
            var deviceAddressIndex = (uint)subDevice.NSubDev;
            var parent = manager.Views[(int)deviceAddressIndex].GroupByID("3-14");
            if (parent != null)
            {
                var helpText = new Label(mBO.Kernel.Localization, "3-14-3", "");

                var label = new Label(mBO.Kernel.Localization, "", "");
                label.Text.ResourceID = DTMLib.PumpDriveConfig.DefaultResource + "LBL_GROUP_ALARM_WARNING";

                // The group name is the label's text value.
                var group = new DeviceDescription.ParameterGroup(label.Text.Value, label, helpText, manager.InstanceDataSet);

                var paraAlarm = new DRASATOR.DTMLib.Parameter.FactorValueParameter(mBO.Kernel.Localization);
                paraAlarm.ID = "3-14-3-1";
                paraAlarm.SlotAddress = 0x4442;
                // A factor of 1 leaves the raw register value unscaled; this holds for the warning
                // parameter as well.
                paraAlarm.Factor = 1;
                paraAlarm.ReadOnly = true;
                paraAlarm.DeviceAddressIndex = deviceAddressIndex;
                paraAlarm.Label = new Label(mBO.Kernel.Localization, "", "") { Text = { ResourceID = DTMLib.PumpDriveConfig.DefaultResource + "LBL_PARAMETER_ALARM" } };

                var valueAlarm = new ParameterValue(mBO.Kernel.Localization, paraAlarm, manager.InstanceDataSet);
                // Each parameter gets its own value object in the manager's instance data set
                // before it joins the group.
                manager.Add(paraAlarm, valueAlarm);
                group.Parameters.Add(paraAlarm);

                var paraWarning = new DRASATOR.DTMLib.Parameter.FactorValueParameter(mBO.Kernel.Localization);
                paraWarning.ID = "3-14-3-2";
                paraWarning.SlotAddress = 0x4444;
                paraWarning.Factor = 1;
                paraWarning.ReadOnly = true;
                paraWarning.DeviceAddressIndex = deviceAddressIndex;
                paraWarning.Label = new Label(mBO.Kernel.Localization, "", "") { Text = { ResourceID = DTMLib.PumpDriveConfig.DefaultResource + "LBL_PARAMETER_WARNING" } };

                var valueWarning = new ParameterValue(mBO.Kernel.Localization, paraWarning, manager.InstanceDataSet);
                manager.Add(paraWarning, valueWarning);
                group.Parameters.Add(paraWarning);

                // The group is attached only after both parameters are in it.
                parent.Groups.Add(group);
            }
        }


        /// <summary>
        /// Marks parameters at these three addresses read-only on this subdevice. Addresses missing
        /// or not ValueParameter are skipped because the as cast yields null.
        /// </summary>
        private void AvoidDownloadOfAlarmAndWarningParameters(DeviceDescription.Manager manager, DRASATORSubDevice subDevice)
        {
            UInt32[] parameterIdsToExclude = { 0x4432, 0x4442, 0x4444 };

            foreach (uint id in parameterIdsToExclude)
            {
                var parameter = ((Manager)manager).GetParameter((uint)subDevice.NSubDev, (Registers)id) as DTMLib.Parameter.ValueParameter;
                if (parameter != null) parameter.ReadOnly = true;
            }
        }

        /// <summary>
        /// The lookup is by ID string alone, not scoped to a subdevice. Setting
        /// DirectDeviceAccessRequired makes the parameter need a live device.
        /// </summary>
        private void HideControlModeParameterInOfflineDialogs(DeviceDescription.Manager manager)
        {
            DeviceDescription.Parameter parameter = manager.GetParameter("3-5-1-4");

            if(parameter!=null)
                parameter.DirectDeviceAccessRequired = true;
        }

        /// <summary>
        /// Stops these seven addresses from being printed and sets their IORights flag; any address
        /// that is missing is skipped.
        /// </summary>
        private void DisablePrintoutAndDownloadOfPasswordParameters(DeviceDescription.Manager manager, DRASATORSubDevice subDevice)
        {
            UInt32[] parameterIdsToExclude = { 0x4800, 0x4802, 0x4804, 0x4020, 0x4022, 0x4024, 0x4026 };

            foreach (UInt32 id in parameterIdsToExclude)
            {
                var parameter = ((Manager)manager).GetParameter((uint)subDevice.NSubDev, (Registers)id) as DTMLib.Parameter.ValueParameter;
                if (parameter != null)
                {
                    parameter.Printable = false;
                    parameter.IORights = true;
                }
            }
        }

        /// <summary>
        /// Expects mBO.Kernel to be an engine Kernel. Address 0x4000 stays visible only for
        /// developer-level dongle rights.
        /// </summary>
        private void HideParameterLanguage(DeviceDescription.Manager manager, DRASATORSubDevice subDevice)
        {
            if (!(mBO.Kernel as DTMLib.Engine.Kernel).DongleUserRights.DeveloperLevel(DeviceFamily.PumpDrive))
            {
                DeviceDescription.Parameter parameter = ((Manager)manager).GetParameter((uint)subDevice.NSubDev, (Registers)0x4000);

                if(parameter!=null)
                    parameter.IsVisible = false;
            }
        }

        /// <summary>
        /// Hides the StartLearnProfile parameter; it is used only for the advanced HMI.
        /// </summary>
        private void HideParameterTeachProfile(DeviceDescription.Manager manager, DRASATORSubDevice subdevice)
        {
            DeviceDescription.Parameter parameter = ((Manager)manager).GetParameter((uint)subdevice.NSubDev, Registers.StartLearnProfile);

            if(parameter!=null)
                parameter.IsVisible = false;
        }

        /// <summary>
        /// Hides the three addresses AvoidDownloadOfAlarmAndWarningParameters also uses. This
        /// applies only when the user has none of service, factory or developer level; otherwise,
        /// or for another kernel type, they stay visible.
        /// </summary>
        private void HideParameterWithIncorrectFunctions(DeviceDescription.Manager manager, DRASATORSubDevice subdevice)
        {
            var kernel = mBO.Kernel as DTMLib.Engine.Kernel;

            if (kernel != null && (!kernel.DongleUserRights.ServiceLevel(DeviceFamily.PumpDrive) && !kernel.DongleUserRights.FactoryLevel(DeviceFamily.PumpDrive) && !kernel.DongleUserRights.DeveloperLevel(DeviceFamily.PumpDrive)))
            {
                UInt32[] parameterIdsToExclude = { 0x4432, 0x4442, 0x4444 };

                foreach (uint id in parameterIdsToExclude)
                {
                    DeviceDescription.Parameter parameter = ((Manager)manager).GetParameter((uint)subdevice.NSubDev, (Registers)id);

                    if (parameter != null)
                      parameter.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Moves the parameters of group 4-1-1 into a new "&lt;prefix&gt; DeviceId" group inside a
        /// new "&lt;prefix&gt; Info" group added to group 4. Group 4 must exist whenever the view
        /// has parameters. If 4-1-1 is missing, the new groups are still added, empty.
        /// </summary>
        private void MoveInfoGroup(DeviceDescription.Manager manager, DRASATORSubDevice subDevice)
        {
            int deviceIndex =subDevice.NSubDev;

            string infoDevicePrefix = "";
            // Any type other than LON is given the Profibus prefix; PROFI is the only other
            // caller.
            if (subDevice.DeviceTypesId == DeviceTypesId.PumpDriveLON)
                infoDevicePrefix = "LON";
            else
                infoDevicePrefix = "Profibus";
            

            var parameterView = manager.Views[deviceIndex];
            // A null view or a view with no parameters is left untouched.
            if ((parameterView != null) && (parameterView.AllParameters.Count > 0))
            {
                DeviceDescription.ParameterGroup osiInfoDevice = parameterView.GroupByID("4-1-1");
                DeviceDescription.ParameterGroup info = parameterView.GroupByID("4");

                Label label = new Label(mBO.Kernel.Localization, infoDevicePrefix + " Info", "");
                Label helpText = new Label(mBO.Kernel.Localization, "4-3", "");
                DeviceDescription.ParameterGroup infoIpgModule = new DeviceDescription.ParameterGroup(label.Text.Value, label, helpText, manager.InstanceDataSet);

                Label deviceIdLabel = new Label(mBO.Kernel.Localization, infoDevicePrefix + " DeviceId", "");
                Label deviceIdHelpText = new Label(mBO.Kernel.Localization, "4-3-1", "");
                DeviceDescription.ParameterGroup infoIpgModuleDeviceId = new DeviceDescription.ParameterGroup(deviceIdLabel.Text.Value, deviceIdLabel, deviceIdHelpText, manager.InstanceDataSet);
                if (osiInfoDevice != null)
                {
                    foreach (DeviceDescription.Parameter para in osiInfoDevice.Parameters)
                    {
                        // Keeps the part after the last dash and prefixes the help label's text
                        // value. If that value is "4-3-1", "4-1-1-7" becomes "4-3-1-7".
                        string oldId = para.ID.Substring(para.ID.LastIndexOf("-") + 1);
                        para.ID = deviceIdHelpText.Text.Value + "-" + oldId;
                        infoIpgModuleDeviceId.Parameters.Add(para);
                    }
                    // Empties the source group so each parameter is listed only in its new group.
                    osiInfoDevice.Parameters.RemoveRange(0, osiInfoDevice.Parameters.Count);
                }

                infoIpgModule.Groups.Add(infoIpgModuleDeviceId);
                info.Groups.Add(infoIpgModule);
            }
        }

        /// <summary>
        /// Marks six addresses read-only on this subdevice, but only when the kernel is an engine
        /// Kernel; missing addresses are skipped.
        /// </summary>
        private void SetAlarmWarningDeviceParametersReadOnly(DeviceDescription.Manager manager, DRASATORSubDevice subDevice)
        {
            if (mBO.Kernel is DTMLib.Engine.Kernel)
            {
                // setting these parameter as read only is only necessary as workaround due to the fact that the parameters cannot be identified correctly
                // while parameter loading, because there are parameters with the same ID but different module
                DeviceDescription.Parameter p = null;
                uint[] IDsToExclude = { 80, 82, 90, 88, 0x4442, 0x4444 };

                uint deviceAddressIndex = (uint)subDevice.NSubDev;
                for (var i = 0; i < IDsToExclude.Length; i++)
                {
                    // The decimal and hexadecimal entries are all cast to Registers and looked up
                    // on this subdevice's index.
                    p = ((Manager)manager).GetParameter(deviceAddressIndex, (Registers)IDsToExclude[i]);
                    if (p != null)
                        p.ReadOnly = true;
                }
            }
        }
    }
}
