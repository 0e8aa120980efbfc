/*
 * Supplies this device's set of functions on top of the LevelControlLib Functions base. Its ProgID
 * overrides give a control name for only three of them, the parameter dialog, the print control
 * and the enhanced GUI; every other override returns an empty string. OnSetDevice first lets the
 * base set up the function list for the device type, then walks a snapshot of it. In that pass it
 * marks a fixed set of function ids invalid and makes function 20 the standard one in place of 10
 * and 11.
 */
namespace DRASATOR.PMEZ.DTM
{
    using System.Collections;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.DTMKit.FDT;

    public class Functions : LevelControlLib.Parameter.Functions
    {
        public Functions(DTMBObase bo)
            : base(bo)
        {
        }

        /// <summary>
        /// Like most ProgID overrides below, this returns an empty string instead of a control
        /// name.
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

        /// <summary>
        /// One of only three overrides here that return a non-empty ProgID.
        /// </summary>
        protected override string OCXProgIdParameterDialog
        {
            get
            {
                return "DRASATOR.PMEZ-Parameter-OCX";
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
                return "DRASATOR.PMEZ-DTM2PrintControl-OCX";
            }
        }

        protected override string OCXEnhancedDTMGUI
        {
            get
            {
                return "DRASATOR.PMEZ-DTM2GUI-OCX";
            }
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
        /// The base call has to come first, because the loop below overrides the IsValid and
        /// IsStandard flags it sets.
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            base.OnSetDevice(devicetype);
            // Copies the current values into an ArrayList, so the loop runs over a fixed snapshot
            // taken after the base call rather than over the live collection.
            ArrayList functionList = new ArrayList(this.List.Values);

            foreach (Function f in functionList)
            {
                // Ids 12 through 18 and 1001 through 1010 are all marked invalid, whatever the
                // base set. Any id without a case keeps its base settings unchanged.
                switch (f.FunctionId)
                {
                    case 1005:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 1009:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 1001:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 1003:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 1002:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 15:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 16:
                    case 17:
                    case 18:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 12:
                    case 13:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 14:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 1004:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 1007:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 1008:
                        {
                            f.IsValid = false;
                            break;
                        }
                    // This runs only if function 20 is in the list. It clears the standard flag on
                    // functions 10 and 11 and sets it on 20, so 20 ends up as the one standard
                    // function of the three.
                    case 20:
                        {
                            SetFunctionToStandard(10, false);
                            SetFunctionToStandard(11, false);
                            f.IsStandard = true;
                            break;
                        }
                    case 1006:
                        {
                            f.IsValid = false;
                            break;
                        }
                    case 1010:
                        {
                            f.IsValid = false;
                            break;
                        }
                    // Function 19 is named but left exactly as the base configured it, which is
                    // the same result as having no case.
                    case 19:
                        {
                            break;
                        }
                }
            }
            // Returns true whatever the base OnSetDevice returned, since that result is discarded.
            return true;
        }
    }
}
