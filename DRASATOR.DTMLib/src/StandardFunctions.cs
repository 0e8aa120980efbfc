/*
 * Builds a device's function list when the device type is set. It registers configuration, alert,
 * parameter comparison, HMI, print and trend functions, each with a fixed function id, label
 * resource and rights, plus a control ProgId that subclasses supply through abstract properties.
 * The DTM2 GUI function, id 20, is added after the two configuration functions and hides them,
 * taking over as standard. Switching communication on moves function 20 into online
 * parameterization and attaches a kernel state handler. When the DTM then reports Online, the
 * handler moves it back to observe mode, detaches and signals that the function list changed.
 * Protected helpers let subclasses change a function's standard flag or hide a function by id.
 */
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Parameter;
using System;
using System.IO;
using System.Text;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.IDTMKitRemote;
using AccessRights = Ixmetia.IDTMKitRemote.AccessRights;

namespace DRASATOR.DTMLib
{
    /// <summary>
    /// Base class of a FunctionList containing the standard functions.
    /// Declared as abstract, so it doesn't get instantiated.
    /// </summary>
    public abstract class StandardFunctions : Functions
    {
        /// <summary>
        /// Serves both as the function id of the offline configuration function and as the
        /// context-menu index of the device comparison. CreateAndConfigureDtm2GuiAsStandardFunction
        /// looks that function up with the literal 10, so changing this value makes that lookup
        /// miss and leaves the configuration function visible.
        /// </summary>
        private const int ContextMenuStartIndex = 10;

        public StandardFunctions(DTMBObase bo)
            : base(bo)
        {
        }

        // OnInit is not the right place to add the functions, because at that time _UTLocalization has no language assigned.
        // OnSetDevice does the job just fine.
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // Both configuration functions must be in the list before the DTM2 GUI call below,
            // because that call finds ids 10 and 11 and hides them. If they were added afterwards,
            // they would stay standard and valid.
            base.List.Add(CreateOfflineConfigurationFunction());
            base.List.Add(CreateOnlineConfigurationFunction());

            // The helper adds function 20 to the list itself; the returned reference only allows
            // further changes to it.
            var dtm2gui = CreateAndConfigureDtm2GuiAsStandardFunction("Enhanced DTM2 GUI", OCXEnhancedDTMGUI);

            Function devicealerts = new Function(Localization)
            {
                HasGUI = true,
                Name = "Show Device Alerts",
                FunctionId = 15,
                IsStandard = false,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_DEVICEALERTS" } },
                RequiresOnlineAccess = true,
                Rights = new DRASATORAccessRights(AccessRights.All),
                OCXProgId = OCXProgIdAlertsDialog,
                ApplicationId = ApplicationID.fdtConfiguration
            };
            base.List.Add(devicealerts);

            // Context-menu indices 20 here, 10 for the device comparison and 30 for the
            // device-to-default comparison give the three compare functions distinct slots. This
            // one works in the configuration application without direct device access.
            Function defaultparametervalues = new Function(Localization)
            {
                HasGUI = true,
                Name = "CompareDefaultParameters",
                FunctionId = 16,
                IsStandard = false,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_COMPAREDEFAULTPARAMS" } },
                Rights = new DRASATORAccessRights(0),
                OCXProgId = OCXProgIdParameterComparer,
                ApplicationId = ApplicationID.fdtConfiguration,
                DirectDeviceAccess = false,
                DirectMode = false,
                ContextMenuIndex = 20
            };
            base.List.Add(defaultparametervalues);

            // Uses the offline compare application in direct mode with direct device access, yet
            // does not require online access, unlike the device-to-default comparison below.
            Function compareparameters = new Function(Localization)
            {
                HasGUI = true,
                Name = "CompareDeviceParameters",
                FunctionId = 17,
                IsStandard = false,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_COMPAREDEVICEPARAMS" } },
                RequiresOnlineAccess = false,
                Rights = new DRASATORAccessRights(0),
                OCXProgId = OCXProgIdParameterComparer,
                ApplicationId = ApplicationID.fdtOfflineCompare,
                DirectDeviceAccess = true,
                DirectMode = true,
                ContextMenuIndex = ContextMenuStartIndex
            };
            base.List.Add(compareparameters);

