/*
 * Adapts a communication DTM business object to the COM and plug-in interfaces used by the frame
 * and the extension plug-in, mostly by forwarding calls to the kernel, to the channel collection
 * or to services the plug-in injects. Once the kernel has been made, state changes drive a
 * remote-service endpoint, which is created on Configured and disposed on Zombie. DTM function
 * controls are created by reflection from a type name, docked into a control the caller supplies,
 * and tracked by function id until they are released. Automatic scan and project load calls go to
 * channel objects that are looked up on first use and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Windows.Forms;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Proxies;
using DRASATOR.DTMLib.Remoting;
using DRASATOR.DTMLib.Tracking;
using DRASATOR.IDTMLib.AutomaticScan;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.DTMExtension;
using DRASATOR.IDTMLib.DtmFunctions;
using DRASATOR.IDTMLib.Project;
using DRASATOR.IDTMLib.Tracking;
using DRASATOR.IDTMLib.Protocols;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using System.Runtime.InteropServices;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using Kernel = DRASATOR.DTMLib.Engine.Kernel;
using IAutomaticScan = DRASATOR.ExtensionPlugIn.ComInterfaces.IAutomaticScan;
using IProjectLoad = DRASATOR.ExtensionPlugIn.ComInterfaces.IProjectLoad;

#pragma warning disable 618

namespace DRASATOR.DTMLib
{
	/// <summary>
	/// Base class for DTM's with ActiveX CommDtm
	/// is derived from DTMBObase
	/// </summary>
	[ComVisible(true)]
	public abstract partial class DTMBOComm : DTMBObase, IDtmFunctions2, ISetExtensionPlugInCallback2, ISetExtensionPlugInCallback, IDtmCallback,
		IAutomaticScan, IProjectLoad, IConnectedChildDtmDetector, ITelemetryTrackerService, ISetAutomaticScanService, ISetShowDtmWindowService
	{
		/// <summary>
		/// Disposed when the DTM reaches the Unloaded state; it is created again each time the
		/// state becomes Configured.
		/// </summary>
		private IDisposable mRemoteService; // The remote service for DevComm
		/// <summary>
		/// Holds the channel collection cast to IAutomaticScan3. The AutomaticScan property fills
		/// it on first access.
		/// </summary>
		private IAutomaticScan3 mAutomaticScan;
		private DRASATOR.IDTMLib.Project.IProjectLoad mProjectLoad;
		/// <summary>
		/// Holds the controls shown through ShowDtmFunctionInControl, keyed by function id. An
		/// entry is removed only after its release succeeds, and adding an id that is already
		/// present throws.
		/// </summary>
		private Dictionary<int, DTMPO> mOpenDtmFunctions = new Dictionary<int, DTMPO>();

		/// <summary>
		/// Stays null until the plug-in sets it through ISetAutomaticScanService.
		/// </summary>
		public IAutomaticScanService AutomaticScanService { get; private set; }

		/// <summary>
		/// Stays null until the plug-in sets it through ISetShowDtmWindowService.
		/// </summary>
		public IShowDtmWindowService ShowDtmWindowService { get; private set; }

		#region Constructor

		public DTMBOComm()
					: base() { }

		#endregion

		#region Hooks
		/// <summary>
		/// Reports index 0 as the only enabled sub device.
		/// </summary>
		protected override int[] GetEnabledSubDeviceIndexes()
		{
			return new int[] { 0 };
		}

		protected override void OnAfterMakeKernel()
		{
			base.OnAfterMakeKernel();
			// The subscription is made here because the kernel exists only from this point on. It
			// is what lets the Configured and Zombie states create and dispose the remote
			// endpoint, and the handler is added each time this hook runs.
			this.Kernel.DTMStateChanged += OnDtmStateChanged;
		}

		private void OnDtmStateChanged(DTMState newState)
		{
			switch (newState)
			{
				case DTMState.Configured:
					CreateRemoteService();
					break;
				case DTMState.Zombie:
					// The field is left set after Dispose, so a later Configured replaces it
					// with a fresh endpoint.
					if (mRemoteService != null)
					{
						mRemoteService.Dispose();
					}

					break;
			}
		}

		/// <summary>
		/// Creates the endpoint only when the remote plug-in is installed; otherwise mRemoteService
		/// keeps whatever it held before. A RemotingException is logged and shown as a warning
		/// dialog instead of being propagated, so entering Configured continues without an
		/// endpoint.
		/// </summary>
		private void CreateRemoteService()
		{
			if (RemoteServiceHelper.IsRemotePluginInstalled)
			{
				try
				{
					// Creates the EndPoint for MessageProcessor
					mRemoteService = RemoteServiceHelper.CreateEndPoint(this.Kernel.Localization, this, SysTag, GetType());
				}
				catch (RemotingException rex)
				{
					this.mKernel.OnError(rex.Message, rex);
					this.mKernel.OnQuanevelWarningDialog(rex.Message, "Remote Plugin");
				}
			}
		}
		#endregion
		#region Implement ITelemetryTrackerService
		/// <summary>
		/// Every DTM instance returns the tracker of the shared singleton service.
		/// </summary>
		public ITelemetryTracker GetTelemetryTracker() => TelemetryTrackerService.Instance.GetTelemetryTracker();

		#endregion

		#region Implement interface ISetExtensionPluginCallback

		/// <summary>
		/// Stores the callback on the kernel. If the callback also implements
		/// IExtensionPlugInCallback5, it is handed the kernel's FDT container object. When Kernel
		/// is not the engine Kernel type, the value is dropped without notice.
		/// </summary>
		DRASATOR.IDTMLib.DTMExtension.IExtensionPlugInCallback ISetExtensionPlugInCallback.ExtensionPlugInCallBack
		{
			set
			{
				Kernel kernel = this.Kernel as Kernel;
				if (kernel != null)
				{
					kernel.ExtensionPlugInCallback = value;
					IExtensionPlugInCallback5 cb = value as IExtensionPlugInCallback5;
					if (cb != null)
						cb.SetFdtContainerObject(kernel.IFdtContainer);
				}
			}
		}

		void ISetExtensionPlugInCallback2.SetIGetExtensionPlugInCallBack(DRASATOR.IDTMLib.DTMExtension.IGetExtensionPlugInCallback getExtensionPlugInCallback)
		{
			Kernel kernel = this.Kernel as Kernel;
			if (kernel != null)
			{
				kernel.GetExtensionPlugInCallback = getExtensionPlugInCallback;
			}
		}

		/// <summary>
		/// Wraps the COM-typed callback in a proxy built with the kernel's error logger. The proxy
		/// then goes to the same kernel property that the managed setter above writes.
		/// </summary>
		void IDtmCallback.SetExtensionPlugInCallback(DRASATOR.ExtensionPlugIn.ComInterfaces.IExtensionPlugInCallback extensionPlugInCallback)
		{
			Kernel kernel = this.Kernel as Kernel;
			if (kernel != null)
			{
				kernel.ExtensionPlugInCallback = new ProxyExtensionPlugInCallbackPW5(extensionPlugInCallback, kernel.ErrorLogger);
			}
		}

		/// <summary>
		/// Wraps the COM-typed getter in a proxy that carries the kernel's error logger, mirroring
		/// ISetExtensionPlugInCallback2.
		/// </summary>
		void IDtmCallback.SetGetExtensionPlugInCallback(DRASATOR.ExtensionPlugIn.ComInterfaces.IGetExtensionPlugInCallback getExtensionPlugInCallback)
		{
			Kernel kernel = this.Kernel as Kernel;
			if (kernel != null)
			{
				kernel.GetExtensionPlugInCallback = new ProxyGetExtensionPlugInCallbackPW5(getExtensionPlugInCallback, kernel.ErrorLogger);
			}
		}

		void IDtmCallback.OnOnlineStateChanged(bool onlineState)
		{
			this.Kernel.OnOnlineStateChanged(onlineState);
		}

		/// <summary>
		/// Instantiates the named user control, fills the host control with it, records it under
		/// functionId and then initialises it with this DTM. Any failure is rethrown as a plain
		/// Exception whose message embeds the inner exception's text: an unresolvable type name, a
		/// control that lacks IDtmpoCommDtm, a duplicate functionId or an error from Init. A
		/// failure after Controls.Add leaves the control in the host.
		/// </summary>
		void IDtmFunctions.ShowDtmFunctionInControl(Control control, int functionId, string dtmFunctionFullQualifiedName)
		{
			try
			{
				DTMPO dtmFunction = this.CreateInstance<DTMPO>(dtmFunctionFullQualifiedName);

				if (dtmFunction == null)
				{
					// Reached when the type exists but is not a DTMPO, because CreateInstance
					// returns null from its as-cast.
					throw new Exception(string.Format("Can't create UserControl for type '{0}'.", dtmFunctionFullQualifiedName));
				}

				dtmFunction.Dock = DockStyle.Fill;
				control.Controls.Add(dtmFunction);
				mOpenDtmFunctions.Add(functionId, dtmFunction);

				((IDtmpoCommDtm)dtmFunction).Init(functionId, this);
			}
			catch (Exception ex)
			{
				throw (new Exception(string.Format("Can't create UserControl for type '{0}'. Exception: '{1}'.", dtmFunctionFullQualifiedName, ex)));
			}
		}

		/// <summary>
		/// Ignores unknown ids. The entry is removed only after PrepareToRelease succeeds, so a
		/// failing release keeps it registered and throws a wrapped Exception. The control itself
		/// stays in its host control.
		/// </summary>
		void IDtmFunctions.ReleaseDtmFunctionControl(int functionId)
		{
			if (mOpenDtmFunctions.ContainsKey(functionId))
			{
				var dtmFunction = mOpenDtmFunctions[functionId];

				try
				{
					((IDtmpoCommDtm) dtmFunction).PrepareToRelease();
					mOpenDtmFunctions.Remove(functionId);
				}
				catch (Exception ex)
				{
					throw (new Exception(string.Format("Can't release resources of dtm function '{0}'. Error: {1}.", functionId, ex)));
				}
			}
		}
		void IDtmFunctions.OpenDtmFunction(int functionId)
		{
			this.mKernel.OpenActiveXControlRequest(functionId);
		}
		/// <summary>
		/// Closing is not available through this interface, so every call throws
		/// NotSupportedException.
		/// </summary>
		void IDtmFunctions.CloseDtmFunction(int functionId)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Looks up the function by id and asks it to invoke. A missing function, or a false result
		/// from OnInvokeRequested, is reported only through the kernel's OnError and is never
		/// thrown to the caller.
		/// </summary>
		void IDtmFunctions2.ExecuteDtmFunction(int functionId)
		{
			var function = this.mKernel.Functions.List.Get(functionId);
			if (function != null)
			{
				bool isOnlineFunctionQueued = false;
				if (!function.OnInvokeRequested(functionId, ref isOnlineFunctionQueued))
					this.mKernel.OnError(string.Format("Invokerequest of function with function id '{0}' failed.", functionId));
			}
			else
			{
				this.mKernel.OnError(string.Format("Can't find function with function id '{0}'.", functionId));
			}
		}


		#endregion Implement interface ISetExtensionPluginCallback

		#region IAutomaticScan

		/// <summary>
		/// Treats the FDT channel collection of this DTM, reached through its IDtmChannel view, as
		/// the scan object. It is fetched and cast on first access, so a collection that is not
		/// IAutomaticScan3 throws an InvalidCastException at that point.
		/// </summary>
		private IAutomaticScan3 AutomaticScan
		{
			get
			{
				if (mAutomaticScan == null)
				{
					Jigfdt.Fdt100.IDtmChannel dtmChannel = this;
					mAutomaticScan = (IAutomaticScan3)dtmChannel.GetChannels();
				}
				return mAutomaticScan;
			}
		}

		/// <summary>
		/// Returns the scan-active flag, the same value that IsAutomaticScanActive exposes.
		/// </summary>
		bool IAutomaticScan.DeviceConnected => AutomaticScan.IsAutomaticScanActive;

		public bool IsAutomaticScanActive
		{
			get { return AutomaticScan.IsAutomaticScanActive; }
			set { AutomaticScan.IsAutomaticScanActive = value; }
		}

		string IAutomaticScan.COMPort
		{
			get { return AutomaticScan.COMPort; }
			set { AutomaticScan.COMPort = value; }
		}

		/// <summary>
		/// The high level channel, into which the plug-in moves the device of a loaded project;
		/// resolved on first use, then cached.
		/// </summary>
		private DRASATOR.IDTMLib.Project.IProjectLoad ProjectLoad
		{
			get
			{
				// Caches the channel once it is found, so later calls skip the collection lookup.
				if (mProjectLoad == null)
				{
					Jigfdt.Fdt100.IDtmChannel dtmChannel = this;
					// get_Item counts channels from 1.
					object index = Config.HIGHLEVEL_CHANNEL_INDEX + 1;
					mProjectLoad = (DRASATOR.IDTMLib.Project.IProjectLoad)dtmChannel.GetChannels().get_Item(ref index);
				}
				return mProjectLoad;
			}
		}

		/// <summary>
		/// Forwards the flag to the high-level channel, which is looked up on first use.
		/// </summary>
		void IProjectLoad.SetReassignChannelAllowed(bool reassignChannelAllowed)
		{
			ProjectLoad.ReassignChannelAllowed = reassignChannelAllowed;
		}

		bool IAutomaticScan.BuildTopology()
		{
			return AutomaticScan.BuildTopology();
		}

		/// <summary>
		/// The ping information arrives from the COM side as a serialized string. It is
		/// deserialized with the kernel's localization and cast to PingInformation before it
		/// reaches the scan object, so a string of any other type fails at that cast.
		/// </summary>
		void IAutomaticScan.SetPingInformation(string pingInformation)
		{
			AutomaticScan.SetPingInformation(DeserializePingInformation(pingInformation));
		}

		private PingInformation DeserializePingInformation(string pingInformationString)
		{
			return (PingInformation)Ixmetia.Common.Serialization.Serializer.Deserialize(Kernel.Localization, pingInformationString);
		}

		#endregion IAutomaticScan

		#region Implement IParameterLoader

		/// <summary>
		/// Called to get default parameters.
		/// </summary>
		/// <returns>Default Parameters</returns>
		protected override Ixmetia.IDTMKitRemote.Kernel.IParameters GetIParameters()
		{
			// Prefers the device-description manager when the configured parameters are the
			// DeviceDescription Parameters type and have a manager. In every other case, including
			// parameters of another type, the base defaults are used.
			Ixmetia.DTMKit.DeviceDescription.Manager manager = (this.mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters)?.Manager;
			if (manager != null)
			{
				return manager;
			}
			else
			{
				return base.GetIParameters();
			}
		}

		#endregion Implement IParameterLoader

		#region IConnectedChildDtmDetector

		string IConnectedChildDtmDetector.DetectConnectedChildDtmType()
		{
			// Asks whichever channel the selection manager reports as active. A null active
			// channel yields null, while a channel that does not implement the detector interface
			// throws at the cast.
			var channel = ((Channels)Kernel.Configuration.Channels).ChannelSelectionManager.GetActiveChannel();
			return ((IConnectedChildDtmDetector)channel)?.DetectConnectedChildDtmType();
		}

		#endregion

		#region ISetAutomaticScanService

		void ISetAutomaticScanService.SetAutomaticScanService(IAutomaticScanService automaticScanService)
		{
			AutomaticScanService = automaticScanService;
		}

		#endregion

		#region ISetShowDtmWindow
		void ISetShowDtmWindowService.SetShowDtmWindow(IShowDtmWindowService showDtmWindowService)
		{
			ShowDtmWindowService = showDtmWindowService;
		}
		#endregion

		#region Helper functions
		/// <summary>
		/// Resolves typeName with Type.GetType. A constructor that takes only an
		/// ILocalizationManager is preferred and receives the kernel's localization; otherwise the
		/// parameterless constructor is used. The result is null when the created object is not a
		/// T, and an unresolvable name leaves ft null, so GetConstructors throws.
		/// </summary>
		private T CreateInstance<T>(string typeName) where T : class
		{
			var ft = Type.GetType(typeName);

			foreach (var constructorInfo in ft.GetConstructors())
			{
				var parameterInfos = constructorInfo.GetParameters();
				if (parameterInfos.Length == 1 && parameterInfos[0].ParameterType == typeof(ILocalizationManager))
				{
					return Activator.CreateInstance(ft, this.Kernel.Localization) as T;
				}
			}

			return Activator.CreateInstance(ft) as T;
		}

		/// <summary>
		/// Must stay paired with the unregister override below, since removal only works with the
		/// same handler method.
		/// </summary>
		protected override void RegisterToAssemblyResolveEvent()
		{
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
		}

		protected override void UnregisterFromAssemblyResolveEvent()
		{
			AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
		}

		/// <summary>
		/// Loads by display name only those requests whose lower-cased name starts with
		/// extensionplugincominterfaces.interop, logging the start and the outcome with the local
		/// time. Every other request is logged as a warning and declined with null, which leaves it
		/// to other resolve handlers.
		/// </summary>
		private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			if (args.Name.ToLower().StartsWith("extensionplugincominterfaces.interop"))
			{
				Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger().Info(string.Format("Loading assembly '{0}' started at '{1}'", args.Name,DateTime.Now.ToLongTimeString()));
				System.Reflection.Assembly loadedAssembly = System.Reflection.Assembly.Load(args.Name);
				string resolveErrorStateInformation = (loadedAssembly == null) ? "failed" : "succeeded";
				string resolveErrorAssemblyLocation = (loadedAssembly != null) ? loadedAssembly.Location : "";
				Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger().Info(string.Format("Loading Assembly '{0}' ({1}) {2} at '{3}': ", args.Name, resolveErrorAssemblyLocation, resolveErrorStateInformation, DateTime.Now.ToLongTimeString()));
				return loadedAssembly;
			}
			else
			{
				string message = "Assembly resolving: Couldn't load assembly '" + args.Name + "'";
				Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger().Warn(message);
				return null;
			}

		}

		#endregion
	}
}
