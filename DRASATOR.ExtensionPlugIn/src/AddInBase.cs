/*
 * Abstract base for a host add-in that connects the host UI kernel to an automatic device scan
 * service, a web service manager and a DTM extension manager. Initialize must run first. It checks
 * the host version, lets the subclass set up through InitInternal and RegisterEventHandlers,
 * copies registry settings into the static Configurations, and then builds the services; Unload
 * undoes this. While a project loads, BeforeOpenProject switches the manager to LoadProject, so
 * AddProjectNodeAsync only records added nodes. OpenProjectAsync then registers those nodes,
 * resets the manager to NewProject and moves matching devices onto the high-level channel.
 */
namespace DRASATOR.ExtensionPlugIn
{
	using DRASATOR.ExtensionPlugIn.AutomaticScan;
	using DRASATOR.ExtensionPlugIn.ComInterfaces;
	using DRASATOR.ExtensionPlugIn.DTMExtensions;
	using DRASATOR.IDTMLib.Channels;
	using DRASATOR.IDTMLib.Protocols;
	using Quanevel.PlugInHelper;
	using PWID;
	using PWID.Classes;
	using PWID.Enumerations;
	using PWID.Interfaces;
	using PWUtil5;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Threading.Tasks;
	using Ixmetia.Common.Localization;

	public abstract class AddInBase : clsPWBase
	{
		public const string QuaneVelRegistryPath = @"Software\QuaneVel\QuaneVel 5.0\";
		public const string ExtensionSettingsRegistrySection = "ExtensionSettings";
		private const string COMPortsRegistrySection = "COMPorts";
		private const string AutoScanAtQuanevelStartRegistryName = "AutoScanAtQuanevelStart";
		private const string StopAutoScanAfterFirstDetectedDeviceRegistryName = "StopAutoScanAfterFirstDetectedDevice";
		protected const string NAME_EXTENSION_PLUGIN = "DRASATOR Extension PlugIn";
		protected const string DESCRIPTION_EXTENSION_PLUGIN = @"DRASATOR Extension PlugIn";
		protected const string VERSION_EXTENSION_PLUGIN = @"1.0.0";
		protected const string COMPANY_EXTENSION_PLUGIN = @"DRASATOR";

		protected const string MENU_ID_AUTOMATIC_SCAN = "AutomaticScan";
		protected const string MENU_ID_DEVICE_ASSISTANT = "DrasatorDeviceAssistant";
		protected const string MENU_ID_UPDATE_CHECK = "DrasatorUpdateCheck";
		private const string RegistryNameCOMPort = "COMPort";

		protected IQuaneVelUIKernel QuaneVelUIKernel;
		protected IQuaneVelKernel QuaneVelKernel;
		protected IQuaneVelProject QuaneVelProject;
		/// <summary>
		/// Defaults to LCID 1033 (English, United States).
		/// </summary>
		protected CultureInfo QuaneVelUICulture = new CultureInfo(1033);

		protected AutomaticScanService AutomaticScanService { get; private set; }

		protected ServiceStack.WebServiceManager WebServiceManager { get; private set; }

