/*
 * Provides the IService implementations for online actions: starting and stopping the cyclic
 * upload of trend parameters, connecting and disconnecting through the kernel's extension plug-in
 * callback, and downloading all parameters. Each service computes IsEnabled from an injected
 * online-state delegate plus its own state, and performs its action in Execute. The two cyclic
 * services share an ICyclicUpdater and track, through its RegistrationChanged event, whether the
 * ParameterUITrend view is registered. The plug-in services capture the kernel's callback once, at
 * construction.
 */
using System;
using System.Collections.Generic;
using Ixmetia.Common.Dispatching;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.UserSettings;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;
using DRASATOR.DTMLib.OCX.TrendViewer;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib;
using DRASATOR.IDTMLib.DTMExtension;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.DTMLib.Engine;
using Ixmetia.GUILib;
using System.Linq;
using Ixmetia.DTMKit.Engine;
using Kernel = DRASATOR.DTMLib.Engine.Kernel;
using OnlineManager = DRASATOR.BusinessModel.OnlineManager;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online
{
    public abstract class OnlineServiceStartStopCyclicUpload : IService
    {
        private readonly IDispatcher mUIDispatcher;
        /// <summary>
        /// A delegate rather than a bool, so every IsEnabled check reads the caller's current
        /// online state instead of a snapshot taken at construction.
        /// </summary>
        protected readonly Func<bool> IsOnline;

        protected IParameterManager ParameterManager { get; private set; }
        protected ICyclicUpdater CyclicUpdater { get; }
        protected bool IsCyclicUploadStarted { get; private set; }

        public abstract bool IsEnabled { get; }

        protected OnlineServiceStartStopCyclicUpload(IParameterManager parameterManager, ICyclicUpdater cyclicUpdater, Func<bool> isOnlineFunc, IDispatcher uiDispatcher)
        {
            ParameterManager = parameterManager;
            CyclicUpdater = cyclicUpdater;
            IsOnline = isOnlineFunc;
            mUIDispatcher = uiDispatcher;

            // IsCyclicUploadStarted stays false until the updater raises its first
            // RegistrationChanged event after this subscription.
            CyclicUpdater.RegistrationChanged += CyclicUpdaterRegistrationChanged;
        }

        private void CyclicUpdaterRegistrationChanged(object sender, EventArgs eventArgs)
        {
            // The handler passes itself to the UI dispatcher. A true result means it was handed
            // over with the same arguments, so this call returns and the dispatched call sets the
            // flag.
            if (mUIDispatcher.InvokeIfRequired<object, EventArgs>(CyclicUpdaterRegistrationChanged, sender, eventArgs))
            {
                return;
            }

            // The flag tracks only whether the ParameterUITrend type is registered with the
            // updater. It does not track any other registrations.
            IsCyclicUploadStarted = CyclicUpdater.IsTypeRegistered(typeof(ParameterUITrend));
        }

        public abstract bool Execute();
    }

    public class StartCyclicUploadService : OnlineServiceStartStopCyclicUpload
    {
        private readonly IUserSettingsManager mUserSettingsManager;
        public StartCyclicUploadService(IParameterManager parameterManager, ICyclicUpdater cyclicUpdater, IUserSettingsManager userSettingsManager, Func<bool> isOnlineFunc, IDispatcher uiDispatcher) : base(parameterManager, cyclicUpdater, isOnlineFunc, uiDispatcher)
        {
            mUserSettingsManager = userSettingsManager;
        }

        /// <summary>
        /// Start and Stop use complementary conditions on IsCyclicUploadStarted, so while online
        /// exactly one of them is enabled.
        /// </summary>
        public override bool IsEnabled => IsOnline() && !IsCyclicUploadStarted;

        public override bool Execute()
        {
            return RegisterCyclicUpload();
        }

        /// <summary>
        /// Builds the upload request from the user's visible pump parameters, as a list of data
        /// object descriptors plus the distinct device instances they live on. It registers these
        /// under ParameterUITrend, then starts the upload.
        /// </summary>
        private bool RegisterCyclicUpload()
        {
            // Get the PumpParameters from the local user settings
            var pumpParameters = mUserSettingsManager.CurrentPumpSettings.PumpParameters.Where((pumpParameter) => pumpParameter.IsVisible).ToList();

            // Create the data objects from the parameter descriptors.
            // The DataObject property of an IDataObjectDescriptor is used to register the parameter for the cyclic upload
            List<DataObjectDescriptor> dataObjectDescriptors = GetDataObjects(pumpParameters);

            // Only the DeviceInstances needed
            var deviceInstances = GetDeviceInstances(pumpParameters);

            var deviceDataObjects = OnlineManager.CreateDeviceDataObjects(dataObjectDescriptors, deviceInstances).ToList();

            // The && short-circuits, so TryStartCyclicUpload runs only if registration succeeded.
            // The result is false if either step fails.
            return (CyclicUpdater.RegisterUploadDeviceDataObjects(deviceDataObjects, typeof(ParameterUITrend))) && CyclicUpdater.TryStartCyclicUpload();
        }

        /// <summary>
        /// Collects one device instance per distinct DeviceAddress, in first-seen order. For
        /// example, parameters on addresses A, B, A yield [A, B]. Every address must match an entry
        /// in ParameterManager.DeviceInstances, or First throws InvalidOperationException.
        /// </summary>
        private IEnumerable<DeviceInstance> GetDeviceInstances(IEnumerable<PumpParameter> pumpParameters)
        {
            var deviceInstanceList = new List<DeviceInstance>();

            foreach (var pumpParameter in pumpParameters)
            {
                if (!deviceInstanceList.Any(deviceInstance => deviceInstance.DeviceAddress.Equals(pumpParameter.DeviceAddress)))
                {
                    deviceInstanceList.Add(ParameterManager.DeviceInstances.First(deviceInstance => deviceInstance.DeviceAddress.Equals(pumpParameter.DeviceAddress)));
                }
            }

            return deviceInstanceList;
        }

        /// <summary>
        /// Produces one descriptor per parameter in input order. Duplicate IDs are not collapsed.
        /// </summary>
        private List<DataObjectDescriptor> GetDataObjects(IEnumerable<PumpParameter> pumpParameters)
        {
            var dataObjects = new List<DataObjectDescriptor>();
            foreach (var pumpParameter in pumpParameters)
            {
                ParameterDescriptor parameterDescriptor = ParameterManager.GetParameter(pumpParameter.Id);
                dataObjects.Add(parameterDescriptor.DataObject);
            }

            return dataObjects;
        }
    }

    public class StopCyclicUploadService : OnlineServiceStartStopCyclicUpload
    {
        public StopCyclicUploadService(IParameterManager parameterManager, ICyclicUpdater cyclicUpdater, Func<bool> isOnlineFunc, IDispatcher uiDispatcher) : base(parameterManager, cyclicUpdater, isOnlineFunc, uiDispatcher)
        {
        }

        public override bool IsEnabled => IsOnline() && IsCyclicUploadStarted;

        public override bool Execute()
        {
            // Returns true without checking IsEnabled. IsCyclicUploadStarted changes only when the
            // updater raises RegistrationChanged in response.
            CyclicUpdater.UnregisterView(typeof(ParameterUITrend));
            return true;
        }
    }

    public class ConnectService : ExtensionPlugInServices
    {
        public ConnectService(Kernel kernel, Func<bool> isOnline) : base(kernel, isOnline)
        {
        }

        public override bool IsEnabled => ExtensionPlugInEnabled && !IsOnline();

        public override bool Execute()
        {
            // IsEnabled is checked again here, so calling Execute while already online returns
            // false without touching the plug-in callback.
            return IsEnabled && DoConnectDisconnect(true);
        }
    }

    public class DisconnectService : ExtensionPlugInServices
    {
        public DisconnectService(Kernel kernel, Func<bool> isOnline) : base(kernel, isOnline)
        {
        }

        public override bool IsEnabled => ExtensionPlugInEnabled && IsOnline();

        public override bool Execute()
        {
            return IsEnabled && DoConnectDisconnect(false);
        }
    }

    public class DownloadService : OnlineServiceUpDownload
    {
        public DownloadService(IOnlineManager onlineManager, IParameterManager parameterManager, IGlobalParameterDataSet globalParameterDataSet, Func<bool> isOnlineFunc) : base(onlineManager, parameterManager, globalParameterDataSet, isOnlineFunc)
        {
        }

        public override bool IsEnabled => IsOnline();

        public override bool Execute()
        {
            // Sends the global edit data set to all devices and reports true once that call
            // returns. It reports false when offline.
            if (IsEnabled)
            {
                OnlineManager.DownloadAllToAllDevices(GlobalEditDataSet,
                    ProgressDisplay.WithProgressNoWindow);
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Base for services that act through the kernel's IExtensionPlugInCallback. A null kernel
    /// leaves the callback null and ExtensionPlugInEnabled false, so every derived service is
    /// disabled.
    /// </summary>
    public abstract class ExtensionPlugInServices : IService
    {
        protected readonly Func<bool> IsOnline;
        private IExtensionPlugInCallback PlugInCallback { get; }

        protected bool ExtensionPlugInEnabled { get; private set; }

        protected ExtensionPlugInServices(Kernel kernel, Func<bool> isOnline)
        {
            IsOnline = isOnline;
            if (kernel != null)
            {
                PlugInCallback = kernel.ExtensionPlugInCallback;
                ExtensionPlugInEnabled = kernel.ExtensionPlugInCallback != null;
            }
        }

        protected bool DoConnectDisconnect(bool doConnect)
        {
            if (PlugInCallback != null)
            {
                // True selects Connect and false selects Disconnect. Without a callback the result
                // is false.
                return doConnect ? PlugInCallback.Connect() : PlugInCallback.Disconnect();
            }

            return false;
        }

        protected bool SaveProject(string projectFile)
        {
            // Saving works only when the callback also implements IExtensionPlugInCallback4.
            // Otherwise the result is false and nothing is called.
            return PlugInCallback is IExtensionPlugInCallback4 plugInCallback4 && plugInCallback4.SaveProject(projectFile);
        }

        public abstract bool IsEnabled { get; }

        public abstract bool Execute();
    }
}
