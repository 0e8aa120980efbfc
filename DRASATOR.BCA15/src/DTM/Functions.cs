using System.Collections;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.ExtendedFunctionIds;
using Ixmetia.DTMKit.FDT;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit;

namespace DRASATOR.BCA15.DTM
{
    /// <summary>
    /// Functions
    /// </summary>
    public class Functions : DRASATOR.LevelControlLib.Parameter.Functions
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bo">DTM instance</param>
        public Functions(DTMBObase bo) : base(bo) {}

        protected override string OCXProgIDPumpStatus
        {
            // An empty ProgID marks a view this device does not provide, and the matching function
            // then has no OCX to open.
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIDTrendView
        {
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIdDateTimeSelector
        {
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIdLoadSpectrum
        {
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIdMessages
        {
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIdAlertsDialog
        {
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIdHMIControl
        {
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIdParameterComparer
        {
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIdParameterDialog
        {
            // Must match the ProgId attribute of the parameter dialog control, or the frame cannot
            // create it.
            get { return "DRASATOR.BCA15-Parameter-OCX"; }
        }
        protected override string OCXProgIdAlternativeSetpoint
        {
            get { return ""; } // no corresponding OCX available
        }
        protected override string OCXProgIdRootmenuSettings
        {
            get { return ""; } // no corresponding OCX available
        }

        protected override string OCXDTM2PrintControl
        {
            // Must match the ProgId of the print control registered for this device.
            get { return "DRASATOR.BCA15-DTM2PrintControl-OCX"; }
        }

        protected override string OCXEnhancedDTMGUI
        {
            // Must match the ProgId attribute declared on DTM2GUI.
            get { return "DRASATOR.BCA15-DTM2GUI-OCX"; }
        }

        protected override string OCXProgIDHMISimulator
        {
            get { return ""; } // no corresponding OCX available
        }

        protected override string OCXProgIDOperationHistory
        {
            get { return ""; } // no corresponding OCX available
        }

        protected override string OCXProgIDExportHistograms
        {
            get { return ""; } // no corresponding OCX available
        }
        /// <summary>
        /// Dynamic Functions have to be set according to the FDT connect.
        /// The preselected "Standard" functions are definded alread in SetFunctions()
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The base call runs first so that the later switch overrides the validity and
            // standard flags it sets; the base result is ignored and true is always returned.
            base.OnSetDevice(devicetype);

            // Works on a copy of the values, so calls to SetFunctionToStandard during the loop
            // cannot change the collection being enumerated.
            ArrayList functions = new ArrayList(List.Values);

            // Special mapping of switches to device type
            foreach (Ixmetia.DTMKit.Engine.Function func in functions)
            {
                switch (func.FunctionId)
                {
                    // Each listed function id is marked invalid for this device; ids without a
                    // case keep the state the base class gave them.
                    case (int)ExtendedFunctionId.PumpVerifier: func.IsValid = false; break;
                    case (int)ExtendedFunctionId.DTM2GUI: func.IsValid = false; break; //DTM2GUI im OCX-Container wird bereits aufgerufen
                    case (int)ExtendedFunctionId.EnhancedDTMGUI: func.IsValid = false; break; //EnhancedDTMGUI im OCX-Container wird bereits aufgerufen
                    case (int)ExtendedFunctionId.CommissioningDemo: func.IsValid = false; break; //CommissioningDemo im OCX-Container wird bereits aufgerufen
                    case (int)ExtendedFunctionId.FdtBatchProcessing: func.IsValid = false; break; // FDT 2.0 not available here

                    // Plain numeric ids are disabled the same way as the named ones.
                    case 15: func.IsValid = false; break;

                    case 16:
                    case 17:
                    case 18: func.IsValid = false; break;

                    case 12:
                    case 13: func.IsValid = false; break;
                    case 14: func.IsValid = false; break;

                    case 1004: func.IsValid = false; break;
                    case 1007: func.IsValid = false; break;
                    case 1008: func.IsValid = false; break;

                    // Makes ADT a standard function and takes AdtAxis and AdtTemperatureSensor out
                    // of the standard set.
                    case (int)ExtendedFunctionId.ADT: SetFunctionToStandard((int)ExtendedFunctionId.AdtAxis,false);
                                                      SetFunctionToStandard((int)ExtendedFunctionId.AdtTemperatureSensor,false);
                                                      func.IsStandard = true; break; 

                    case 1006: func.IsValid = false; break;
                    case 1010: func.IsValid = false; break;
                }
            }

            return true;
        }
    }
}