		public DTMExtensionManager DTMExtensionManager { get; protected set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="AddInBase"/> class.
		/// </summary>
		public AddInBase()
		{
			// Stays null until Initialize reads the entry assembly version.
			this.QuanevelVersion = null;

			this.Localization = new LocalizationManager(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Configurations.GetLocalizationPath());
		}

		public ILocalizationManager Localization { get; }

		protected async Task AddProjectNodeAsync(string id)
		{
			// Under NewProject a node is registered at once; under LoadProject it is only
			// recorded, and OpenProjectAsync registers it later.
			switch (this.DTMExtensionManager.Action)
			{
				case QuanevelAction.NewProject:
					await this.DTMExtensionManager.RegisterDTMAsync(id).ConfigureAwait(false);
					break;
				case QuanevelAction.LoadProject:
					this.DTMExtensionManager.AddUnregisteredDtm(id);
					break;
				default:
					// Any other Action value is rejected.
					throw new ArgumentOutOfRangeException();
			}
		}

		protected async Task RemoveProjectNodeAsync(string id)
		{
			// Forces NewProject so that nodes added after a removal are registered immediately
			// instead of being deferred.
			this.DTMExtensionManager.Action = QuanevelAction.NewProject;
			await this.DTMExtensionManager.UnregisterDTMAsync(id).ConfigureAwait(false);
		}

		protected async Task OpenProjectAsync()
		{
			try
			{
				if (this.DTMExtensionManager.UnregisteredDtms.Length != 0)
				{
					// Each deferred node is registered and then has its parameter dialog opened,
					// one node at a time.
					foreach (var nodeId in this.DTMExtensionManager.UnregisteredDtms)
					{
						await this.DTMExtensionManager.RegisterDTMAsync(nodeId).ConfigureAwait(false);
						await this.DTMExtensionManager.OpenDeviceDtmParameterDialogAsync(nodeId).ConfigureAwait(false);
					}
				}
			}
			finally
			{
				// Runs even if a registration or dialog throws, so a failed load never leaves the
				// manager in LoadProject with stale ids. After such a failure the exception skips
				// the channel reassignment below.
				this.DTMExtensionManager.Action = QuanevelAction.NewProject;
				this.DTMExtensionManager.ClearUnregisteredDtms();
			}

			await this.ReassignChannelAfterProjectLoadAsync().ConfigureAwait(false);
		}

		protected void BeforeOpenProject()
		{
			// Clears ids left from an earlier load so that only this project's nodes are replayed
			// in OpenProjectAsync.
			this.DTMExtensionManager.Action = QuanevelAction.LoadProject;
			this.DTMExtensionManager.ClearUnregisteredDtms();
		}

		protected void BeforeNewProject()
		{
			this.DTMExtensionManager.ClearUnregisteredDtms();
		}

		protected bool Initialize(IQuaneVelUIKernel kernel)
		{
			this.QuanevelVersion = GetQuaneVelVersion();
			// Assembly.GetEntryAssembly returns null when the process was not started from a
			// managed executable, and here that aborts initialization with an exception instead of
			// returning false.
			if (this.QuanevelVersion == null)
			{
				throw new Exception("Can't identify the QuaneVel version where the Plug-In is running!");
			}

			this.QuaneVelUIKernel = kernel;
			this.InitInternal(this.QuaneVelUIKernel);
			this.RegisterEventHandlers();
			// Settings are loaded before AutomaticScanService is created, so the scan sees the
			// registry values.
			this.LoadSettingsFromRegistry();
			// The services receive QuaneVelKernel and QuaneVelProject as they stand after
			// InitInternal has returned.
			this.AutomaticScanService = new AutomaticScanService(this.QuaneVelKernel, this.QuaneVelUIKernel, this);
			this.WebServiceManager = new ServiceStack.WebServiceManager(this.QuaneVelProject);
			this.WebServiceManager.StartService();
			// Built last because it needs the scan service; GUI-thread work goes through the
			// kernel's invoker.
			this.DTMExtensionManager = new DTMExtensionManager(this as IQuaneVelAddinKernel, this.QuaneVelKernel, new QuanevelInvokeAdapter(kernel.GUIThreadInvoker), this.AutomaticScanService);
			return true;
		}

		protected bool Unload()
		{
			this.UnregisterEventHandlers();

			// Null-conditional calls let Unload run after an Initialize that threw partway.
			this.DTMExtensionManager?.Dispose();
			this.WebServiceManager?.StopService();
			this.DTMExtensionManager = null;
			this.QuaneVelKernel = null;
			this.QuaneVelUIKernel = null;
			this.QuaneVelProject = null;

			return true;
		}

		protected async Task InitializeFinishedAsync()
		{
			// Direct mode means the host has exactly one add-in loaded.
			if (this.IsQuanevelDirectMode())
			{
				this.QuanevelMode = QuanevelStartMode.Direct;

				// Disable all Quanevel menus in "Direct Mode"
				await EnableDisableAllQuanevelMenusAsync(false);
				// In direct mode the scan always starts, whatever
				// DoAutomaticScanAfterQuanevelStart says.
				this.AutomaticScanService.StartAutomaticScan();
			}
			else
			{
				if (Configurations.DoAutomaticScanAfterQuanevelStart)
				{
					// Start AutomaticScan in "Connected Mode"
					this.AutomaticScanService.StartAutomaticScan();
				}
			}
		}

		protected Version QuanevelVersion { get; set; }

		protected static Version GetQuaneVelVersion()
		{
			Assembly assembly = Assembly.GetEntryAssembly();
			if (assembly != null)
			{
				return assembly.GetName().Version;
			}

			return null;
		}

		public QuanevelStartMode QuanevelMode { get; set; }

		public void LoadSettingsFromRegistry()
		{
			string doAutomaticScanAfterQuanevelStartValue = clsRegistry.GetSettingExt(QuaneVelRegistryPath, ExtensionSettingsRegistrySection, AutoScanAtQuanevelStartRegistryName, string.Empty);
			string stopAutomaticScanAfterFirstDetectedDeviceValue = clsRegistry.GetSettingExt(QuaneVelRegistryPath, ExtensionSettingsRegistrySection, StopAutoScanAfterFirstDetectedDeviceRegistryName, string.Empty);
			string defaultComPort = DeviceAndComPortDetector.ReadDefaultComPortFromRegistry();

			Dictionary<string, string> com_ports = this.GetCOMPortsFromRegistry();

			// An empty string means the value is absent, so the default stays. bool.Parse accepts
			// only "true" or "false" (case-insensitive) and throws FormatException otherwise.
			if (!string.IsNullOrEmpty(doAutomaticScanAfterQuanevelStartValue))
			{
				Configurations.DoAutomaticScanAfterQuanevelStart = bool.Parse(doAutomaticScanAfterQuanevelStartValue);
			}

			if (!string.IsNullOrEmpty(stopAutomaticScanAfterFirstDetectedDeviceValue))
			{
				Configurations.StopAutomaticScanAfterFirstDetectedDevice = bool.Parse(stopAutomaticScanAfterFirstDetectedDeviceValue);
			}

			if (!string.IsNullOrEmpty(defaultComPort))
			{
				Configurations.DefaultCOMPort = defaultComPort;
			}

			// Cleared before refilling so that ports removed from the registry are also dropped
			// here.
			Configurations.COMPorts.Clear();
			foreach (KeyValuePair<string, string> item in com_ports)
			{
				Configurations.COMPorts.Add(item.Key, item.Value);
			}
		}

		private Dictionary<string, string> GetCOMPortsFromRegistry()
		{
			// Reads COMPort1, COMPort2 and so on until the first empty value. For example,
			// COMPort1=COM3 and COMPort2=COM5 with no COMPort3 yields two entries, and a COMPort4
			// after that gap is never read. The key path nests ExtensionSettings under the base
			// path, unlike the other settings.
			int i = 1;
			Dictionary<string, string> com_ports = new Dictionary<string, string>();
			string value;
			do
			{
				value = clsRegistry.GetSettingExt(QuaneVelRegistryPath + ExtensionSettingsRegistrySection, COMPortsRegistrySection, RegistryNameCOMPort + i.ToString(), string.Empty);
				if (!string.IsNullOrEmpty(value))
				{
					com_ports.Add(RegistryNameCOMPort + i.ToString(), value);
				}

				i++;
			}
			while (!string.IsNullOrEmpty(value));

			return com_ports;
		}

		protected internal async Task EnableDisableAllQuanevelMenusAsync(bool enable)
		{
			var xml = GetEnableDisableQuanevelMenusXml(enable);
			// Wraps the kernel's Begin/End parameter call in a Task and discards the returned
			// bool.
			await PlugInHelper.BeginEndInvokeAsync<bool>(
				(asyncCallback, state) => this.QuaneVelUIKernel.ProgramParameter.BeginSetParameter(clsGuid.GetGuid(false), xml, asyncCallback, state),
				asyncResult => this.QuaneVelUIKernel.ProgramParameter.EndSetParameter(asyncResult)).ConfigureAwait(false);
		}

		protected bool IsQuanevelDirectMode()
		{
			// A null collection counts as connected mode.
			var addins = this.QuaneVelUIKernel.AddinCollection;
			if (addins != null && addins.Count == 1)
			{
				return true;
			}

			return false;
		}

		private async Task ReassignChannelAfterProjectLoadAsync()
		{
			IQuaneVelProjectNode[] commNodes = PlugInHelper.GetRootNodes(this.QuaneVelProject);
			foreach (IQuaneVelProjectNode commNode in commNodes)
			{
				// Only communication nodes with a low-level channel node that has at least one
				// child are considered.
				var lowLevelChannelNode = PlugInHelper.GetChannelNodeWithChild(commNode, ChannelConfig.LowLevelChannelName);
				if (lowLevelChannelNode == null)
				{
					continue;
				}

				if ((lowLevelChannelNode.Children?.Count ?? 0) == 0)
				{
					continue;
				}

				var firstDtmNode = lowLevelChannelNode.Children.First();
				// Only the first child and its first required protocol decide whether the node is
				// moved.
				var protocol = firstDtmNode.CatalogueObject.RequiredProtocols.First();

				// Guid.ToString gives a lowercase string without braces, so both sides are
				// uppercased and the protocol id has its braces removed. For example, "{ab12-…}"
				// becomes "AB12-…".
				var protocolGuid = ProtocolGuids.HighLeveGuid.ToString().ToUpper();
				if (protocol.Id.ToUpper().Replace("{", string.Empty).Replace("}", string.Empty) != protocolGuid)
				{
					continue;
				}

				IProjectLoad commNodeObject = null;
				var objectPointer = await commNode.GetObjectPointerAsync().ConfigureAwait(false);
				try
				{
					// A direct cast throws if the object does not implement IProjectLoad. It sits
					// inside try, so the pointer is still released.
					commNodeObject = (IProjectLoad)objectPointer;
					commNodeObject?.SetReassignChannelAllowed(true);

					var idtmId = firstDtmNode.Id;
					var highLevelChannelNode = PlugInHelper.GetChannelNode(commNode, ChannelConfig.HighLevelChannelName);
					var etmId = highLevelChannelNode.Id;

					// Moves the first device node from the low-level channel under the high-level
					// channel node. On failure a message is shown and the loop goes on with the
					// next node.
					if (!await this.QuaneVelProject.MoveProjectNodeAsync(idtmId, etmId).ConfigureAwait(false))
					{
						await this.QuaneVelUIKernel.ShowMessageBoxAsync(this, this.Localization.GetResString("MSG_TEXT_LOAD_PROJECT_FAILED"), this.Localization.GetResString("MSG_TITLE_LOAD_PROJECT_FAILED"), QuaneVelEnumMessageTypes.MbOk).ConfigureAwait(false);
					}
				}
				finally
				{
					// Withdraws the reassignment permission granted above before the object
					// pointer is released.
					commNodeObject?.SetReassignChannelAllowed(false);

					if (objectPointer != null)
					{
						await commNode.ReleaseObjectPointerAsync().ConfigureAwait(false);
					}
				}
			}
		}

		private static string GetEnableDisableQuanevelMenusXml(bool enable)
		{
			string intEnable = enable ? "1" : "0";
			// The status bar, the menu bar and the three toolbars all get the same 1/0 flag, while
			// classic view and maximized parameter windows are always set to 1.
			string enableDisableMenusXml = string.Format(@"<?xml version=""1.0""?>
<QuaneVel xmlns=""x-schema:QuaneVelProgramParameterSchema.xml"">
<Parameters>
<ShowStatusBar showStatusBar=""{0}""/>
<ShowMenuBar showMenuBar=""{1}""/>
<ShowToolbar name=""ID_MENU_DEVICE_MAIN"" showToolbar=""{2}""/>
<ShowToolbar name=""{3}"" showToolbar=""{4}""/>
<ShowToolbar name=""{5}"" showToolbar=""{6}""/>
<ClassicView classicView=""1""/>
<OpenParameterWindowsMaximized openParameterWindowsMaximized=""1""/></Parameters>
</QuaneVel>
", intEnable, intEnable, intEnable, QuaneVelEnumMenuTyp.EMTViewToolBarProject, intEnable, QuaneVelEnumMenuTyp.EMTViewToolBarElements, intEnable);
			return enableDisableMenusXml;
		}

		public abstract void ShowMessageBox(string title, string text);

		/// <summary>
		/// Called inside Initialize after QuaneVelUIKernel is set and before event handlers are
		/// registered.
		/// </summary>
		protected abstract void InitInternal(IQuaneVelUIKernel uiKernel);

		/// <summary>
		/// Called once in Initialize. UnregisterEventHandlers is the first step of Unload.
		/// </summary>
		protected abstract void RegisterEventHandlers();

		protected abstract void UnregisterEventHandlers();
	}
}