            Function comparedefaultwithdeviceparams = new Function(Localization)
            {
                HasGUI = true,
                Name = "CompareDeviceToDefaultParameters",
                FunctionId = 18,
                IsStandard = false,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_COMPARE_DEFAULT_TO_DEVICE_PARAMS" } },
                RequiresOnlineAccess = true,
                Rights = new DRASATORAccessRights(0),
                OCXProgId = OCXProgIdParameterComparer,
                ApplicationId = ApplicationID.fdtOfflineCompare,
                DirectDeviceAccess = true,
                DirectMode = true,
                ContextMenuIndex = 30
            };
            base.List.Add(comparedefaultwithdeviceparams);

            // Offline HMI (id 13) and online HMI (id 12) share the name "HMI" and the control
            // ProgId. They differ in id, label resource, application id and the online
            // requirement.
            var hmitree = new ParameterCombineViewFunction(BO)
            {
                HasGUI = true,
                Resizeable = false,
                Name = "HMI",
                FunctionId = 13,
                IsStandard = false,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_HMI" } },
                Rights = new DRASATORAccessRights(AccessRights.All),
                OCXProgId = OCXProgIdHMIControl,
                ApplicationId = ApplicationID.fdtConfiguration
            };
            base.List.Add(hmitree);

            var onlinehmitree = new ParameterCombineViewFunction(BO)
            {
                HasGUI = true,
                Resizeable = false,
                Name = "HMI",
                FunctionId = 12,
                IsStandard = false,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_HMI_ONLINE" } },
                RequiresOnlineAccess = true,
                Rights = new DRASATORAccessRights(AccessRights.All),
                OCXProgId = OCXProgIdHMIControl,
                ApplicationId = ApplicationID.fdtOnlineParameterize
            };
            base.List.Add(onlinehmitree);

            // Registered with IsValid false, the same state HideFunction sets, so the print
            // function is in the list but starts hidden.
            var dtm2printcontrol = new ParameterCombineViewFunction(BO)
            {
                HasGUI = true,
                Name = "Print DTM2 Data",
                FunctionId = 19,
                IsStandard = false,
                DirectDeviceAccess = false,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_DTM2PRINTCONTROL" } },
                DirectMode = true,
                Rights = new DRASATORAccessRights(AccessRights.All),
                OCXProgId = OCXDTM2PrintControl,
                ApplicationId = ApplicationID.fdtObserve,
                IsValid = false

            };
            base.List.Add(dtm2printcontrol);

            // A function without GUI, marked for periodic update, that needs online and direct
            // device access. Like the print function, it starts hidden through IsValid false.
            var onlineTrendview = new ParameterDisplayFunction(BO)
            {
                Name = "Cyclical Parameter Upload",
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_TRENDVIEW" } },
                HasGUI = false,
                IsStandard = false,
                IsPrintable = false,
                FunctionId = 21,
                RequiresOnlineAccess = true,
                DirectDeviceAccess = true,
                PeriodicUpdate = true,
                Rights = new DRASATORAccessRights(AccessRights.All),
                ApplicationId = ApplicationID.fdtConfiguration,
                IsValid = false
            };
            base.List.Add(onlineTrendview);

            // Returns true regardless of which functions were added; no step here reports failure.
            return true;
        }

        protected abstract FirmwareZipfileManager FirmwareZipfileManager { get; }

        protected abstract FileInfo XmlFunctionsFileInfo { get; }

