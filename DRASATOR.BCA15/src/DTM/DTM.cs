using System.Runtime.InteropServices;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.LevelControlLib.Engine;

namespace DRASATOR.BCA15.DTM
{
    /// <summary>
    /// DTM implementation based on standard DTM project.
    /// </summary>
    [ProgId("DRASATOR.BoosterControl-Advanced-1_5-DTM")] //Eindeutige Bezeichnung der DTM in der Registry
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [DRASATOR.IDTMLib.DtmInformation.DtmIdentification(65554)]
    [Guid("15663233-2e61-4a77-b622-6f44dbe6d9cf")] // not used but we need something
    public class DTM : DTMBO
    {
        #region Constructors, Initialization and FDT registration

        /// <summary>
        /// Constructor
        /// </summary>
        public DTM()
            : base()
        {
        }

        /// <summary>
        /// Create your fdt runtime objects
        /// </summary>
        /// <returns></returns>
        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            // Collects the parameter, function, persistence and documentation objects handed to
            // the kernel; each is built with this DTM instance as its owner.
            KernelConfiguration kernelConfiguration = new KernelConfiguration();
            DTMInformation DTMInfo = Settings.DTMInformation;
            // Only the first entry of the configured device type list is used, so that list must
            // hold at least one element.
            kernelConfiguration.DeviceType = DTMInfo.DtmDeviceTypes[0]; // has to be one of the standard ones
            kernelConfiguration.Parameters = new Parameters(this);
            kernelConfiguration.Functions = new Functions(this);
            kernelConfiguration.Persistence = new DRASATOR.LevelControlLib.Engine.Persistence(this);
            kernelConfiguration.Documentation = new DRASATOR.LevelControlLib.Parameter.Documentation(this);

            // Passed to the kernel so that no authentication is requested when the DTM starts.
            const bool autenticationOnStartup = false;

            return new DRASATOR.LevelControlLib.Engine.Kernel(this, kernelConfiguration, DTMInfo, Settings.DRASATORDevice, autenticationOnStartup, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName));
        }


        /// <summary>
        /// Die GUID für die Registrierung bei Schnittstellen, die kein Auslesen der Einträge
        /// aus der Registry durchführen
        /// </summary>
        /// <returns>GUID Just want to have something (not used actually)</returns>
        protected override System.Guid MyGuid()
        {
            // Returns the same value as the Guid attribute on the class, so both places must
            // change together.
            return GUID;
        }

        /// <summary>
        /// A new Guid is parsed on every read; registration, unregistration and MyGuid all rely on
        /// it staying identical to the class attribute.
        /// </summary>
        private static System.Guid GUID
        {
            get { return new System.Guid("15663233-2e61-4a77-b622-6f44dbe6d9cf"); }
        }

        #endregion


        #region COM Registry

        // Register the control as a CFC class
        [ComRegisterFunction]
        public static void RegisterServer(System.Type t)
        {
            // Registers the class under the DTM and device categories so that frame applications
            // can find it.
            Util.COMRegister(GUID, new System.Guid[] { UUId.CatDTM, UUId.CatDevice });
        }

        // Unregister the control as a CFC class
        [ComUnregisterFunction]
        public static void UnregisterServer(System.Type t)
        {
            // Must use the same GUID as RegisterServer, otherwise the registry entries are left
            // behind.
            Util.COMUnregister(GUID);
        }

        #endregion
    }
}
