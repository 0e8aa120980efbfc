/*
 * Drives online communication with connected devices. Connect, disconnect and abort go straight to
 * the high-level request handler, while lists of data objects become upload and download commands
 * that the handler sends asynchronously. Each send carries a list of finished callbacks with this
 * class's own callback placed ahead of the caller's, so errors are reported and the data set is
 * updated from uploaded values first. Downloads pass through deduplication, a valid/invalid check
 * with a user prompt, an optional upload of write dependencies, then sorting and value conversion.
 * Kernel and serial-port events set shared state: a removed-port list that blocks every transfer,
 * and a one-shot action after going online.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRASATOR.BusinessModel.Fdt;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using Ixmetia.Common.ExtensionMethods;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKit.Driver.SerialPort;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel
{
    /// <summary>
    /// Subscribes to request-handler and kernel events in the constructor and removes those
    /// subscriptions in Dispose, so an instance keeps receiving those events until it is disposed.
    /// </summary>
    public class OnlineManager : RemotingObject, IOnlineManager, IDisposable
    {
        private readonly IHighLevelFdtRequestHandler mHighLevelFdtRequestHandler;
        private readonly IParameterManager mParameterManager;
        private readonly IKernel mKernel;
        private readonly IHighLevelCommandFactory mHighLevelCommandFactory;
        /// <summary>
        /// Orders device data objects before a download's parameter list is built; it is created
        /// here from the same parameter manager that answers every other lookup in this class.
        /// </summary>
        private readonly DeviceDataObjectSorter mDeviceDataObjectSorter;
        /// <summary>
        /// Null means no serial-port removal is pending. A non-null list holds the ports from the
        /// most recent Removed event, and while it is set every upload and download is refused with
        /// a dialog. Any later serial-port event of another type resets it to null.
        /// </summary>
        private List<string> mRemovedSerialPorts;

        #region Delegates for Events

        public event EventHandler<ResponseEventArgs> Connected;
        public event EventHandler<ResponseEventArgs> Disconnected;
        /// <summary>
        /// Raised from UploadFinishedCallback only after the data set has been updated from the
        /// uploaded values, so subscribers can read the new values from the data set passed in the
        /// event arguments.
        /// </summary>
        public event EventHandler<UploadFinishedEventArgs> UploadFinished;

        #endregion

        public IFunctionExecuter FunctionExecuter { get; set; }

        /// <summary>
        /// Its CanExecuteExchangeDeviceDescription and IsCloseAllGUIRequestExecuting flags decide
        /// whether the device description is exchanged right on connect or later, when all GUI
        /// functions have closed; ExecuteExchangeDeviceDescription clears both flags after it runs.
        /// </summary>
        public IGoingOnlineDeviceValidation GoingOnlineDeviceValidation { get; private set; }

        /// <summary>
        /// Set before connecting to request a full transfer once the connection is up; the
        /// connected handler consumes it and puts it back to None.
        /// </summary>
        public ActionAfterOnline ActionAfterOnline { get; set; }

        public OnlineManager(IHighLevelFdtRequestHandler highLevelFdtRequestHandler,
                             IParameterManager parameterManager,
                             IKernel kernel,
                             IHighLevelCommandFactory highLevelCommandFactory,
            IGoingOnlineDeviceValidation goingOnlineDeviceValidation)
        {
            // Every dependency is required; a null argument throws ArgumentNullException that
            // carries the parameter name, before any event subscription is made.
            mHighLevelFdtRequestHandler = highLevelFdtRequestHandler ?? throw new ArgumentNullException("highLevelFdtRequestHandler");
            mParameterManager = parameterManager ?? throw new ArgumentNullException("parameterManager");
            mKernel = kernel ?? throw new ArgumentNullException("kernel");
            mHighLevelCommandFactory = highLevelCommandFactory ?? throw new ArgumentNullException("highLevelCommandFactory");
            GoingOnlineDeviceValidation = goingOnlineDeviceValidation ?? throw new ArgumentNullException("goingOnlineDeviceValidation");
            mDeviceDataObjectSorter = new DeviceDataObjectSorter(mParameterManager);
            // These four subscriptions are the ones Dispose removes again; the serial-port
            // subscription is added later, when the kernel reports its communication object.
            mHighLevelFdtRequestHandler.Connected += HighLevelFdtRequestHandlerOnConnectedEventHandler;
            mHighLevelFdtRequestHandler.Disconnected += HighLevelFdtRequestHandlerOnDisconnectedEventHandler;
            mKernel.OnSetCommunicationEvent += KernelOnSetCommunicationEventHandler;
            mKernel.DtmFunctions.AllGUIFunctionsClosed += AllGUIFunctionsClosedEventHandler;
        }

        private void HighLevelFdtRequestHandlerOnConnectedEventHandler(object sender, ResponseEventArgs responseEventArgs)
        {
            // Subscribers to Connected are notified before the device description exchange and
            // before any automatic transfer starts.
            Connected?.Invoke(this, responseEventArgs);
            // While a close-all-GUI request is still executing, the exchange is left for
            // AllGUIFunctionsClosedEventHandler, which checks the same exchange flag once the GUI
            // functions are closed.
            if (!GoingOnlineDeviceValidation.IsCloseAllGUIRequestExecuting && GoingOnlineDeviceValidation.CanExecuteExchangeDeviceDescription)
            {
                ExecuteExchangeDeviceDescription();
            }

            // Any value other than Download or Upload, including None, does nothing here.
            switch (ActionAfterOnline)
            {
                case ActionAfterOnline.Download:
                    // Reset before the transfer starts, so the requested action runs for this
                    // connect only, whatever the outcome of the transfer and even if the
                    // connection is made again later.
                    ActionAfterOnline = ActionAfterOnline.None;
                    // A download sends the values of the global edit data set to all devices,
                    // while the upload branch fills the global instance data set with values read
                    // back from the devices.
                    DownloadAllToAllDevices(mParameterManager.GlobalEditDataSet, ProgressDisplay.WithProgress);
                    break;
                case ActionAfterOnline.Upload:
                    ActionAfterOnline = ActionAfterOnline.None;
                    UploadAllFromAllDevices(mParameterManager.GlobalInstanceDataSet, ProgressDisplay.WithProgress);
                    break;
                default:
                    break;
            }
        }

        private void HighLevelFdtRequestHandlerOnDisconnectedEventHandler(object sender,
                                                                          ResponseEventArgs responseEventArgs)
        {
            Disconnected?.Invoke(this, responseEventArgs);
        }

        private bool KernelOnSetCommunicationEventHandler()
        {
            // Removing before adding keeps a single subscription even when the kernel raises this
            // event several times for the same serial port service.
            if (mKernel.IFdtCommunication is ISerialPortService service)
            {
                service.SerialPortsChanged -= SerialPortsChangedEventHandler;
                service.SerialPortsChanged += SerialPortsChangedEventHandler;
            }

            // Returns false whenever the kernel cannot execute functions. Otherwise the validation
            // result is returned only when CanGoOnline asks for a message to be shown; without
            // that, functions are disabled on the kernel and false is returned.
            if (mKernel.CanFunctionExecute)
            {
                var result = GoingOnlineDeviceValidation.CanGoOnline(out bool showMessage);
                if (showMessage)
                    return result;

                mKernel.CanFunctionExecute = false;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Deferred half of the device description exchange: when the connected handler skipped it
        /// because a close-all-GUI request was running, it happens here once all GUI functions have
        /// closed.
        /// </summary>
        private void AllGUIFunctionsClosedEventHandler(object sender, EventArgs eventArgs)
        {
            if (GoingOnlineDeviceValidation.CanExecuteExchangeDeviceDescription)
            {
                ExecuteExchangeDeviceDescription();
            }
        }

        private void SerialPortsChangedEventHandler(object sender,
                                                    SerialPortsChangedEventArgs serialPortsChangedEventArgs)
        {
            // A Removed event stores a copy of the reported ports; the ToList call means later
            // changes to the event's collection do not affect the stored list.
            if (serialPortsChangedEventArgs.SerialPortsChangedEventType == SerialPortsChangedEventType.Removed)
            {
                mRemovedSerialPorts = serialPortsChangedEventArgs.SerialPorts.ToList();
            }
            else
            {
                // Any non-Removed event clears the pending removal, which lets uploads and
                // downloads run again.
                mRemovedSerialPorts = null;
            }
        }

        public bool Connect()
        {
            // Only starts the connection request and returns the handler's result unchanged; the
            // Connected event later drives the exchange and any action after going online.
            return mHighLevelFdtRequestHandler.ConnectRequestAsync();
        }

        private void ExecuteExchangeDeviceDescription()
        {
            // Picks the device description file that matches the compatibility version of the
            // directly connected main device and hands it, together with the detected instances
            // and their mapping, to the parameter manager for the exchange.
            var directlyConnectedDeviceMainCompatibilityVersion = GoingOnlineDeviceValidation.DirectlyConnectedDeviceMain.CompatibilityVersion;
            var deviceDescriptionFilePath = GoingOnlineDeviceValidation.FirmwareZipfileManager.GetDeviceDescriptionFilePathByCompatibilityVersion(directlyConnectedDeviceMainCompatibilityVersion);
            mParameterManager.ExchangeDeviceDescription(deviceDescriptionFilePath, GoingOnlineDeviceValidation.DeviceInstancesMappingViewModel, GoingOnlineDeviceValidation.DetectedDeviceInstances, directlyConnectedDeviceMainCompatibilityVersion);
            // Clearing both flags stops the connected handler and the GUI-closed handler from
            // running the exchange a second time for the same request.
            GoingOnlineDeviceValidation.CanExecuteExchangeDeviceDescription = false;
            GoingOnlineDeviceValidation.IsCloseAllGUIRequestExecuting = false;
        }

        public bool Disconnect()
        {
            return mHighLevelFdtRequestHandler.DisconnectRequestAsync();
        }

        public bool Abort(Action<bool> abortCallback)
        {
            return mHighLevelFdtRequestHandler.AbortAsync(abortCallback);
        }

        public bool ExecuteHighLevelCommand<TCommand>(TCommand highLevelCommand,
                                                      IParameterDataSet parameterDataSet,
                                                      ProgressDisplay progressDisplay,
                                                      IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
            where TCommand : Command
        {
            // Per-device overload: it runs against the device data set's global data set, and each
            // caller callback is wrapped so that it still receives the per-device data set rather
            // than the global one.
            return ExecuteHighLevelCommand(highLevelCommand,
                                           parameterDataSet.GlobalParameterDataSet,
                                           progressDisplay,
                                           TransformFinishedCallbacks(finishedCallbacks, parameterDataSet));
        }

        public bool ExecuteHighLevelCommand<TCommand>(TCommand highLevelCommand,
                                                      IGlobalParameterDataSet globalParameterDataSet,
                                                      ProgressDisplay progressDisplay,
                                                      IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null)
            where TCommand : Command
        {
            // Both the command and the data set must be non-null; the progress setting is applied
            // to the command before it is sent.
            if (highLevelCommand == null)
            {
                throw new ArgumentNullException("highLevelCommand");
            }

            if (globalParameterDataSet == null)
            {
                throw new ArgumentNullException("globalParameterDataSet");
            }

            SetProgressHandlingInHighLevelCommand(highLevelCommand, progressDisplay);

            // ExecuteHighLevelCommandFinishedCallback is placed ahead of the caller's callbacks,
            // so errors are reported and uploaded values written into the data set before caller
            // code is called.
            var defaultFinishedCallbacks = new List<Action<Command, IGlobalParameterDataSet>>
            {
                ExecuteHighLevelCommandFinishedCallback
            };
            if (finishedCallbacks != null)
            {
                defaultFinishedCallbacks.AddRange(finishedCallbacks);
            }

            return mHighLevelFdtRequestHandler.SendHighLevelRequestAsync(highLevelCommand,
                                                                         globalParameterDataSet,
                                                                         defaultFinishedCallbacks);
        }

        public bool Upload(IEnumerable<DataObjectDescriptor> uploadDataObjects,
                           IParameterDataSet parameterDataSet,
                           ProgressDisplay progressDisplay,
                           UploadType uploadType = UploadType.Reload,
                           IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            if (uploadDataObjects == null)
            {
                throw new ArgumentNullException("uploadDataObjects");
            }

            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            }

            // Only up/downloadable descriptors are kept, and every parameter is addressed to the
            // single device of the given data set, which is also used as the command's device
            // address.
            var uploadableDataObjects = ParameterManager.GetUpDownloadableDataObjects(uploadDataObjects).Select(x => x.InternalId).ToArray();
            var highLevelUploadParameters =
                mHighLevelCommandFactory.CreateHighLevelParameters(parameterDataSet.DeviceInstance.DeviceAddress,
                                                                   uploadableDataObjects);

            return UploadInternal(parameterDataSet.DeviceInstance.DeviceAddress,
                                  highLevelUploadParameters,
                                  parameterDataSet.GlobalParameterDataSet,
                                  progressDisplay,
                                  uploadType,
                                  TransformFinishedCallbacks(finishedCallbacks, parameterDataSet));
        }

        public bool Upload(IEnumerable<DeviceDataObject> uploadDeviceDataObjects,
                           IGlobalParameterDataSet globalParameterDataSet,
                           ProgressDisplay progressDisplay,
                           UploadType uploadType = UploadType.Reload,
                           IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null)
        {
            if (uploadDeviceDataObjects == null)
            {
                throw new ArgumentNullException("uploadDeviceDataObjects");
            }

            if (globalParameterDataSet == null)
            {
                throw new ArgumentNullException("globalParameterDataSet");
            }

            // Unlike the descriptor overload, each parameter here carries its own device's
            // address, so one command can span several devices.
            var uploadableDeviceDataObjects = ParameterManager.GetUpDownloadableDeviceDataObjects(uploadDeviceDataObjects);

            var highLevelUploadParameters = new List<Ixmetia.ProtocolContract.Parameter>();
            foreach (var deviceDataObject in uploadableDeviceDataObjects)
            {
                highLevelUploadParameters.Add(mHighLevelCommandFactory.CreateHighLevelParameter(deviceDataObject.DeviceInstance.DeviceAddress,
                                                                                                deviceDataObject.DataObjectDescriptor.InternalId));
            }

            // The command itself is created with device address 0; the devices are addressed
            // through the individual parameters built above.
            return UploadInternal(0,
                                  highLevelUploadParameters,
                                  globalParameterDataSet,
                                  progressDisplay,
                                  uploadType,
                                  finishedCallbacks);
        }

        private bool UploadInternal(int deviceAddress,
                                    IList<Ixmetia.ProtocolContract.Parameter> highLevelUploadParameters,
                                    IGlobalParameterDataSet globalParameterDataSet,
                                    ProgressDisplay progressDisplay,
                                    UploadType uploadType = UploadType.Reload,
                                    IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null,
                                    String invokeId = "")
        {
            // Checked before the empty-list test, so a pending port removal shows its dialog even
            // for a request that would have nothing to upload.
            if (IsSerialPortRemoved())
            {
                ShowSerialPortRemovedDialog();
                return false;
            }

            // An empty parameter list sends nothing and returns false; in that case no finished
            // callback, including the caller's, is ever invoked.
            if (!highLevelUploadParameters.Any())
            {
                return false;
            }

            // Duplicates are removed before the command is built, so the device reads each global
            // data object only once.
            var uniqueHighLevelUploadParameters = GetUniqueHighLevelParameters(highLevelUploadParameters);
            var uploadCommand = CreateUploadCommand(deviceAddress,
                                                    uniqueHighLevelUploadParameters,
                                                    progressDisplay,
                                                    uploadType);

            // Default callbacks come first: UploadFinishedCallback updates the data set, then the
            // DTM events are told that the upload with this invokeId finished, counting it
            // successful only when the command has no errors.
            var defaultFinishedCallbacks = new List<Action<Command, IGlobalParameterDataSet>>
            {
                UploadFinishedCallback,
                (cmd, dataset) =>
                {
                    // Without a DTM events object the notification is skipped silently.
                    if (mKernel.IDtmEvents != null)
                        mKernel.IDtmEvents.OnUploadFinished(invokeId, cmd.Errors.Count == 0);
                }
                
            };
            if (finishedCallbacks != null)
            {
                defaultFinishedCallbacks.AddRange(finishedCallbacks);
            }

            return mHighLevelFdtRequestHandler.SendHighLevelRequestAsync(uploadCommand,
                                                                         globalParameterDataSet,
                                                                         defaultFinishedCallbacks);
        }

        /// <summary>
        /// Drops parameters whose internal id the parameter manager does not know, and keeps only
        /// the first parameter for each global data object. For example, uploading from two devices
        /// yields two parameters for a global object G and two for a device-specific object D; the
        /// result keeps one for G and both for D, in their original order.
        /// </summary>
        private IEnumerable<Ixmetia.ProtocolContract.Parameter> GetUniqueHighLevelParameters(IEnumerable<Ixmetia.ProtocolContract.Parameter> highLevelParameters)
        {
            var uniqueDataObjects = new List<DataObjectDescriptor>();
            var uniqueHighLevelParameters = new List<Ixmetia.ProtocolContract.Parameter>();
            foreach (var highLevelParameter in highLevelParameters)
            {
                var dataObjectDescriptor = mParameterManager.GetDataObject(highLevelParameter.InternalId);
                if ((dataObjectDescriptor == null) ||
                    IsGlobalDataObjectContained(dataObjectDescriptor, uniqueDataObjects))
                {
                    continue;
                }

                uniqueDataObjects.Add(dataObjectDescriptor);
                uniqueHighLevelParameters.Add(highLevelParameter);
            }

            return uniqueHighLevelParameters;
        }

        private static bool IsGlobalDataObjectContained(DataObjectDescriptor dataObject,
                                                        ICollection<DataObjectDescriptor> uniqueDataObjects)
        {
            // Contains uses the descriptor's equality on a list, so each check scans all kept
            // descriptors; non-global descriptors always return false and are never treated as
            // duplicates.
            return (dataObject.Domain == Domain.Global) && uniqueDataObjects.Contains(dataObject);
        }

        private void UploadFinishedCallback(Command command, IGlobalParameterDataSet globalParameterDataSet)
        {
            // The same callback list can be reused for other command types; anything that is not
            // an UploadParameter is ignored here.
            var uploadCommand = command as UploadParameter;
            if (uploadCommand == null)
            {
                return;
            }

            if (globalParameterDataSet == null)
            {
                throw new ArgumentNullException("globalParameterDataSet");
            }

            // Order matters: errors are shown, then uploaded values are written into the data set,
            // and only then is UploadFinished raised, so its subscribers see the updated values.
            HandleUpDownloadErrorMessages(mKernel, command, true);
            UpdateDataSetWithUploadedParameters(mKernel, mParameterManager, command, globalParameterDataSet);
            FireUploadFinishedEvent(uploadCommand, globalParameterDataSet);
        }

        private UploadParameter CreateUploadCommand(int deviceAddress,
                                                    IEnumerable<Ixmetia.ProtocolContract.Parameter> highLevelUploadParameters,
                                                    ProgressDisplay progressDisplay,
                                                    UploadType uploadType)
        {
            // The factory sets the device address and request direction; progress flags, the
            // parameters and the upload type are filled in afterwards.
            var uploadCommand = mHighLevelCommandFactory.CreateHighLevelCommand<UploadParameter>(deviceAddress, IORequest.ToDevice);
            SetProgressHandlingInHighLevelCommand(uploadCommand, progressDisplay);
            uploadCommand.UploadParameters.AddRange(highLevelUploadParameters);
            uploadCommand.UploadType = uploadType;
            return uploadCommand;
        }

        public bool UploadAllFromAllDevices(IGlobalParameterDataSet globalParameterDataSet,
                                            ProgressDisplay progressDisplay,
                                            UploadType uploadType = UploadType.Reload,
                                            IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null,
                                            String invokeId = "")
        {
            if (globalParameterDataSet == null)
            {
                throw new ArgumentNullException("globalParameterDataSet");
            }

            // Builds one parameter for every uploadable data object on every device instance. For
            // example, 2 devices and 10 uploadable objects give 20 parameters, and if 4 of those
            // objects are global, deduplication in UploadInternal leaves 16.
            var uploadableDataObjects = ParameterManager.GetUpDownloadableDataObjects(mParameterManager.DataObjects).ToList();
            var highLevelUploadParameters = new List<Ixmetia.ProtocolContract.Parameter>();
            foreach (var deviceInstance in mParameterManager.DeviceInstances)
            {
                highLevelUploadParameters.AddRange(mHighLevelCommandFactory.CreateHighLevelParameters(deviceInstance.DeviceAddress,
                                                                                                      uploadableDataObjects.Select(x => x.InternalId).ToArray()));
            }

            return UploadInternal(0,
                                  highLevelUploadParameters,
                                  globalParameterDataSet,
                                  progressDisplay,
                                  uploadType,
                                  finishedCallbacks,
                                  invokeId);
        }

        public bool Download(IEnumerable<DataObjectDescriptor> downloadDataObjectDescriptors,
                             IParameterDataSet parameterDataSet,
                             ProgressDisplay progressDisplay,
                             IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
        {
            if (downloadDataObjectDescriptors == null)
            {
                throw new ArgumentNullException("downloadDataObjectDescriptors");
            }

            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            }

            // Only descriptors that are up/downloadable and writable become download candidates,
            // all bound to the data set's single device instance.
            var validDownloadDataObjects = downloadDataObjectDescriptors.ToList();

            var downloadableDataObjects = ParameterManager.GetUpDownloadableDataObjects(validDownloadDataObjects)
                .Where(x => x.Writable)
                .ToList();
            var downloadDeviceDataObjects =
                CreateDeviceDataObjects(downloadableDataObjects, parameterDataSet.DeviceInstance).ToList();

            // Caller callbacks are wrapped only when present, so DownloadInternal receives null
            // rather than an empty list when the caller gave none.
            List<Action<Command, IGlobalParameterDataSet>> globalFinishedCallbacks = null;
            if (finishedCallbacks != null)
            {
                globalFinishedCallbacks = new List<Action<Command, IGlobalParameterDataSet>>();
                globalFinishedCallbacks.AddRange(TransformFinishedCallbacks(finishedCallbacks, parameterDataSet));
            }

            return DownloadInternal(downloadDeviceDataObjects,
                                    parameterDataSet.GlobalParameterDataSet,
                                    progressDisplay,
                                    globalFinishedCallbacks);
        }

        /// <summary>
        /// Download pipeline: refuse while a serial port removal is pending, deduplicate, check
        /// validity with a user prompt, then either upload the write dependencies first or download
        /// directly. Returns false whenever nothing was sent.
        /// </summary>
        private bool DownloadInternal(
            IEnumerable<DeviceDataObject> downloadDeviceDataObjects,
            IGlobalParameterDataSet globalParameterDataSet,
            ProgressDisplay progressDisplay,
             IList<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null,
            String invokeId = "")
        {
            if (IsSerialPortRemoved())
            {
                ShowSerialPortRemovedDialog();
                return false;
            }

            // Reports the end of the download with this invokeId to the DTM events; success means
            // the command passed to the callback has no errors.
            Action<Command, IGlobalParameterDataSet> DoTheCheck = (cmd, dataset) =>
            {
                if (mKernel.IDtmEvents != null)
                    mKernel.IDtmEvents.OnDownloadFinished(invokeId, cmd.Errors.Count == 0);
            };

            // The notification is appended to the list it is given; the shown callers always pass
            // a list they created themselves or null.
            if(finishedCallbacks == null)
            {
                finishedCallbacks = new List<Action<Command, IGlobalParameterDataSet>>{ DoTheCheck};
            }
            else
            {
                finishedCallbacks.Add(DoTheCheck);
            }

            // Global objects requested for several devices collapse to one entry; the affected
            // device instances are then taken once per serial number.
            var uniqueDownloadDeviceDataObjects = GetUniqueDeviceDataObjects(downloadDeviceDataObjects).ToList();
            var deviceInstances =
                uniqueDownloadDeviceDataObjects.Select(x => x.DeviceInstance).DistinctBy(x => x.SerialNumber).ToList();
            List<DeviceDataObject> validDownloadDeviceDataObjects;
            // On false nothing is sent and no finished callback is invoked, which covers both an
            // empty candidate list and a user who declines the invalid-parameter prompt.
            if (!IsDownloadPossible(globalParameterDataSet, deviceInstances, uniqueDownloadDeviceDataObjects, out validDownloadDeviceDataObjects))
            {
                return false;
            }

            // True when the validity check dropped some objects. For example, 5 unique objects of
            // which 3 are valid gives true, so after the download all values are read back from
            // all devices to resync the data set.
            var doUploadAfterDownload = (uniqueDownloadDeviceDataObjects.Count != validDownloadDeviceDataObjects.Count);
            var dependenciesUploadDeviceDataObjects = GetDeviceDataObjectsToUpload(deviceInstances, validDownloadDeviceDataObjects);
            if (dependenciesUploadDeviceDataObjects.Any())
            {
                // The dependency upload writes into the top-level data set, whereas the download
                // that follows still uses the data set passed in.
                var topLevelGlobalParameterDataSet = globalParameterDataSet.Parent ?? globalParameterDataSet;

                return UploadDependenciesForDownload(dependenciesUploadDeviceDataObjects, 
                                                     validDownloadDeviceDataObjects,
                                                     topLevelGlobalParameterDataSet,
                                                     progressDisplay,
                                                     ShowDownloadDependenciesErrorMessage, finishedCallbacks,
                                                     (IList<DeviceDataObject> enabledDownloadDeviceDataObjects,
                                                      Command command,
                                                      IGlobalParameterDataSet globalDataSet,
                                                      ProgressDisplay progDisplay,
                                                      IEnumerable<Action<Command, IGlobalParameterDataSet>> callbacks) =>
                                                     {
                                                         // Runs after a successful dependency upload with
                                                         // only the still-enabled objects; the list is copied
                                                         // so the count comparison below works on a stable
                                                         // list.
                                                         enabledDownloadDeviceDataObjects = enabledDownloadDeviceDataObjects.ToList();
                                                         if (enabledDownloadDeviceDataObjects.Any())
                                                         {
                                                             var finishedDownloadCallbacks =
                                                                 new List<Action<Command, IGlobalParameterDataSet>>();
                                                             if (callbacks != null)
                                                             {
                                                                 finishedDownloadCallbacks.AddRange(callbacks.ToList());
                                                             }

                                                             // Fewer enabled than valid objects means part of the
                                                             // request is skipped, so once the partial download
                                                             // finishes the data set's unsent modifications are
                                                             // undone, provided it has a parent.
                                                             if (enabledDownloadDeviceDataObjects.Count() !=
                                                                 validDownloadDeviceDataObjects.Count)
                                                             {
                                                                 finishedDownloadCallbacks.Add((cmd, ds) =>
                                                                 {
                                                                     if (globalParameterDataSet.Parent != null)
                                                                     {
                                                                         globalParameterDataSet.UndoModifiedParameters();
                                                                     }
                                                                 });
                                                             }

                                                             DownloadDeviceDataObjects(enabledDownloadDeviceDataObjects,
                                                                                       globalParameterDataSet,
                                                                                       progDisplay,
                                                                                       doUploadAfterDownload,
                                                                                       finishedDownloadCallbacks);
                                                         }
                                                         else
                                                         {
                                                             // With nothing left to download, the modifications
                                                             // are undone and the callbacks still run, with an
                                                             // unsent DownloadParameter marked unsuccessful so
                                                             // callers can tell that no download took place.
                                                             if (globalParameterDataSet.Parent != null)
                                                             {
                                                                 globalParameterDataSet.UndoModifiedParameters();
                                                             }

                                                             var unsentDownloadCommand = new DownloadParameter
                                                             {
                                                                 DownloadExecutedSuccessfully = false
                                                             };
                                                             InvokeFinishedCallbacks(callbacks, unsentDownloadCommand, globalDataSet);
                                                         }
                                                     });
            }

            return DownloadDeviceDataObjects(validDownloadDeviceDataObjects,
                                             globalParameterDataSet,
                                             progressDisplay,
                                             doUploadAfterDownload,
                                             finishedCallbacks);
        }

        /// <summary>
        /// For each device instance, asks that device's write dependency manager which data objects
        /// the valid download objects depend on, and binds the returned descriptors to that device.
        /// </summary>
        private List<DeviceDataObject> GetDeviceDataObjectsToUpload(IEnumerable<DeviceInstance> deviceInstances, List<DeviceDataObject> validDownloadDeviceDataObjects)
        {
            // get the dependency data objects for data objects to download
            var dependeciesDataObjects = new List<DeviceDataObject>();
            foreach (var deviceInstance in deviceInstances)
            {
                var dataObjectDescriptors =
                    validDownloadDeviceDataObjects.Where(x => x.DeviceInstance == deviceInstance)
                        .Select(x => x.DataObjectDescriptor);

                var dependencyDataObjectDescriptors =
                    mParameterManager.StateManagerByDeviceInstance[deviceInstance]
                        .WriteDependencyManager.GetDataObjectsReferencedByDependencies(dataObjectDescriptors);
                dependeciesDataObjects.AddRange(CreateDeviceDataObjects(dependencyDataObjectDescriptors,
                                                                        deviceInstance));
            }
            return dependeciesDataObjects;
        }

        /// <summary>
        /// Keeps the first occurrence of each global device data object, decided by
        /// DeviceDataObject equality; non-global entries always pass through, duplicates included,
        /// in input order.
        /// </summary>
        private static IEnumerable<DeviceDataObject> GetUniqueDeviceDataObjects(IEnumerable<DeviceDataObject> deviceDataObjects)
        {
            var uniqueDataObjects = new List<DeviceDataObject>();
            foreach (var deviceDataObject in deviceDataObjects)
            {
                if (IsGlobalDeviceDataObjectContained(deviceDataObject, uniqueDataObjects))
                {
                    continue;
                }

                uniqueDataObjects.Add(deviceDataObject);
            }

            return uniqueDataObjects;
        }

        private static bool IsGlobalDeviceDataObjectContained(DeviceDataObject deviceDataObject,
                                                              ICollection<DeviceDataObject> uniqueDeviceDataObjects)
        {
            return (deviceDataObject.DataObjectDescriptor.Domain == Domain.Global) &&
                   uniqueDeviceDataObjects.Contains(deviceDataObject);
        }

        //IRemoteFdtUserInterface interface method
        public bool DownloadAllToAllDevices(IGlobalParameterDataSet globalParameterDataSet,
                                            ProgressDisplay progressDisplay,
                                            IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null,
                                            String invokeId = "")
        {
            if (globalParameterDataSet == null)
            {
                throw new ArgumentNullException("globalParameterDataSet");
            }

            // Function in and out parameters are excluded, and only writable up/downloadable
            // objects are kept, each paired with every known device instance.
            var dataObjects =
                mParameterManager.GetDataObjectsWhichAreNotFromFunctionInAndOutParameters()
                    .ToList();
            var writeableDataObjects =
                ParameterManager.GetUpDownloadableDataObjects(dataObjects).Where(x => x.Writable).ToList();
            var downloadDeviceDataObjects =
                CreateDeviceDataObjects(writeableDataObjects, mParameterManager.DeviceInstances).ToList();

            // The callbacks are copied into a new list because DownloadInternal appends its DTM
            // notification to the list it receives.
            return DownloadInternal(downloadDeviceDataObjects, globalParameterDataSet, progressDisplay, finishedCallbacks != null ? finishedCallbacks.ToList() : null, invokeId);
        }

        /// <summary>
        /// Cross product of descriptors and devices, grouped by device: 3 descriptors and 2 devices
        /// give 6 entries, the first 3 for the first device.
        /// </summary>
        public static IEnumerable<DeviceDataObject> CreateDeviceDataObjects(IList<DataObjectDescriptor> dataObjects, IEnumerable<DeviceInstance> deviceInstances)
        {
            var allDeviceDataObjects = new List<DeviceDataObject>();
            foreach (var deviceInstance in deviceInstances)
            {
                allDeviceDataObjects.AddRange(CreateDeviceDataObjects(dataObjects, deviceInstance));
            }

            return allDeviceDataObjects;
        }

        public static IEnumerable<DeviceDataObject> CreateDeviceDataObjects(IEnumerable<DataObjectDescriptor> dataObjects,
                                                                            DeviceInstance deviceInstance)
        {
            // Returns a lazy sequence; every enumeration creates new DeviceDataObject instances.
            return dataObjects.Select(dataObject => new DeviceDataObject(dataObject, deviceInstance));
        }

        public static IEnumerable<Action<Command, IGlobalParameterDataSet>> TransformFinishedCallbacks(
            IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks,
            IParameterDataSet parameterDataSet)
        {
            if (finishedCallbacks == null)
            {
                return null;
            }

            // Each wrapper ignores the global data set it is called with and always passes the
            // captured per-device data set; a null list stays null.
            return finishedCallbacks.Select(callback => new Action<Command, IGlobalParameterDataSet>((command, globalDataSet) => callback(command, parameterDataSet)));
        }

        public static IEnumerable<Action<Command, IParameterDataSet>> TransformFinishedCallbacks(IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks, IGlobalParameterDataSet globalParameterDataSet)
        {
            if (finishedCallbacks == null)
            {
                return null;
            }

            // Reverse adapter: each wrapper ignores the per-device data set it is called with and
            // always passes the captured global data set; a null list stays null.
            return finishedCallbacks.Select(callback => new Action<Command, IParameterDataSet>((command, parameterDataSet) => callback(command, globalParameterDataSet)));
        }

        public bool IsDownloadPossible(IGlobalParameterDataSet globalParameterDataSet, IList<DeviceInstance> deviceInstances, IList<DeviceDataObject> downloadDeviceDataObjects, out List<DeviceDataObject> validDownloadDeviceDataObjects)
        {
            // The out list is always assigned, and it is empty when there is nothing to download.
            validDownloadDeviceDataObjects = new List<DeviceDataObject>();

            if (!downloadDeviceDataObjects.Any())
            {
                return false;
            }

            var invalidParameterMessage = string.Empty;
            // Per device instance, invalid objects are added to a prompt text listing the device
            // detection, address and parameter menu ids, while the valid objects are collected
            // into the out list for that device.
            for (int deviceInstIndex = 0; deviceInstIndex < deviceInstances.Count; deviceInstIndex++)
            {
                var downloadDataObjectsOfDeviceInstance = downloadDeviceDataObjects.Where(x => x.DeviceInstance == deviceInstances[deviceInstIndex]).Select(x => x.DataObjectDescriptor).ToList();
                var invalidDataObjects = globalParameterDataSet.GetInvalidDataObjects(downloadDataObjectsOfDeviceInstance, deviceInstances[deviceInstIndex]).ToList();

                if (invalidDataObjects.Any())
                {
                    invalidParameterMessage += String.Format(mKernel.Localization.GetResString(Config.StringResource + "MSG_TEXT_DOWNLOAD_ONLINE_INVALID_PARAMS"),
                                                             deviceInstances[deviceInstIndex].DeviceDetection,
                                                             deviceInstances[deviceInstIndex].DeviceAddress) + Environment.NewLine;
                    invalidParameterMessage += GetParametersMenuIdsAsText(invalidDataObjects) + Environment.NewLine;
                    if (deviceInstIndex == deviceInstances.Count - 1)
                        invalidParameterMessage += mKernel.Localization.GetResString(Config.StringResource + "MSG_TEXT_DOWNLOAD_ONLY_VALID_PARAMS");
                }

                var validDataObjects = globalParameterDataSet.GetValidDataObjects(downloadDataObjectsOfDeviceInstance, deviceInstances[deviceInstIndex]);
                validDownloadDeviceDataObjects.AddRange(CreateDeviceDataObjects(validDataObjects, deviceInstances[deviceInstIndex]));
            }

            // The prompt appears only when some object is invalid; answering No returns false, any
            // other answer returns true with only the valid objects in the out list.
            if (invalidParameterMessage != string.Empty)
            {
                var title = mKernel.Localization.GetResString(Config.StringResource + "MSG_TITLE_DOWNLOAD_START");
                var yesNoResult = mKernel.OnQuanevelDialog(invalidParameterMessage, title,
                                                           MessageTypesEnum.messageExclamation, MessageButtonsEnum.buttonsYesNo,
                                                           MessageDefaultEnum.buttonNo);
                if// invalidparameterexist and user don't want to download
                   (yesNoResult == ResultMessageEnum.buttonNo)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the High Level upload command (sets the DeviceAddress and IORequest) and uploads those HighLevelParameters, which are dependent on the downloadDataObjects
        /// </summary>
        public bool UploadDependenciesForUpload(IEnumerable<DataObjectDescriptor> dependencyDataObjectsToUpload,
                                                IEnumerable<DataObjectDescriptor> uploadDataObjects,
                                                IParameterDataSet parameterDataSet, 
                                                ProgressDisplay progressDisplay,
                                                IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null,
                                                Action<IEnumerable<DataObjectDescriptor>, Command, IParameterDataSet, ProgressDisplay, IEnumerable<Action<Command, IParameterDataSet>>> dependenciesUploadFinishedAction = null)
        {
            // Uploads the dependency objects first with UploadType.Dependencies; the callback
            // built here decides afterwards what is uploaded next. The caller's callbacks are not
            // attached to the dependency upload itself but handed on through that callback.
            var actionAfterDependenciesUploadFinished = ActionAfterDependenciesUploadHasFinished(uploadDataObjects, parameterDataSet, progressDisplay, finishedCallbacks, dependenciesUploadFinishedAction);
            return Upload(dependencyDataObjectsToUpload, 
                          parameterDataSet,
                          progressDisplay,
                          UploadType.Dependencies,
                          new List<Action<Command, IParameterDataSet>> { actionAfterDependenciesUploadFinished });
        }

        private Action<Command, IParameterDataSet> ActionAfterDependenciesUploadHasFinished(IEnumerable<DataObjectDescriptor> uploadDataObjects, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks, Action<IEnumerable<DataObjectDescriptor>, Command, IParameterDataSet, ProgressDisplay, IEnumerable<Action<Command, IParameterDataSet>>> dependenciesUploadFinishedAction)
        {
            // On upload errors the error message is shown and the caller's callbacks receive the
            // failed command. On success the data set is updated, the requested objects are
            // reduced to those now visible for the device, and dependenciesUploadFinishedAction
            // continues with them; that action must be non-null on this path.
            return (command, dataSet) =>
            {
                if (command.Errors.Count > 0)
                {
                    ShowUploadDependenciesErrorMessage(mKernel, command);
                    InvokeFinishedCallbacks(finishedCallbacks, command, dataSet);
                }
                else
                {
                    var globalDataSet = dataSet.GlobalParameterDataSet;
                    UpdateDataSetWithUploadedParameters(mKernel, mParameterManager, command, globalDataSet);

                    // only download visible parameters
                    var uploadVisibleDataObjects = new List<DataObjectDescriptor>();
                    foreach (var dataObjectDescriptor in uploadDataObjects)
                    {
                        if (mParameterManager.StateManagerByDeviceInstance[dataSet.DeviceInstance].VisibilityManager.IsVisible(dataObjectDescriptor))
                        {
                            uploadVisibleDataObjects.Add(dataObjectDescriptor);
                        }
                    }

                    dependenciesUploadFinishedAction(uploadVisibleDataObjects,
                                                     command,
                                                     parameterDataSet,
                                                     progressDisplay,
                                                     finishedCallbacks);
                }
            };
        }

        /// <summary>
        /// Null-tolerant: a null list invokes nothing, otherwise each callback runs in list order
        /// with the same command and data set.
        /// </summary>
        public static void InvokeFinishedCallbacks(IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks,
                                                   Command command,
                                                   IParameterDataSet parameterDataSet)
        {
            if (finishedCallbacks != null)
            {
                foreach (var finishedCallback in finishedCallbacks)
                {
                    finishedCallback(command, parameterDataSet);
                }
            }
        }

        /// <summary>
        /// Same as the per-device overload but for global data sets: a null list is ignored and
        /// callbacks run in order.
        /// </summary>
        public static void InvokeFinishedCallbacks(IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks,
                                                    Command command,
                                                    IGlobalParameterDataSet globalParameterDataSet)
        {
            if (finishedCallbacks != null)
            {
                foreach (var finishedCallback in finishedCallbacks)
                {
                    finishedCallback(command, globalParameterDataSet);
                }
            }
        }

        /// <summary>
        /// Creates the High Level upload command (sets the DeviceAddress and IORequest) and uploads those HighLevelParameters, which are dependent on the downloadDataObjects
        /// </summary>
        public bool UploadDependenciesForDownload(IEnumerable<DeviceDataObject> dependencyUploadDeviceDataObjects,
                                                IEnumerable<DeviceDataObject> validDownloadDeviceDataObjects,
                                                IGlobalParameterDataSet globalParameterDataSet, 
                                                ProgressDisplay progressDisplay,
                                                Action<IList<DeviceDataObject>> showErrorMessageAction,
                                                IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks =
                                                    null,
                                                Action<IList<DeviceDataObject>, Command, IGlobalParameterDataSet, ProgressDisplay, IEnumerable<Action<Command, IGlobalParameterDataSet>>> dependenciesUploadFinishedLastAction =
                                                    null)
        {
            // Download counterpart of UploadDependenciesForUpload: the dependencies are uploaded
            // first, and the built callback splits the download objects into enabled and disabled
            // before handing them to the last action.
            var actionAfterDependenciesUploadHasFinished = ActionAfterDependenciesUploadHasFinished(validDownloadDeviceDataObjects, globalParameterDataSet, progressDisplay, showErrorMessageAction, finishedCallbacks, dependenciesUploadFinishedLastAction);
            return Upload(dependencyUploadDeviceDataObjects,
                          globalParameterDataSet, 
                          progressDisplay,
                          UploadType.Dependencies,
                          new List<Action<Command, IGlobalParameterDataSet>> { actionAfterDependenciesUploadHasFinished });
        }

        private Action<Command, IGlobalParameterDataSet> ActionAfterDependenciesUploadHasFinished(IEnumerable<DeviceDataObject> downloadDeviceDataObjects, IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay, Action<IList<DeviceDataObject>> showErrorMessageAction, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks, Action<IList<DeviceDataObject>, Command, IGlobalParameterDataSet, ProgressDisplay, IEnumerable<Action<Command, IGlobalParameterDataSet>>> dependenciesUploadFinishedAction)
        {
            return (command, globalDataSet) =>
            {
                // A failed dependency upload shows its errors and calls the caller's callbacks
                // with an unsent, unsuccessful DownloadParameter, so no download starts.
                if (command.Errors.Count > 0)
                {
                    ShowUploadDependenciesErrorMessage
                        (mKernel, command);

                    var emptyDownloadCommand = new DownloadParameter
                    {
                        DownloadExecutedSuccessfully = false
                    };
                    InvokeFinishedCallbacks(finishedCallbacks, emptyDownloadCommand, globalDataSet);
                }
                else
                {
                    // Uploaded dependency values are applied first, because the enabled checks
                    // below depend on them.
                    UpdateDataSetWithUploadedParameters(mKernel, mParameterManager, command, globalDataSet);

                    var downloadEnabledDataObjects = new List<DeviceDataObject>();
                    var downloadDisabledDataObjects = new List<DeviceDataObject>();
                    foreach (var downloadDataObject in downloadDeviceDataObjects)
                    {
                        // only download enabled parameters
                        if (mParameterManager.StateManagerByDeviceInstance[downloadDataObject.DeviceInstance].WriteDependencyManager.IsEnabled(downloadDataObject.DataObjectDescriptor))
                        {
                            downloadEnabledDataObjects.Add(downloadDataObject);
                        }
                        else
                        {
                            downloadDisabledDataObjects.Add(downloadDataObject);
                        }
                    }

                    // Check if WriteDependency of a function in or out parameter has written un-writeable value (disables execution no matter which parameter caused it)
                    if (downloadDisabledDataObjects.Any(x => x.DataObjectDescriptor is FunctionDataObjectDescriptor))
                    {
                        // Replaces the command passed on with an unsuccessful, unsent
                        // DownloadParameter, so the next step receives that instead of the upload
                        // command.
                        command = new DownloadParameter
                        {
                            DownloadExecutedSuccessfully = false
                        };
                    }

                    // Disabled objects are reported but do not stop the download of the enabled
                    // ones; the last action still runs, possibly with an empty list. That action
                    // must be non-null on this path.
                    if (downloadDisabledDataObjects.Any())
                    {
                        showErrorMessageAction(downloadDisabledDataObjects);
                    }

                    dependenciesUploadFinishedAction(downloadEnabledDataObjects,
                                                     command,
                                                     globalParameterDataSet,
                                                     progressDisplay,
                                                     finishedCallbacks);
                }
            };
        }

        /// <summary>
        /// Downloads, for each device instance, only the up/downloadable objects whose value in
        /// this data set differs from its parent data set; no finished callbacks or invokeId are
        /// passed on.
        /// </summary>
        public bool DownloadModified(IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay)
        {
            if (globalParameterDataSet == null)
            {
                throw new ArgumentNullException("globalParameterDataSet");
            }

            var downloadDeviceDataObjects = new List<DeviceDataObject>();
            foreach (var deviceInstance in mParameterManager.DeviceInstances)
            {
                var downloadableDataObjects =
                    ParameterManager.GetUpDownloadableDataObjects(mParameterManager.DataObjects)
                        .Where(
                            dataObject =>
                                globalParameterDataSet.IsDataObjectValueModified(dataObject, deviceInstance,
                                                                                 globalParameterDataSet.Parent))
                        .ToList();

                downloadDeviceDataObjects.AddRange(CreateDeviceDataObjects(downloadableDataObjects, new List<DeviceInstance> { deviceInstance }));
            }

            return DownloadInternal(downloadDeviceDataObjects, globalParameterDataSet, progressDisplay);
        }

        private bool DownloadDeviceDataObjects(IEnumerable<DeviceDataObject> deviceDataObjects,
                                               IGlobalParameterDataSet globalParameterDataSet,
                                               ProgressDisplay progressDisplay,
                                               bool doUploadAfterDownload,
                                               IList<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null)
        {
            // The input is materialized once, reusing it when it is already a list, before
            // sorting.
            var enumerable = deviceDataObjects as IList<DeviceDataObject> ?? deviceDataObjects.ToList();
            var sortedDeviceDataObjects = mDeviceDataObjectSorter.GetSortedDeviceDataObjects(enumerable).ToList();

            var highLevelDownloadParameters = CreateHighLevelDownloadParametersInternal(sortedDeviceDataObjects, globalParameterDataSet);

            // Lazy sequence of descriptors, one per internal id, used for the reload and reset
            // decisions in CreateDownloadCommand.
            var downloadDataObjects = sortedDeviceDataObjects.Select(x => x.DataObjectDescriptor).DistinctBy(y => y.InternalId);
            // When no writable parameter remains, nothing is sent and false is returned without
            // invoking any callback.
            if (!highLevelDownloadParameters.Any())
            {
                return false;
            }

            var downloadCommand = CreateDownloadCommand(highLevelDownloadParameters,  downloadDataObjects, progressDisplay);
            var defaultFinishedCallbacks = new List<Action<Command, IGlobalParameterDataSet>>
            {
                DownloadFinishedCallback,
            };


            // When the validity check dropped objects, the caller's callbacks are not attached to
            // the download; they go to a full reload from all devices, so they run only after
            // values have been read back. If that reload cannot be started, they are called
            // directly with the download command.
            if (doUploadAfterDownload)
            {
                // ReSharper disable once ImplicitlyCapturedClosure
                Action<Command, IGlobalParameterDataSet> defaultFinishedCallback = (command, globalDataSet) =>
                    {
                        // The reload goes into the top-level data set when the download's data set
                        // has a parent.
                        globalDataSet = globalDataSet.Parent ?? globalDataSet;

                        if (!UploadAllFromAllDevices(globalDataSet, progressDisplay, UploadType.Reload, finishedCallbacks))
                        {
                            InvokeFinishedCallbacks(finishedCallbacks, command, globalDataSet);
                        }
                    };

                defaultFinishedCallbacks.Add(defaultFinishedCallback);
            }
            else if (finishedCallbacks != null)
            {
                defaultFinishedCallbacks.AddRange(finishedCallbacks);
            }

            return mHighLevelFdtRequestHandler.SendHighLevelRequestAsync(downloadCommand,
                                                                         globalParameterDataSet,
                                                                         defaultFinishedCallbacks);
        }

        /// <summary>
        /// Skips non-writable objects and builds one parameter per remaining device data object,
        /// whose value is taken from that device's data set after conversion by its parameter
        /// logic; the input order is kept.
        /// </summary>
        private List<Ixmetia.ProtocolContract.Parameter> CreateHighLevelDownloadParametersInternal(IEnumerable<DeviceDataObject> downloadDeviceDataObjects, IGlobalParameterDataSet globalParameterDataSet)
        {
            var highLevelDownloadParameters = new List<Ixmetia.ProtocolContract.Parameter>();

            foreach (var deviceDataObject in downloadDeviceDataObjects.Where(
                    devDataObj => devDataObj.DataObjectDescriptor.Writable))
            {
                var highLevelDownloadParameter =
                    mHighLevelCommandFactory.CreateHighLevelParameter(
                        deviceDataObject.DeviceInstance.DeviceAddress,
                        deviceDataObject.DataObjectDescriptor.InternalId);

                var parameterDataSet = globalParameterDataSet.GetDeviceDataSet(deviceDataObject.DeviceInstance);

                highLevelDownloadParameter.Value = GetDeviceValueForDownload(mParameterManager, parameterDataSet, deviceDataObject.DataObjectDescriptor);

                highLevelDownloadParameters.Add(highLevelDownloadParameter);
            }
            return highLevelDownloadParameters;
        }

        private DownloadParameter CreateDownloadCommand(
            IEnumerable<Ixmetia.ProtocolContract.Parameter> highLevelDownloadParameters,
            IEnumerable<DataObjectDescriptor> downloadDataObjects,
            ProgressDisplay progressDisplay)
        {
            // Downloads built here always use command device address 0; each parameter carries its
            // own device address.
            return CreateDownloadCommand(0, highLevelDownloadParameters, downloadDataObjects, progressDisplay);
        }

        private DownloadParameter CreateDownloadCommand(int deviceAddress,
                                                        IEnumerable<Ixmetia.ProtocolContract.Parameter> highLevelDownloadParameters,
                                                        IEnumerable<DataObjectDescriptor> downloadDataObjects,
                                                        ProgressDisplay progressDisplay)
        {
            //Set DeviceAddress, Requesttype, ProtocolId
            var downloadCommand =
                mHighLevelCommandFactory.CreateHighLevelCommand<DownloadParameter>(deviceAddress, IORequest.FromDevice);

            SetProgressHandlingInHighLevelCommand(downloadCommand, progressDisplay);
            downloadCommand.DownloadParameters.AddRange(highLevelDownloadParameters);

            var parameterDescriptors = mParameterManager.GetParameterDescriptors(downloadDataObjects).ToList();
            // If any downloaded parameter needs a reload after change, every parameter is added to
            // the command's upload list so the device values are read back after the download.
            if (parameterDescriptors.Any(x => x.ReloadAfterChange))
            {
                SetAllParameterDescriptorsAsUploadParameters(downloadCommand);
            }

            // A reset-after-change parameter or a reboot-required data object makes the command
            // wait afterwards, using the reset wait value from the kernel's parameter settings.
            if (parameterDescriptors.Any(x => x.ResetAfterChange) || downloadDataObjects.Any(x => x.RebootRequiredAfterChange))
            {
                downloadCommand.DoWaitAfterReset = true;
                downloadCommand.WaitAfterReset = mKernel.ParameterSettings.ResetAfterChangeVal;
            }

            return downloadCommand;
        }

        /// <summary>
        /// Adds an upload parameter for every parameter descriptor except functions and info nodes,
        /// addressed to the command's device address, and sets the delay before that upload from
        /// the kernel's reload wait setting.
        /// </summary>
        public void SetAllParameterDescriptorsAsUploadParameters(Command command)
        {
            var parameterDescriptors = ParameterManager.GetParametersWithoutFunctionsAndInfoNodes(mParameterManager.ParameterDescriptors);
            var uploadParameters = mHighLevelCommandFactory.CreateHighLevelParameters(command.DeviceAddress,
                                                                                      parameterDescriptors.Select(x =>
                                                                                                                  x.DataObject.
                                                                                                                    InternalId).ToArray());
            command.UploadParameters.AddRange(uploadParameters);
            command.WaitingTimeBeforeUpload = mKernel.ParameterSettings.WaitBeforeReloadData;
        }

        private void FireUploadFinishedEvent(UploadParameter uploadCommand, IGlobalParameterDataSet globalParameterDataSet)
        {
            UploadFinished?.Invoke(this, new UploadFinishedEventArgs(uploadCommand, globalParameterDataSet));
        }

        /// <summary>
        /// Writes every upload parameter of the command into the global data set. A parameter whose
        /// address matches no device instance or whose internal id matches no data object is logged
        /// and skipped; a failure while setting a value is reported through OnError and logged, and
        /// the loop carries on with the next parameter.
        /// </summary>
        public static void UpdateDataSetWithUploadedParameters(IKernel kernel,
                                                               IParameterManager parameterManager,
                                                               Command command,
                                                               IGlobalParameterDataSet globalParameterDataSet)
        {
            foreach (var uploadParameter in command.UploadParameters)
            {
                var deviceInstance = parameterManager.DeviceInstances.FirstOrDefault(devInst => devInst.DeviceAddress == uploadParameter.DeviceAddress);
                if (deviceInstance == null)
                {
                    kernel.Logging.LogError("The device instance cannot be 'null'!");
                    continue;
                }

                var dataObjectDescriptor = parameterManager.GetDataObject(uploadParameter.InternalId);
                if (dataObjectDescriptor == null)
                {
                    // The internal id appears in hexadecimal in the log, so an id of 4660 is
                    // logged as 1234.
                    var errorMessage = string.Format("Can't find data object for internal id '{0}' to update the data set after an upload.", uploadParameter.InternalId.ToString("X"));
                    kernel.Logging.LogError(errorMessage);
                    continue;
                }

                try
                {
                    globalParameterDataSet.SetValueFromDevice(dataObjectDescriptor, deviceInstance, uploadParameter.Value);
                }
                catch (Exception ex)
                {
                    var message = string.Format("Couldn't set the value '{0}' of the data object with internal id '{1}' for the device with serial number '{2}'", uploadParameter.Value, dataObjectDescriptor.InternalId, deviceInstance.SerialNumber);
                    kernel.OnError(string.Format("{0}. {1}", message, "For detailed information please look in the error log file."));
                    kernel.Logging.LogError(string.Format("{0}: {1}", message, ex));
                }
            }
        }

        /// <summary>
        /// Generic completion: errors are shown with the generic request-failed text, and uploaded
        /// values are applied only when a data set was given.
        /// </summary>
        private void ExecuteHighLevelCommandFinishedCallback(Command command, IGlobalParameterDataSet globalParameterDataSet)
        {
            HandleUpDownloadErrorMessages(mKernel, command);

            if (globalParameterDataSet != null)
            {
                UpdateDataSetWithUploadedParameters(mKernel, mParameterManager, command, globalParameterDataSet);
            }
        }

        /// <summary>
        /// Handles download completion only; other command types are ignored, and a null data set
        /// throws.
        /// </summary>
        private void DownloadFinishedCallback(Command command, IGlobalParameterDataSet globalParameterDataSet)
        {
            var downloadCommand = command as DownloadParameter;
            if (downloadCommand == null)
            {
                return;
            }

            if (globalParameterDataSet == null)
            {
                throw new ArgumentNullException("globalParameterDataSet");
            }

            var downloadParameters = downloadCommand.DownloadParameters;

            // Device detections are copied from downloaded parameters only when the download
            // succeeded, while errors and the parent update run in every case.
            if (downloadCommand.DownloadExecutedSuccessfully)
            {
                SetDeviceDetections(downloadParameters);
            }

            HandleUpDownloadErrorMessages(mKernel, command, false);
            UpdateParentDataSet(mKernel, mParameterManager, command, globalParameterDataSet, downloadParameters);
        }

        private void SetDeviceDetections(IEnumerable<Ixmetia.ProtocolContract.Parameter> downloadParameters)
        {
            var deviceDetectionParameters = downloadParameters.Where(x => x.Name == "deviceIdentifier").ToList();
            foreach (var deviceDetectionParameter in deviceDetectionParameters)
            {
                // First requires a device instance with the parameter's address; if there is none
                // it throws InvalidOperationException.
                var deviceInstance = mParameterManager.DeviceInstances.First(x => x.DeviceAddress == deviceDetectionParameter.DeviceAddress);
                deviceInstance.DeviceDetection = deviceDetectionParameter.Value;
            }
        }

        public static void UpdateParentDataSet(IKernel kernel, IParameterManager parameterManager, Command command, IGlobalParameterDataSet globalParameterDataSet, IEnumerable<Ixmetia.ProtocolContract.Parameter> highLevelDownloadParameters)
        {
            // Does nothing for a data set without a parent. Otherwise the distinct descriptors
            // named by the download parameters, skipping unknown ids, are saved into the parent,
            // and the command's upload parameters are then applied to the parent.
            if (globalParameterDataSet.Parent != null)
            {
                var filteredDataObjects = new List<DataObjectDescriptor>();
                foreach (var highLevelDownloadParameter in highLevelDownloadParameters)
                {
                    var dataObjectDescriptor = parameterManager.GetDataObject(highLevelDownloadParameter.InternalId);
                    if (dataObjectDescriptor == null)
                        continue;

                    if (!filteredDataObjects.Contains(dataObjectDescriptor))
                        filteredDataObjects.Add(dataObjectDescriptor);
                }

                //Save those values in the global parent DataSet, which are not from a HighLevelDownloadParameter
                globalParameterDataSet.SaveTo(globalParameterDataSet.Parent, filteredDataObjects);

                //Update the other values of the parent DataSet according the result if the optionally automatically executed command
                UpdateDataSetWithUploadedParameters(kernel, parameterManager, command, globalParameterDataSet.Parent);
            }
        }

        public static void HandleUpDownloadErrorMessages(IKernel kernel, Command highLevelCommand, bool? isUpload = null)
        {
            var errorMessages = string.Empty;
            // Every error message is followed by a newline, so two errors A and B give the text A,
            // newline, B, newline; with no errors nothing is shown.
            highLevelCommand.Errors.ForEach(er => errorMessages += er.ErrorMessage + "\n");

            if (!string.IsNullOrEmpty(errorMessages))
            {
                ShowUpDownloadErrorMessage(kernel, errorMessages, isUpload);
            }
        }

        private static void ShowUpDownloadErrorMessage(IKernel kernel, string errorMessages, bool? isUpload = null)
        {
            var errorMessagePart1 = "";
            // A null flag selects the generic request-failed text; true and false select the
            // upload and download texts.
            if (isUpload != null)
            {
                errorMessagePart1 = (bool)isUpload
                    ? kernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_UPLOAD_FAILED_FOR_PARAMETERS")
                    : kernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_DOWNLOAD_FAILED_FOR_PARAMETERS");
            }
            else
            {
                errorMessagePart1 = kernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_EXECUTE_REQUEST_FAILED");
            }
            var errorMessage =
           errorMessagePart1
           + Environment.NewLine + errorMessages;

            kernel.OnError(errorMessage);
        }

        /// <summary>
        /// Shows the dependency-upload failure text followed by every error message on its own
        /// line, and only when the command reported at least one error.
        /// </summary>
        private static void ShowUploadDependenciesErrorMessage(IKernel kernel, Command highLevelUploadCommand)
        {
            var errorMessages = "";
            highLevelUploadCommand.Errors.ForEach(error => errorMessages += (error.ErrorMessage + Environment.NewLine));

            if (!string.IsNullOrEmpty(errorMessages))
            {
                var errorMessage = kernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_UPLOAD_DEPENDENCIES_FAILED")
                                   + Environment.NewLine + errorMessages;
                kernel.OnError(errorMessage);
            }
        }

        public void ShowDownloadDependenciesErrorMessage(IList<DeviceDataObject> deviceDataObjects)
        {
            // Builds one block per device, distinguished by serial number: the localized header
            // with serial number and address, a blank line, the menu ids, and two newlines between
            // blocks but not after the last one.
            var deviceInstances =
                deviceDataObjects.Select(x => x.DeviceInstance).DistinctBy(x => x.SerialNumber).ToList();

            var messageBuilder = new StringBuilder();
            for (int deviceInstIndex = 0; deviceInstIndex < deviceInstances.Count; deviceInstIndex++)
            {
                var dataObjects = deviceDataObjects.Where(x => x.DeviceInstance == deviceInstances[deviceInstIndex]).Select(x => x.DataObjectDescriptor).ToList();
                
                messageBuilder.Append(String.Format(mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_DOWNLOAD_DEPENDENCIES_FAILED"), deviceInstances[deviceInstIndex].SerialNumber, deviceInstances[deviceInstIndex].DeviceAddress));
                messageBuilder.Append(Environment.NewLine);
                messageBuilder.Append(Environment.NewLine);
                messageBuilder.Append(GetParametersMenuIdsAsText(dataObjects));
                if (deviceInstIndex < deviceInstances.Count - 1)
                {
                    messageBuilder.Append(Environment.NewLine);
                    messageBuilder.Append(Environment.NewLine);
                }
            }
            mKernel.OnError(messageBuilder.ToString());
        }

        private void ShowSerialPortRemovedDialog()
        {
            // The ports are joined with commas, so a list holding COM3 and COM4 is shown as
            // COM3,COM4 in the localized text.
            var removedSerialPorts = string.Join(",", mRemovedSerialPorts);
            mKernel.OnError(mKernel.Localization.GetResString(Config.StringResource + "DIALOG_TEXT_UPLOAD_DOWNLOAD_SERIAL_PORT_REMOVED", removedSerialPorts));
        }

        private bool IsSerialPortRemoved()
        {
            return mRemovedSerialPorts != null;
        }

        /// <summary>
        /// Lists the menu numbers of every parameter descriptor bound to each data object; a data
        /// object with none is listed as its internal id followed by its hex form, so 255 becomes
        /// 255 (FF). All entries are joined with a comma and a space.
        /// </summary>
        private string GetParametersMenuIdsAsText(IEnumerable<DataObjectDescriptor> dataObjects)
        {
            var parametersMenuIds = new StringBuilder();
            foreach (var dataObject in dataObjects)
            {
                var parameterDescriptors = mParameterManager.ParameterDescriptors.Where(param => param.DataObject == dataObject).ToList();

                if (parameterDescriptors.Any())
                {
                    foreach (var parameterDescriptor in parameterDescriptors)
                    {
                        if (parametersMenuIds.Length > 0)
                        {
                            parametersMenuIds.Append(", ");
                        }
                        parametersMenuIds.Append(parameterDescriptor.MenuNumber);
                    }
                    continue;
                }

                if (parametersMenuIds.Length > 0)
                {
                    parametersMenuIds.Append(", ");
                }
                parametersMenuIds.AppendFormat("{0} ({1})", dataObject.InternalId, dataObject.InternalId.ToString("X"));
            }

            return parametersMenuIds.ToString();
        }

        /// <summary>
        /// Starts a disconnect first and then removes every event subscription made by this
        /// instance, including the serial-port one when the communication object is a serial port
        /// service.
        /// </summary>
        public void Dispose()
        {
            Disconnect();

            if (mHighLevelFdtRequestHandler != null)
            {
                mHighLevelFdtRequestHandler.Connected -= HighLevelFdtRequestHandlerOnConnectedEventHandler;
                mHighLevelFdtRequestHandler.Disconnected -= HighLevelFdtRequestHandlerOnDisconnectedEventHandler;
            }

            if (mKernel != null)
            {
                mKernel.OnSetCommunicationEvent -= KernelOnSetCommunicationEventHandler;
                mKernel.DtmFunctions.AllGUIFunctionsClosed -= AllGUIFunctionsClosedEventHandler;

                if (mKernel.IFdtCommunication != null)
                {
                    if (mKernel.IFdtCommunication is ISerialPortService service)
                    {
                        service.SerialPortsChanged -= SerialPortsChangedEventHandler;
                    }
                }
            }
        }

        private void SetProgressHandlingInHighLevelCommand(Command highLevelCommand,
                                                           ProgressDisplay progressDisplay)
        {
            // NoProgress disables both progress flags, WithProgress enables both, and
            // WithProgressNoWindow shows progress without a window; any other value throws
            // ArgumentOutOfRangeException naming it.
            switch (progressDisplay)
            {
                case ProgressDisplay.NoProgress:
                    highLevelCommand.ShowProgress = false;
                    highLevelCommand.ShowProgressWindow = false;
                    break;
                case ProgressDisplay.WithProgress:
                    highLevelCommand.ShowProgress = true;
                    highLevelCommand.ShowProgressWindow = true;
                    break;
                case ProgressDisplay.WithProgressNoWindow:
                    highLevelCommand.ShowProgress = true;
                    highLevelCommand.ShowProgressWindow = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("progressDisplay",
                                                          String.Format("ProgressDisplay-Type '{0}' is not handled.",
                                                                        Enum.GetName(typeof(ProgressDisplay),
                                                                                     progressDisplay)));
            }
        }

        /// <summary>
        /// Finds the parameter logic registered for the data object and lets it convert the data
        /// set's value into the text that is sent to the device.
        /// </summary>
        public static string GetDeviceValueForDownload(IParameterManager parameterManager, IParameterDataSet parameterDataSet, DataObjectDescriptor dataObject)
        {
            var parameterLogic = parameterManager.ParameterLogicFactory.GetParameterLogic<IParameterLogic>(dataObject);
            return parameterLogic.ConvertValueForDownload(parameterDataSet, dataObject);
        }

        /// <summary>
        /// Inside this class this nested delegate takes precedence over System.Action for five type
        /// arguments, so the five-argument callbacks of the dependency-upload methods use this
        /// type; outside code refers to it through OnlineManager.
        /// </summary>
        public delegate void Action<in T1, in T2, in T3, in T4, in T5>(T1 parameter1, T2 parameter2, T3 parameter3, T4 parameter4, T5 parameter5);
    }
}
