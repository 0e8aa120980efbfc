/*
 * Builds the pump drive DTM's function list on top of StandardFunctions. The overridden properties
 * supply what the base needs: the firmware zip manager, the functions file and the COM ProgIds of
 * each dialog, which must match the ProgId attributes of the registered control classes.
 * OnSetDevice first lets the base set up its entries, then appends flux reduction, digital inputs
 * monitor and process data trend entries. It restricts entries by the kernel's dongle level and
 * drops the simulation entry. A derived class such as PumpDriveDTM2.Functions calls this first and
 * then makes its own device-specific changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.PumpDriveLib.Commissioning;
using DRASATOR.PumpDriveLib.Devices;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKitRemote;
using AccessRights = Ixmetia.IDTMKitRemote.AccessRights;

namespace DRASATOR.PumpDriveLib.DTMHandler
{
    public class Functions : StandardFunctions
    {
        /// <summary>
        /// The constructor is protected, so only derived classes create instances; the
        /// PumpDriveDTM2 Functions class passes its DTM object as bo.
        /// </summary>
        protected Functions(DTMBObase bo) : base(bo)
        {

        }

        #region ImplementAbstrtactMembers

        protected override FirmwareZipfileManager FirmwareZipfileManager
        {
            get
            {
                // A new manager is created on every read of this property.
                return new FirmwareZipfileManager(PumpDriveConfig.FirmwareDirectory, PumpDriveConfig.UnpackedFirmwareDirectory, DeviceFamily.PumpDrive, false, PumpDriveConfig.FirmwareZipfilePrefix);
            }
        }

        /// <summary>
        /// This is the functions file whose entries carry the IDs from 2001 in FunctionID. It is
        /// also handed to the trend view function in OnSetDevice.
        /// </summary>
        protected override FileInfo XmlFunctionsFileInfo
        {
            get
            {
                return PumpDriveConfig.FunctionsFile;
            }
        }

        protected override string OCXProgIdParameterDialog
        {
            get
            {
                return "DRASATOR.PumpDrive2.ParameterDialogOCX";
            }
        }

        protected override string OCXProgIdAlertsDialog
        {
            get
            {
                return "DRASATOR.PumpDrive2.DeviceAlertsOCX";
            }
        }

        /// <summary>
        /// Each ProgId returned here and below must equal the ProgId attribute of the matching COM
        /// control class, such as HMIControl, ParameterComparer, TrendViewControl or PrintControl,
        /// or the control cannot be created by that name.
        /// </summary>
        protected override string OCXProgIdHMIControl
        {
            get
            {
                return "DRASATOR.PumpDrive2.HMIOCX";
            }
        }

        protected override string OCXProgIdParameterComparer
        {
            get
            {
                return "DRASATOR.PumpDrive2.ParameterComparer";
            }
        }

        /// <summary>
        /// These properties are private and not overrides. The flux reduction, digital inputs
        /// monitor and trend ProgIds are only read when OnSetDevice builds its own entries.
        /// </summary>
        private string OCXProgIdFluxReduction
        {
            get
            {
                return "DRASATOR.PumpDrive2.FluxReductionOCX";
            }
        }

        private string OCXProgIdDigitalInputsMonitor
        {
            get
            {
                return "DRASATOR.PumpDrive2.DigitalInputsMonitorOCX";
            }
        }

        private string OCXProgIdTrendViewer
        {
            get
            {
                return "DRASATOR.PumpDrive2.TrendViewOCX";
            }
        }

        protected override string OCXDTM2PrintControl
        {
            get
            {
                return "DRASATOR.PumpDrive2.DTM2PrintControl";
            }
        }

        protected override string OCXEnhancedDTMGUI
        {
            get
            {
                return "DRASATOR.PumpDrive2.DTM2GUI";
            }
        }
        #endregion

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // Calling base first to ensure all necessary initializations are done
            base.OnSetDevice(devicetype);

            // The dongle checks below need the kernel to derive from
            // DRASATOR.DTMLib.Engine.Kernel; with any other kernel this as-cast yields null.
            var pumpDriveKernel = BO.Kernel as DRASATOR.DTMLib.Engine.Kernel;
            var fluxReductionFunction = new Function(BO.Kernel.Localization);

            // FLUX REDUCTION FUNCTION
            fluxReductionFunction.HasGUI = true;
            fluxReductionFunction.Name = "FluxReduction";
            fluxReductionFunction.IsValid = true;
            fluxReductionFunction.RequiresOnlineAccess = true;
            fluxReductionFunction.Label.Text.ResourceID = PumpDriveConfig.DefaultResource + "LBL_FUNCTIONS_FLUXREDUCTION";
            fluxReductionFunction.FunctionId = (int)FunctionID.FLUX_REDUCTION;
            fluxReductionFunction.IsStandard = false;
            // -1 sets every access right bit, so no access right restricts these functions.
            fluxReductionFunction.Rights = new DRASATORAccessRights(unchecked((AccessRights)(-1)));
            fluxReductionFunction.OCXProgId = OCXProgIdFluxReduction;
            fluxReductionFunction.ApplicationId = ApplicationID.fdtOnlineParameterize;
            List.Add(fluxReductionFunction);
            // Set after adding to the list: flux reduction stays listed but is valid only for
            // service, factory or developer dongle levels.
            fluxReductionFunction.IsValid = (pumpDriveKernel.DongleUserRights.ServiceLevel(DeviceFamily.PumpDrive)) ||
                                                (pumpDriveKernel.DongleUserRights.FactoryLevel(DeviceFamily.PumpDrive)) ||
                                                (pumpDriveKernel.DongleUserRights.DeveloperLevel(DeviceFamily.PumpDrive));


            // DIGITAL INPUTS MONITOR FUNCTION
            var digitalInputsMonitorFunction = new Function(BO.Kernel.Localization);
            digitalInputsMonitorFunction.HasGUI = true;
            digitalInputsMonitorFunction.Name = "DigitalInputsMonitor";
            // Unlike flux reduction, this entry gets no dongle check afterwards, so it stays valid
            // for every user.
            digitalInputsMonitorFunction.IsValid = true;
            digitalInputsMonitorFunction.RequiresOnlineAccess = true;
            digitalInputsMonitorFunction.Label.Text.ResourceID = PumpDriveConfig.DefaultResource + "LBL_FUNCTIONS_DIGITALINPUTS";
            digitalInputsMonitorFunction.FunctionId = (int)FunctionID.DIGITAL_INPUTS_MONITOR;
            digitalInputsMonitorFunction.IsStandard = false;
            digitalInputsMonitorFunction.Rights = new DRASATORAccessRights(unchecked((AccessRights)(-1)));
            digitalInputsMonitorFunction.OCXProgId = this.OCXProgIdDigitalInputsMonitor;
            digitalInputsMonitorFunction.ApplicationId = ApplicationID.fdtOnlineParameterize;
            List.Add(digitalInputsMonitorFunction);

            // TREND VIEW FUNCTION
            OnlineFunction TrendViewFunction = new OnlineFunction(base.BO, this.FirmwareZipfileManager, this.XmlFunctionsFileInfo);
            TrendViewFunction.HasGUI = true;
            TrendViewFunction.RequiresOnlineAccess = true;
            TrendViewFunction.Name = "Process Data Trend";
            TrendViewFunction.FunctionId = (int)FunctionID.PROCESS_DATA_TREND;
            TrendViewFunction.IsStandard = false;
            TrendViewFunction.Label.Text.ResourceID = PumpDriveConfig.DefaultResource + "LBL_FUNCTIONS_TRENDVIEW";
            TrendViewFunction.Rights = new DRASATORAccessRights(unchecked((AccessRights)(-1)));
            TrendViewFunction.OCXProgId = this.OCXProgIdTrendViewer;
            TrendViewFunction.ApplicationId = ApplicationID.fdtOnlineParameterize;
            // Direct device access and periodic updates are set only on this entry, not on flux
            // reduction or digital inputs.
            TrendViewFunction.DirectDeviceAccess = true;
            TrendViewFunction.PeriodicUpdate = true;
            base.List.Add(TrendViewFunction);

            // Service level alone is not enough to see the password functions.
            if (!pumpDriveKernel.DongleUserRights.FactoryLevel(DeviceFamily.PumpDrive) &&
                !pumpDriveKernel.DongleUserRights.DeveloperLevel(DeviceFamily.PumpDrive))
            {
                // Hide the user password and user flux password functions for non-factory users
                base.HideFunction((int)FunctionID.USER_PASSWORD);
                // With a factory or developer dongle, both password entries stay visible. A
                // service-only dongle loses them here, although it still gets flux reduction.
                base.HideFunction((int)FunctionID.USER_PASSWORD_FLUX);
            }

            // Remove Simulation function from list
            List.Remove((int)FunctionID.SIMULATION);

            // Returns true whatever the base call returned; derived classes make their own changes
            // after this call.
            return true;
        }
    }
}
