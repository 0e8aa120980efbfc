using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.DeviceDescription;
using DRASATOR.IDTMLib.DtmInformation;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Communication.Commands;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.OCX;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Trace;
using Parameters = DRASATOR.CL30.DTM.Parameters;
using Documentation = DRASATOR.LevelControlLib.Parameter.Documentation;

// ReSharper disable once CheckNamespace
namespace DRASATOR.CL30.DTM
{
    /// <summary>
    /// COM identity of the driver. The Guid here must stay equal to the GUID property below,
    /// because registration and MyGuid use that property while COM activation uses this attribute.
    /// </summary>
    [ComVisible(true)]
    [Guid("f5d20224-2c65-4b35-a58e-978cbc6e1f09"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("DRASATOR.CL30-DTM")]
    [DtmIdentification((int)DtmDeviceTypes.Calio30En30Dtm)]
    public class DTM : DRASATOR.LevelControlLib.DTMBO
    {
        /// <summary>
        /// Tries to find an assembly reference. 
        /// </summary>
        /// <remarks>
        /// Avoids StackOverflow using a <see cref="HashSet{T}"/> to check if an <see cref="AssemblyName"/> was already tried before.
        /// </remarks> 
        private readonly HashSet<string> mTriedAssemblies = new HashSet<string>();
        /// <summary>
        /// Constructor of <see cref="DTM"/>
        /// </summary>
        public DTM()
        {
        }

        /// <summary>
        /// Handle CurrentDomain_AssemblyResolveHandler
        /// When the FDT framwork / .NET engine is looking for an assembly, we guide him to load the assembly using absolute path.
        /// FDT requeste load assembly on loading DtmUserControl.
        /// </summary>
        protected override void RegisterToAssemblyResolveEvent()
        {
            // Only this instance's handler is added; the base class decides when this runs, so the
            // handler must be in place before the frame loads the user controls that need it.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        protected override void UnregisterFromAssemblyResolveEvent()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// The CLR requests loading of some satellite assemblies for each application (with a large number in every call), 
        /// which are supportting for localization.
        /// If the framework does not find any, it throw <see cref="FileNotFoundException"/>
        /// The application still runs on, however each call is a waste of time. 
        /// Weather that time is possibly not relevant. Future use may change our opinion. 
        /// </summary>
        private bool IsResourceSatelliteAssemmbly(AssemblyName assemblyName)
        {
            // Matches any name ending in "resources", case-insensitive, so an assembly whose own
            // name ends that way is never resolved here either.
            return assemblyName.Name.ToLowerInvariant().EndsWith("resources");
        }

        /// <summary>
        /// Handel the resolving process of an assembly which is requested by the CLR (on failure call <see cref="LoadAssembly"/>)
        /// </summary>
        /// <returns>return the assembly or null</returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // args.Name is a full display name; only the simple Name is used below, so all
            // versions and cultures of one assembly share a single attempt.
            var requestingAssembly = new AssemblyName(args.Name);

            // the resouce assemblies are checked for each file
            // the requested assembly is already tried by the CLR
            if (IsResourceSatelliteAssemmbly(requestingAssembly) || mTriedAssemblies.Contains(requestingAssembly.Name))
            {
                // Returning null lets the CLR report the load as failed instead of retrying
                // through this handler.
                return null;
            }

            // our load process will run into an endless loop, if we handle AssemblyResolve and call assembly.load on the 'locating'/'not found' assembly
            mTriedAssemblies.Add(requestingAssembly.Name);
            // The name is recorded before loading, because Assembly.Load can raise AssemblyResolve
            // again for the same name; the set then stops that recursion. A name stays recorded
            // even when the load fails, so it is tried only once per instance.
            return LoadAssembly(requestingAssembly);
        }

        /// <summary>
        /// Get the absolute location of the assembly. 
        /// At that point it only works on the root of the dtm directory or on the assembly root!
        /// 
        /// The assembly do not needed by the dtm host or is located in a culture sub directory.
        /// An exception will break the application!
        /// </summary>
        /// <returns>loaded assembly</returns>
        private Assembly LoadAssembly(AssemblyName asmName)
        {
            var log = KitLogger.GetErrorLogger();
            log.Info(string.Format(@"Resolve assembly: '{0}'", asmName));
            try
            {
                // Assembly.LoadFrom either returns an assembly or throws, so the null branch below
                // only logs.
                var asm = Assembly.LoadFrom(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), asmName.Name + ".dll"));

                if (asm == null)
                {
                    log.Info(string.Format(@"Could not load assembly: '{0}'", asmName));
                }
                else
                {
                    var msg = string.Format(@"Loaded assembly: '{0}' from '{1}'", asmName, asm.Location);
                    log.Info(msg);
                }
                return asm;
            }
            catch (Exception e)
            {
                var msg = string.Format(@"Exception while loading assembly: '{0}': ", asmName);
                log.Error(msg, e);
                // Returns null, so the CLR reports the load as failed and other resolve handlers
                // still run.
                return null;
            }
        }

