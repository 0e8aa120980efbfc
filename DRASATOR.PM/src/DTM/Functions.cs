/*
 * Adapts the shared level-control function set to the PumpMeter DTM. The property overrides supply
 * COM ProgIDs for function user interfaces and leave all but the parameter dialog, print control
 * and enhanced GUI empty. OnSetDevice runs the base setup for a device type, then walks every
 * registered function and marks most of the optional ones invalid. Only the root menu guide, the
 * functions it does not list and those the base setup left valid stay available.
 */
using System.Collections;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.PM.DTM;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.PM.DTM
{
    /// <summary>
    /// Specifies the device functions for the PumpMeter device type.
    /// </summary>
    public class Functions : DRASATOR.LevelControlLib.Parameter.Functions
    {
        /// <summary>
        /// Creates a new instance. And adds categories/function for DevMgr to Pumpensensor DTM.
        /// </summary>
        /// <param name="bo">Reference to the DTM.</param>
        public Functions(Ixmetia.DTMKit.DTMBObase bo) : base(bo)
        {
        }

        /// <summary>
        /// An empty string stands in for a ProgID where the PumpMeter supplies no control; the same
        /// pattern repeats in every override below except the parameter dialog, print control and
        /// enhanced GUI.
        /// </summary>
        protected override string OCXProgIDPumpStatus
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIDTrendView
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIdDateTimeSelector
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIdLoadSpectrum
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIdMessages
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIdAlertsDialog
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIdHMIControl
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIdParameterComparer
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIdParameterDialog
        {
            get
            {
                return "DRASATOR.PM-Parameter-OCX";
            }
        }

        protected override string OCXProgIdAlternativeSetpoint
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIdRootmenuSettings
        {
            get
            {
                return "";
            }
        }

        protected override string OCXDTM2PrintControl
        {
            get
            {
                return "DRASATOR.PM-DTM2PrintControl-OCX";
            }
        }

        /// <summary>
        /// Same ProgID as the ProgId attribute on the DTM2GUI class, the enhanced GUI control of
        /// this DTM.
        /// </summary>
        protected override string OCXEnhancedDTMGUI
        {
            get
            {
                return "DRASATOR.PM-DTM2GUI-OCX";
            }
        }

        protected override string OCXProgIDHMISimulator
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIDOperationHistory
        {
            get
            {
                return "";
            }
        }

        protected override string OCXProgIDExportHistograms
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Disables/Enables functions and set standard members for LevelControl and penetrometer.
        /// Shows "About PumpMeter" in Rootmenu Guide
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // Runs the base setup first so its settings are in place before the loop below
            // overrides them; its return value is not used.
            base.OnSetDevice(devicetype);

            // Copies the values into an ArrayList so the loop walks a snapshot rather than
            // base.List itself while SetFunctionToStandard is called from within it.
            ArrayList list = new ArrayList(base.List.Values);
            foreach (Function function in list)
            {
                // Each listed ID has IsValid cleared, whether it is given as a literal or through
                // the FunctionIds and StandardFunctionId enums; for example, a function with ID
                // 1010 ends the loop invalid, while one with ID 19 keeps its state.
                switch (function.FunctionId)
                {
                    case 1005://DRASATORPenetrometerHMIControl                    
                        {
                            function.IsValid = false;
                            break;
                        }
                    case 1009://HMISimulator
                        {
                            function.IsValid = false;
                            break;
                        }
                    case 1001://ParameterDialogOCX                  
                        {
                            function.IsValid = false;
                            break;
                        }
                    case 1003://OperationHistoryOCX
                        {
                            function.IsValid = false;
                            break;
                        }
                    case 1002://ParameterComparerOCX:
                        function.IsValid = false;
                        break;
                    case (int)FunctionIds.Regler://15
                        function.IsValid = false;
                        break;
                    case (int)FunctionIds.Overrides://16
                        function.IsValid = false;
                        break;
                    case (int)FunctionIds.PumpStatus://17
                        function.IsValid = false;
                        break;
                    case (int)FunctionIds.HMIControl://18
                        function.IsValid = false;
                        break;
                    // Firmware and OCXGUI fall through to share one branch.
                    case (int)StandardFunctionId.Firmware://12
                    case (int)StandardFunctionId.OCXGUI://13
                        function.IsValid = false;
                        break;
                    case (int)FunctionIds.Messages://14
                        function.IsValid = false;
                        break;
                    case 1004://HMIControlSimulator
                        function.IsValid = false;
                        break;
                    case 1007:
                        function.IsValid = false; //AlertsDialogOCX                  
                        break;
                    case 1008:
                        function.IsValid = false; //ParameterDialogOCXLimited                  
                        break;
                    // The root menu guide becomes a standard function, while the standard flag is
                    // cleared on function 10 and on TraceIndicator.
                    case (int)FunctionIds.RootmenuGuide://20
                        {
                            SetFunctionToStandard(10, false);
                            SetFunctionToStandard((int)StandardFunctionId.TraceIndicator, false);//11
                            function.IsStandard = true;
                            break;
                        }
                    case 1006://RootmenuSettings
                        function.IsValid = false;
                        break;
                    case 1010://NetworkAddress
                        function.IsValid = false;
                        break;
                    // Breaks with no change, so this function keeps whatever state the base setup
                    // gave it.
                    case (int)FunctionIds.RootmenuDocument://19
                        //DeviceManager thinks "RootmenuDocument" and "TraceIndicator" belongs to "RootmenuGuide-Page"!!
                        break;
                    // Any ID not listed also keeps its flags from the base setup.
                    default://all other members which are true are standard if registered in "Property OCXs"
                        break;
                }
            }
            // Returns true whatever the base call reported.
            return true;
        }
    }
}
