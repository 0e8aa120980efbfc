/*
 * Defines the COM-registered DTM object for the LCB device, along with the function and parameter
 * sets its kernel uses. MakeKernel builds a KernelConfiguration from the DTM's settings. It plugs
 * in the Functions and Parameters classes from this file plus library persistence and
 * documentation objects, then hands the configuration to the library Kernel. The static GUID
 * matches the class's Guid attribute and serves both MyGuid and the COM registration hooks. When a
 * device type is set, Functions marks a fixed set of function IDs invalid and changes which
 * functions are standard.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using DRASATOR.IDTMLib.DtmInformation;
using DRASATOR.LevelControlLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.LCB.DTM
{
    /// <summary>Main class for the LOM DTM</summary>
    [ProgId("DRASATOR.LevelControl-Basic2-DTM")]
    [DtmIdentification(65544)]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("2FDF0763-45AC-4888-BDBA-6B6F7FCC2439")]
    public class DTM : DRASATOR.LevelControlLib.DTMBO
    {
        /// <summary>
        /// Returns a new Guid built from the same string as the class's Guid attribute, so MyGuid,
        /// RegisterServer and UnregisterServer all use the identity COM gives this class; the two
        /// strings must stay equal.
        /// </summary>
        static Guid GUID
        {
            get { return new Guid("2FDF0763-45AC-4888-BDBA-6B6F7FCC2439"); }
        }

        /// <summary>
        /// Default constructor of the DTM class.
        /// </summary>
        public DTM()
        {
        }

        /// <summary>
        /// Method to create/fill the kernel
        /// </summary>
        protected override Kernel MakeKernel()
        {
            // Builds the kernel configuration and passes it, with the DTM information and device
            // settings from Settings, to the library kernel; this override is how the base class
            // obtains its Kernel.
            KernelConfiguration Config = new KernelConfiguration();

            DTMInformation DtmInfo = Settings.DTMInformation;
            // Only the first device type listed in the DTM information becomes the configured
            // device type.
            Config.DeviceType = DtmInfo.DtmDeviceTypes[0];

            // Parameters and Functions come from this file, so their OnSetDevice overrides apply
            // to this DTM; persistence and documentation come straight from the library.
            Config.Parameters = new Parameters(this);
            Config.Functions = new Functions(this);
            Config.Persistence = new LevelControlLib.Engine.Persistence(this);
            Config.Documentation = new LevelControlLib.Parameter.Documentation(this);

            // The localization manager is rooted at the folder holding the executing assembly and
            // given the full path of the configured localization files folder.
            return new LevelControlLib.Engine.Kernel(this, Config, DtmInfo, Settings.DRASATORDevice, false, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName));

        }

        protected override Guid MyGuid()
        {
            return GUID;
        }
        /// <summary>
        /// Registerung function for COM Registry
        /// </summary>
        /// <param name="t"></param>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // Registers the class GUID under both the DTM and the device categories.
            Guid guid = DTM.GUID;
            Guid[] categories = new Guid[] { UUId.CatDTM, UUId.CatDevice };
            Util.COMRegister(guid, categories);
        }

        /// <summary>
        /// UnRegisterung function for COM Registry
        /// </summary>
        /// <param name="t"></param>
        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            // Removes the registration that RegisterServer made for the same GUID.
            System.Guid guid = DTM.GUID;
            Util.COMUnregister(guid);
        }
    }

    /// <summary>
    /// Class providing the functions and their OCX controls
    /// </summary>
    public class Functions : LevelControlLib.Parameter.Functions
    {

        /// <summary>
        /// Creates new functions instance
        /// </summary>
        public Functions(DTMBObase bo)
            : base(bo)
        {
        }
        /// <summary>
        /// Most ProgID properties here return an empty string; only the parameter dialog, the print
        /// control and the enhanced GUI name a control, and the enhanced GUI one matches the ProgId
        /// attribute on DTM2GUI.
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
            get { return "DRASATOR.LCB-Parameter-OCX"; }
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
            get { return "DRASATOR.LCB-DTM2PrintControl-OCX"; }
        }
        protected override string OCXEnhancedDTMGUI
        {
            get { return "DRASATOR.LCB-DTM2GUI-OCX"; }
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
        /// Lets the base class set up functions for the device type first, then adjusts the result:
        /// each listed function ID is marked invalid, and function 20 becomes standard in place of
        /// functions 10 and 11. Returns true whatever the base call returned.
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            base.OnSetDevice(devicetype);

            // Loops over a copy of the list's values rather than base.List itself, so calls inside
            // the loop, such as SetFunctionToStandard, do not act on the collection being
            // enumerated. The foreach casts each element to Function, so a value of another type
            // throws InvalidCastException.
            ArrayList myList = new ArrayList(base.List.Values);

            foreach (Function f in myList)
            {
                // IDs without a case keep the IsValid and IsStandard values the base call gave
                // them.
                switch (f.FunctionId)
                {
                    case 1005:
                        {
                            f.IsValid = false;
                        } break;

                    case 1009:
                        {
                            f.IsValid = false;
                        } break;

                    case 1001:
                        {
                            f.IsValid = false;
                        } break;

                    case 1003:
                        {
                            f.IsValid = false;
                        } break;

                    case 1002:
                        {
                            f.IsValid = false;
                        } break;

                    case 15:
                        {
                            f.IsValid = false;
                        } break;

                    case 16:
                    case 17:
                    case 18:
                        {
                            f.IsValid = false;
                        } break;

                    case 12:
                    case 13:
                        {
                            f.IsValid = false;
                        } break;

                    case 14:
                        {
                            f.IsValid = false;
                        } break;
                    case 1004:
                        {
                            f.IsValid = false;
                        } break;

                    case 1007:
                        {
                            f.IsValid = false;
                        } break;

                    case 1008:
                        {
                            f.IsValid = false;
                        } break;

                    // Functions 10 and 11 are set non-standard before 20 is made standard; since
                    // 10 and 11 have no case of their own, the result does not depend on where 20
                    // falls in the loop.
                    case 20:
                        {
                            base.SetFunctionToStandard(10, false);
                            base.SetFunctionToStandard(11, false);
                            f.IsStandard = true;
                        }
                        break;

                    case 1006:
                        {
                            f.IsValid = false;
                        } break;
                    case 1010:
                        {
                            f.IsValid = false;
                        } break;
                    case 19:
                        {
                        }
                        break;
                }

            }

            return true;
        }
    }

    /// <summary> Class providing the parameters for the DRASATOR LevelControl DTM </summary>
    public class Parameters : LevelControlLib.Parameter.ParametersNew
    {
        /// <summary>Creates new parameters</summary>
        public Parameters(DTMBObase bo)
            : base(bo)
        {
        }

        /// <summary>
        /// Adds nothing to the base behaviour; device-specific parameter setup is left to
        /// ParametersNew.
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            return base.OnSetDevice(devicetype);
        }
    }
}
