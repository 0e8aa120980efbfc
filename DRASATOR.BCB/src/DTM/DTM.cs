/*
 * Sets up a COM-visible device DTM. MakeKernel builds a KernelConfiguration from the settings' DTM
 * information and wires in this assembly's Parameters and Functions together with library
 * Persistence and Documentation, each given this DTM. It then builds a library Kernel with a
 * localization manager rooted at the assembly's directory. The static GUID identifies the object
 * both to the base class, through MyGuid, and to COM registration, which also files it under the
 * DTM and device categories.
 */
using System;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine;
using System.Runtime.InteropServices;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit;
using DRASATOR.IDTMLib.DtmInformation;

using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.Parameter;

namespace DRASATOR.BCB.DTM
{
    /// <summary>
    /// Descrizione di riepilogo per DTM.
    /// </summary>
    [ProgId("DRASATOR.BoosterControl-Basic-DTM"),
    ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDual),
     DtmIdentification(65538),
    Guid("2130804E-B6E7-4f39-AE36-37E94C3AB9F1")]
    public class DTM : DRASATOR.LevelControlLib.DTMBO
    {

        #region constructor
      
        public DTM()
            : base()
        {
        }
        #endregion

        #region DTMBO Implementation

        #region Make Kernel

        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {

            //
            // Create KernelConfiguration
            // * Each configuration contains an objects that contains additional configuration information.
            // * Please fill in all fields.
            //
            KernelConfiguration kernelconfiguration = new KernelConfiguration();

            // Pass Device type to Kernel
            DRASATOR.LevelControlLib.Configuration.DtmSettingsDtmGenerator dtmsettings = this.Settings;

            // The same DTMInformation instance supplies the device type below and is also passed
            // to the kernel constructor.
            DTMInformation dtminformation = dtmsettings.DTMInformation;

            // Only the first listed device type is used, and an empty list throws here instead of
            // yielding a default.
            kernelconfiguration.DeviceType = dtminformation.DtmDeviceTypes[0];

            //
            // Register Parameter
            //
            kernelconfiguration.Parameters= new Parameters(this);

            //
            // Register Function
            //

            kernelconfiguration.Functions = new Functions(this);

            //
            // Register Persistence
            //
            kernelconfiguration.Persistence = new DRASATOR.LevelControlLib.Engine.Persistence(this);

            // Every configuration part receives this DTM as its owner, so each part reaches shared
            // settings through the same object.
            kernelconfiguration.Documentation = new DRASATOR.LevelControlLib.Parameter.Documentation(this);


            //
            // Create Kernel
            //
            Ixmetia.DTMKit.Engine.Kernel kernel = new DRASATOR.LevelControlLib.Engine.Kernel(this, kernelconfiguration, dtminformation, dtmsettings.DRASATORDevice, false, new Ixmetia.Common.Localization.LocalizationManager(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Settings.LocalizationFilesPath.FullName));

            // The kernel gets this configuration, the settings' device description, and a
            // localization manager built from the executing assembly's directory and the
            // configured localization files path.
            return kernel;
        }
        #endregion

        #endregion

        #region Guid

        /// <summary>
        /// The base obtains the identity here, and it must equal the class Guid attribute that COM
        /// uses.
        /// </summary>
        protected override Guid MyGuid()
        {
            return GUID;
        }

        private static Guid GUID
        {
            get
            {
                // This literal must stay identical to the Guid attribute on the class, because
                // MyGuid, registration and unregistration all read it.
                return new Guid("2130804E-B6E7-4f39-AE36-37E94C3AB9F1");
            }
        }
        #endregion

        #region Registry Methods

        /// <summary>
        /// COM Registerfunktion
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // COM registration tools call this while registering the assembly, and it adds the
            // GUID to the DTM and device component categories.
            Util.COMRegister(GUID, new Guid[] { UUId.CatDTM, UUId.CatDevice });
        }

        /// <summary>
        /// Funktion zum Entfernen des COM-Objekts.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            // This removes the registration that RegisterServer made for the same GUID.
            Util.COMUnregister(GUID);
        }



        #endregion
    }
}
