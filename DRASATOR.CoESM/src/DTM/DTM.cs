/*
 * Defines the COM-registered DTM, whose kernel is built from a configuration combining this file's
 * Parameters and Functions subclasses with library Persistence and Documentation. MakeKernel takes
 * the device type, device and localization paths from Settings, and the same GUID is used both for
 * COM registration and as the DTM's own identity. Functions maps each GUI function to a control
 * ProgID. After the base device setup, it marks a fixed set of function ids invalid and makes
 * device control status information the standard function. Parameters only forwards device setup
 * to its base class.
 */
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixmetia.DTMKit.FDT;
using System.Xml.Serialization;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.IDTMLib.DtmInformation;

namespace DRASATOR.CoESM.DTM
{
    //@### Change the ProgId     ###
    [ProgId("DRASATOR.CalioESM-DTM")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    // VersionNumber and DeviceType need to match the values from the screen 'new device type'
    [DtmIdentification(327681)]

    //@### Change the GUID       ###
    [Guid("53E849A3-EDF9-4449-B487-DCEFC934F9C6")]
    public class DTM : DRASATOR.LevelControlLib.DTMBO
    {
        /// <summary>
        /// Constructor of DTM instance
        /// </summary> 
        public DTM()
        {
        }
        /// <summary>
        /// Return base kernel, can be overidden 
        /// </summary>
        /// <returns></returns>
        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            // Only the entry at index 0 of DtmDeviceTypes goes into the configuration, so an empty
            // list makes this indexing throw before any kernel is built.
            KernelConfiguration c = new KernelConfiguration();
            DTMInformation di = Settings.DTMInformation;
            c.DeviceType = di.DtmDeviceTypes[0];

            // Set the according sub class'es to enable customization for Parameter, Function, Documentation and so on

            // possible values at the moment are Parameters, Functions, Persistence and Documentation
            c.Parameters = new Parameters(this);

            // Functions and Parameters are the subclasses below and receive this DTM. Persistence
            // and Documentation come from the library unchanged.
            c.Functions = new Functions(this);
            c.Persistence = new DRASATOR.LevelControlLib.Engine.Persistence(this);
            c.Documentation = new DRASATOR.LevelControlLib.Parameter.Documentation(this);


            // The same DTMInformation used for the configuration is passed again. Localization is
            // rooted at the directory holding the executing assembly, combined with the
            // localization path from Settings.
            return new DRASATOR.LevelControlLib.Engine.Kernel(this, c, di, Settings.DRASATORDevice, false, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName)); // or other DeviceTypes for Multi DeviceType DTM
        }

        /// <summary>
        /// This should be overwritten, only used for template update via xml. 
        /// </summary>
        /// <returns></returns>
        protected override Guid MyGuid()
        {
            // Returns the static GUID, which must equal the class's Guid attribute so that the
            // identity used here matches the registered COM class.
            return GUID;
        }

        //@### Make sure to set the same GUID as on the [Guid(...)] attribute ###
        static Guid GUID
        {
            // A new Guid is parsed from the string on each access. RegisterServer,
            // UnregisterServer and MyGuid all read this property, so changing it changes all three
            // together.
            get { return new Guid("53E849A3-EDF9-4449-B487-DCEFC934F9C6"); }
        }


