/*
 * Decorates another IOnlineManager: calls are forwarded to it, and Connect, Disconnect,
 * DownloadModified and UploadAllFromAllDevices additionally report telemetry through
 * TelemetryTracker. A successful connect registers one tracking session per detected device and
 * maps its serial number to the returned session id. Parameter changes and full reads are then
 * reported only for device instances whose serial number has such a session, and a successful
 * disconnect clears the map. Tracking jobs run in the background, each waiting for the previously
 * started one, and failures go to the kernel's error handler instead of the caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRASATOR.BusinessModel.Fdt;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.Tracking;
using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel.Tracking
{
	public class TrackingOnlineManager : IOnlineManager, IDisposable
	{
		public TrackingOnlineManager (IKernel kernel, IOnlineManager onlineManager,	IParameterManager parameterManager, IParameterLogicFactory parameterLogicFactory)
		{
			mOnlineManager = onlineManager ?? throw new ArgumentNullException (nameof (onlineManager));
			mKernel = kernel;
			mParameterManager = parameterManager ?? throw new ArgumentNullException (nameof (parameterManager));
			mParameterLogicFactory = parameterLogicFactory ?? throw new ArgumentNullException (nameof (parameterLogicFactory));
		}

		// IOnlineManager

		public ActionAfterOnline ActionAfterOnline {
			get { return mOnlineManager.ActionAfterOnline; }
			set { mOnlineManager.ActionAfterOnline = value; }
		}

		public IFunctionExecuter FunctionExecuter {
			get { return mOnlineManager.FunctionExecuter; }
			set { mOnlineManager.FunctionExecuter = value; }
		}

		/// <summary>
		/// While null, UploadAllFromAllDevices attaches no read-all callback.
		/// </summary>
		public ITelemetryTracker TelemetryTracker { get; set; }

		public IGoingOnlineDeviceValidation GoingOnlineDeviceValidation {
			get { return mOnlineManager.GoingOnlineDeviceValidation; }
		}

		public event EventHandler<ResponseEventArgs> Connected {
			add { mOnlineManager.Connected += value; }
			remove { mOnlineManager.Connected -= value; }
		}

		public event EventHandler<ResponseEventArgs> Disconnected {
			add { mOnlineManager.Disconnected += value; }
			remove { mOnlineManager.Disconnected -= value; }
		}

		public event EventHandler<UploadFinishedEventArgs> UploadFinished {
			add { mOnlineManager.UploadFinished += value; }
			remove { mOnlineManager.UploadFinished -= value; }
		}

		/// <summary>
		/// Abort, Download, DownloadAllToAllDevices, both ExecuteHighLevelCommand overloads,
		/// IsDownloadPossible, the two helper methods, both Upload overloads and both
		/// UploadDependencies methods forward to the inner manager with no tracking.
		/// </summary>
		public bool Abort (Action<bool> abortCallback)
		{
			return mOnlineManager.Abort (abortCallback);
		}

		public bool Connect ()
		{
			// Tracking follows only a successful inner connect, and mIsConnected keeps a repeated
			// successful Connect from registering the devices again.
			var result = mOnlineManager.Connect ();
			if (result && !mIsConnected) {
				mIsConnected = true;
				EnqueueAsyncFunc (TrackDeviceConnectedAsync);
			}

			return result;
		}

		public bool Disconnect ()
		{
			var result = mOnlineManager.Disconnect ();
			// Clearing the session map means later downloads or reads report nothing until the
			// next Connect registers new sessions.
			if (result) {
				mIsConnected = false;
				mDeviceSessionsBySerialNumber.Clear ();
			}

			return result;
		}

		/// <summary>
		/// Only the inner manager is disposed; pending tracking tasks are neither awaited nor
		/// cancelled.
		/// </summary>
		public void Dispose () => mOnlineManager.Dispose ();

		public bool Download (IEnumerable<DataObjectDescriptor> downloadDataObjects,
			IParameterDataSet dataSet, ProgressDisplay progressDisplay,
			IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
		{
			return mOnlineManager.Download (downloadDataObjects, dataSet, progressDisplay, finishedCallbacks);
		}

		public bool DownloadAllToAllDevices (IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay,
			IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null, string invokeId = "")
		{
			return mOnlineManager.DownloadAllToAllDevices (globalParameterDataSet, progressDisplay, finishedCallbacks, invokeId);
		}

		public bool DownloadModified (IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay)
		{
			// The modified parameters are collected before the inner download runs, so the
			// snapshot reflects the state when the download was requested; it is reported only if
			// the download succeeds.
			Dictionary<Guid, IList<TrackingParameter>> modifiedParametersByDeviceSession = GetModifiedParametersByDeviceSession (globalParameterDataSet);

			var result = mOnlineManager.DownloadModified (globalParameterDataSet, progressDisplay);
			if (result) {
				EnqueueAsyncFunc (() => TrackChangedParametersAsync (modifiedParametersByDeviceSession));
			}

			return result;
		}

		public bool ExecuteHighLevelCommand<TCommand> (TCommand highLevelCommand, IParameterDataSet dataSet,
			ProgressDisplay progressDisplay,
			IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null) where TCommand : Command
		{
			return mOnlineManager.ExecuteHighLevelCommand (highLevelCommand, dataSet, progressDisplay, finishedCallbacks);
		}

		public bool ExecuteHighLevelCommand<TCommand> (TCommand highLevelCommand, IGlobalParameterDataSet globalParameterDataSet,
			ProgressDisplay progressDisplay,
			IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null) where TCommand : Command
		{
			return mOnlineManager.ExecuteHighLevelCommand (highLevelCommand, globalParameterDataSet, progressDisplay,
				finishedCallbacks);
		}

		public bool IsDownloadPossible (IGlobalParameterDataSet globalParameterDataSet, IList<DeviceInstance> deviceInstances,
			IList<DeviceDataObject> downloadDeviceDataObjects,
			out List<DeviceDataObject> validDownloadDeviceDataObjects)
		{
			return mOnlineManager.IsDownloadPossible (globalParameterDataSet, deviceInstances, downloadDeviceDataObjects,
				out validDownloadDeviceDataObjects);
		}

		public void SetAllParameterDescriptorsAsUploadParameters (Command command)
		{
			mOnlineManager.SetAllParameterDescriptorsAsUploadParameters (command);
		}

		public void ShowDownloadDependenciesErrorMessage (IList<DeviceDataObject> deviceDataObjects)
		{
			mOnlineManager.ShowDownloadDependenciesErrorMessage (deviceDataObjects);
		}

		public bool Upload (IEnumerable<DataObjectDescriptor> uploadDataObjects, IParameterDataSet parameterDataSet,
			ProgressDisplay progressDisplay, UploadType uploadType = UploadType.Normal,
			IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null)
		{
			return mOnlineManager.Upload (uploadDataObjects, parameterDataSet, progressDisplay, uploadType, finishedCallbacks);
		}

		public bool Upload (IEnumerable<DeviceDataObject> uploadDeviceDataObjects,
			IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay,
			UploadType uploadType = UploadType.Normal, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null)
		{
			return mOnlineManager.Upload (uploadDeviceDataObjects, globalParameterDataSet, progressDisplay, uploadType, finishedCallbacks);
		}

		public bool UploadAllFromAllDevices (IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay,
			UploadType uploadType = UploadType.Normal, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null,
			string invokeId = "")
		{
			// Appends a callback that tracks the full read once the upload finishes; the caller's
			// sequence itself is not modified.
			finishedCallbacks = GetReadAllFinishedCallbacks (finishedCallbacks);

			return mOnlineManager.UploadAllFromAllDevices (globalParameterDataSet, progressDisplay, uploadType, finishedCallbacks,
				invokeId);
		}

		public bool UploadDependenciesForDownload (IEnumerable<DeviceDataObject> dependencyUploadDeviceDataObjects,
			IEnumerable<DeviceDataObject> validDownloadDeviceDataObjects, IGlobalParameterDataSet globalParameterDataSet,
			ProgressDisplay progressDisplay, Action<IList<DeviceDataObject>> showErrorMessageAction,
			IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null,
			OnlineManager.Action<IList<DeviceDataObject>, Command, IGlobalParameterDataSet, ProgressDisplay, IEnumerable<Action<Command, IGlobalParameterDataSet>>> dependenciesUploadFinishedLastAction = null)
		{
			return mOnlineManager.UploadDependenciesForDownload (dependencyUploadDeviceDataObjects, validDownloadDeviceDataObjects,
				globalParameterDataSet, progressDisplay, showErrorMessageAction, finishedCallbacks, dependenciesUploadFinishedLastAction);
		}

		public bool UploadDependenciesForUpload (IEnumerable<DataObjectDescriptor> dependencyDataObjectsToUpload,
			IEnumerable<DataObjectDescriptor> dataObjectsToUpload, IParameterDataSet parameterDataSet,
			ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null,
			OnlineManager.Action<IEnumerable<DataObjectDescriptor>, Command, IParameterDataSet, ProgressDisplay, IEnumerable<Action<Command, IParameterDataSet>>> dependenciesUploadFinishedAction = null)
		{
			return mOnlineManager.UploadDependenciesForUpload (dependencyDataObjectsToUpload, dataObjectsToUpload, parameterDataSet, progressDisplay, finishedCallbacks, dependenciesUploadFinishedAction);
		}

		/// <summary>
		/// Returns the callbacks array itself when there are none yet; otherwise copies the current
		/// ones into a new list and adds the new ones at the end, e.g. two existing plus one
		/// appended gives three with the new one last.
		/// </summary>
		private static IEnumerable<Action<Command, T>> AppendFinishedCallback<T> (
			IEnumerable<Action<Command, T>> currentCallbacks, params Action<Command, T>[] callbacks)
		{
			if (currentCallbacks == null)
				return callbacks;

			var newCallbacks = currentCallbacks.ToList ();
			newCallbacks.AddRange (callbacks);
			return newCallbacks;
		}

		/// <summary>
		/// Starts func after the previously started tracking task completes and records its task as
		/// the active one. Being async void, it returns to the caller at the first await, and any
		/// exception from waiting or starting is reported through mKernel.OnError instead of being
		/// thrown.
		/// </summary>
		private async void EnqueueAsyncFunc (Func<Task> func)
		{
			try {
				await WaitForActiveTask ();
				mActiveTask = func ();
			} catch (Exception ex) {
				mKernel.OnError ("Data tracking request failed.", ex);
			}
		}

		/// <summary>
		/// For each device instance that has a tracking session, asks its cached factory for the
		/// modified parameters among the up/downloadable data objects; instances without a session
		/// are skipped, so the result may be empty.
		/// </summary>
		private Dictionary<Guid, IList<TrackingParameter>> GetModifiedParametersByDeviceSession (IGlobalParameterDataSet globalParameterDataSet)
		{
			var modifiedParametersByDeviceSession = new Dictionary<Guid, IList<TrackingParameter>> ();
			// The data object list is built once and reused for every device instance in the loop.
			var uploadDownloadDataObjects = ParameterManager.GetUpDownloadableDataObjects (mParameterManager.DataObjects).ToList ();

			foreach (var deviceInstance in mParameterManager.DeviceInstances) {
				if (mDeviceSessionsBySerialNumber.TryGetValue (deviceInstance.SerialNumber, out var trackingSessionId)) {
					var trackingParameterFactory = GetTrackingParameterFactory (deviceInstance);
					modifiedParametersByDeviceSession[trackingSessionId] =
						trackingParameterFactory.GetModifiedTrackingParameters (uploadDownloadDataObjects);
				}
			}

			return modifiedParametersByDeviceSession;
		}

		/// <summary>
		/// Uses the same session lookup as GetModifiedParametersByDeviceSession but collects every
		/// parameter of each tracked device.
		/// </summary>
		private Dictionary<Guid, IList<TrackingParameter>> GetParametersByDeviceSession ()
		{
			var modifiedParametersByDeviceSession = new Dictionary<Guid, IList<TrackingParameter>> ();

			foreach (var deviceInstance in mParameterManager.DeviceInstances) {
				if (mDeviceSessionsBySerialNumber.TryGetValue (deviceInstance.SerialNumber, out var trackingSessionId)) {
					var trackingParameterFactory = GetTrackingParameterFactory (deviceInstance);
					modifiedParametersByDeviceSession[trackingSessionId] = trackingParameterFactory.GetAllParameters ();
				}
			}

			return modifiedParametersByDeviceSession;
		}

		/// <summary>
		/// Keeps one factory per device instance for the lifetime of this manager; the cache is not
		/// cleared on disconnect.
		/// </summary>
		private TrackingParameterFactory GetTrackingParameterFactory (DeviceInstance deviceInstance)
		{
			if (!mTrackingParameterFactoryByDeviceInstance.TryGetValue (deviceInstance, out var trackingParameterFactory)) {
				trackingParameterFactory = new TrackingParameterFactory (mParameterManager, mParameterLogicFactory, deviceInstance);
				mTrackingParameterFactoryByDeviceInstance[deviceInstance] = trackingParameterFactory;
			}

			return trackingParameterFactory;
		}

		/// <summary>
		/// With a tracker set, adds a callback that queues TrackReadAllParametersAsync with the
		/// finished command; the data set argument is ignored.
		/// </summary>
		private IEnumerable<Action<Command, T>> GetReadAllFinishedCallbacks<T> (IEnumerable<Action<Command, T>> callbacks)
		{
			if (TelemetryTracker == null)
				return callbacks;

			return AppendFinishedCallback<T> (callbacks, (cmd, ds) => { EnqueueAsyncFunc (() => TrackReadAllParametersAsync (cmd)); });
		}

		/// <summary>
		/// Sessions are processed one after another while the parameters of one session are
		/// reported concurrently through Task.WhenAll; a failure in one session ends the loop.
		/// </summary>
		private async Task TrackChangedParametersAsync (Dictionary<Guid, IList<TrackingParameter>> changedParametersByDeviceSession)
		{
			foreach (var kvp in changedParametersByDeviceSession) {
				var deviceSessionId = kvp.Key;
				await Task
					.WhenAll (kvp.Value.Select (p => TelemetryTracker.TrackParameterChangedAsync (deviceSessionId, p)))
					.ConfigureAwait (continueOnCapturedContext: false);
			}
		}

		private async Task TrackDeviceConnectedAsync ()
		{
			// Each detected device gets its own tracking call, awaited in turn, all with the same
			// kernel device id; a serial number seen twice keeps the last returned session id.
			var deviceId = mKernel.GetDeviceId ();
			var detectedDevices = mKernel.GetDetectedDevices ();
			foreach (var device in detectedDevices) {
				Guid sessionId = await TelemetryTracker
					.TrackDeviceConnectedAsync (deviceId, device.SerialNumber, device.FirmwareVersion)
					.ConfigureAwait (continueOnCapturedContext: false);
				mDeviceSessionsBySerialNumber[device.SerialNumber] = sessionId;
			}
		}

		private async Task TrackReadAllParametersAsync (Command command)
		{
			// A read that finished with any error is not reported at all; otherwise all sessions
			// are reported concurrently.
			if (command.Errors.Count == 0) {
				await Task.WhenAll (GetParametersByDeviceSession ()
					.Select (kvp => TelemetryTracker.TrackReadAllParametersAsync (kvp.Key, kvp.Value)));
			}
		}

		private async Task WaitForActiveTask ()
		{
			// A missing or already completed task lets the next job start at once; a faulted
			// active task rethrows here.
			if ((mActiveTask != null) && !mActiveTask.IsCompleted) {
				await mActiveTask;
			}
		}

		private readonly IKernel mKernel;
		/// <summary>
		/// Concurrent because TrackDeviceConnectedAsync may write it on a pool thread after
		/// ConfigureAwait(false) while callers read or clear it.
		/// </summary>
		private readonly ConcurrentDictionary<string, Guid> mDeviceSessionsBySerialNumber =
			new ConcurrentDictionary<string, Guid> ();
		private readonly IOnlineManager mOnlineManager;
		private readonly IParameterManager mParameterManager;
		private readonly IParameterLogicFactory mParameterLogicFactory;
		private readonly ConcurrentDictionary<DeviceInstance, TrackingParameterFactory> mTrackingParameterFactoryByDeviceInstance =
			new ConcurrentDictionary<DeviceInstance, TrackingParameterFactory> ();

		/// <summary>
		/// Latest task started by EnqueueAsyncFunc, which the next job waits on.
		/// </summary>
		private Task mActiveTask;
		/// <summary>
		/// Set on the first successful Connect and reset by a successful Disconnect.
		/// </summary>
		private bool mIsConnected;
	}
}
