/*
 * Exposes the PumpMeter DTM as a COM object: MakeKernel assembles the engine kernel from the
 * generator settings, wiring in the PumpMeter Parameters and Functions classes plus shared
 * persistence and documentation objects, while MyGuid and the static register and unregister
 * functions all use one GUID, so the identity the DTM reports matches its COM registration.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.PM.DTM;
using DRASATOR.LevelControlLib;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.PM.DTM
{
    /// <summary>
    /// DTM specific part of the DTM device.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("E0016EC7-24CE-4218-A2D9-DB0AA0018090")]
    [ProgId("DRASATOR.Pumpensensor-DTM")]
    [IDTMLib.DtmInformation.DtmIdentification(0x00030001)]
    public class DTM : DTMBO
    {
        /// <summary>
        /// Builds the kernel from the generator settings.
        /// </summary>
        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            Ixmetia.DTMKit.Engine.KernelConfiguration kernelConfiguration = new Ixmetia.DTMKit.Engine.KernelConfiguration();

            DRASATOR.LevelControlLib.Configuration.DtmSettingsDtmGenerator settings = this.Settings;
            Ixmetia.DTMKit.FDT.DTMInformation dtmInformation = settings.DTMInformation;

            // Takes only the first device type listed in the DTM information, so at least one must
            // be configured.
            kernelConfiguration.DeviceType = dtmInformation.DtmDeviceTypes[0];

            // Parameters and Functions are the PumpMeter subclasses in this namespace; persistence
            // and documentation come unchanged from the shared level-control library.
            kernelConfiguration.Parameters = new Parameters(this);
            kernelConfiguration.Functions = new Functions(this);
            kernelConfiguration.Persistence = new DRASATOR.LevelControlLib.Engine.Persistence(this);
            kernelConfiguration.Documentation = new DRASATOR.LevelControlLib.Parameter.Documentation(this);

            // The localization manager gets the directory of the executing assembly and the
            // configured localization files path.
            return new DRASATOR.LevelControlLib.Engine.Kernel(this, kernelConfiguration, dtmInformation, settings.DRASATORDevice, false, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName));
        }

        /// <summary>
        /// DTM must provide its ID by itself.
        /// </summary>
        protected override Guid MyGuid()
        {
            return GUID;
        }

        /// <summary>
        /// ID of the DTM.
        /// </summary>
        private static Guid GUID
        {
            get
            {
                // Spells the same GUID as the class's Guid attribute, so MyGuid and the COM
                // registration refer to the CLSID this class is exposed under.
                return new Guid(0xE0016EC7, 0x24CE, 0x4218, 0xA2, 0xD9, 0xDB, 0x0A, 0xA0,
                    0x01, 0x80, 0x90);
            }
        }

        /// <summary>
        /// Registers the DTM as COM object.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // Registers the CLSID under both the DTM and the device component categories.
            Guid[] guids = { UUId.CatDTM, UUId.CatDevice };
            Util.COMRegister(GUID, guids);
        }

        /// <summary>
        /// Removes DTM COM registration from registry.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            Util.COMUnregister(GUID);
        }
    }
}