        /// <summary>
        /// instantiates new kernel (method is only called once while startup)
        /// </summary>
        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            /* Connect the Business Object with the Kernel */
            // Create the localization manager. As Settings is set during startup
            // Use DTMLocation folder next to Dtm3CoreLib and look up localization files there            
            KernelConfiguration kernelConfiguration = new KernelConfiguration
            {
                DeviceType = Settings.DTMInformation.DtmDeviceTypes[0],
                Parameters = new Parameters(this),
                Functions = new Functions(this),
                Persistence = new LevelControlLib.Engine.Persistence(this),
                Documentation = Resolve<Documentation>(),
            };

            // Settings must already be populated here; MakeKernel relies on startup having set it
            // before the kernel is built.
            string pathToLocalizationFiles = Settings.LocalizationFilesPath.FullName;

            // Resources are looked up in two places: the folder of this assembly and the
            // configured localization path.
            LocalizationManager localizationManager = new LocalizationManager(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), pathToLocalizationFiles);
            
            // Only the first entry of DtmDeviceTypes is used as the device type.
            return new LevelControlLib.Engine.Kernel(this, kernelConfiguration, Settings.DTMInformation, Settings.DRASATORDevice,
                isBetaVersion: false, localization: localizationManager);
        }

        /// <summary>
        /// the own guid of the dtm class
        /// </summary>
        /// <returns>string with proper formate from const value GUID</returns>
        protected override Guid MyGuid()
        {
            return GUID;
        }

        /// <summary> Der GUID der Klasse </summary>
        private static Guid GUID => new Guid("f5d20224-2c65-4b35-a58e-978cbc6e1f09");

        /// <summary>
        /// Runs during COM registration and adds the DTM and device categories under the class
        /// GUID, so an FDT frame can list this driver.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            Util.COMRegister(GUID,
                new[] { UUId.CatDTM,
                UUId.CatDevice });
        }

        /// <summary>
        /// Removes the registration made by RegisterServer for the same GUID.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            Util.COMUnregister(GUID);
        }

        /// <summary>
        /// Methode, um die DTM-Dienste zu registrieren.
        /// </summary>
        public override void InitializeContainer()
        {
            // The base registrations must run first; Documentation is added afterwards so that
            // MakeKernel can resolve it.
            base.InitializeContainer(); // hier müssen die Basisklassen mit aufgerufen werden
            RegisterTypeSingleton<Documentation, Documentation>();
        }
    }

    public class Functions : DRASATOR.LevelControlLib.Parameter.Functions
    {
        public Functions(DTMBObase bo) : base(bo)
        {
        }

        #region Override OCX's Program Ids

        /// <summary>
        /// An empty ProgId means this function has no control in this driver. Only the parameter
        /// dialog, print control and enhanced GUI have one, and each must match the ProgId
        /// attribute of its class in the OCX namespace.
        /// </summary>
        protected override string OCXProgIDPumpStatus => "";

        protected override string OCXProgIDTrendView => "";

        protected override string OCXProgIdDateTimeSelector => "";

        protected override string OCXProgIdLoadSpectrum => "";

        protected override string OCXProgIdMessages => "";

        protected override string OCXProgIdAlertsDialog => "";

        protected override string OCXProgIdHMIControl => "";

        protected override string OCXProgIdParameterComparer => "";

        protected override string OCXProgIdParameterDialog => "DRASATOR.CL30-Parameter-OCX";

        protected override string OCXProgIdAlternativeSetpoint => "";

        protected override string OCXProgIdRootmenuSettings => "";

        protected override string OCXDTM2PrintControl => "DRASATOR.CL30-DTM2PrintControl-OCX";

        protected override string OCXEnhancedDTMGUI => "DRASATOR.CL30-DTM2GUI-OCX";

        protected override string OCXProgIDHMISimulator => "";
        protected override string OCXProgIDOperationHistory => "";
        protected override string OCXProgIDExportHistograms => "";

        #endregion Override OCX's Program Ids

        protected override bool OnCanExecute(Function function)
        {
            // Every function shares the kernel's single CanFunctionExecute flag; there is no check
            // for each function.
            return BO.Kernel.CanFunctionExecute;
        }

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The base setup runs first, and the validity flags set below override what it sets.
            base.OnSetDevice(devicetype);

            // The values are copied into a new list first, so the loop walks a snapshot instead of
            // List itself while it changes function flags and standard settings.
            var functionList = new ArrayList(List.Values);
                    functionList.Cast<Function>().ToList().ForEach(function =>
                  {
                      // Ids that have no case keep the state the base set; RootMenu is listed only
                      // to make clear it is left unchanged.
                      switch (function.FunctionId)
                      {
                          #region Functions

                          case (int)RootMenuFunctions.HistoryFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.SystemFailureHistoryFunc:
                              function.IsValid = false;
                              break;
                              
                          case (int)RootMenuFunctions.ToggleUnitLineFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.DateTimeFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.ConfigureSDFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.ParameterComparerFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.ExportHistograms:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.HMIControlFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.OperationHistoryFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.PumpStatusFunc:
                          case (int)RootMenuFunctions.TrendViewFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.LoadSpectrumFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.MessagesFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.AlertsFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.AlternativeSetpointFunc:
                              function.IsValid = false;
                              break;
                          case (int)RootMenuFunctions.HMISimulatorFunc:
                              function.IsValid = false;
                              break;

                          case (int)RootMenuFunctions.FlowDimensionsFunc:
                              // since not available described since version 1.1.1/1.2.1 of the manual (not (yet) in interactive main menu)
                              function.IsValid = false;
                              break;

                          #endregion

                          #region Menu Entries

                          // Print submenu is set to Standard function and the child functions are set to false.
                          case (int)RootMenuFunctions.PrintConfigSubMenu:
                              // The two report children are taken out of the standard set while
                              // the print submenu itself is made standard.
                              SetFunctionToStandard((int)RootMenuFunctions.CreateMonitoringReportFunc, false);
                              SetFunctionToStandard((int)RootMenuFunctions.CreateShortProtocolFunc, false);
                              function.IsStandard = true;
                              break;
                          case (int)RootMenuFunctions.RootMenu:
                              //Always shown
                              break;
                          #endregion
                      }
                  });
            // Always reports success; nothing in the loop can make it return false.
            return true;
        }
    }

    public class Parameters : ParametersNew
    {
        public Parameters(DTMBObase bo) : base(bo)
        {
        }

        public override string OnExportedVariables()
        {
            // Only the first directly connected device instance is exported. When there is none,
            // the result is an empty string, not an empty root element.
            var port1Device = ParameterManager.DeviceInstances.FirstOrDefault(
                di => di.IsDirectlyConnected);

            if (port1Device != null)
            {
                var sb = new System.Text.StringBuilder();
                sb.Append(@"<fdt:DtmVariables name=""ParaRoot"" descriptor=""root of parameters"">");
                IReadOnlyDictionary<ParameterDescriptor, object> parameters =
                    ParameterManager.GetParametersWithValuesFromGlobalInstanceDataSet(
                        port1Device);
                foreach (var currentParameter in parameters)
                {
                    // Each parameter produces one DtmVariable, in the order the dictionary
                    // enumerates them.
                    sb.Append(FdtXmlVariable(currentParameter.Key, currentParameter.Value));
                }
                sb.Append(@"</fdt:DtmVariables>");
                return sb.ToString();
            }

            return string.Empty;
        }

        private static string FdtXmlVariable(ParameterDescriptor parameterDescriptor, object value)
        {
            // MenuNumber and the value are escaped before they are placed into the XML.
            // Example: menu number " 1.2 " and value 5 give name="1.2" and string="5".
            return string.Format(@"<fdt:DtmVariable name=""{0}"">",
                System.Security.SecurityElement.Escape(parameterDescriptor.MenuNumber.Trim())) +
                @"<fdt:Value>" +
                string.Format(@"<fdt:Display string=""{0}""/>", System.Security.SecurityElement.Escape(Convert.ToString(value))) +
                @"</fdt:Value>" +
                "</fdt:DtmVariable>";
        }
    }
}

