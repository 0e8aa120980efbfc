/*
 * Acts as the abstract FDT business object for the device DTMs. It extends the kit base object and
 * implements COM-visible interfaces for extension plug-in callbacks, single-device data access,
 * device identification, subdevices and high-level command creation. Most calls go to the kernel,
 * which is cast to the local Kernel type wherever its own members are needed. After the kernel is
 * made, OnAfterMakeKernel builds the remote managers, loads user settings and subscribes to DTM
 * state changes. Those state changes later open or dispose the remoting endpoint, attach telemetry
 * and push device addresses. Derived classes supply the command factory and the data folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.UserSettings;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.DiagnosticScan;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Proxies;
using DRASATOR.DTMLib.Remoting;
using DRASATOR.IDTMLib.DTMExtension;
using DRASATOR.IDTMLib.DtmInformation;
using Ixmetia.DTMKit.Engine;
using DRASATOR.BusinessModel.Fdt;
using DRASATOR.DeviceDescription.Parser;
using DRASATOR.BusinessModel.Parameter.Logic;
using Kernel = DRASATOR.DTMLib.Engine.Kernel;
namespace DRASATOR.DTMLib
{
	[ComVisible(true)]
	public abstract class DTMBO : Ixmetia.DTMKit.DTMBO, ISetExtensionPlugInCallback2, ISetExtensionPlugInCallback, ExtensionPlugIn.ComInterfaces.IDtmCallback, Ixmetia.ProtocolContract.IHighLevelCommandFactory, Jigfdt.Fdt100.IDtmSingleDeviceDataAccess, Jigfdt.Fdt100.IDtmInformation2, Ixmetia.IDTMKitRemote.Kernel.IBO5, Ixmetia.IDTMKitRemote.Kernel.IBO4, Ixmetia.IDTMKitRemote.Kernel.IBO3, Ixmetia.IDTMKitRemote.Kernel.IBO2, Ixmetia.IDTMKitRemote.Kernel.IBO
	{
		/// <summary>
		/// Built in OnAfterMakeKernel only when the kernel's parameters are ParametersNew;
		/// otherwise it stays null and GetIParameters returns null.
		/// </summary>
		private RemoteParameterManager mRemoteParameterManager;
		/// <summary>
		/// Depends on mRemoteParameterManager, so it is created after it; it stays null under the
		/// same condition.
		/// </summary>
		private RemoteOnlineManager mRemoteOnlineManager;
		/// <summary>
		/// Null when the online manager is not a tracking one, and SetTelemetryTracker then does
		/// nothing.
		/// </summary>
		private BusinessModel.Tracking.TrackingOnlineManager mTrackingOnlineManager;
		/// <summary>
		/// Set only when the remote plugin is installed and endpoint creation succeeded; disposed
		/// when the DTM reaches Zombie.
		/// </summary>
		private IDisposable mRemoteService;
		/// <summary>
		/// Called afresh for every command or parameter request, so each request gets a new
		/// factory.
		/// </summary>
		protected abstract HighLevelCommandFactoryNew CreateHighLevelCommandFactory(IParameterManager parameterManager, Assembly secondFactoryAssembly);
		/// <summary>
		/// Folder that holds the default user settings file used when no per-device file exists
		/// yet.
		/// </summary>
		protected abstract System.IO.DirectoryInfo GetDataPath();
		public event OnItemListRequestHandler OnItemListRequestEvent;
		public event OnReadRequestHandler OnReadRequestEvent;
		public DTMBO()
		{
		}
		DRASATOR.IDTMLib.DTMExtension.IExtensionPlugInCallback ISetExtensionPlugInCallback.ExtensionPlugInCallBack
		{
			set
			{
				// If the kernel is not the local Kernel type, the callback is dropped without an
				// error.
				Kernel mainKernel = this.Kernel as Kernel;
				if (mainKernel != null)
				{
					mainKernel.ExtensionPlugInCallback = new ProxyExtensionPlugInCallbackPW4(value);
				}
			}
		}
		void ISetExtensionPlugInCallback2.SetIGetExtensionPlugInCallBack(DRASATOR.IDTMLib.DTMExtension.IGetExtensionPlugInCallback getExtensionPlugInCallback)
		{
			Kernel mainKernel = this.Kernel as Kernel;
			if (mainKernel != null)
			{
				// Whichever of the two setters runs last decides which proxy the kernel holds.
				mainKernel.GetExtensionPlugInCallback = new ProxyGetExtensionPlugInCallbackPW4(getExtensionPlugInCallback);
			}
		}
		void DRASATOR.ExtensionPlugIn.ComInterfaces.IDtmCallback.SetExtensionPlugInCallback(DRASATOR.ExtensionPlugIn.ComInterfaces.IExtensionPlugInCallback extensionPlugInCOMCallback)
		{
			Kernel mainKernel = this.Kernel as Kernel;
			if (mainKernel != null)
			{
				// The COM proxy also receives the kernel's error logger; like the setter above, it
				// replaces any earlier callback.
				mainKernel.ExtensionPlugInCallback = new ProxyExtensionPlugInCallbackPW5(extensionPlugInCOMCallback, mainKernel.ErrorLogger);
			}
		}
		void DRASATOR.ExtensionPlugIn.ComInterfaces.IDtmCallback.SetGetExtensionPlugInCallback(DRASATOR.ExtensionPlugIn.ComInterfaces.IGetExtensionPlugInCallback getExtensionPlugInCOMCallback)
		{
			Kernel mainKernel = this.Kernel as Kernel;
			if (mainKernel != null)
			{
				mainKernel.GetExtensionPlugInCallback = new ProxyGetExtensionPlugInCallbackPW5(getExtensionPlugInCOMCallback, mainKernel.ErrorLogger);
			}
		}
		void DRASATOR.ExtensionPlugIn.ComInterfaces.IDtmCallback.OnOnlineStateChanged(bool onlineState)
		{
			this.Kernel.OnOnlineStateChanged(onlineState);
		}
		protected override int[] GetEnabledSubDeviceIndexes()
		{
			ArrayList subDevices = new ArrayList();
			// Gathers every subdevice number from every container, in container order, with
			// duplicates kept.
			foreach (DeviceTypes.DeviceContainer container in ((Kernel)this.Kernel).DeviceContainers)
			{
				foreach (DeviceTypes.DRASATORSubDevice subDevice in container.ContainedSubDevices)
				{
					subDevices.Add(subDevice.NSubDev);
				}
			}
			return (int[])subDevices.ToArray(typeof(int));
		}
		bool Jigfdt.Fdt100.IDtmSingleDeviceDataAccess.CancelRequest(string invokeId)
		{
			// Cancelling is not supported: every request reports false.
			return false;
		}
		void Jigfdt.Fdt100.IDtmSingleDeviceDataAccess.ItemListRequest(string invokeId)
		{
			if (OnItemListRequestEvent != null)
			{
				// BeginInvoke runs the handlers on a thread-pool thread, so the FDT caller returns
				// before the item list is produced.
				OnItemListRequestEvent.BeginInvoke(this, new ItemListRequestEventArgs(invokeId), null, null);
			}
		}
		void Jigfdt.Fdt100.IDtmSingleDeviceDataAccess.ReadRequest(string invokeId, string itemSelectionList)
		{
			if (OnReadRequestEvent != null)
			{
				OnReadRequestEvent.BeginInvoke(this, new ReadRequestEventArgs(invokeId, itemSelectionList), null, null);
			}
		}
		void Jigfdt.Fdt100.IDtmSingleDeviceDataAccess.WriteRequest(string invokeId, string itemList)
		{
		}
		string Jigfdt.Fdt100.IDtmInformation2.GetDeviceIdentificationInformation(string request, string protocolId)
		{
			// Logs the protocol id, or the text "null reference" in its place, before the kernel
			// lookup.
			if (protocolId != null)
			{
				mFdtLogger.Info(string.Format("IDtmInformation2.GetDeviceIdentificationInformation({0})", protocolId));
			}
			else
			{
				mFdtLogger.Info(string.Format("IDtmInformation2.GetDeviceIdentificationInformation({0})", "null reference"));
			}
			try
			{
				var result = ((Kernel)Kernel).GetDeviceIdentificationInfo(protocolId);
				mFdtLogger.Info(string.Format("IDtmInformation2.GetDeviceIdentificationInformation() returned {0}", result));
				return result;
			}
			catch (Exception ex)
			{
				mKernel.ErrorLogger.Error("IDtmInformation2.GetDeviceIdentificationInformation()", ex);
				Ixmetia.DTMKit.ErrorHandling.Handler.Error(Ixmetia.DTMKit.ErrorHandling.ErrorNumber.FDT_Call, "GetDeviceIdentificationInformation failed", ex);
				// Only the message crosses the COM boundary; the full exception has already been
				// logged twice above.
				throw new COMException(ex.Message);
			}
		}
		public static int DeviceID(Type typeOfDtm)
		{
			// Stays -1 when the type is null, carries no DtmIdentificationAttribute, or its first
			// match is not of that type.
			int deviceId = -1;
			if (typeOfDtm != null)
			{
				var dtmIdentificationAttribute = typeOfDtm.GetCustomAttributes(typeof(DtmIdentificationAttribute), true);
				if (dtmIdentificationAttribute.Length != 0)
				{
					DtmIdentificationAttribute gi = dtmIdentificationAttribute[0] as DtmIdentificationAttribute;
					if (gi != null)
					{
						deviceId = gi.DeviceId;
					}
				}
			}
			return deviceId;
		}
		Ixmetia.IDTMKitRemote.Kernel.IDtmSubdevices Ixmetia.IDTMKitRemote.Kernel.IBO4.DtmSubdevices
		{
			get
			{
				Kernel mainKernel = this.Kernel as Kernel;
				if (mainKernel != null)
				{
					// The local Kernel itself serves as the subdevice interface; any other kernel
					// type yields null.
					return mainKernel;
				}
				return null;
			}
		}
		public bool AreOfflineDependenciesEnabled
		{
			get
			{
				// Reads the first device instance's visibility flag only; First() throws
				// InvalidOperationException when there are no instances.
				return ((ParametersNew)Kernel.Parameters).ParameterManager.StateManagerByDeviceInstance.First().Value.VisibilityManager.DoCompareDependenciesOffline;
			}
			set
			{
				foreach (var stateManager in ((ParametersNew)Kernel.Parameters).ParameterManager.StateManagerByDeviceInstance.Values)
				{
					// A manager is updated only when the new value differs from both its
					// visibility and its write-dependency flag. If the two flags differ from each
					// other, neither is changed.
					if (value != stateManager.VisibilityManager.DoCompareDependenciesOffline && value != stateManager.WriteDependencyManager.DoCompareDependenciesOffline)
					{
						stateManager.VisibilityManager.DoCompareDependenciesOffline = value;
						stateManager.WriteDependencyManager.DoCompareDependenciesOffline = value;
					}
				}
			}
		}
		public bool AreOnlineDependenciesEnabled
		{
			get
			{
				return ((ParametersNew)Kernel.Parameters).ParameterManager.StateManagerByDeviceInstance.First().Value.VisibilityManager.DoCompareDependenciesOnline;
			}
			set
			{
				foreach (var stateManager in ((ParametersNew)Kernel.Parameters).ParameterManager.StateManagerByDeviceInstance.Values)
				{
					// Same rule as the offline setter: both flags must differ from the value
					// before either is written.
					if (value != stateManager.VisibilityManager.DoCompareDependenciesOnline && value != stateManager.WriteDependencyManager.DoCompareDependenciesOnline)
					{
						stateManager.VisibilityManager.DoCompareDependenciesOnline = value;
						stateManager.WriteDependencyManager.DoCompareDependenciesOnline = value;
					}
				}
			}
		}
		public TCommand CreateHighLevelCommand<TCommand>(int deviceAddress, Ixmetia.ProtocolContract.IORequest direction, IGlobalParameterDataSet globalParameterDataSet)
			where TCommand : Ixmetia.ProtocolContract.Command
		{
			var cmdFactory = CreateHighLevelCommandFactory();
			return cmdFactory.CreateHighLevelCommand<TCommand>(deviceAddress, direction, globalParameterDataSet);
		}
		private HighLevelCommandFactoryNew CreateHighLevelCommandFactory()
		{
			// The older DTMLib.Parameters has no parameter manager; its creators get null.
			return CreateHighLevelCommandFactory((mKernel.Configuration.Parameters as ParametersNew)?.ParameterManager, Assembly.GetExecutingAssembly());
		}
		TCommand Ixmetia.ProtocolContract.IHighLevelCommandFactory.CreateHighLevelCommand<TCommand>(int deviceAddress, Ixmetia.ProtocolContract.IORequest direction)
		{
			return CreateHighLevelCommand<TCommand>(deviceAddress, direction, null);
		}
		TCommand Ixmetia.ProtocolContract.IHighLevelCommandFactory.CreateHighLevelCommand<TCommand>()
		{
			// Uses fixed device address 247, reads from the device, and passes no global data set.
			return CreateHighLevelCommand<TCommand>(247, Ixmetia.ProtocolContract.IORequest.FromDevice, null);
		}
		System.Collections.Generic.List<Ixmetia.ProtocolContract.Parameter> Ixmetia.ProtocolContract.IHighLevelCommandFactory.CreateHighLevelParameters(int deviceAddress, int[] internalIds)
		{
			var cmdFactory = CreateHighLevelCommandFactory();
			return cmdFactory.CreateHighLevelParameters(deviceAddress, internalIds);
		}
		public Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(int deviceAddress, int internalId)
		{
			var cmdFactory = CreateHighLevelCommandFactory();
			return cmdFactory.CreateHighLevelParameter(deviceAddress, internalId);
		}
		public override void InitializeContainer()
		{
			base.InitializeContainer();
			// Makes this object the command factory that container consumers resolve.
			RegisterInstance<Ixmetia.ProtocolContract.IHighLevelCommandFactory>(this);
			RegisterTypeSingleton<IParameterManager, ParameterManager>();
			RegisterTypeSingleton<IParameterLogicFactory, ParameterLogicFactory>();
			RegisterTypeSingleton<IDeviceDescriptionXmlParser, DeviceDescriptionXmlParser>();
			RegisterTypeSingleton<DRASATOR.BusinessModel.IOnlineManager, BusinessModel.OnlineManager>();
			// Registered with RegisterType, not as a singleton like the services above.
			RegisterType<IHighLevelFdtRequestHandler, HighLevelFdtRequestHandler>();
		}
		protected override Ixmetia.IDTMKitRemote.Kernel.IOnlineManager GetIOnlineManager()
		{
			return this.mRemoteOnlineManager;
		}
		protected override Ixmetia.IDTMKitRemote.Kernel.IParameters GetIParameters()
		{
			return this.mRemoteParameterManager;
		}
		public BusinessModel.UserSettings.IUserSettingsManager UserSettingsManager
		{
			get; protected set;
		}
		protected override void OnAfterMakeKernel()
		{
			// The base call must run first so that Kernel.Parameters and Documentation exist.
			base.OnAfterMakeKernel();
			// The remote managers work on the new parameter stack only (not on DTMLib.Parameters).
			if (this.Kernel.Parameters is ParametersNew parameters)
			{
				var onlineManager = parameters.OnlineManager;
				mTrackingOnlineManager = onlineManager as BusinessModel.Tracking.TrackingOnlineManager;
				var parameterManager = parameters.ParameterManager;
				Parameter.Documentation documentation = (Parameter.Documentation)this.Kernel.Documentation;
				mRemoteParameterManager = new RemoteParameterManager(Kernel, onlineManager, parameterManager, new ParameterLogicFactory(Kernel, parameterManager), documentation);
				// Needs mRemoteParameterManager, so the order of these two constructions matters.
				mRemoteOnlineManager = new RemoteOnlineManager(this, onlineManager, mRemoteParameterManager, parameterManager);
			}
			// User settings are loaded before the state handler is attached, so SetDeviceAddresses
			// finds the manager on the first Online transition.
			InitUserSettingsManager();
			Kernel.DTMStateChanged += OnDtmStateChanged;
		}
		private void SetTelemetryTracker(bool trackConnectEvent)
		{
			var telemetryTracker = GetTelemetryTracker();
			// Without both a tracker and a tracking online manager, nothing is attached.
			if (telemetryTracker != null && mTrackingOnlineManager != null)
			{
				mTrackingOnlineManager.TelemetryTracker = telemetryTracker;
			}
		}
		private DRASATOR.IDTMLib.Tracking.ITelemetryTracker GetTelemetryTracker()
		{
			string rootDevice = null;
			try
			{
				// If GetRootDtm throws, rootDevice stays null and nothing is released.
				var dtmInstance = Kernel.TopologyManager.GetRootDtm(out rootDevice);
				var trackingInvoker = dtmInstance as IDTMLib.Tracking.ITelemetryTrackerService;
				// Null when the root DTM does not offer the telemetry tracker service.
				return trackingInvoker?.GetTelemetryTracker();
			}
			finally
			{
				if (!string.IsNullOrEmpty(rootDevice))
				{
					// The root DTM is released even if asking it for a tracker throws.
					Kernel.TopologyManager.ReleaseDtmForSystemTag(rootDevice);
				}
			}
		}
		/// <summary>
		/// Other states are ignored. Configured opens the remoting endpoint, Operating attaches
		/// telemetry and pushes device addresses, and Zombie tears down the endpoint if one was
		/// created.
		/// </summary>
		private void OnDtmStateChanged(Ixmetia.DTMKit.FDT.DTMState newState)
		{
			switch (newState)
			{
				case Ixmetia.DTMKit.FDT.DTMState.Configured:
					CreateRemotingEndPoint();
					break;
				case Ixmetia.DTMKit.FDT.DTMState.Online:
					SetTelemetryTracker(true);
					SetDeviceAddresses();
					break;
				case Ixmetia.DTMKit.FDT.DTMState.Zombie:
					mRemoteService?.Dispose();
					break;
			}
		}
		private void CreateRemotingEndPoint()
		{
			if (RemoteServiceHelper.IsRemotePluginInstalled)
			{
				try
				{
					// The returned disposable is kept so that the Zombie state can tear the
					// endpoint down.
					mRemoteService = RemoteServiceHelper.CreateEndPoint(Kernel.Localization, this, SysTag, this.GetType());
				}
				catch (RemotingException e)
				{
					// Only RemotingException is caught; it is logged and shown as a warning
					// dialog, and mRemoteService stays null.
					mKernel.OnError(e.Message, e);
					mKernel.OnQuanevelWarningDialog(e.Message, "Remote Plugin");
				}
			}
		}
		private void SetDeviceAddresses()
		{
			// Device addresses come from the new parameter stack only; with the older parameters
			// nothing is pushed.
			if (!(Kernel.Parameters is ParametersNew parameters))
				return;
			var deviceAddresses = parameters.ParameterManager.DeviceInstances.Select(instance => instance.DeviceAddress);
			UserSettingsManager.SetDeviceAddresses(deviceAddresses);
		}
		private void InitUserSettingsManager()
		{
			try
			{
				int deviceId = DeviceID(this.GetType());
				// The device id is written in hexadecimal: id 255 gives the suffix "_FF.xml", and
				// the fallback id -1 gives "_FFFFFFFF.xml".
				string settingsFileName = System.IO.Path.Combine(Config.PathToUserFolderDirectory, Config.PrefixForUserSettingsFiles + "_" + deviceId.ToString("X") + ".xml");
				UserSettingsManager = new UserSettingsManager(settingsFileName);
				if (System.IO.File.Exists(settingsFileName))
				{
					this.UserSettingsManager.LoadDeviceSettings(settingsFileName);
				}
				else
				{
					// No per-device file yet, so the default file is loaded from the data folder
					// instead.
					string settingsResourceFile = System.IO.Path.Combine(GetDataPath().FullName, "Default" + Config.PrefixForUserSettingsFiles + ".xml");
					this.UserSettingsManager.LoadDeviceSettings(settingsResourceFile);
					// The default file is not tied to a device, so the id is stamped onto the
					// loaded settings.
					this.UserSettingsManager.UserDeviceSettings.DeviceId = deviceId;
				}
			}
			catch (Exception e)
			{
				// Any failure is shown in a message box and logged, and kernel setup carries on
				// without rethrowing.
				System.Windows.Forms.MessageBox.Show(e.ToString());
				mKernel.ErrorLogger.Error(e.ToString());
			}
		}
	}
}
