/*
 * Defines the COM-visible DTM object, which builds its kernel from this assembly's Parameters,
 * Functions, persistence and documentation objects plus the shared DTM settings. The same GUID
 * literal appears in the Guid attribute and in the private GUID property; MyGuid, RegisterServer
 * and UnregisterServer all read the property, so the two copies have to be changed together.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.IDTMLib.DtmInformation;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.COMUtil;



namespace DRASATOR.PMEZ.DTM
{
    [Guid("7D0E6CA7-7B4E-4F94-9B6E-87556C75D26D")]
    [ComVisible(true)]
    [ProgId("DRASATOR.PM.ETLZ.DTM")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [DtmIdentification(196613)]
    public class DTM : DRASATOR.LevelControlLib.DTMBO
    {
        /// <inheritdoc/>
        public DTM()
            : base()
        {
        }

        /// <inheritdoc/>
        protected override Kernel MakeKernel()
        {
            // Builds the kernel from the shared DTM generator settings.
            var kernelConfiguration = new KernelConfiguration();

            DTMInformation dtminformation = Settings.DTMInformation;

            // Only the first configured device type is used, so DtmDeviceTypes needs at least one
            // entry or this indexing throws.
            kernelConfiguration.DeviceType = dtminformation.DtmDeviceTypes[0];
            kernelConfiguration.Parameters = new Parameters(this);
            kernelConfiguration.Functions = new Functions(this);
            kernelConfiguration.Persistence = new LevelControlLib.Engine.Persistence(this);
            kernelConfiguration.Documentation = new LevelControlLib.Parameter.Documentation(this);
            // The localization manager gets the directory of the running assembly and the full
            // LocalizationFilesPath from settings.
            return new LevelControlLib.Engine.Kernel(this, kernelConfiguration, dtminformation, Settings.DRASATORDevice, false, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName));
        }

        /// <inheritdoc/>
        protected override Guid MyGuid()
        {
            return GUID;
        }

        /// <summary>
        /// Guid needs to be by hand 
        /// </summary>
        private static Guid GUID
        {
            // Each read parses the literal into a new Guid value.
            get { return new Guid("7D0E6CA7-7B4E-4F94-9B6E-87556C75D26D"); }
        }

        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // Registers the GUID in the DTM and device component categories when COM registration
            // calls this method.
            Ixmetia.DTMKit.COMUtil.Util.COMRegister(GUID, new Guid[] { UUId.CatDTM, UUId.CatDevice });
        }

        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            // Removes the registration made under the same GUID.
            Ixmetia.DTMKit.COMUtil.Util.COMUnregister(GUID);
        }
    }
}
