/*
 * Declares the COM-visible DTM class that builds its engine kernel and registers itself with COM.
 * MakeKernel fills a KernelConfiguration from Settings with the first DTM device type and the
 * parameter, function, persistence and documentation objects, each bound to this instance. It then
 * builds the kernel with a localization manager rooted at the assembly's folder. The GUID property
 * supplies the class id to MyGuid and to the COM register and unregister functions.
 */
using System;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using System.Runtime.InteropServices;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.IDTMLib;

namespace DRASATOR.HA.DTM
{
    [ProgId("DRASATOR.Hebeanlage-Advanced-DTM")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [DRASATOR.IDTMLib.DtmInformation.DtmIdentification(65542)]
    [Guid("24A9B7B3-0CF8-4a9d-B335-E8949E567D99")]
    public class DTM : DRASATOR.LevelControlLib.DTMBO
    {
        #region Construktor

        public DTM() : base() { }

        #endregion Construktor

        #region Kernel

        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            //Es müssen zuerst alle Managerklassen eingefügt werden
            KernelConfiguration kc = new KernelConfiguration();
            DTMInformation di = Settings.DTMInformation;
            // Only the first device type is used; indexing fails if Settings lists none.
            kc.DeviceType = di.DtmDeviceTypes[0];
            kc.Parameters = new Parameters(this);
            // Uses the Functions class from this assembly, which changes which context-menu
            // functions are valid once a device is set.
            kc.Functions = new DRASATOR.HA.DTM.Functions(this);
            kc.Persistence = new DRASATOR.LevelControlLib.Engine.Persistence(this);
            kc.Documentation = new DRASATOR.LevelControlLib.Parameter.Documentation(this);
            // Localization files are looked up relative to the directory the executing assembly
            // was loaded from.
            return new DRASATOR.LevelControlLib.Engine.Kernel(this, kc, di, Settings.DRASATORDevice, false, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName));
        }

        #endregion

        protected override Guid MyGuid()
        {
            return GUID;
        }

        #region COM Registrierung

        // The following attibutes are used to register DTM and
        // do not determine the identification of DTM!
        private static Guid GUID
        {
            // Returns the same value as the class's Guid attribute; keep both equal when either
            // changes, since MyGuid and registration read this property.
            get { return new Guid("24A9B7B3-0CF8-4a9d-B335-E8949E567D99"); }
        }

        /// <summary>
        /// Register the component in the GAC of FDT.
        /// </summary>
        /// <param name="t">The type.</param>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // The type argument is ignored; registration uses GUID and the DTM and device
            // categories.
            Util.COMRegister(GUID, new[] { UUId.CatDTM, UUId.CatDevice });
        }
        /// <summary>
        /// Unregister the component in the GAC of FDT.
        /// </summary>
        /// <param name="t">The type.</param>
        [ComUnregisterFunction()]
        public static void UnregisterServer(Type t)
        {
            Util.COMUnregister(GUID);
        }
        #endregion
    }
}