namespace DRASATOR.CL30.OCX
{
    [Guid("5b3cc0fb-bbf3-4357-900a-ea14c5c7e003")]
    [ProgId("DRASATOR.CL30-DTM2GUI-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class DTM2GUI : Dtm3Gui
    {
        protected override void OnInit(int functionId)
        {
            var bo = DTM as DRASATOR.LevelControlLib.DTMBO;
            if (bo != null)
            {
                // These Config paths are filled only when DTM is a DTMBO, and they must be set
                // before base.OnInit, which runs afterwards. Otherwise Config keeps its previous
                // values.
                Config.Installpath = bo.Settings.InstallPath.FullName;
                Config.FirmwareDirectory = bo.Settings.DtmFileSettings.FirmwareDirectory.FullName;
                Config.DataDirectory = bo.Settings.DataPath.FullName;
                Config.FirmwareZipfilePrefix = bo.Settings.FirmwareZipfilePrefix;
                Config.UnpackedFirmwareDirectory = bo.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName;
                Config.XSLPrintStyleFile = bo.Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
                Config.XSLParameterComparisonFile = bo.Settings.DtmFileSettings.XSLParameterComparisonFile.FullName;
                // The manual file depends on the kernel's localization, so Kernel must already
                // exist when OnInit is called.
                Config.ManualFile = bo.Settings.DtmFileSettings.GetManualFile(bo.Kernel.Localization).FullName;
                Config.DRASATORLogoIconFile = bo.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
            }
            base.OnInit(functionId);
        }
    }

    [Guid("82f9472d-e731-43cc-a1ea-a7dac6c796aa")]
    [ProgId("DRASATOR.CL30-DTM2PrintControl-OCX")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class DTM2PrintControl : DRASATOR.LevelControlLib.OCX.EnhancedDTMGUI.DTM2PrintControl
    {
        public DTM2PrintControl(ILocalizationManager localization) : base(localization)
        {
        }
    }

    [Guid("20de9c14-89d2-4926-83dd-206ad8f9cfb9")]
    [ProgId("DRASATOR.CL30-Parameter-OCX")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ParameterControl : NavigationControl
    {
    }
}
