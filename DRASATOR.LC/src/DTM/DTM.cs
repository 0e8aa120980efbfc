/*
 * Exposes a COM-visible DTM, built on DTMBO, whose kernel is assembled from a KernelConfiguration.
 * That configuration is filled with Parameters, Functions, Persistence and Documentation helpers,
 * each bound to this same instance. The DTM also registers and unregisters itself under its class
 * GUID. A subclass with a second GUID inherits all of this, so either class id creates the same
 * behaviour. The file also declares three COM controls: a GUI control that copies path settings
 * from its owning DTM into Config before its base initialization runs, a print control that
 * forwards a localization manager, and a parameter control with no members of its own.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.IDTMLib.DtmInformation;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.OCX;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;


namespace DRASATOR.LC.DTM
{

    /// <summary>
    /// Summary description for DTM.
    /// </summary>
    [Guid("190B9171-83FE-4e2a-BF9C-0AC9FA686648")]
    [ComVisible(true)]
    [DtmIdentification(65537)]
    [ProgId("DRASATOR.PumpControl")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class DTM : DTMBO
    {
        public DTM() : base() {}

        
        /// <summary>
        /// Don't override this function
        /// </summary>
        /// <returns></returns>
        protected override Kernel MakeKernel()
        {
            // The kernel receives this configuration, the DTM information, the device settings and
            // a localization manager. That manager is rooted at the folder of the executing
            // assembly and uses the configured localization files path.
            KernelConfiguration configuration = new KernelConfiguration();
            // Only the first configured device type is used. The list must hold at least one
            // entry.
            configuration.DeviceType = Settings.DTMInformation.DtmDeviceTypes[0];
            // Each helper gets this instance, so the parameters, functions, persistence and
            // documentation all refer back to the same DTM.
            configuration.Parameters = new Parameters(this);
            configuration.Functions = new Functions(this);
            configuration.Persistence = new LevelControlLib.Engine.Persistence(this);
            configuration.Documentation = new LevelControlLib.Parameter.Documentation(this);
            // The false argument is handed to the kernel unchanged.
            return new LevelControlLib.Engine.Kernel(this, configuration, Settings.DTMInformation,
                Settings.DRASATORDevice, false, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName));
        }

        protected override Guid MyGuid()
        {
            // Returns the same value as the class's Guid attribute. OldTM does not override this,
            // so it reports DTM's GUID as well.
            return GUID;
        }

        /// <summary>
        /// A new Guid is built on each read, but the value is fixed, so MyGuid, RegisterServer and
        /// UnregisterServer always agree.
        /// </summary>
        private static Guid GUID => new Guid("190B9171-83FE-4e2a-BF9C-0AC9FA686648");

        /// <summary>
        /// COM register function
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // Registers the GUID under both the DTM and device categories. The Type argument is
            // not used, so the registration depends only on GUID.
            Util.COMRegister(GUID, 
                new[] { UUId.CatDTM,
                UUId.CatDevice }
            );
        }

        /// <summary>
        /// COM unregister function
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            // Removes the registration for the same GUID that RegisterServer wrote.
            Util.COMUnregister(GUID);
        }
    }

    /// <summary>
    /// this copy class simply ensures that our old DTM GUID also works
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("C4F875AC-D62C-48b1-8661-689C3F5471B1")]
    public class OldTM : DTM
    {
        /// <summary>
        /// Adds nothing of its own; only the different class GUID distinguishes it from DTM.
        /// </summary>
        public OldTM() : base()
        {
        }
    }
}

namespace DRASATOR.LC.OCX
{
    /// <summary>
    /// the DTM 2.0 GUI OCX
    /// </summary>
    [Guid("28204a15-5a85-4d12-88b2-a1e1dd20466e")]
    [ProgId("DRASATOR.LC-DTM2GUI-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class DTM2GUI : Dtm3Gui
    {
        #region construction

        public DTM2GUI() : base() { }

        #endregion

        #region important overrides

        protected override void OnInit(int functionId)
        {
            // When DTM is null or not a DTMBO, the cast yields null and the Config values are left
            // as they were; only the base initialization then runs.
            DTMBO dtm = DTM as DTMBO;

            if (dtm != null)
            {
                Config.Installpath = dtm.Settings.InstallPath.FullName;
                Config.FirmwareDirectory = dtm.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                Config.DataDirectory = dtm.Settings.DataPath.FullName;
                Config.FirmwareZipfilePrefix = dtm.Settings.FirmwareZipfilePrefix;
                Config.UnpackedFirmwareDirectory = dtm.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                Config.XSLPrintStyleFile = dtm.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                Config.XSLParameterComparisonFile = dtm.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file is chosen using the kernel's localization, so the DTM's kernel
                // must already exist when OnInit runs.
                Config.ManualFile = dtm.Settings.DtmFileSettings.GetManualFile(dtm.Kernel.Localization).FullName;
                Config.DRASATORLogoIconFile = dtm.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }

            // Called after the Config values are set, so the base initialization already sees the
            // paths for this DTM.
            base.OnInit(functionId);
        }

        #endregion
    }


    /// <summary>
    /// the DTM 2.0 print OCX
    /// </summary>
    [Guid("c94992d8-57ab-4ecc-bb6d-7631899319dd")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ProgId("DRASATOR.LC-DTM2PrintControl-OCX")]
    [ComVisible(true)]
    public class DTM2PrintControl : LevelControlLib.OCX.EnhancedDTMGUI.DTM2PrintControl
    {
        /// <summary>
        /// There is no parameterless constructor; the caller must supply the localization manager,
        /// which is handed to the base unchanged.
        /// </summary>
        public DTM2PrintControl(Ixmetia.Common.Localization.ILocalizationManager localization) : base(localization)
        {
        }
    }

    /// <summary>
    /// the new parameter control
    /// </summary>
    [Guid("49b8f5b7-77de-4d3c-8f6e-b693e2b13328")]
    [ProgId("DRASATOR.LC-Parameter-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class ParameterControl : NavigationControl
    {

    }
    
}