        /// <summary>
        /// Run by .NET COM registration for this assembly. It registers the GUID under the DTM and
        /// device categories.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            Ixmetia.DTMKit.COMUtil.Util.COMRegister(GUID, new[] { UUId.CatDTM, UUId.CatDevice });
        }

        /// <summary>
        /// Run on unregistration. It removes the entry by the same GUID used in RegisterServer.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            Ixmetia.DTMKit.COMUtil.Util.COMUnregister(GUID);
        }



    }
    /// <summary>
    /// Class for handling all DTM functions
    /// </summary>
    public class Functions : DRASATOR.LevelControlLib.Parameter.Functions
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="bo">reference to DTMBO</param>
        public Functions(DTMBObase bo)
            : base(bo)
        {
        }

        /// <summary>
        /// Each OCX property gives the base Functions class a ProgID for one GUI function. Only the
        /// parameter dialog, print control and enhanced GUI return a name. The others return an
        /// empty string.
        /// </summary>
        protected override string OCXProgIDPumpStatus
        {
            get { return ""; }
        }

        protected override string OCXProgIDTrendView
        {
            get { return ""; }
        }

        protected override string OCXProgIdDateTimeSelector
        {
            get { return ""; }
        }

        protected override string OCXProgIdLoadSpectrum
        {
            get { return ""; }
        }

        protected override string OCXProgIdMessages
        {
            get { return ""; }
        }

        protected override string OCXProgIdAlertsDialog
        {
            get { return ""; }
        }

        protected override string OCXProgIdHMIControl
        {
            get { return ""; }
        }

        protected override string OCXProgIdParameterComparer
        {
            get { return ""; }
        }

        protected override string OCXProgIdParameterDialog
        {
            get { return "DRASATOR.CoESM-Parameter-OCX"; }
        }

        protected override string OCXProgIdAlternativeSetpoint
        {
            get { return ""; }
        }

        protected override string OCXProgIdRootmenuSettings
        {
            get { return ""; }
        }

        protected override string OCXDTM2PrintControl
        {
            get { return "DRASATOR.CoESM-DTM2PrintControl-OCX"; }
        }

        /// <summary>
        /// This name matches the ProgId attribute on DTM2GUI, so the enhanced GUI resolves to that
        /// class once it is registered.
        /// </summary>
        protected override string OCXEnhancedDTMGUI
        {
            get { return "DRASATOR.CoESM-DTM2GUI-OCX"; }
        }

        protected override string OCXProgIDHMISimulator
        {
            get { return ""; }
        }

        protected override string OCXProgIDOperationHistory
        {
            get { return ""; }
        }

        protected override string OCXProgIDExportHistograms
        {
            get { return ""; }
        }

        /// <summary>
        /// Set valid or invalid for functions where no Calio GUI exist
        /// </summary>
        /// <param name="devicetype"></param>
        public override bool OnSetDevice(Ixmetia.DTMKit.FDT.DTMDeviceType devicetype)
        {
            // The base handler runs first and its bool result is discarded. The loop below then
            // adjusts the entries in List.
            base.OnSetDevice(devicetype);

            // Values are copied into a new ArrayList, so the loop walks a snapshot rather than the
            // live collection. The foreach casts each element to Function, and any other element
            // type would throw InvalidCastException.
            ArrayList functionids = new ArrayList(this.List.Values);

            foreach (Function function in functionids)
            {
                // Ids are tested in this if/else chain. A match in the Dtm or Device groups is
                // marked IsValid = false, and any id not listed keeps whatever state the base left
                // it in. For example, an id of 1003 hits the first branch and is disabled.
                if (function.FunctionId == (int)Functions_Dtm.Functions_DtmAlternativeSetpoint)//            = 1003,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmPossibleSafeFilterSolution)// = 1005,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmHistogramsStatisticDialog)//  = 1009,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmTrendView)//                  = 1001,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmParameterDialog)//            = 1002,
                    function.IsValid = false;

                else if (function.FunctionId == (int)Functions_Device.Functions_DevOperatingPoints)//         = 15,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Device.Functions_DevAlarm)//                  = 16,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Device.Functions_DevHistory)//                = 17,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Device.Functions_DevStatistic)//               = 18,
                    function.IsValid = false;

                else if (function.FunctionId == (int)Functions_Device.Functions_DevParameter)//               = 12,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Device.Functions_DevSpectrumViewer2)//         = 13,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Device.Functions_DevSimulator)//               = 14,
                    function.IsValid = false;

                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmConfiguration)//              = 1004,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmPrint)//                      = 1007,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmAlerts)//                     = 1008,
                    function.IsValid = false;

                else if (function.FunctionId == (int)Functions_Device.Functions_DevControlStatusInformation)// = 20,
                {
                    // Ids 10 and 11 lose the standard flag before this function gains it. Those
                    // ids have no branch in the chain, so their later place in the loop does not
                    // undo this.
                    SetFunctionToStandard(10, false); // Enumerations.DTMGui
                    SetFunctionToStandard(11, false); // Enumerations.ImbededWeb
                    function.IsStandard = true;
                }
                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmHMIControl)//                 = 1006,
                {
                    // The HMI control function is disabled like the others, even though it has its
                    // own braces.
                    function.IsValid = false;
                }
                else if (function.FunctionId == (int)Functions_Dtm.Functions_DtmSetpumpId)//                  = 1010,
                    function.IsValid = false;
                else if (function.FunctionId == (int)Functions_Device.Functions_DevManual)//                      = 19,
                {
                }
            }
            // Returns true whatever the base call returned.
            return true;
        }
    }
    /// <summary>
    /// Class for handling all DTM parameters
    /// </summary>
    public class Parameters : DRASATOR.LevelControlLib.Parameter.ParametersNew
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="bo">reference to DTMBO</param>
        public Parameters(DTMBObase bo)
            : base(bo)
        {
        }
        /// <summary>
        /// setting offline parameters
        /// </summary>
        /// <param name="devicetype"></param>
        public override bool OnSetDevice(Ixmetia.DTMKit.FDT.DTMDeviceType devicetype)
        {
            // Parameters adds nothing to device setup. Offline parameter handling is left entirely
            // to ParametersNew.
            return base.OnSetDevice(devicetype);
        }
    }
}