        private bool InvokeParameterExportEventhandler(Ixmetia.DTMKit.Engine.Function f, int functionid, ref bool isasync)
        {
            using (StreamWriter parameterfile = new StreamWriter(@"C:\Users\jdoe.EXAMPLE\Desktop\BCA_1_43_ParameterInfos_NeueRechte.csv", false, Encoding.UTF8))
            {
                Ixmetia.DTMKit.DeviceDescription.Manager pm = ((Ixmetia.DTMKit.DeviceDescription.Parameters)mBO.Kernel.Parameters).Manager;
                if (pm.Parameters.Count > 0)
                {
                    foreach (Ixmetia.DTMKit.DeviceDescription.Parameter param in pm.Parameters)
                    {
                        StringBuilder output = new StringBuilder();
                        output.Append(param.SlotAddress.ToString("X"));
                        output.Append('\t');
                        output.Append(param.Label.Text.Value);
                        output.Append('\t');
                        output.Append(GetRightText(param, param.ReadRights));
                        output.Append('\t');
                        output.Append(GetRightText(param, param.WriteRights));
                        output.Append('\t');
                        output.Append(param.ReadOnly);
                        output.Append('\t');
                        output.Append(param.IsVisible);

                        parameterfile.WriteLine(output.ToString());
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Null rights become "Nobody". Otherwise the result is the AccessRights member name for
        /// the access level, which is null when the level matches no member.
        /// </summary>
        private string GetRightText(Ixmetia.DTMKit.DeviceDescription.Parameter param, IAccessRights rights)
        {
            if (rights != null)
                return Enum.GetName(typeof(AccessRights), rights.GetAccessLevel());
            else
                return "Nobody";
        }

        /// <summary>
        /// Subclasses supply the control ProgIds. The parameter dialog id is shared by the online
        /// and offline configuration functions, and the comparer id by all three compare functions.
        /// </summary>
        protected abstract string OCXProgIdParameterDialog { get; }

        protected abstract string OCXProgIdAlertsDialog { get; }

        protected abstract string OCXProgIdParameterComparer { get; }

        protected abstract string OCXProgIdHMIControl { get; }

        protected abstract string OCXEnhancedDTMGUI { get; }

        protected abstract string OCXDTM2PrintControl { get; }

        /// <summary>
        /// Id 11, running in online parameterization in direct mode without periodic update. It is
        /// created as standard, but the DTM2 GUI setup in OnSetDevice turns it non-standard and
        /// invalid.
        /// </summary>
        protected ParameterCombineViewFunction CreateOnlineConfigurationFunction()
        {
            return new ParameterCombineViewFunction(BO)
            {
                HasGUI = true,
                Name = "Online Configuration",
                FunctionId = 11,
                IsStandard = true,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_ONLINE_CONFIGURATION" } },
                DirectMode = true,
                Rights = new DRASATORAccessRights(AccessRights.All),
                OCXProgId = OCXProgIdParameterDialog,
                ApplicationId = ApplicationID.fdtOnlineParameterize,
                PeriodicUpdate = false
            };
        }

        /// <summary>
        /// Id 10 comes through ContextMenuStartIndex, in the configuration application. Like the
        /// online variant, it ends up non-standard and hidden once the DTM2 GUI function is set up.
        /// </summary>
        protected ParameterCombineViewFunction CreateOfflineConfigurationFunction()
        {
            return new ParameterCombineViewFunction(BO)
            {
                HasGUI = true,
                Name = "Configuration",
                FunctionId = ContextMenuStartIndex,
                IsStandard = true,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_CONFIGURATION" } },
                Rights = new DRASATORAccessRights(AccessRights.All),
                OCXProgId = OCXProgIdParameterDialog,
                ApplicationId = ApplicationID.fdtConfiguration
            };
        }

        /// <summary>
        /// Adds a function for DTM2 GUI control the standardparameterlist
        /// </summary>
        /// <param name="functionName">Name of the GUI function</param>
        /// <param name="dtm2GuiProgId">ProgId of the GUI function</param>
        /// <returns>Created ParameterDisplayFunction</returns>
        protected virtual ParameterDisplayFunction CreateAndConfigureDtm2GuiAsStandardFunction(string functionName, string dtm2GuiProgId)
        {
            // Function 20 starts in observe mode with no online or direct device access.
            // OnIFdtCommunicationChanged later switches these same three settings with the
            // communication state.
            var controlOuterView = new ParameterDisplayFunction(BO)
            {
                HasGUI = true,
                Name = functionName,
                RequiresOnlineAccess = false,
                DirectDeviceAccess = false,
                DirectMode = false,
                Label = { Text = { ResourceID = Config.DefaultResource + "LBL_FUNCTIONS_DTM2GUI" } },
                FunctionId = 20,
                IsStandard = true,
                Rights = new DRASATORAccessRights(AccessRights.All),
                OCXProgId = dtm2GuiProgId,
                ApplicationId = ApplicationID.fdtObserve
            };
            base.List.Add(controlOuterView);

            // Hides the configuration functions so the DTM2 GUI remains the standard one. Each
            // step is skipped when its id is absent, for example when a subclass calls this before
            // the configuration functions are in the list.
            Function window = base.List.Get(10);
            if (window != null)
            {
                window.IsStandard = false;
                window.IsValid = false;
            }

            Function onlineconfig = base.List.Get(11);
            if (onlineconfig != null)
            {
                onlineconfig.IsStandard = false;
                onlineconfig.IsValid = false;
            }

            return controlOuterView;
        }

        /// <summary>
        /// Example: onoff true gives function 20 fdtOnlineParameterize with online and direct
        /// device access, while onoff false gives fdtObserve with both flags off. The base handler
        /// still runs when function 20 is absent.
        /// </summary>
        public override bool OnIFdtCommunicationChanged(bool onoff)
        {
            Function control = base.List.Get(20);
            if (control != null)
            {
                control.ApplicationId = onoff 
                    ? ApplicationID.fdtOnlineParameterize 
                    : ApplicationID.fdtObserve;
                control.RequiresOnlineAccess = onoff;
                control.DirectDeviceAccess = onoff;

                // Subscribes on every switch to online, so repeated switches can attach the
                // handler more than once; each state change to Online removes one subscription.
                if (onoff)
                {
                    mBO.Kernel.DTMStateChanged += new DTMStateChangedDelegate(Kernel_DTMStateChanged);
                }
            }

            return base.OnIFdtCommunicationChanged(onoff);
        }

        /// <summary>
        /// On entering Online, drops function 20 back to notification mode and tells the kernel
        /// its function list has changed.
        /// </summary>
        void Kernel_DTMStateChanged(DTMState newState)
        {
            // Only the Online state acts. The handler also stays attached when function 20 is
            // missing, because the unsubscribe sits inside the null check.
            if (newState == DTMState.Online)
            {
                Function control = base.List.Get(20);
                if (control != null)
                {
                    // A new delegate for the same instance and method compares equal, so this
                    // removes one earlier subscription.
                    mBO.Kernel.DTMStateChanged -= new DTMStateChangedDelegate(Kernel_DTMStateChanged);
                    control.ApplicationId = ApplicationID.fdtObserve;
                    control.RequiresOnlineAccess = false;
                    control.DirectDeviceAccess = false;
                    mBO.Kernel.Functions.Changed();
                }
            }
        }

        /// <summary>
        /// Sets a function to standard or non standard function
        /// </summary>
        /// <param name="functionId"></param>
        /// <param name="isStandard"></param>
        /// <returns></returns>
        protected bool SetFunctionToStandard(int functionId, bool isStandard)
        {
            // Unknown ids give false with nothing changed, so callers can tell whether the flag
            // was applied.
            Function function = base.List.Get(functionId);
            if (function != null)
            {
                function.IsStandard = isStandard;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hides a function
        /// </summary>
        /// <param name="functionId"></param>
        protected void HideFunction(int functionId)
        {
            // Unknown ids are ignored silently; unlike SetFunctionToStandard, there is no result
            // to check.
            Function function = base.List.Get(functionId);
            if (function != null)
            {
                function.IsValid = false;
            }
        }
    }
}
