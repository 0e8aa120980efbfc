/*
 * Tailors the shared function set to this device. Most COM control ProgId properties return empty
 * strings. Only the parameter dialog, print control and enhanced GUI return ProgIds, and these
 * equal the ProgId attributes on ParameterControl, DTM2PrintControl and DTM2GUI. OnCanExecute
 * gates every function on a single kernel flag. OnSetDevice first lets the base configure the
 * device, then invalidates a fixed list of function IDs and reshapes the standard set.
 */
using System.Collections.Generic;
using System.Collections;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.LevelControlLib.Parameter;


namespace DRASATOR.Cl80.DTM
{       
    public class Functions : DRASATOR.LevelControlLib.Parameter.Functions
    {
		#region Constructor
        public Functions(DTMBObase bo) : base(bo) { }
		#endregion

        #region OCX ProgIds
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
		/// This value equals the ProgId attribute on ParameterControl, so renaming one without the
		/// other breaks the match.
		/// </summary>
		protected override string OCXProgIdParameterDialog
		{
			get { return "DRASATOR.Cl80-Parameter-OCX"; }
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
			// This value equals the ProgId attribute on DTM2PrintControl.
			get { return "DRASATOR.Cl80-DTM2PrintControl-OCX"; }
		}

		protected override string OCXEnhancedDTMGUI
		{
			// This value equals the ProgId attribute on DTM2GUI.
			get { return "DRASATOR.Cl80-DTM2GUI-OCX"; }
		}

        protected override string OCXProgIDHMISimulator
        {
            get { return ""; }
        }

        protected override string OCXProgIDOperationHistory
        {
            get { return ""; }
        }
        
        /// <summary>
        /// Returns the OCX ProgIds
        /// </summary>
        protected override string OCXProgIDExportHistograms
        {
            get { return ""; }
        }
        #endregion

        #region Execute and Standard support
        
        protected override bool OnCanExecute(Function function)
        {
            // The function argument is not inspected, so every function can run, or not, together.
            return BO.Kernel.CanFunctionExecute;
        }
        
        /// <summary>
        /// adjust the supported functions to the device used
        /// </summary>
        /// <param name="devicetype"></param>
        /// <returns></returns>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The base runs first, so the flags set below override whatever the base assigned.
            base.OnSetDevice(devicetype);

            // Remove the functions that should not be available for this device
            ArrayList list = new ArrayList(List.Values);
            // The loop walks a copy of List.Values taken before it starts, not the live
            // collection.
            foreach (Function f in list)
            {
                // IDs missing from this switch keep their base state. ID 19 is listed but left
                // unchanged, and ID 20 is reshaped below. Every other listed ID is marked invalid.
                switch (f.FunctionId)
                {
                    case 1005:
                        f.IsValid = false;
                        break;
                    case 1009:
                        f.IsValid = false;
                        break;
                    case 1001:
                        f.IsValid = false;
                        break;
                    case 1003:
                        f.IsValid = false;
                        break;
                    case 1002:
                        f.IsValid = false;
                        break;
                    case 15:
                        f.IsValid = false;
                        break;
                    case 16:
                    case 17:
                    case 18:
                        f.IsValid = false;
                        break;
                    case 12:
                    case 13:
                        f.IsValid = false;
                        break;
                    case 14:
                        f.IsValid = false;
                        break;
                    case 1004:
                        f.IsValid = false;
                        break;
                    case 1007:
                        f.IsValid = false;
                        break;
                    case 1008:
                        f.IsValid = false;
                        break;
                    case 20:
                        {
                            // Functions 10 and 11 lose standard status, and 20 gains it, only when
                            // function 20 is present in the list.
                            SetFunctionToStandard(10, false);
                            SetFunctionToStandard(11, false);
                            
                            f.IsStandard = true;
                        }
                        break;
                    case 1006:
                        f.IsValid = false;
                        break;
                    case 1010:
                        f.IsValid = false;
                        break;
                    case 19:
                        break;
                }
            }
            // Returns true whatever the base call returned.
            return true;
        }
        #endregion
    }    
}
