/*
 * Builds the device function catalog for a level control device type: when the device is set, ten
 * functions, each carrying an id, a localized label resource, access rights, an application id and
 * a control ProgID, are added to the inherited function list. Subclasses supply the ProgIDs
 * through the abstract properties, so one registration routine serves every concrete variant.
 * OnCanExecute later gates the root menu settings and alternative setpoint functions by connection
 * state and by the firmware version read from the HMI device on the active channel. A firmware
 * zipfile manager is built lazily from the business object's settings, so mBO must be a DTMBO
 * whenever that property or the functions file is read.
 */
using System;
using System.Collections.Generic;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit.FDT;
using System.IO;
using DRASATOR.LevelControlLib;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.LevelControlLib.Parameter
{
    /// <summary>
    /// Registers this library's device functions; subclasses supply the control ProgIDs used by
    /// each function.
    /// </summary>
    public abstract class Functions : DRASATOR.DTMLib.StandardFunctions
    {
        /// <summary>
        /// Cache for the FirmwareZipfileManager property; stays null until that property is first
        /// read.
        /// </summary>
        private FirmwareZipfileManager mFirmwareZipFileManager = null;

        /// <summary>
        /// Becomes the OCXProgId of the "Date and Time" function in OnSetDevice.
        /// </summary>
        protected abstract string OCXProgIdDateTimeSelector
        {
            get;
        }

        protected abstract string OCXProgIdMessages
        {
            get;
        }

        /// <summary>
        /// Becomes the OCXProgId of the "Pump State" function, the one registered for all DTMs.
        /// </summary>
        protected abstract string OCXProgIDPumpStatus
        {
            get;
        }

        /// <summary>
        /// Becomes the OCXProgId of the "Histogram" function, registered under the LoadSpectrum id.
        /// </summary>
        protected abstract string OCXProgIdLoadSpectrum
        {
            get;
        }

        /// <summary>
        /// Becomes the OCXProgId of the "Process Values" trend function.
        /// </summary>
        protected abstract string OCXProgIDTrendView
        {
            get;
        }

        /// <summary>
        /// Becomes the OCXProgId of the "Alternative Setpoint" function, one of the two
        /// version-gated functions.
        /// </summary>
        protected abstract string OCXProgIdAlternativeSetpoint
        {
            get;
        }

        /// <summary>
        /// Becomes the OCXProgId of the "Rootmenu Settings" function, the other version-gated
        /// function.
        /// </summary>
        protected abstract string OCXProgIdRootmenuSettings
        {
            get;
        }

        /// <summary>
        /// Becomes the OCXProgId of the "HMI Simulator" function, whose validity depends on dongle
        /// rights.
        /// </summary>
        protected abstract string OCXProgIDHMISimulator
        {
            get;
        }

        /// <summary>
        /// Becomes the OCXProgId of the "Histogram2" function, registered under the
        /// OperationHistory id.
        /// </summary>
        protected abstract string OCXProgIDOperationHistory
        {
            get;
        }

        /// <summary>
        /// Becomes the OCXProgId of the "ExportHistograms" function, the online-only counterpart to
        /// the histograms.
        /// </summary>
        protected abstract string OCXProgIDExportHistograms
        {
            get;
        }

        /// <summary>
        /// Created on first use and reused afterwards; needs the settings already loaded on the
        /// business object.
        /// </summary>
        protected override FirmwareZipfileManager FirmwareZipfileManager
        {
            get
            {
                if (mFirmwareZipFileManager == null)
                {
                    // The three values are read once, when the manager is created; changes to the
                    // settings afterwards do not reach the cached instance. The cast throws
                    // InvalidCastException if mBO is not a DTMBO.
                    mFirmwareZipFileManager = new FirmwareZipfileManager(
                        ((DTMBO)mBO).Settings.DtmFileSettings.FirmwareDirectory.FullName,
                        ((DTMBO)mBO).Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName,
                        ((DTMBO)mBO).Settings.FirmwareZipfilePrefix);
                }
                return mFirmwareZipFileManager;
            }
        }

        protected override System.IO.FileInfo XmlFunctionsFileInfo
        {
            get
            {
                // Not cached: each read returns whatever FunctionsFile the settings hold at that
                // moment.
                return ((DTMBO)mBO).Settings.DtmFileSettings.FunctionsFile;
            }
        }

        /// <summary>
        /// Adds no functions; the list is filled only when OnSetDevice runs.
        /// </summary>
        public Functions(Ixmetia.DTMKit.DTMBObase bo)
            : base(bo)
        {

        }

        /// <summary>
        /// Retrieve the Firmware version of the HMI module currently running on the TFDH module
        /// </summary>
        /// <returns>Firmware version of the HMI module, or null if it is not available</returns>
        private static Version GetFirmwareVersionDevice(Ixmetia.DTMKit.DTMBObase bo)
        {
            // A new TopologyManager is made on every call, so each version check asks for the
            // active channel afresh. When there is no active channel, the probe is null and the
            // method returns null.
            DRASATOR.IDTMLib.DeviceInformation.IDevices3 probe =
                new DRASATOR.DTMLib.TopologyManager(bo).GetActiveChannelOfCommDtm();
            if (probe != null)
            {
                // Without an HMI there is no version, so version-gated functions stay disabled.
                if (probe.HmiExists)
                {
                    // The as cast yields null when the device found is not an IDeviceHmi, which is
                    // then handled the same as a missing device.
                    DRASATOR.IDTMLib.DeviceInformation.IDeviceHmi device =
                        probe.GetDevice(247) as DRASATOR.IDTMLib.DeviceInformation.IDeviceHmi;
                    if (device != null)
                    {
                        if (!string.IsNullOrEmpty(device.FirmwareVersion))
                        {
                            // A string that Version cannot parse, e.g. "1.3", "abc" or more than
                            // four parts, is treated as no version.
                            try
                            {
                                return new Version(device.FirmwareVersion);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            // Reached for a null probe, no HMI, no matching device, an empty version string or a
            // parse failure.
            return null;
        }

        /// <summary>
        /// Only the two settings functions are gated; every other function can always run.
        /// </summary>
        protected override bool OnCanExecute(Ixmetia.DTMKit.Engine.Function f)
        {
            // FunctionId is a plain int, so each enum value is cast before comparing.
            if(f.FunctionId == (int)PumpControlFunctionIds.RootmenuSettings ||
               f.FunctionId == (int)PumpControlFunctionIds.AlternativeSetpoint)
            {
                // Requires both a live connection and device firmware of at least 1.3.6.
                return base.BO.Kernel.State == DTMState.Online &&
                    CheckIsFirmwareVersionGreaterThan(base.BO, "1.3.6");
            }
            // Covers every other id, including the HMI simulator, whose availability is set
            // through IsValid instead.
            return true;

        }

        /// <summary>
        /// Despite the name, an equal version passes: 1.3.6 against "1.3.6" returns true, 1.3.5
        /// returns false, and an unknown version returns false.
        /// </summary>
        public static bool CheckIsFirmwareVersionGreaterThan(Ixmetia.DTMKit.DTMBObase bo, string versionString)
        {
            // The device is queried on every call, and OnCanExecute calls this once per gated
            // check. Because of the short-circuit, versionString is parsed only when a device
            // version exists, so a malformed argument throws only in that case.
            Version current = GetFirmwareVersionDevice(bo);
            // Version compares components in order, so 1.10.0 counts as newer than 1.3.6.
            if(current != null && (current >= new Version(versionString)))
            {
                return true;
            }
            return false;
        }

        private bool CompareFirmwareVersions(string[] requiredFirmwareVersionSplit, string[] currentFirmwareOnDeviceSplit)
        {
            return true;
        }
        /// <summary>
        /// Adds the device specific functions for the specified device type
        /// </summary>
        /// <param name="devicetype">Device Type</param>
        /// <returns>Always returns TRUE</returns>
        public override bool OnSetDevice(Ixmetia.DTMKit.FDT.DTMDeviceType devicetype)
        {
            // The base registration runs first and its return value is ignored; the ten functions
            // below are appended after whatever it adds.
            base.OnSetDevice(devicetype);
            // Expects this library's Kernel; a different kernel type leaves this null and the
            // dongle rights checks below throw.
            Kernel kernel = base.BO.Kernel as Kernel;

            // The trend view is built as a ParameterDisplayFunction on the BO, while the plain
            // Engine.Function entries below take the kernel's localization, so mBO.Kernel must be
            // set before this method runs.
            Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction f = new Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction(base.BO);
            f.Name = "Process Values";
            f.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_TRENDVIEW";
            f.HasGUI = true;
            f.IsStandard = false;
            f.IsPrintable = false;
            // Only this function and the Enhanced DTM GUI use StandardFunctionIds; the others use
            // PumpControlFunctionIds.
            f.FunctionId = (int)StandardFunctionIds.TrendView;
            // Online access, direct device access and periodic update together keep the trend view
            // on live values.
            f.RequiresOnlineAccess = true;
            f.DirectDeviceAccess = true;
            f.PeriodicUpdate = true;
            // Every function in this method gets AccessRights.All; none of them is restricted by
            // user role here.
            f.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            f.OCXProgId = OCXProgIDTrendView;
            // All functions except Pump State are tied to the communication DTM.
            f.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            base.List.Add(f);

            Ixmetia.DTMKit.Engine.Function fDateTimeSelector = new Ixmetia.DTMKit.Engine.Function(mBO.Kernel.Localization);
            fDateTimeSelector.HasGUI = true;
            fDateTimeSelector.Name = "Date and Time";
            fDateTimeSelector.FunctionId = (int)PumpControlFunctionIds.SetDateTime;
            fDateTimeSelector.IsStandard = false;
            fDateTimeSelector.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_DATETIMESELECTOR";
            // Unlike the trend view, this function needs a connection but sets no direct device
            // access or periodic update.
            fDateTimeSelector.RequiresOnlineAccess = true;
            fDateTimeSelector.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            fDateTimeSelector.OCXProgId = OCXProgIdDateTimeSelector;
            fDateTimeSelector.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            base.List.Add(fDateTimeSelector);

            #region " Pump State "
            Ixmetia.DTMKit.Engine.Function fPumpStatus = new Ixmetia.DTMKit.Engine.Function(mBO.Kernel.Localization);
            fPumpStatus.HasGUI = true;
            fPumpStatus.Name = "Pump State";
            // The only function that sets IsEnabled explicitly; it also combines direct device
            // access with DirectMode.
            fPumpStatus.IsEnabled = true;
            fPumpStatus.FunctionId = (int)PumpControlFunctionIds.PumpStatus;
            fPumpStatus.IsStandard = false;
            fPumpStatus.DirectDeviceAccess = true;
            fPumpStatus.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_PUMPSTATUS";
            fPumpStatus.RequiresOnlineAccess = true;
            fPumpStatus.DirectMode = true;
            fPumpStatus.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            fPumpStatus.OCXProgId = OCXProgIDPumpStatus;
            // The only function here registered for all DTMs rather than only the communication
            // DTM.
            fPumpStatus.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.AllDTM;
            base.List.Add(fPumpStatus);
            #endregion
            // The two histogram views and the export share the same pattern and differ only in id,
            // label, ProgID and online requirement.
            Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction fHistogram = new Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction(base.BO);
            fHistogram.HasGUI = true;
            fHistogram.Name = "Histogram";
            fHistogram.FunctionId = (int)PumpControlFunctionIds.LoadSpectrum;
            fHistogram.IsStandard = false;
            fHistogram.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_HISTOGRAM";
            // The histogram works offline, but the export below requires online access.
            fHistogram.RequiresOnlineAccess = false;
            fHistogram.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            fHistogram.OCXProgId = OCXProgIdLoadSpectrum;
            fHistogram.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            base.List.Add(fHistogram);

            // The name "Histogram2" is paired with the OperationHistory id and ProgID.
            Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction fHistogram2 = new Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction(base.BO);
            fHistogram2.HasGUI = true;
            fHistogram2.Name = "Histogram2";
            fHistogram2.FunctionId = (int)PumpControlFunctionIds.OperationHistory;
            fHistogram2.IsStandard = false;
            fHistogram2.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_HISTOGRAM2";
            fHistogram2.RequiresOnlineAccess = false;
            fHistogram2.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            fHistogram2.OCXProgId = OCXProgIDOperationHistory;
            fHistogram2.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            base.List.Add(fHistogram2);

            Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction fHistogramExport = new Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction(base.BO);
            fHistogramExport.HasGUI = true;
            fHistogramExport.Name = "ExportHistograms";
            fHistogramExport.FunctionId = (int)PumpControlFunctionIds.ExportHistograms;
            fHistogramExport.IsStandard = false;
            fHistogramExport.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_EXPORTHISTOGRAMS";
            // Unlike both histogram views, the export cannot run offline.
            fHistogramExport.RequiresOnlineAccess = true;
            fHistogramExport.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            fHistogramExport.OCXProgId = OCXProgIDExportHistograms;
            fHistogramExport.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            base.List.Add(fHistogramExport);

            // Explicitly offline: no online access, no direct device access and no direct mode.
            Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction fEnhancedDTMGUI = new Ixmetia.DTMKit.DeviceDescription.ParameterDisplayFunction(base.BO);
            fEnhancedDTMGUI.HasGUI = true;
            fEnhancedDTMGUI.Name = "Enhanced DTM GUI";
            fEnhancedDTMGUI.FunctionId = (int)StandardFunctionIds.EnhancedDTMGUI;
            fEnhancedDTMGUI.IsStandard = false;
            fEnhancedDTMGUI.DirectDeviceAccess = false;
            fEnhancedDTMGUI.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_ENHANCEDDTMGUI";
            fEnhancedDTMGUI.RequiresOnlineAccess = false;
            fEnhancedDTMGUI.DirectMode = false;
            fEnhancedDTMGUI.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            // The ProgID comes from a member not declared in this class, unlike the abstract
            // ProgIDs above.
            fEnhancedDTMGUI.OCXProgId = OCXEnhancedDTMGUI;
            fEnhancedDTMGUI.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            base.List.Add(fEnhancedDTMGUI);

            // The id set here is one of the two ids compared in OnCanExecute, so its availability
            // depends on the firmware check as well as on RequiresOnlineAccess.
            Ixmetia.DTMKit.Engine.Function fRootmenuSettings = new Ixmetia.DTMKit.Engine.Function(mBO.Kernel.Localization);
            fRootmenuSettings.HasGUI = true;
            fRootmenuSettings.Name = "Rootmenu Settings";
            fRootmenuSettings.FunctionId = (int)PumpControlFunctionIds.RootmenuSettings;
            fRootmenuSettings.IsStandard = false;
            fRootmenuSettings.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_ROOTMENU_SETTINGS";
            // Also gated in OnCanExecute by connection and firmware version.
            fRootmenuSettings.RequiresOnlineAccess = true;
            fRootmenuSettings.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            fRootmenuSettings.OCXProgId = OCXProgIdRootmenuSettings;
            fRootmenuSettings.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            base.List.Add(fRootmenuSettings);

            Ixmetia.DTMKit.Engine.Function fAltText = new Ixmetia.DTMKit.Engine.Function(mBO.Kernel.Localization);
            fAltText.HasGUI = true;
            fAltText.Name = "Alternative Setpoint";
            // The second id compared in OnCanExecute; the minimum version of 1.3.6 applies here
            // too.
            fAltText.FunctionId = (int)PumpControlFunctionIds.AlternativeSetpoint;
            fAltText.IsStandard = false;
            fAltText.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_ALTERNATIVE_SETPOINT";
            // Also gated in OnCanExecute by connection and firmware version.
            fAltText.RequiresOnlineAccess = true;
            fAltText.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            fAltText.OCXProgId = OCXProgIdAlternativeSetpoint;
            fAltText.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            base.List.Add(fAltText);

            // Works offline, so its availability rests only on the dongle check below.
            Ixmetia.DTMKit.Engine.Function fHMISimu = new Ixmetia.DTMKit.Engine.Function(mBO.Kernel.Localization);
            fHMISimu.HasGUI = true;
            fHMISimu.Name = "HMI Simulator";
            fHMISimu.FunctionId = (int)PumpControlFunctionIds.HMISimulator;
            fHMISimu.IsStandard = false;
            fHMISimu.Label.Text.ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_HMI_SIMULATOR";
            fHMISimu.RequiresOnlineAccess = false;
            fHMISimu.Rights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(Ixmetia.IDTMKitRemote.AccessRights.All);
            fHMISimu.OCXProgId = OCXProgIDHMISimulator;
            fHMISimu.ApplicationId = Ixmetia.DTMKit.FDT.ApplicationID.CommunicationDTM;
            // By this point all ten functions are in the list. With factory rights false and
            // developer rights true, IsValid becomes true; it is false only when both checks fail.
            base.List.Add(fHMISimu);
            // Added to the list first, then marked valid only for factory or developer dongle
            // rights on the LevelControl family.
            fHMISimu.IsValid = (kernel.DongleUserRights.FactoryLevel(DeviceFamily.LevelControl) ||
                kernel.DongleUserRights.DeveloperLevel(DeviceFamily.LevelControl));


            // Always returns true, whatever the dongle rights.
            return true;
        }
    }
}
