/*
 * A COM-registered communication DTM that builds its kernel from the CommDTM configuration and
 * answers COM port and device-info queries. MakeKernel wires parameters, functions, persistence
 * and channels into a KernelCommDtm, keeps the parameter manager for GetComPort, and hooks the
 * kernel's set-communication event. That event handler, together with GetComPort,
 * IsConfiguredComPort and TryShowEditUI, decides whether communication may start or the user must
 * first pick a COM port in the edit window. GetInfo reads the pump-control channel's device table
 * for one fixed CAN id.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Ixmetia.IDTMKit;
using Ixmetia.DTMKit.Engine;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.IDTMLib.DTMExtension;
using System.Diagnostics;
using System.Reflection;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.COMUtil;
using DRASATOR.DTMLib;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using DRASATOR.IDTMLib.Channels;
using DRASATOR.CommDTM.Communication;
using Ixmetia.IDTMKit.CommDTM;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.CommDTM.PumpControl.Communication;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.CommDTM.DTM
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid(GuidString)]
    [ProgId("DRASATOR.PumpControlCOMM")]
    public class DTM : DRASATOR.DTMLib.DTMBOComm, ICommDTM
    {
        public const string GuidString = "97D53C01-255E-47f0-AD0D-E18D89608844";
        /// <summary>
        /// Parsed once from GuidString and shared by MyGuid, registration and unregistration.
        /// </summary>
        readonly private static System.Guid mGuid = new System.Guid(GuidString);

        /// <summary>
        /// Filled in MakeKernel; GetComPort reads through it, so it is null until the kernel has
        /// been made.
        /// </summary>
        IParameters mParameters; 

        DRASATOR.LevelControlLib.Configuration.DTMConfigCommDTM mDTMConfig = ConfigurationManagerBase.DTMConfigurationCommDTM;
        public DTM() 
        {
            // Points tracing at the configured log4net file.
            Ixmetia.DTMKit.Trace.Config.XmlConfigurationFile = ConfigurationManagerBase.DTMConfigurationCommDTM.Log4netConfigFile;
        }

        /// <summary>
        /// Hands the configuration manager to the kernel's firmware updater and empties the install
        /// path that GetInstallPath returns; unlike the parameterless constructor, it does not set
        /// the trace configuration file.
        /// </summary>
        public DTM(ConfigurationManagerBase configurationManager)
        {
            ((KernelCommDtm)Kernel).SetConfigurationManagerForFirmwareUpdater(configurationManager);
            mDTMConfig.InstallPath = "";
        }

        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            Ixmetia.DTMKit.Engine.KernelConfiguration kernelconfiguration = new Ixmetia.DTMKit.Engine.KernelConfiguration();
            var dtmInformation = mDTMConfig.DTMInfo;
            dtmInformation.DtmSchemaPath = mDTMConfig.SchemasDirectory;
            // Only the first configured device type is used.
            kernelconfiguration.DeviceType = dtmInformation.DtmDeviceTypes[0];
            // The device type info gets the product version with a leading "v"; for example,
            // product version 1.4.2 gives "v1.4.2".
            kernelconfiguration.DeviceType.Info = "v" + GetInformationalVersion();
            string localizationDirectory = DRASATOR.LevelControlLib.Configuration.ConfigurationManagerBase.DTMConfigurationCommDTM.LocalizationDirectory;
            LocalizationManager localization = new LocalizationManager(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), localizationDirectory);
            var parameters = new DRASATOR.CommDTM.DTM.Parameters(this, localization);
            // Kept so COM port queries can read parameters without going through the kernel.
            mParameters = parameters.Manager;
            kernelconfiguration.Parameters = parameters;
            kernelconfiguration.Functions = new Functions(this);
            kernelconfiguration.Persistence = new Persistence(this);
            kernelconfiguration.Channels = new Channels(this);
            KernelCommDtm kernel = new KernelCommDtm(this, kernelconfiguration, dtmInformation, mDTMConfig.DRASATORDevice, false, localization);
            // Lets the kernel consult Kernel_OnSetCommunicationEvent before communication is set.
            kernel.OnSetCommunicationEvent += new Ixmetia.DTMKit.Engine.OnSetCommunicationDelegate(Kernel_OnSetCommunicationEvent);
            return kernel;
        }

        protected override System.Guid MyGuid()
        {
            return mGuid;
        }

        #region ICommDTM Members
        protected override string GetInstallPath()
        {
            return mDTMConfig.InstallPath;
        }

        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // Registers under this DTM's GUID in the DTM, device and communication categories.
            Ixmetia.DTMKit.COMUtil.Util.COMRegister(mGuid, new Guid[] { Ixmetia.DTMKit.FDT.UUId.CatDTM, Ixmetia.DTMKit.FDT.UUId.CatDevice, Ixmetia.DTMKit.FDT.UUId.CatCommunication });
        }

        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            Ixmetia.DTMKit.COMUtil.Util.COMUnregister(mGuid);
        }

        #endregion

        #region ICommDTM Members

        public Ixmetia.IDTMKit.CommDTM.ICommDTMInfo GetInfo(int busId, int channelNr)
        {
            #region Variables declaration
            Ixmetia.IDTMKit.CommDTM.ICommDTMInfo device = null;
            // Null when the channel at that index is missing or is not of the pump-control channel
            // type.
            PumpControl.Communication.Channel ch = mKernel.Channels.Get(DRASATOR.DTMLib.Config.PUMP_CONTROL_CHANNEL_INDEX) as PumpControl.Communication.Channel;
            #endregion

            if (ch == null)
            {
                string loggerMessage = "Can't find pumpcontrol channel with the channel-index " + DRASATOR.DTMLib.Config.PUMP_CONTROL_CHANNEL_INDEX.ToString() + ".";
                mKernel.ErrorLogger.Error(loggerMessage);
            }
            else if (ch.DeviceTable == null)
            {
                string loggerMessage = "No device information available for channel with the channel index" + DRASATOR.DTMLib.Config.PUMP_CONTROL_CHANNEL_INDEX.ToString() + ".";
                mKernel.ErrorLogger.Error(loggerMessage);
            }
            else
                device = ((DRASATOR.DTMLib.Communication.DeviceTable)ch.DeviceTable).GetDeviceTableEntryByCanId(247) as Ixmetia.IDTMKit.CommDTM.ICommDTMInfo;

            // Also reached after either error above, so a missing channel or device table logs two
            // errors; null is returned in every failing case.
            if (device == null)
            {
                string loggerMessage = "Cast to ICommDTMInfo failed, or null reference";
                mKernel.ErrorLogger.Error(loggerMessage);
            }
            
            return device;
        }
        #endregion

        #region ICommDTM3 Members

        public string GetComPort()
        {
            return mParameters.GetParameter(0, 1).ProjectValue;
        }

        public bool IsConfiguredComPort(string port)
        {
            // Only these two marker strings count as unconfigured; any other value, for example
            // "COM3", counts as configured.
            return port != "NO DEFAULT COM PORT" && port != "not found";
        }

        public bool TryShowEditUI()
        {
            // Without a window service the edit UI cannot be shown, and the caller gets false.
            if (ShowDtmWindowService != null)
            {
                ShowDtmWindowService.ShowWindow(UIType.Edit);
                return true;
            }
            else
                return false;
        }
        #endregion

        bool Kernel_OnSetCommunicationEvent()
        {
            string port = GetComPort();
            // True lets communication proceed. Trace: port "not found" with a window service opens
            // the edit window and returns false; the same port without a window service returns
            // true, since nothing can be shown.
            return IsConfiguredComPort(port) || !TryShowEditUI();
        }

        private static string GetInformationalVersion()
        {
            // Product version of this assembly's file, used in the device type info.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }

    }
}
