/*
 * Runs a timer-driven loop that keeps uploading device data objects and running high-level
 * commands while the DTM is online. Views register data objects and command callbacks under their
 * view type. Those registrations are merged into one deduplicated upload list and one command
 * entry per command type. Each cycle hands both to the online manager, and its completion
 * callbacks start a one-shot timer only after the data upload and every queued command have
 * finished; the timer then starts the next cycle. Kernel state changes start or stop the loop, a
 * removed serial port blocks it, and one lock guards the shared registration state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.IDTMKit.Driver;
using Ixmetia.IDTMKit.Driver.SerialPort;
using Ixmetia.ProtocolContract;
using Timer = System.Timers.Timer;

namespace DRASATOR.DTMLib.Communication.CyclicUpdateManager
{
    public class CyclicUploadManager : ICyclicUpdater, IDisposable
    {
        /// <summary>
        /// Menu command name executed through the GUI menu manager whenever a removed serial port
        /// prevents a cycle from starting or continuing.
        /// </summary>
        public const string StopCyclicUploadServiceHandlerName = "DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices.ExecuteStopCyclicUpload, DRASATOR.DeviceControlsLib";
        private readonly DRASATOR.BusinessModel.IOnlineManager mOnlineManager;
        private readonly IGlobalParameterDataSet mGlobalParameterDataSet;
        private readonly IHighLevelCommandFactory mHighLevelCommandFactory;
        private readonly IKernel mKernel;
        private readonly IGUI mGUI;
        private readonly object mLockObject = new object();
        /// <summary>
        /// Id of the data upload currently handed to the online manager, or null when none is
        /// pending; a completion callback whose id does not match is ignored.
        /// </summary>
        private string mCurrentUploadInvokeId;
        private readonly Timer mUpdateTimer;
        public DateTime UploadStartedTime { get; private set; }
        /// <summary>
        /// Merged, deduplicated list of all views' data objects; it is rebuilt after every
        /// registration change and is what each cycle uploads.
        /// </summary>
        protected List<DeviceDataObject> mUploadDeviceDataObjects;

        private readonly Dictionary<Type, List<DeviceDataObject>> mDeviceDataObjectsByViewType;
        protected readonly Dictionary<Type, CommandEntry> mCommandEntryByCommandType;
        /// <summary>
        /// Runtime types of high-level commands accepted by the online manager whose callback has
        /// not come back yet; such commands are skipped by later cycles, and a new cycle is
        /// scheduled only when this list is empty.
        /// </summary>
        private readonly List<Type> mEnquedCommands;
        /// <summary>
        /// Null means no removal is pending; after a Removed event it holds those port names until
        /// any other kind of port change event clears it.
        /// </summary>
        private List<String> mRemovedSerialPorts;

        /// <summary>
        /// Interval is in milliseconds.
        /// </summary>
        public Int32 UpdateInterval { get; set; } = 100;

        public CyclicUploadManager(DRASATOR.BusinessModel.IOnlineManager onlineManager, IGlobalParameterDataSet globalParameterDataSet, IHighLevelCommandFactory highLevelCommandFactory, IKernel kernel, IGUI gui)
        {
            mOnlineManager = onlineManager ?? throw new ArgumentNullException("onlineManager");
            mGlobalParameterDataSet = globalParameterDataSet ?? throw new ArgumentNullException("globalParameterDataSet");
            mHighLevelCommandFactory = highLevelCommandFactory ?? throw new ArgumentNullException("highLevelCommandFactory");
            mKernel = kernel ?? throw new ArgumentNullException("kernel");
            mGUI = gui ?? throw new ArgumentNullException("gui");

            // Subscribing here lets a switch to Online start the loop and any other state stop it,
            // without the caller starting it explicitly.
            mKernel.DTMStateChanged += DTMStateChangedEventHandler;
            // Port removal tracking only works when the kernel's communication object is a serial
            // port service; otherwise mRemovedSerialPorts stays null and never blocks the loop.
            var serialPortService = mKernel.IFdtCommunication as ISerialPortService;
            if (serialPortService != null)
            {
                serialPortService.SerialPortsChanged += SerialPortsChangedEventHandler;
            }
            // AutoReset is false, so each tick fires once and the next one must be armed
            // explicitly through ResetTimer by a completion callback or a failed start.
            mUpdateTimer = new System.Timers.Timer { AutoReset = false };
            mUpdateTimer.Elapsed += UpdateTimerElapsed;
            mUploadDeviceDataObjects = new List<DeviceDataObject>();
            mDeviceDataObjectsByViewType = new Dictionary<Type, List<DeviceDataObject>>();
            mCommandEntryByCommandType = new Dictionary<Type, CommandEntry>();
            mEnquedCommands = new List<Type>();
        }

        private void DTMStateChangedEventHandler(DTMState newstate)
        {
            // Every state other than Online stops the loop.
            if (DTMState.Online == newstate)
            {
                TryStartCyclicUpload();
            }
            else
            {
                StopCyclicUpload();
            }
        }

        private void SerialPortsChangedEventHandler(Object sender, SerialPortsChangedEventArgs serialPortsChangedEventArgs)
        {
            if (SerialPortsChangedEventType.Removed == serialPortsChangedEventArgs.SerialPortsChangedEventType)
            {
                // Only the ports of the latest Removed event are kept, replacing any earlier list.
                mRemovedSerialPorts = serialPortsChangedEventArgs.SerialPorts.ToList();
            }
            else
            {
                mRemovedSerialPorts = null;
            }
        }

        /// <summary>
        /// A cycle needs at least one data object or command registration, the kernel in Online
        /// state, and no pending serial port removal.
        /// </summary>
        private bool CanDoCyclicUpdate()
        {
            if (mUploadDeviceDataObjects.Any() || mCommandEntryByCommandType.Any())
            {
                if (DTMState.Online == mKernel.State)
                {
                    return IsSerialPortRemoved() == false;
                }
            }

            return false;
        }

        /// <summary>
        /// Re-arms the one-shot timer so the elapsed handler runs once after UpdateInterval
        /// milliseconds.
        /// </summary>
        private void ResetTimer()
        {
            // A timer interval must be positive, so zero is replaced by 1 ms and stored back into
            // UpdateInterval.
            if (UpdateInterval == 0)
            {
                UpdateInterval = 1;
            }

            mUpdateTimer.Interval = UpdateInterval;
            mUpdateTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the cyclic upload.
        /// </summary>
        protected virtual void StopCyclicUpload()
        {
            // Clearing the flag matters beyond disabling the timer: an upload still in flight can
            // re-arm the timer from its callback, and the elapsed handler then returns at once
            // because the flag is false.
            mUpdateTimer.Enabled = false;
            mCycleUpdateIsStarted = false;
        }

        public bool RegisterUploadDeviceDataObjects(List<DeviceDataObject> deviceDataObjects, Type viewType)
        {
            // Null or empty input registers nothing and returns false.
            if (viewType == null || deviceDataObjects == null || deviceDataObjects.Any() == false)
            {
                return false;
            }

            lock (mLockObject)
            {
                // For a view that is already known, new objects are merged in; an object is
                // skipped when it is null or matches an existing one by reference equality or by
                // descriptor InternalId plus device serial number.
                if (mDeviceDataObjectsByViewType.ContainsKey(viewType))
                {
                    var viewDeviceDataObjects = mDeviceDataObjectsByViewType[viewType];
                    deviceDataObjects.ForEach(deviceDataObject =>
                    {
                        //New data object request received -> Make sure to add new objects only
                        if ((deviceDataObject != null) && (viewDeviceDataObjects.Any(viewDeviceDataObject => AreDeviceDataObjectsEqual(viewDeviceDataObject, deviceDataObject)) == false))
                        {
                            viewDeviceDataObjects.Add(deviceDataObject);
                        }
                    });
                }
                else
                {
                    // A first registration stores the given list object itself, without filtering
                    // nulls or duplicates; duplicates are removed later when the merged upload
                    // list is built.
                    mDeviceDataObjectsByViewType.Add(viewType, deviceDataObjects);
                }
                // Handlers of RegistrationChanged run inside the lock and before
                // mUploadDeviceDataObjects is rebuilt on the next line.
                OnRegistrationChanged();

                mUploadDeviceDataObjects = GetUniqueDeviceDataObjectsOfAllViews(mDeviceDataObjectsByViewType);
            }
            return true;
        }

        public bool RegisterViewForHighLevelCommand<TCommand>(Type viewType, Action<Command, IGlobalParameterDataSet> finishedAction) where TCommand : Command
        {
            if (viewType == null || finishedAction == null)
            {
                return false;
            }

            lock (mLockObject)
            {
                // One command entry exists per command type; a second registration by the same
                // view replaces that view's callback, and other views add their own callback to
                // the same entry.
                if (mCommandEntryByCommandType.ContainsKey(typeof(TCommand)))
                {
                    mCommandEntryByCommandType[typeof(TCommand)].FinishedCallbackByViewType[viewType] = finishedAction;
                }
                else
                {
                    // The command instance is created once, when its type is first registered, and
                    // reused on every cycle; if the factory returns null nothing is registered,
                    // and true is still returned.
                    TCommand command = mHighLevelCommandFactory.CreateHighLevelCommand<TCommand>();
                    if (command != null)
                    {
                        CommandEntry newEntry = new CommandEntry(command);
                        newEntry.FinishedCallbackByViewType.Add(viewType, finishedAction);
                        mCommandEntryByCommandType.Add(typeof(TCommand), newEntry);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Starts the loop if conditions allow; returns true also when the loop was already
        /// running, in which case no extra upload is triggered.
        /// </summary>
        public bool TryStartCyclicUpload()
        {
            if (IsSerialPortRemoved())
            {
                // A pending port removal reports an error, runs the stop command by name, and
                // refuses to start.
                ShowSerialPortRemovedDialog();
                mGUI.MenuManager.ExecuteCommandByName(StopCyclicUploadServiceHandlerName, null);
                return false;
            }

            bool canDoCyclicUpdate = CanDoCyclicUpdate();
            if (canDoCyclicUpdate == false)
            {
                return false;
            }

            if (!mCycleUpdateIsStarted)
            {
                mCycleUpdateIsStarted = true;
                // If nothing could be started, for example because every command is still queued,
                // the timer is armed so the start is retried after UpdateInterval; if something
                // did start, its completion callback arms the timer instead.
                bool startNewUploadRequest = Upload();
                if (startNewUploadRequest == false)
                {
                    ResetTimer();
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the view's data objects and its command callbacks, then stops the loop when no
        /// registrations remain or the kernel is not online.
        /// </summary>
        public void UnregisterView(Type viewType)
        {
            if (viewType == null)
            {
                return;
            }
            lock (mLockObject)
            {
                if (mDeviceDataObjectsByViewType.ContainsKey(viewType))
                {
                    // The merged upload list is rebuilt so a running cycle stops uploading objects
                    // only this view wanted; RegistrationChanged is raised only when data objects
                    // were removed.
                    mDeviceDataObjectsByViewType.Remove(viewType);
                    mUploadDeviceDataObjects = GetUniqueDeviceDataObjectsOfAllViews(mDeviceDataObjectsByViewType);
                    OnRegistrationChanged();
                }

                if (HasViewAnyRegisteredCommands(viewType))
                {
                    RemoveRegisteredCommandsByViewType(viewType);
                }

                if (CanDoCyclicUpdate() == false)
                {
                    StopCyclicUpload();
                }
            }
        }

        /// <summary>
        /// Checks only data object registrations, not command callbacks, and reads the dictionary
        /// without taking the lock.
        /// </summary>
        public bool IsTypeRegistered(Type type)
        {
            return mDeviceDataObjectsByViewType.Any(dataObject => dataObject.Key == type);
        }

        private bool HasViewAnyRegisteredCommands(Type viewType)
        {
            return mCommandEntryByCommandType.Values.Any(commandEntry => commandEntry.FinishedCallbackByViewType.ContainsKey(viewType));
        }

        /// <summary>
        /// Drops the view's callback from every command entry and removes entries left with no
        /// callback, so their commands are no longer executed.
        /// </summary>
        private void RemoveRegisteredCommandsByViewType(Type viewType)
        {
            // Keys are collected first and removed after the loop because a dictionary cannot be
            // changed while it is being enumerated.
            List<Type> keysToBeRemoved = new List<Type>();
            foreach (KeyValuePair<Type, CommandEntry> keyValuePair in mCommandEntryByCommandType)
            {
                keyValuePair.Value.FinishedCallbackByViewType.Remove(viewType);

                if (keyValuePair.Value.FinishedCallbackByViewType.Any() == false)
                {
                    keysToBeRemoved.Add(keyValuePair.Key);
                }
            }
            keysToBeRemoved.ForEach(commandType => mCommandEntryByCommandType.Remove(commandType));
        }
        ///<summary>
        /// Tells all observing views, that a new upload has finished
        ///</summary>
        public event EventHandler<UpDownloadFinishedEventArgs> CyclicUploadFinished;

        /// <summary>
        /// Informs about the registration of new DeviceDataObjects and / or Commands
        /// </summary>
        public event EventHandler<EventArgs> RegistrationChanged;

        /// <summary>
        /// Volatile because it is written under no lock and read on the timer's thread pool thread
        /// as well as in state and start handlers.
        /// </summary>
        private volatile bool mCycleUpdateIsStarted;

        /// <summary>
        /// Triggers a upload if something is to do.
        /// </summary>
        /// <returns>True if the cyclic upload is started by this call.</returns>
        private bool Upload()
        {
            bool uploadStarted = false;
            lock (mLockObject)
            {
                try
                {
                    // UploadStartedTime is set on every attempt, even one that ends up starting
                    // nothing.
                    UploadStartedTime = DateTime.Now;
                    // Commands are handed over before the data upload; both are attempted each
                    // cycle, and the result is true if either registration set is non-empty and
                    // its part actually started.
                    var wasHighCmdUpStarted = ExecuteHighLevelCommands();
                    var wasCyclicUpStarted = UploadDeviceDataObjects();
                    uploadStarted = ((mUploadDeviceDataObjects != null &&
                                     mCommandEntryByCommandType != null) &&
                                     (((mUploadDeviceDataObjects.Count > 0) && wasCyclicUpStarted) ||
                                      (mCommandEntryByCommandType.Any() && wasHighCmdUpStarted)));
                }
                catch (Exception ex)
                {
                    // An exception is reported through the kernel and leaves the result false, so
                    // the caller re-arms the timer and the cycle is retried.
                    mKernel.OnError(ex.Message);
                }
            }
            return uploadStarted;
        }

        /// <summary>
        /// Triggers an upload if there are any data objects registered.
        /// </summary>
        /// <returns>True if the upload was actually started.</returns>
        private bool UploadDeviceDataObjects()
        {
            bool uploadStarted = false;

            if (mUploadDeviceDataObjects != null && mUploadDeviceDataObjects.Count > 0)
            {
                // A fresh id per upload is captured by the callback below, so a late completion
                // from an earlier upload cannot end the current one.
                string invokeId = Guid.NewGuid().ToString();
                mCurrentUploadInvokeId = invokeId;
                if (mOnlineManager.Upload(mUploadDeviceDataObjects,
                                          mGlobalParameterDataSet,
                                          ProgressDisplay.NoProgress,
                                          UploadType.Cyclic,
                                          new List<Action<Command, IGlobalParameterDataSet>>
                                              {
                                                  //  Add regular upload to wrap call for event invocation               
                                                  (cmd, gds) => OnlineManagerUploadFinished(new UpDownloadFinishedEventArgs(invokeId, true, true))
                                              }))
                {
                    uploadStarted = true;
                }
                else
                {
                    // The online manager rejected the upload, so no completion is expected and the
                    // pending id is cleared to let StartNewCycleIfPossible proceed.
                    mCurrentUploadInvokeId = null;
                }
            }
            return uploadStarted;
        }

        /// <summary>
        /// Triggers an highlevel command, if there are any data objects registered.
        /// </summary>
        /// <returns>True if the command was actually started.</returns>
        private bool ExecuteHighLevelCommands()
        {
            bool commandStarted = false;
            foreach (CommandEntry commandEntry in mCommandEntryByCommandType.Values)
            {
                // A command type still waiting for its callback is not queued again; this keeps at
                // most one instance of each command type in flight.
                if (mEnquedCommands.Contains(commandEntry.Command.GetType()))
                {
                    continue;
                }

                // The views' callbacks are passed in their dictionary order, with
                // HighLevelCallback appended last so it runs after them.
                List<Action<Command, IGlobalParameterDataSet>> actions = commandEntry.FinishedCallbackByViewType.Values.ToList();
                actions.Add(HighLevelCallback);
                if (mOnlineManager.ExecuteHighLevelCommand(commandEntry.Command, mGlobalParameterDataSet, ProgressDisplay.NoProgress, actions))
                {
                    // The runtime type is recorded, matching the command.GetType() that
                    // HighLevelCallback removes.
                    mEnquedCommands.Add(commandEntry.Command.GetType());
                    commandStarted = true;
                }
            }
            return commandStarted;
        }

        /// <summary>
        /// Informs all viewes that the upload has finished.
        /// </summary>
        protected virtual void OnCyclicUploadFinished(UpDownloadFinishedEventArgs eventArgs)
        {
            CyclicUploadFinished?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// This method is called when a new command or dataobject was registered or unregistered.
        /// Override this method if you want to be notified when registration changes.
        /// </summary>
        protected virtual void OnRegistrationChanged()
        {
            RegistrationChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Builds the cycle's upload list: each view's list is first deduplicated by
        /// AreDeviceDataObjectsEqual, then merged across views using List.Contains, which relies on
        /// DeviceDataObject's Equals. Example: view A with [x1, x2] and view B with [x1] gives [x1,
        /// x2].
        /// </summary>
        private static List<DeviceDataObject> GetUniqueDeviceDataObjectsOfAllViews(Dictionary<Type, List<DeviceDataObject>> deviceDataObjectsByViewType)
        {
            List<DeviceDataObject> uploadDeviceDataObjects = new List<DeviceDataObject>();
            foreach (List<DeviceDataObject> deviceDataObjects in deviceDataObjectsByViewType.Values)
            {
                foreach (DeviceDataObject uniqueDeviceDataObject in GetUniqueDeviceDataObjects(deviceDataObjects))
                {
                    if (uploadDeviceDataObjects.Contains(uniqueDeviceDataObject) == false)
                    {
                        uploadDeviceDataObjects.Add(uniqueDeviceDataObject);
                    }
                }
            }
            return uploadDeviceDataObjects;
        }

        /// <summary>
        /// Keeps the first occurrence of each object in input order, comparing with
        /// AreDeviceDataObjectsEqual; for instance [a, b, a'] where a' shares a's id and serial
        /// number becomes [a, b].
        /// </summary>
        private static IEnumerable<DeviceDataObject> GetUniqueDeviceDataObjects(IEnumerable<DeviceDataObject> deviceDataObjects)
        {
            List<DeviceDataObject> uniqueDeviceDataObjects = new List<DeviceDataObject>();

            foreach (DeviceDataObject deviceDataObject in deviceDataObjects)
            {
                if (uniqueDeviceDataObjects.Any(uniqueDeviceDataObject => AreDeviceDataObjectsEqual(uniqueDeviceDataObject, deviceDataObject)) == false)
                {
                    uniqueDeviceDataObjects.Add(deviceDataObject);
                }
            }

            return uniqueDeviceDataObjects;
        }

        /// <summary>
        /// Raised on a thread pool thread, so the shared state it touches is protected by the lock
        /// inside Upload and by the volatile flag.
        /// </summary>
        private void UpdateTimerElapsed(object source, ElapsedEventArgs e)
        {
            if (IsSerialPortRemoved())
            {
                ShowSerialPortRemovedDialog();
                mGUI.MenuManager.ExecuteCommandByName(StopCyclicUploadServiceHandlerName, null);
                return;
            }

            // A stop may have happened after a completion callback armed the timer; the flag check
            // keeps that tick from starting a new cycle.
            if (mCycleUpdateIsStarted == false)
            {
                return;
            }

            //Try to start an upload. This can fail if a high level command
            //is still in the queue. In this case just retry.
            if (Upload() == false)
            {
                ResetTimer();
            }
        }

        private void OnlineManagerUploadFinished(UpDownloadFinishedEventArgs e)
        {
            //BusinessModel.OnlineManager.OnlueUploadFinished is called im GUI thread
            //lock to make sure the value is read and safed before other threads use it...
            lock (mLockObject)
            {
                // A null id means no upload is pending; a mismatched id belongs to an older upload
                // whose completion arrived late, and neither may raise the event or schedule a
                // cycle.
                if (mCurrentUploadInvokeId == null || mCurrentUploadInvokeId != e.Uuid)
                {
                    return;
                }

                mCurrentUploadInvokeId = null;
                OnCyclicUploadFinished(e);
                // The next cycle is scheduled only if no high-level command is still queued;
                // otherwise the last command callback schedules it.
                StartNewCycleIfPossible();
            }
        }

        private void HighLevelCallback(Command command, IGlobalParameterDataSet globalParameterDataSet)
        {
            //BusinessModel.OnlineManager.OnlineHighLevelCommandFinished is called im GUI thread
            //lock to make sure the value is read and safed before other threads use it...
            lock (mLockObject)
            {
                if (command != null)
                {
                    // Removing the command's type lets the next cycle execute it again; a null
                    // command only triggers the scheduling check.
                    mEnquedCommands.Remove(command.GetType());
                }
                StartNewCycleIfPossible();
            }
        }

        /// <summary>
        /// Arms the timer only when the data upload and all queued commands have completed.
        /// Example: with UpdateInterval 100, if the upload finishes while one command is still
        /// queued nothing happens; when that command's callback arrives the timer is armed and the
        /// next cycle starts 100 ms later.
        /// </summary>
        private void StartNewCycleIfPossible()
        {
            if (mCurrentUploadInvokeId == null && !mEnquedCommands.Any())
            {
                ResetTimer();
            }
        }

        /// <summary>
        /// Two objects count as equal when Equals says so, or when both have the same descriptor
        /// InternalId and belong to devices with the same serial number.
        /// </summary>
        private static bool AreDeviceDataObjectsEqual(DeviceDataObject deviceDataObject1, DeviceDataObject deviceDataObject2)
        {
            return Equals(deviceDataObject1, deviceDataObject2) ||
                   ((deviceDataObject1.DataObjectDescriptor.InternalId == deviceDataObject2.DataObjectDescriptor.InternalId) && (deviceDataObject1.DeviceInstance.SerialNumber == deviceDataObject2.DeviceInstance.SerialNumber));
        }

        private void ShowSerialPortRemovedDialog()
        {
            // Port names are joined with commas and passed as the format argument of the localized
            // error text, which is reported through the kernel.
            var joinedPorts = String.Join(",", mRemovedSerialPorts);
            mKernel.OnError(mKernel.Localization.GetResString(Config.DefaultResource + "DIALOG_TEXT_UPLOAD_DOWNLOAD_SERIAL_PORT_REMOVED", joinedPorts));
        }

        private bool IsSerialPortRemoved()
        {
            return mRemovedSerialPorts != null;
        }

        /// <summary>
        /// Standard dispose pattern: event handlers are detached, then all views are unregistered.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mUpdateTimer != null)
                {
                    mUpdateTimer.Elapsed -= UpdateTimerElapsed;
                }

                mKernel.DTMStateChanged -= DTMStateChangedEventHandler;
                // The serial port handler is detached only when the communication object is a
                // serial port service, mirroring the constructor's subscription.
                if (mKernel.IFdtCommunication != null)
                {
                    var serialPortService = mKernel.IFdtCommunication as ISerialPortService;
                    if (serialPortService != null)
                    {
                        serialPortService.SerialPortsChanged -= SerialPortsChangedEventHandler;
                    }
                }
                // Unregistering the views also stops the loop through UnregisterView once no
                // registrations remain.
                UnregisterAllViews();
            }
        }

        private void UnregisterAllViews()
        {
            // Keys are copied first because UnregisterView removes entries from the dictionary
            // that would otherwise be enumerated.
            var typesToUnregister = new List<Type>();
            foreach (var view in mDeviceDataObjectsByViewType)
            {
                typesToUnregister.Add(view.Key);
            }

            foreach (var type in typesToUnregister)
            {
                UnregisterView(type);
            }
        }
    }
}
