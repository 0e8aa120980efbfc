/*
 * Configures which device functions this DTM offers. The property overrides name the OCX control
 * for each function slot: three carry product-specific prog IDs, one of which matches the ProgId
 * on DTM2GUI, and the rest return empty strings. OnSetDevice first runs the base setup, then walks
 * the registered functions and switches off a fixed set of ids. Id 20 is made the standard
 * function in place of 10 and 11.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.BCA.DTM
{
    public class Functions:DRASATOR.LevelControlLib.Parameter.Functions
    {
        public Functions(DTMBObase bo) : base(bo)
        {
        }
        /// <summary>
        /// Returns an empty string here and in every other slot that has no product-specific
        /// control.
        /// </summary>
        protected override String OCXProgIDPumpStatus { get { return ""; } }
        protected override String OCXProgIDTrendView { get { return ""; } }
        protected override String OCXProgIdDateTimeSelector{ get { return ""; } }
        protected override String OCXProgIdLoadSpectrum { get { return ""; } }
        protected override String OCXProgIdMessages { get { return ""; } }
        protected override String OCXProgIdAlertsDialog { get { return ""; } }
        protected override String OCXProgIdHMIControl { get { return ""; } }
        protected override String OCXProgIdParameterComparer { get { return ""; } }
        protected override String OCXProgIdParameterDialog { get { return "DRASATOR.BCA-Parameter-OCX"; } }
        protected override String OCXProgIdAlternativeSetpoint { get { return ""; } }
        protected override String OCXProgIdRootmenuSettings { get { return ""; } }
        protected override String OCXDTM2PrintControl { get { return "DRASATOR.BCA-DTM2PrintControl-OCX"; } }
        /// <summary>
        /// Matches the ProgId attribute declared on DTM2GUI, so the two strings must change
        /// together.
        /// </summary>
        protected override String OCXEnhancedDTMGUI { get { return "DRASATOR.BCA-DTM2GUI-OCX"; } }
        protected override String OCXProgIDHMISimulator { get { return ""; } }
        protected override String OCXProgIDOperationHistory { get { return ""; } }
        protected override String OCXProgIDExportHistograms { get { return ""; } }
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // first call the base function to initialize basic stuff
            base.OnSetDevice(devicetype);

            // define a list for the functions
            ArrayList functions = new ArrayList(List.Values);

        // and turn on the right functions
            foreach (Ixmetia.DTMKit.Engine.Function function in functions)
            {
                // Ids without a case, and also id 19, keep whatever IsValid and IsStandard state
                // the base setup gave them. Every other listed id except 20 is disabled.
                switch (function.FunctionId)
                {
                    case 1005: // Function.FI_DPC_IMPORT = 1005
                        function.IsValid = false;
                        break;

                    case 1009: // Function.FI_BPC_IMPORT = 1009
                        function.IsValid = false;
                        break;

                    case 1001: function.IsValid = false; break;
                    case 1003: function.IsValid = false; break;
                    case 1002: function.IsValid = false; break;

                    case 15: function.IsValid = false; break;

                   case 16:
                   case 17:
                   case 18:
                        function.IsValid = false;
                        break;
                   case 12:
                   case 13:
                        function.IsValid = false;
                        break;
                    case 14:
                        function.IsValid = false;
                        break;

                   case 1004: // Function.FI_DOS_IMPORT          = 1004
                        function.IsValid = false;
                        break;

                   case 1007: // Function.FI_CSV2_IMPORT         = 1007
                        function.IsValid = false;
                        break;

                    case 1008: // Function.FI_CSV2_EXPORT       = 1008
                        function.IsValid = false;
                        break;

                    // Calls SetFunctionToStandard with false for ids 10 and 11 and marks this
                    // function as standard. Because 10 and 11 are addressed by id, this takes
                    // effect wherever 20 appears in the loop.
                    case 20:
                        // exchange with standard function with contains the right ocx 
                        base.SetFunctionToStandard(10, false);
                        base.SetFunctionToStandard(11, false);
                        function.IsStandard = true;
                        break;

                    case 1006: // Function.FI_AutomationApi       = 1006
                        function.IsValid = false;    
                        break;

                    case 1010: // Function.FI_Test       = 1010
                        function.IsValid = false;    
                        break;

                    case 19: // Function.FI_ProfiConnect             = 19
                        // because it is working outside of the dtm
                        break;

                    default: break;
                }

            }
            // Always reports success, whatever the base OnSetDevice returned.
            return true;
        }
    }

}
