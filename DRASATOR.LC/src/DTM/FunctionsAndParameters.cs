/*
 * Tailors the function list and parameter handling inherited from the level-control library for
 * this DTM. The OCX ProgId overrides return empty strings except for three, which name the
 * parameter, print and enhanced GUI controls declared in DTM.cs. OnSetDevice first lets the base
 * build the function list for the device type, then walks a copy of it. During that walk it marks
 * the listed functions invalid and, for function 20, calls SetFunctionToStandard with false for
 * factory reset and installation-error adjustment, then makes function 20 itself standard.
 * Parameters only forwards to its base.
 */
using System.Collections;
using System.Collections.Generic;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;


namespace DRASATOR.LC.DTM
{

    /// <summary>
    /// Changes in the functions
    /// </summary>
    public class Functions : DRASATOR.LevelControlLib.Parameter.Functions
    {
        #region construction
        
        /// <summary>
        /// DTM.MakeKernel creates this with the DTM itself as the business object.
        /// </summary>
        public Functions(DTMBObase bo) : base(bo) {}

        #endregion

        #region OCX

        /// <summary>
        /// An empty string is returned here and in every other override below that does not name
        /// one of the three controls in DTM.cs.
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

        /// <summary>
        /// Matches the ProgId attribute of ParameterControl.
        /// </summary>
        protected override string OCXProgIdParameterDialog
        {
            get { return "DRASATOR.LC-Parameter-OCX"; }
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
            // Matches the ProgId attribute of the DTM2PrintControl declared in DTM.cs.
            get { return "DRASATOR.LC-DTM2PrintControl-OCX"; }
        }

        protected override string OCXEnhancedDTMGUI
        {
            // Matches the ProgId attribute of DTM2GUI.
            get { return "DRASATOR.LC-DTM2GUI-OCX"; }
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

        #endregion

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // Runs first, so the list the loop below edits is the one the base built for this
            // device type. The base's return value is not used.
            base.OnSetDevice(devicetype);

            // The loop iterates a copied list of the values. The Function objects themselves are
            // shared, so IsValid and IsStandard changes land on the entries in List.
            ArrayList functions = new ArrayList(List.Values);
            foreach (Function function in functions)
            {
                // Ids are matched both through the ScopeOfFunctions enum and as raw numbers 12 to
                // 20. Id 19, and any id not listed, keeps whatever state the base gave it.
                switch (function.FunctionId)
                {
                    case (int)FunctionIdentifier.ScopeOfFunctions.Download: // download file
                        function.IsValid = false;
                        break;
                    case (int)FunctionIdentifier.ScopeOfFunctions.UploadCommissioning:
                        function.IsValid = false;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.DownloadLast:
                        function.IsValid = false;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.CompareData:
                        function.IsValid = false;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.CopyToDevice:
                        function.IsValid = false;
                        break;
                    case 15: // reset settings
                        function.IsValid = false;
                        break;
                    case 16: // reset values
                    case 17: // save values
                    case 18: // show values
                        function.IsValid = false;
                        break;
                    case 12: // show settings
                    case 13: // save settings
                        function.IsValid = false;
                        break;
                    case 14: // log operation data
                        function.IsValid = false;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.PrintSettings:
                        function.IsValid = false;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.CompareCommissioningData:
                        function.IsValid = false;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.ManageHistory:
                        function.IsValid = false;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.PrintHistory:
                        function.IsValid = false;
                        break;
                    case 20: // drasator service functions
                        // These two calls run only when the function with id 20 is reached during
                        // the loop.
                        SetFunctionToStandard((int)FunctionIdentifier.ScopeOfFunctions.ResetToFactorySettings, false);
                        SetFunctionToStandard((int)FunctionIdentifier.ScopeOfFunctions.AdjustToActualInstallationError, false);
                        // Function 20 is made standard, while the two service functions above are
                        // passed false.
                        function.IsStandard = true;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.ShowHistograms: // show histograms
                        function.IsValid = false;
                        break;
                    case (int) FunctionIdentifier.ScopeOfFunctions.ManageEventLog:
                        function.IsValid = false;
                        break;
                    case 19:
                        break;
                }
            }
            // Always returns true, whatever the base call returned.
            return true;
        }
    }

    /// <summary>
    /// Changes in the parameters
    /// </summary>
    public class Parameters : DRASATOR.LevelControlLib.Parameter.ParametersNew
    {
        #region construction

        public Parameters(DTMBObase bo) : base(bo) {}

        #endregion

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // Adds no behaviour; the result is exactly the base's.
            return base.OnSetDevice(devicetype);
        }
    }
}
