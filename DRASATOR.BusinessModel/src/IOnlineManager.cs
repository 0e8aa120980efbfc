/*
 * Declares the online operations of a device session: connecting, aborting, uploading and
 * downloading parameter data, and running high-level commands. Most operations come in two forms.
 * One works on a single device's IParameterDataSet with DataObjectDescriptor lists, the other on
 * the global data set with DeviceDataObject lists, and the finished callbacks are typed to match.
 * The dependency methods let a caller upload prerequisite data first and then continue through a
 * supplied action.
 */
using System;
using System.Collections.Generic;
using DRASATOR.BusinessModel.Fdt;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel
{
    public interface IOnlineManager : IDisposable
    {
        ActionAfterOnline ActionAfterOnline { get; set; }
        IFunctionExecuter FunctionExecuter { get; set; }
        IGoingOnlineDeviceValidation GoingOnlineDeviceValidation { get; }
        event EventHandler<ResponseEventArgs> Connected;
        event EventHandler<ResponseEventArgs> Disconnected;
        event EventHandler<UploadFinishedEventArgs> UploadFinished;
        bool Abort(Action<bool> abortCallback);
        bool Connect();
        bool Disconnect();
        /// <summary>
        /// Per-device download: callbacks receive the finished Command and an IParameterDataSet,
        /// and leaving finishedCallbacks out passes null.
        /// </summary>
        bool Download(IEnumerable<DataObjectDescriptor> downloadDataObjects, IParameterDataSet dataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null);
        /// <summary>
        /// Global counterpart: covers all devices from one IGlobalParameterDataSet, with callbacks
        /// typed to that set and an optional invokeId.
        /// </summary>
        bool DownloadAllToAllDevices(IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null, string invokeId = "");
        bool DownloadModified(IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay);
        bool ExecuteHighLevelCommand<TCommand>(TCommand highLevelCommand, IParameterDataSet dataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null) where TCommand : Command;
        bool ExecuteHighLevelCommand<TCommand>(TCommand highLevelCommand, IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null) where TCommand : Command;
        /// <summary>
        /// Hands back a list through the out parameter, whose name matches the
        /// validDownloadDeviceDataObjects argument of UploadDependenciesForDownload.
        /// </summary>
        bool IsDownloadPossible(IGlobalParameterDataSet globalParameterDataSet, IList<DeviceInstance> deviceInstances, IList<DeviceDataObject> downloadDeviceDataObjects, out List<DeviceDataObject> validDownloadDeviceDataObjects);
        void SetAllParameterDescriptorsAsUploadParameters(Command command);
        void ShowDownloadDependenciesErrorMessage(IList<DeviceDataObject> deviceDataObjects);
        /// <summary>
        /// The per-device and global Upload overloads mirror Download; uploadType defaults to
        /// UploadType.Normal in both.
        /// </summary>
        bool Upload(IEnumerable<DataObjectDescriptor> uploadDataObjects, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, UploadType uploadType = UploadType.Normal, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null);
        bool Upload(IEnumerable<DeviceDataObject> uploadDeviceDataObjects, IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay, UploadType uploadType = UploadType.Normal, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null);
        bool UploadAllFromAllDevices(IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay, UploadType uploadType = UploadType.Normal, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null, string invokeId = "");
        /// <summary>
        /// showErrorMessageAction has the same parameter type as
        /// ShowDownloadDependenciesErrorMessage, so that method can be passed here. The optional
        /// last action is OnlineManager's own five-argument Action, taking the device objects, the
        /// command, the data set, the progress display and the callbacks.
        /// </summary>
        bool UploadDependenciesForDownload(IEnumerable<DeviceDataObject> dependencyUploadDeviceDataObjects, IEnumerable<DeviceDataObject> validDownloadDeviceDataObjects, IGlobalParameterDataSet globalParameterDataSet, ProgressDisplay progressDisplay, Action<IList<DeviceDataObject>> showErrorMessageAction, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks = null, OnlineManager.Action<IList<DeviceDataObject>, Command, IGlobalParameterDataSet, ProgressDisplay, IEnumerable<Action<Command, IGlobalParameterDataSet>>> dependenciesUploadFinishedLastAction = null);
        /// <summary>
        /// Per-device counterpart for uploads, with no error action and a finished action over
        /// DataObjectDescriptor lists.
        /// </summary>
        bool UploadDependenciesForUpload(IEnumerable<DataObjectDescriptor> dependencyDataObjectsToUpload, IEnumerable<DataObjectDescriptor> dataObjectsToUpload, IParameterDataSet parameterDataSet, ProgressDisplay progressDisplay, IEnumerable<Action<Command, IParameterDataSet>> finishedCallbacks = null, OnlineManager.Action<IEnumerable<DataObjectDescriptor>, Command, IParameterDataSet, ProgressDisplay, IEnumerable<Action<Command, IParameterDataSet>>> dependenciesUploadFinishedAction = null);
    }
}
