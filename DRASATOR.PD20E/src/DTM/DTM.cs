/*
 * Connects a device-specific FDT DTM to the shared LevelControlLib engine and exposes it to COM.
 * The DTM class builds its kernel from a configuration that combines this file's Parameters and
 * Functions, the engine's Persistence, a container-resolved Documentation singleton and a
 * localization manager. Between the base class's register and unregister calls, it also resolves
 * missing assemblies from its own folder. Functions trims the inherited function set when a device
 * is assigned and maps some user-interface slots to the ProgIds of this program's COM controls.
 * Parameters turns the values of the directly connected device into FDT variable XML.
 */
namespace DRASATOR.PD20E.DTM
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;

    using IDTMLib.DtmInformation;
    using DRASATOR.BusinessModel;
    using DRASATOR.BusinessModel.Parameter;
    using DRASATOR.DeviceDescription;
    using DRASATOR.LevelControlLib.Configuration;
    using DRASATOR.LevelControlLib.Engine;
    using DRASATOR.LevelControlLib.Parameter;

    using Ixmetia.Common.Localization;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.COMUtil;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.DTMKit.FDT;
    using Ixmetia.DTMKit.Trace;
    using Documentation = DRASATOR.LevelControlLib.Parameter.Documentation;
    using Persistence = DRASATOR.LevelControlLib.Engine.Persistence;

    /// <summary>
    /// The DTM component that implements our DTMBO base.
    /// </summary>
    [ComVisible(true)]
    [ProgId("DRASATOR.PD20E-DTM")]
    [DtmIdentification(131076)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("34bfa61c-d456-41f5-906d-28e3ceceece4")]
    public class DTM : DRASATOR.LevelControlLib.DTMBO
    {
        /// <summary>
        /// Holds the simple names this instance has already tried to resolve, compared
        /// case-sensitively by the default string comparer. Entries are never removed, so each name
        /// gets one load attempt per DTM instance. A later request for the same name, including one
        /// raised while that name's LoadFrom is still running, gets null instead of another
        /// attempt.
        /// </summary>
        readonly HashSet<string> mTriedAssemblies = new HashSet<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DTM"/> class or of derived types.
        /// Ctor.
        /// </summary>
        public DTM()
        {
        }

        /// <summary>
        /// Called by the base class to order derived classes to connect
        /// to the app domain event assembly resolve.
        /// </summary>
        protected override void RegisterToAssemblyResolveEvent()
        {
            // Subscribed per instance; UnregisterFromAssemblyResolveEvent detaches it when the DTM is released.
            AppDomain.CurrentDomain.AssemblyResolve += this.CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Removes the same instance-bound handler that RegisterToAssemblyResolveEvent added;
        /// delegate equality on target and method makes the removal match. Without it, the static
        /// AppDomain event keeps referencing and calling this instance.
        /// </summary>
        protected override void UnregisterFromAssemblyResolveEvent()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= this.CurrentDomain_AssemblyResolve;
        }

        private bool IsResourceSatelliteAssemmbly(AssemblyName assemblyName)
        {
            // Lower-cases the simple name before the suffix test, so both "Foo.resources" and
            // "Foo.Resources" are skipped, and so is any name that merely ends in those letters,
            // such as "MyResources".
            return assemblyName.Name.ToLowerInvariant().EndsWith("resources");
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName asmName = new AssemblyName(args.Name);
            // Satellite resource requests are declined so resource lookup continues with its own
            // fallback. Names already tried are declined so that a failed or reentrant load is not
            // attempted twice.
            if (this.IsResourceSatelliteAssemmbly(asmName) || this.mTriedAssemblies.Contains(asmName.Name))
            {
                return null;
            }

            // The name is recorded before loading, so the guard above already applies if LoadFrom
            // raises another resolve request for the same name.
            this.mTriedAssemblies.Add(asmName.Name);
            return this.LoadAssembly(asmName);
        }

        private Assembly LoadAssembly(AssemblyName asmName)
        {
            // Logs both the attempt and its outcome through the error logger, successes at Info
            // level.
            KitLogger errLogger = KitLogger.GetErrorLogger();
            errLogger.Info(string.Format("Resolve assembly: '{0}'", asmName));
            try
            {
                Assembly asm = Assembly.LoadFrom(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), asmName.Name + ".dll"));
                if (asm == null)
                {
                    errLogger.Info(string.Format("Could not load assembly: '{0}'", asmName));
                }
                else
                {
                    string logstr = string.Format("Loaded assembly: '{0}' from '{1}'", asmName, asm.Location);
                    errLogger.Info(logstr);
                }

                return asm;
            }
            catch (Exception exc)
            {
                string logstr = string.Format("Exception while loading assembly: '{0}': ", asmName);
                errLogger.Error(logstr, exc);
                // Returns null, so the CLR reports the load as failed and other resolve handlers
                // still run.
                return null;
            }
        }

        /// <summary>
        /// Creates a new Kernel instance.
        /// </summary>
        /// <returns>The instance.</returns>
        protected override Ixmetia.DTMKit.Engine.Kernel MakeKernel()
        {
            KernelConfiguration kernelConfiguration = new KernelConfiguration();
            DTMInformation dtmInfo = this.Settings.DTMInformation;
            // Takes the first device type from the DTM information; an empty device type
            // collection makes this indexing throw.
            kernelConfiguration.DeviceType = dtmInfo.DtmDeviceTypes[0];
            kernelConfiguration.Parameters = new Parameters(this);
            kernelConfiguration.Functions = new Functions(this);
            kernelConfiguration.Persistence = new Persistence(this);
            // Resolves through the singleton registration added in InitializeContainer, so the
            // kernel shares the one Documentation instance of this DTM's container.
            kernelConfiguration.Documentation = this.Resolve<Documentation>();

            string localizationDir = this.Settings.LocalizationFilesPath.FullName;

            // Built from the install folder of this assembly and the configured localization
            // folder, and handed to the kernel as its localization manager.
            LocalizationManager localizationManager = new LocalizationManager(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                localizationDir);

            // The kernel receives this DTM, the prepared configuration, the same DTMInformation
            // that supplied the device type, and the configured device.
            return new LevelControlLib.Engine.Kernel(
                this,
                kernelConfiguration,
                dtmInfo,
                this.Settings.DRASATORDevice,
                false,
                localizationManager);
        }

        /// <summary>
        /// Returns DTM specific GUID.
        /// </summary>
        /// <returns>Desired GUID.</returns>
        protected override Guid MyGuid()
        {
            return GUID;
        }

        /// <summary>
        /// Must stay equal to the Guid attribute on the class, because MyGuid and both COM
        /// registration functions use this value rather than the attribute.
        /// </summary>
        private static Guid GUID
        {
            get
            {
                return new Guid("34bfa61c-d456-41f5-906d-28e3ceceece4");
            }
        }

        /// <summary>
        /// Registers this component with the Component Category Manager, among
        /// other things.
        /// </summary>
        /// <param name="t">Unused.</param>
        [ComRegisterFunction]
        public static void RegisterServer(Type t)
        {
            // get the DTM category
            // get the Device category
            Util.COMRegister(GUID, new Guid[] { UUId.CatDTM, UUId.CatDevice });
        }

        /// <summary>
        /// Unregisters this component with the Component Category Manager, among
        /// other things.
        /// </summary>
        /// <param name="t">Unused.</param>
        [ComUnregisterFunction]
        public static void UnregisterServer(Type t)
        {
            // Removes the registration that RegisterServer made under the same GUID.
            Util.COMUnregister(GUID);
        }

        /// <summary>
        /// Register services.
        /// </summary>
        public override void InitializeContainer()
        {
            base.InitializeContainer();
            // Runs after the base registrations; MakeKernel resolves Documentation through this
            // registration as one shared instance.
            this.RegisterTypeSingleton<Documentation, Documentation>();
        }
    }

    /// <summary>
    /// Functions offered by the DTM.
    /// </summary>
    public class Functions : LevelControlLib.Parameter.Functions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Functions"/> class.
        /// </summary>
        /// <param name="bo">Parent DTM.</param>
        public Functions(DTMBObase bo)
            : base(bo)
        {
        }

        /// <inheritdoc />
        protected override string OCXProgIDPumpStatus
        {
            // Of the user-interface ProgIds in this class, only the parameter dialog, print
            // control and enhanced GUI entries are non-empty. Each of those three equals the
            // ProgId attribute of a control class in this program.
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIDTrendView
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdDateTimeSelector
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdLoadSpectrum
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdMessages
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdAlertsDialog
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdHMIControl
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdParameterComparer
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdParameterDialog
        {
            // Matches the ProgId on ParameterControl; renaming one without the other leaves this
            // string pointing at no class of this program.
            get { return "DRASATOR.PD20E-Parameter-OCX"; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdAlternativeSetpoint
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIdRootmenuSettings
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXDTM2PrintControl
        {
            // Matches the ProgId on DTM2PrintControl and must change together with it.
            get { return "DRASATOR.PD20E-DTM2PrintControl-OCX"; }
        }

        /// <inheritdoc />
        protected override string OCXEnhancedDTMGUI
        {
            // Matches the ProgId on DTM2GUI and must change together with it.
            get { return "DRASATOR.PD20E-DTM2GUI-OCX"; }
        }

        /// <inheritdoc />
        protected override string OCXProgIDHMISimulator
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIDOperationHistory
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        protected override string OCXProgIDExportHistograms
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Return Availability of Methode.
        /// </summary>
        /// <param name="function">The Function to test for availability.</param>
        /// <returns>The Boolean that signifies if a function can be executed.</returns>
        protected override bool OnCanExecute(Function function)
        {
            // Ignores which function is asked about: every function is available exactly when the
            // kernel's CanFunctionExecute flag is set.
            return this.BO.Kernel.CanFunctionExecute;
        }

        /// <summary>
        /// Hides or shows functions from the function manager.
        /// </summary>
        /// <param name="devicetype">The device type.</param>
        /// <returns>Always <c>true</c>.</returns>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // Runs the base first so its validity settings exist, then overrides them for this
            // device.
            base.OnSetDevice(devicetype);

            //Check each function
            ArrayList list = new ArrayList(this.List.Values);
            // Iterates over an ArrayList copy of the values, so the loop is not enumerating the
            // live collection while SetFunctionToStandard changes functions.
            foreach (Function function in list)
            {
                // Every listed ID except 19 and 20 is marked invalid. For 20, IDs 10 and 11 lose
                // standard status and 20 becomes standard. ID 19 and any unlisted ID keep what the
                // base set.
                switch (function.FunctionId)
                {
                    case 1005:
                        function.IsValid = false;
                        break;
                    case 1009:
                        function.IsValid = false;
                        break;
                    case 1001:
                        function.IsValid = false;
                        break;
                    case 1003:
                        function.IsValid = false;
                        break;
                    case 1002:
                        function.IsValid = false;
                        break;
                    case 15:
                        function.IsValid = false;
                        break;
                    case 16:
                    case 17:
                    case 18:
                        function.IsValid = false;
                        break;
                    case 12:
                    case 13:
                        function.IsValid = false;
                        break;
                    case 14:
                        function.IsValid = false;
                        break;
                    case 1004:
                        function.IsValid = false;
                        break;
                    case 1007:
                        function.IsValid = false;
                        break;
                    case 1008:
                        function.IsValid = false;
                        break;
                    case 20:
                        this.SetFunctionToStandard(10, false);
                        this.SetFunctionToStandard(11, false);
                        function.IsStandard = true;
                        break;
                    case 1006:
                        function.IsValid = false;
                        break;
                    case 1010:
                        function.IsValid = false;
                        break;
                    case 19:
                        break;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Provides the parameters from the model to the display.
    /// </summary>
    public class Parameters : ParametersNew
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Parameters"/> class.
        /// </summary>
        /// <param name="bo">Parent DTM.</param>
        public Parameters(DTMBObase bo)
            : base(bo)
        {
        }

        /// <summary>
        /// Exports the parameters of the directly connected device as FDT variables.
        /// </summary>
        /// <returns>The XML String.</returns>
        public override string OnExportedVariables()
        {
            // Exports only the first directly connected instance; with none, the result is an
            // empty string rather than an empty root element.
            DeviceInstance directlyConnectedInstance =
                this.ParameterManager.DeviceInstances.FirstOrDefault(di => di.IsDirectlyConnected);

            if (directlyConnectedInstance != null)
            {
                // Values come from the global instance data set for that instance, one pair per
                // parameter descriptor, and each pair becomes one variable element in enumeration
                // order.
                var dsParameters = this.ParameterManager.GetParametersWithValuesFromGlobalInstanceDataSet(
                    directlyConnectedInstance);

                StringBuilder builder = new StringBuilder();

                builder.Append("<fdt:DtmVariables name=\"ParaRoot\" descriptor=\"root of parameters\">");

                foreach (KeyValuePair<ParameterDescriptor, object> parameterDescrValueKeyPair in dsParameters)
                {
                    builder.Append(FdtXmlVariable(parameterDescrValueKeyPair.Key, parameterDescrValueKeyPair.Value));
                }

                builder.Append("</fdt:DtmVariables>");

                return builder.ToString();
            }

            return string.Empty;
        }

        private static string FdtXmlVariable(ParameterDescriptor parameterDescriptor, object value)
        {
            // Trims the menu number and escapes both attribute values with SecurityElement.Escape.
            // Example: menu number " 2.1 " with value 7 gives <fdt:DtmVariable
            // name="2.1"><fdt:Value><fdt:Display string="7"/></fdt:Value></fdt:DtmVariable>. A
            // null value becomes an empty string, and numbers are formatted with the current
            // culture.
            return
                string.Format("<fdt:DtmVariable name=\"{0}\">", SecurityElement.Escape(parameterDescriptor.MenuNumber.Trim())) +
                "<fdt:Value>" +
                string.Format("<fdt:Display string=\"{0}\"/>", SecurityElement.Escape(Convert.ToString(value))) +
                "</fdt:Value>" + "</fdt:DtmVariable>";
        }
    }
}
