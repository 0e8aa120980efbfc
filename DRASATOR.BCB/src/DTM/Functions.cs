/*
 * Adapts the library function set to this device. Each OCX property hands a ProgID string to the
 * base class, and only the parameter dialog, print control and enhanced GUI properties return
 * non-empty names. OnSetDevice first lets the base handle the device type. It then walks a copy of
 * the function list, making function 20 the standard in place of 10 and 11 and marking a fixed set
 * of ids invalid.
 */
using System.Collections.Generic;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine;
using System.Collections;

using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.Parameter;

namespace DRASATOR.BCB.DTM
{
    /// <summary>
    /// Summary description for Functions.
    /// </summary>
    public class Functions : DRASATOR.LevelControlLib.Parameter.Functions
    {

        #region constructor
        public Functions(DTMBObase bo)
            : base(bo)
        {
        }
        #endregion

        #region Abstract Function Overrides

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

        /// <summary>
        /// This is one of the three properties that return a non-empty ProgID.
        /// </summary>
        protected override string OCXProgIdParameterDialog
        {
            get 
            { 
                return "DRASATOR.BCB-Parameter-OCX"; 
            }
        }

        protected override string OCXProgIdAlternativeSetpoint
        {
            get 
            {
                return "";
            }
        }

        #region
        protected override string OCXProgIdRootmenuSettings
        {
            get
            {
                return "";
            }
        }
        #endregion

        /// <summary>
        /// The print control ProgID is the second of the three non-empty names.
        /// </summary>
        protected override string OCXDTM2PrintControl
        {
            get
            {
                return "DRASATOR.BCB-DTM2PrintControl-OCX";
            }
        }

        /// <summary>
        /// This string matches the ProgId attribute on DTM2GUI in this assembly, so renaming either
        /// one breaks the link between this function and its control.
        /// </summary>
        protected override string OCXEnhancedDTMGUI
        {
            get
            {
                return "DRASATOR.BCB-DTM2GUI-OCX";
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
        #endregion

        #region OnSetDevice

        /// <summary>
        /// Dieser Aufruf kommt gleich nach dem OnInit bzw. dem EnhancedOnInit und enthält immer die sDeviceType Information, welche ein DTM für ein Gerät hält.
        /// </summary>
        /// <param name="devicetype"></param>
        /// <returns></returns>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The base handling runs before the adjustments below, so they apply on top of
            // whatever state the base set. Its return value is discarded.
            base.OnSetDevice(devicetype);

            // make a clone of the list of functions, so that we can safely iterate over all entries
            ArrayList entries = new ArrayList(base.List.Values);
            // Each value is cast to Function by the foreach, and a value of any other type would
            // throw InvalidCastException.
            foreach (Function entry in entries)
            {
                // Ids not named in the cases below are left exactly as the base set them.
                switch (entry.FunctionId)
                {
                    case 20:
                        // Demotion happens only when id 20 is present. For example, a list holding
                        // 10, 11 and 20 ends with 20 standard and with 10 and 11 passed false
                        // through the base helper.
                        base.SetFunctionToStandard(10, false);
                        base.SetFunctionToStandard(11, false);
                        entry.IsStandard = true;
                        break;
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 1001:
                    case 1002:
                    case 1003:
                    case 1004:
                    case 1005:
                    case 1006:
                    case 1007:
                    case 1008:
                    case 1009:
                    case 1010:
                        // Ids 12 to 18 and 1001 to 1010 stay in the list but are flagged invalid
                        // instead of being removed.
                        entry.IsValid = false;
                         break;
                }
            }   

            // The method reports success whatever the base call returned.
            return true;
        }

        #endregion
    }
}
