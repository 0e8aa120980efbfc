/*
 * Connects the DTM class to COM and to the DTM kit. An AssemblyResolve handler loads assemblies
 * from this assembly's folder by simple name and tries each name only once. MakeKernel builds the
 * kernel from Parameters, Functions, Persistence, the Documentation object resolved from the
 * container, and a localization manager. InitializeContainer registers that Documentation as a
 * singleton. The static register and unregister functions add or remove the class GUID in COM.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.COMUtil;

using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.LevelControlLib.OCX;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.IDTMLib.DtmInformation;

namespace DRASATOR.Cl80.DTM
{
    /// <summary>
    /// The Guid attribute holds the same string that MyGuid returns, so COM registration and the
    /// base class use one identifier.
    /// </summary>
    [ComVisible(true)]
    [ProgId("DRASATOR.Cl80-DTM")]
    [DtmIdentification(327682)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7a79c156-76c2-4ee7-a04e-ecca779a659f")]
    public class DTM : DRASATOR.LevelControlLib.DTMBO
    {
        /// <summary>
        /// Holds the simple names the resolve handler has already tried in this instance. A later
        /// request for a stored name returns null without touching the disk.
        /// </summary>
        private readonly HashSet<string> mTriedAssemblies = new HashSet<string>();

        #region constructor
        public DTM()
        {

        }
        #endregion
        
        
        #region Methods
        
           /// <summary>
        /// Registration to AssemblyResolve event of current AppDomain.
        /// </summary>
        protected override void RegisterToAssemblyResolveEvent()
        {
            // Register for the a event
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        protected override void UnregisterFromAssemblyResolveEvent()
        {
            // Delegates compare by target and method, so removing this instance's method group
            // detaches the handler added in RegisterToAssemblyResolveEvent.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        private bool IsResourceSatelliteAssemmbly(AssemblyName assemblyName)
        {
            // The match ignores case and accepts any simple name ending in "resources", such as
            // "Foo.resources" or "MyResources". Such requests are never loaded here.
            return assemblyName.Name.ToLowerInvariant().EndsWith("resources");
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var asmName = new AssemblyName(args.Name);

            // The name is recorded before loading is attempted, so a name whose load failed once
            // is not tried again.
            if (IsResourceSatelliteAssemmbly(asmName) || mTriedAssemblies.Contains(asmName.Name))
            {
                return null;
            }

            mTriedAssemblies.Add(asmName.Name);

            return LoadAssembly(asmName);
        }

        private Assembly LoadAssembly(AssemblyName asmName)
        {
            var logger = KitLogger.GetErrorLogger();
            logger.Info(string.Format("Resolve assembly: '{0}'", asmName));
            try
            {
                // Only the simple name is used. A request for "Foo.Bar, Culture=neutral" loads
                // Foo.Bar.dll from the folder of the executing assembly, whatever culture was
                // asked for.
                Assembly assembly = Assembly.LoadFrom(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), asmName.Name + ".dll"));

                if (assembly == null)
                {
                    logger.Info(string.Format("Could not load assembly: '{0}'", asmName));
                }
                else
                {
                    string strMessage = string.Format("Loaded assembly: '{0}' from '{1}'", asmName, assembly.Location);
                    logger.Info(strMessage);
                }
                return assembly;
            }
            catch (Exception eException)
            {
                string strMessage = string.Format("Exception while loading assembly: '{0}': ", asmName);
                logger.Error(strMessage, eException);
                // Returns null, so the CLR reports the load as failed and other resolve handlers
                // still run.
                return null;
            }
        }
        
        
        /// <summary>
        ///  Factory method for <see cref="Ixmetia.DTMKit.Engine.Kernel"/> instance
        /// </summary>
        /// <returns>an instance of a <see cref="Ixmetia.DTMKit.Engine.Kernel"/> subclass</returns>
        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            var kernelConfiguration = new KernelConfiguration();
            DTMInformation dtmInformation = Settings.DTMInformation;

            kernelConfiguration.DeviceType = dtmInformation.DtmDeviceTypes[0];
            kernelConfiguration.Parameters = new Parameters(this);
            kernelConfiguration.Functions = new Functions(this);
            kernelConfiguration.Persistence = new DRASATOR.LevelControlLib.Engine.Persistence(this);
            // Resolve returns the singleton registered in InitializeContainer, so the kernel
            // shares one Documentation instance with every other resolve.
            kernelConfiguration.Documentation = Resolve<DRASATOR.LevelControlLib.Parameter.Documentation>();

            var resourceFilePath = Settings.LocalizationFilesPath.FullName;
            var localizationAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The manager is built from the folder of this assembly and from the configured
            // localization files path.
            var localization = new LocalizationManager(localizationAssemblyPath, resourceFilePath);
            return new DRASATOR.LevelControlLib.Engine.Kernel(this, kernelConfiguration, dtmInformation, Settings.DRASATORDevice, false, localization);
        }

        /// <summary>
        /// Overriden from DTMBO.
        /// </summary>
        /// <returns></returns>
        protected override Guid MyGuid()
        {
            return GUID;
        }

        private static Guid GUID
        {
            get
            {
                // Each access parses a new Guid from the same string as the class Guid attribute.
                return new Guid("7a79c156-76c2-4ee7-a04e-ecca779a659f");
            }
        }

        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // Runs during COM registration of the assembly and files the class GUID under the DTM
            // and device categories.
            Util.COMRegister(
                GUID,
                new[] {UUId.CatDTM, UUId.CatDevice});
        }

        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            // Removes the registration that RegisterServer made for the same GUID.
            Util.COMUnregister(GUID);
        }
        
        #endregion

        /// <summary>
        /// Initializes the dependency injection container.
        /// </summary>
        public override void InitializeContainer()
        {
            // Base registrations run first. Documentation is then registered as a singleton mapped
            // to itself, and MakeKernel resolves it.
            base.InitializeContainer();

            RegisterTypeSingleton<DRASATOR.LevelControlLib.Parameter.Documentation, DRASATOR.LevelControlLib.Parameter.Documentation>();
        }
    }
}
