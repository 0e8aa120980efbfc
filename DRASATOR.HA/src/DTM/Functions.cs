/*
 * Adjusts the inherited DTM function set for this device. Most ActiveX ProgId overrides return
 * empty strings; only the parameter dialog, print control and enhanced GUI name a ProgId, and the
 * GUI ProgId matches the DTM2GUI control class. OnSetDevice first lets the base class handle the
 * device, then walks the functions to mark many as invalid. It makes print setpoints the standard
 * function in place of set levels and run.
 */
using System.Collections;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.LevelControlLib.Parameter;
using System.Collections.Generic;
using DRASATOR.HA;

namespace DRASATOR.HA.DTM
{
    /// <summary>
    /// Definition of functions provided by the DTM.
    /// Functions are executed via the context menu in FDT Frame
    /// UI Plug-ins must be loaded before a function can be executed.
    /// UI Plug-ins will use Function objects to identify and start some user actions through the FDT frame.
    /// </summary>
    public class Functions : DRASATOR.LevelControlLib.Parameter.Functions
    {
        public Functions(DTMBObase bo) : base(bo) { }

        #region Überlagerung für Steuerungsdeckel
        /// <summary>
        /// An empty string gives the control no ProgId here; the entries below that name a ProgId
        /// are the ones with a control in this assembly.
        /// </summary>
        protected override string OCXProgIDPumpStatus { get { return ""; } }
        protected override string OCXProgIDTrendView { get { return ""; } }
        protected override string OCXProgIdDateTimeSelector { get { return ""; } }
        protected override string OCXProgIdLoadSpectrum { get { return ""; } }
        protected override string OCXProgIdMessages { get { return ""; } }
        protected override string OCXProgIdAlertsDialog { get { return ""; } }
        protected override string OCXProgIdHMIControl { get { return ""; } }
        protected override string OCXProgIdParameterComparer { get { return ""; } }        

        protected override string OCXProgIdParameterDialog { get { return "DRASATOR.HA-Parameter-OCX"; } }
        protected override string OCXProgIdAlternativeSetpoint { get { return ""; } }
        protected override string OCXProgIdRootmenuSettings { get { return ""; } }
        protected override string OCXDTM2PrintControl { get { return "DRASATOR.HA-DTM2PrintControl-OCX"; } }
        /// <summary>
        /// Must match the ProgId attribute on DTM2GUI, or the frame cannot find the GUI control by
        /// this name.
        /// </summary>
        protected override string OCXEnhancedDTMGUI { get { return "DRASATOR.HA-DTM2GUI-OCX"; } }
        protected override string OCXProgIDHMISimulator { get { return ""; }}
        protected override string OCXProgIDOperationHistory { get { return ""; } }
        protected override string OCXProgIDExportHistograms { get { return ""; } }
        #endregion

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The base call comes first so the function states it sets are then overridden below;
            // its return value is discarded and this method returns true.
            base.OnSetDevice(devicetype);
            // Iterates over a copy of the values, so SetFunctionToStandard calls inside the loop
            // work against a fixed snapshot.
            ArrayList lst = new ArrayList(List.Values);
            foreach (Function f in lst)
            {
                // Ids not matched by any case keep the validity and standard flags the base class
                // gave them.
                switch (f.FunctionId)
                {
                    case (int)FunctionIds.SetClock:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.ReadDeviceLimitData:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.Modulation:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.Obiswerte:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.Diagboard:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.Eastron:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.EKMStandard:
                    case (int)FunctionIds.EKMZaehlung:
                    case (int)FunctionIds.EKMRealtime:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.Diagnose:
                    case (int)FunctionIds.ShowIODiagnosis:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.MeasuredValue:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.ReadFromINITextfile:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.ReadDevicedata:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.LevelFunction:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.PrintSetpoints:
                        // Clears the standard flag on set levels and run by id and then marks
                        // print setpoints as standard, so the result does not depend on where
                        // these functions sit in the list.
                        SetFunctionToStandard((int)FunctionIds.SetLevels, false);
                        SetFunctionToStandard((int)FunctionIds.Run, false);
                        f.IsStandard = true;
                        break;
                    case (int)FunctionIds.MasterslaveConfig:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.AnalogAusgang:
                        f.IsValid = false;
                        break;
                    case (int)FunctionIds.MotorstartCounter:
                        // Motor start counter is matched but left as the base configured it.
                        break;
                }                
            }

            return true;
        }
    }
}
