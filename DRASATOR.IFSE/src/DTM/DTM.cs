using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;
using DRASATOR.IDTMLib.DtmInformation;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Parameter;
using Documentation = DRASATOR.LevelControlLib.Parameter.Documentation;

namespace DRASATOR.IFSE.DTM
{
    /// <summary>
    /// Tool to create a operatable DTM from the information given in DeviceDescription
    /// </summary>
    [ComVisible(true)]
    [ProgId("DRASATOR.IFSE-DTM")]
    [DtmIdentification(131078)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9df9d841-7999-4a7f-ae9f-3c49795d046f")]
    public class DTM : DTMBO
    {
        /// <summary>
        /// Names of assemblies this resolver has already attempted, so each name is looked up at
        /// most once per instance.
        /// </summary>
        private readonly HashSet<string> mTriedAssemblies = new HashSet<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        public DTM() { }

        protected override void RegisterToAssemblyResolveEvent()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        protected override void UnregisterFromAssemblyResolveEvent()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        private bool IsResourceSatelliteAssemmbly(System.Reflection.AssemblyName assemblyName)
        {
            return assemblyName.Name.ToLowerInvariant().EndsWith("resources");
        }

        /// <summary>
        /// Handles AssemblyResolve for the whole AppDomain, so it sees failed loads from any code
        /// in the process, not just this DTM.
        /// </summary>
        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            System.Reflection.AssemblyName assembly = new System.Reflection.AssemblyName(args.Name);
            // Satellite resource lookups return null at once so the runtime falls back to neutral
            // resources instead of logging a load attempt for every culture.
            if (IsResourceSatelliteAssemmbly(assembly))
            {
                return null;
            }
            // Assembly.Load below can raise AssemblyResolve again for the same name; returning
            // null on the second try stops that from recursing forever.
            if (mTriedAssemblies.Contains(assembly.Name))
            {
                return null;
            }
            // The name is recorded before loading, so a failed or throwing load is never retried.
            mTriedAssemblies.Add(assembly.Name);
            return LoadAssembly(assembly);
        }

        /// <summary>
        /// Loads from the DTM's folder and logs the outcome; load exceptions are logged and give
        /// null, so the caller sees the load as failed.
        /// </summary>
        private System.Reflection.Assembly LoadAssembly(System.Reflection.AssemblyName asmName)
        {
            KitLogger logger = KitLogger.GetErrorLogger();
            logger.Info(string.Format("Resolve assembly: '{0}'", asmName));
            try
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFrom(Path.Combine(
                    Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), asmName.Name + ".dll"));
                if (asm == null)
                {
                    logger.Info(string.Format("Could not load assembly: '{0}'", asmName));
                }
                else
                {
                    string s = string.Format("Loaded assembly: '{0}' from '{1}'", asmName, asm.Location);
                    logger.Info(s);
                }
                return asm;
            }
            catch (Exception e)
            {
                string s = string.Format("Exception while loading assembly: '{0}': ", asmName);
                logger.Error(s, e);
                // Returns null, so the CLR reports the load as failed and other resolve handlers
                // still run.
                return null;
            }
        }

        /// <summary>
        /// Builds the kernel configuration from the generator settings.
        /// </summary>
        protected override Kernel MakeKernel()
        {
            KernelConfiguration cfg = new KernelConfiguration();
            DTMInformation dtmInformation = Settings.DTMInformation;
            // Only the first device type is used, so DtmDeviceTypes must hold at least one entry.
            cfg.DeviceType = dtmInformation.DtmDeviceTypes[0];
            cfg.Parameters = new Parameters(this);
            cfg.Functions = new Functions(this);
            cfg.Persistence = new LevelControlLib.Engine.Persistence(this);
            // Documentation comes from the container, so InitializeContainer must have registered
            // it before the kernel is made.
            cfg.Documentation = Resolve<Documentation>();

            string localizationDirectory = Settings.LocalizationFilesPath.FullName;
            // Localization is looked up relative to the directory this assembly was loaded from,
            // plus the configured localization files path.
            LocalizationManager localization =
                new LocalizationManager(
                    Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), localizationDirectory);

            return new LevelControlLib.Engine.Kernel(this, cfg, dtmInformation, Settings.DRASATORDevice, false, localization);
        }

        /// <summary>
        /// The Guid for this DTM
        /// </summary>
        protected override Guid MyGuid()
        {
            // Must match the Guid attribute on the class, or COM registration and the running
            // object would disagree.
            return GUID;
        }

        /// <summary>
        /// Contains the DTM specific GUID, see <see cref="MyGuid()" />
        /// </summary>
        private static Guid GUID => new Guid("9df9d841-7999-4a7f-ae9f-3c49795d046f");

        /// <summary>
        /// Register DTM as COM server, DTM must be register in the categories <see cref="Ixmetia.DTMKit.FDT.UUId.CatDTM" /> and <see cref="Ixmetia.DTMKit.FDT.UUId.CatDevice" />
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // Both categories are needed for an FDT frame to list this class as a device DTM.
            Util.COMRegister(
                GUID,
                new[] { UUId.CatDTM, UUId.CatDevice }
            );
        }

        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            Util.COMUnregister(GUID);
        }

        public override void InitializeContainer()
        {
            base.InitializeContainer();
            // Registered as a singleton so MakeKernel and any later Resolve calls share one
            // Documentation instance.
            RegisterTypeSingleton<Documentation, Documentation>();
        }
    }
}
