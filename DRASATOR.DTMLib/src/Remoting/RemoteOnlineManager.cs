/*
 * Exposes parameter upload and download to remote callers by resolving a device data set, turning
 * internal ids into data object descriptors and passing them to the business-model online manager
 * along with a completion callback. Uploads read into the global instance data set and downloads
 * send from the global edit data set, for either the directly connected device or the device
 * matched by address. Every path ends in InternalUpDownload, which starts the transfer, raises a
 * transfer-started event, can block until the callback holder's event is set, and returns the
 * holder's guid as a handle. The compare methods first run a blocking upload and then read
 * parameter values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.IDTMLib;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Remoting;
using RemotingObject = Ixmetia.Common.Remoting.RemotingObject;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Remoting
{
    public class RemoteOnlineManager : RemotingObject, Ixmetia.IDTMKitRemote.Kernel.IOnlineManager, IOnlineManagerInternal
    {
        private readonly IParameters mParametersHandler;
        private readonly IParameterManager mParameterManager;
        private readonly DRASATOR.BusinessModel.IOnlineManager mOnlineManager;
        private readonly IBOInternal mBoInternal;

        public RemoteOnlineManager(IBOInternal boInternal, DRASATOR.BusinessModel.IOnlineManager onlineManager, IParameters parametersHandler, IParameterManager parameterManager)
        {
            if (boInternal == null) throw new ArgumentNullException("boInternal");
            if (onlineManager == null) throw new ArgumentNullException("onlineManager");
            if (parameterManager == null) throw new ArgumentNullException("parameterManager");
            if (parametersHandler == null) throw new ArgumentNullException("parametersHandler");

            mBoInternal = boInternal;
            mOnlineManager = onlineManager;
            mParameterManager = parameterManager;
            mParametersHandler = parametersHandler;
        }

        public string Upload(int[] ids, bool waitUntilFinished)
        {
            // Enumerable.First throws InvalidOperationException when no device instance is
            // directly connected.
            var dataSet = mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(mParameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));
            return InternalUpDownload(UpDownloadDirection.Upload, ids, waitUntilFinished, false, false, dataSet);
        }

        public string Upload(int deviceIndex, int[] ids, bool waitUntilFinished)
        {
            // FirstOrDefault yields null for an unmatched address, and that null goes into
            // GetDeviceDataSet. The check below only tests the data set it returns, which becomes
            // an ArgumentException when null.
            var dataset = mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(mParameterManager.DeviceInstances.FirstOrDefault(x => x.DeviceAddress == deviceIndex));
            if (dataset == null)
                throw new ArgumentException(string.Format("No device instance with device index '{0}' found.", deviceIndex));

            return InternalUpDownload(UpDownloadDirection.Upload, ids, waitUntilFinished, false, false, dataset);
        }

        public string Download(int[] ids, bool waitUntilFinished)
        {
            // Downloads take values from the edit data set, while uploads fill the instance data
            // set.
            var dataSet = mParameterManager.GlobalEditDataSet.GetDeviceDataSet(mParameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));
            return InternalUpDownload(UpDownloadDirection.Download, ids, waitUntilFinished, false, false, dataSet);
        }

        public string Download(int deviceIndex, int[] ids, bool waitUntilFinished)
        {
            var dataset = mParameterManager.GlobalEditDataSet.GetDeviceDataSet(mParameterManager.DeviceInstances.FirstOrDefault(x => x.DeviceAddress == deviceIndex));
            if (dataset == null)
                throw new ArgumentException(string.Format("No device instance with device index '{0}' found.", deviceIndex));

            return InternalUpDownload(UpDownloadDirection.Download, ids, waitUntilFinished, false, false, dataset);
        }

        public int[] CompareDeviceValuesToDefault(int defaultSetIndex)
        {
            var dataSet = mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(mParameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));
            // Every up/downloadable data object is uploaded. The upload waits until it finishes,
            // so the comparison below runs after the transfer completes.
            var ids = ParameterManager.GetUpDownloadableDataObjects(mParameterManager.DataObjects).Select(d => d.InternalId);
            InternalUpDownload(UpDownloadDirection.Upload, ids, true, false, false, dataSet);
            return mParametersHandler.CompareProjectValuesToDefault(defaultSetIndex);
        }

        private IEnumerable<IParameter> GetUpDownloadableParameters(ICollection<int> objectIds)
        {
            // Contains on objectIds runs once per parameter. Passing a HashSet, as
            // CompareDeviceValuesToProject does, keeps each check fast.
            return mParametersHandler.GetParameters().Where(p => objectIds.Contains(p.InternalId));
        }

        public int[] CompareDeviceValuesToProject()
        {
            var ids = new HashSet<int>(ParameterManager.GetUpDownloadableDataObjects(mParameterManager.DataObjects).Select(d => d.InternalId));
            // Project values are recorded before the upload so they can be compared with the
            // values afterwards.
            var parameterId2ProjectValue = new Dictionary<int, string>();
            foreach (var p in GetUpDownloadableParameters(ids))
                parameterId2ProjectValue[p.InternalId] = p.ProjectValue;

            var dataSet = mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(mParameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));
            // This upload blocks (waitUntilFinished is true), so the second read of the parameters
            // sees the uploaded values.
            InternalUpDownload(UpDownloadDirection.Upload, ids, true, false, false, dataSet);

            // Returns ids whose ProjectValue changed during the upload. For example, a recorded
            // "5" that reads "7" afterwards is included. Parameters missing from the recorded
            // values are skipped.
            return GetUpDownloadableParameters(ids)
                .Where(parameter => parameterId2ProjectValue.ContainsKey(parameter.InternalId) && parameter.ProjectValue != parameterId2ProjectValue[parameter.InternalId])
                .Select(parameter => parameter.InternalId)
                .ToArray();
        }

        /// <summary>
        /// Internal callers can set onlyModified and saveAfterRequest here, which the public
        /// methods always pass as false. Download runs against the given data set.
        /// </summary>
        string IOnlineManagerInternal.Download(int deviceIndex, int[] internalIds, bool waitUntilFinished, bool onlyModified, bool saveAfterRequest, IParameterDataSet editDataSet)
        {
            return InternalUpDownload(UpDownloadDirection.Download, internalIds, waitUntilFinished, onlyModified, saveAfterRequest, editDataSet);
        }

        private string InternalUpDownload(UpDownloadDirection direction, IEnumerable<int> internalIds, bool waitUntilFinished, bool onlyModified, bool saveAfterRequest, IParameterDataSet editDataSet)
        {
            var dataObjects = GetDataObjects(internalIds, onlyModified, editDataSet);
            // The holder is created before the transfer so that its FinishedCallback can be passed
            // to the online manager.
            var callbackHolder = new UpDownloadCallbackHolder(saveAfterRequest, dataObjects, mBoInternal);
            string transferAction;
            if (direction == UpDownloadDirection.Download)
            {
                transferAction = "Download";
                // When the online manager does not start the transfer, an empty string is
                // returned, no event is raised and nothing waits.
                if (!mOnlineManager.Download(dataObjects, editDataSet, ProgressDisplay.WithProgress, new Action<Command, IParameterDataSet>[] { callbackHolder.FinishedCallback }))
                    return string.Empty;
            }
            else if (direction == UpDownloadDirection.Upload)
            {
                transferAction = "Upload";
                if (!mOnlineManager.Upload(dataObjects, editDataSet, ProgressDisplay.WithProgress, UploadType.Normal, new Action<Command, IParameterDataSet>[] { callbackHolder.FinishedCallback }))
                    return string.Empty;
            }
            else
            {
                // Only Upload and Download are handled. Any other value throws before a transfer
                // starts.
                throw new ArgumentOutOfRangeException("direction");
            }
            // The started event fires only after the online manager accepted the transfer, and it
            // carries the same guid that is returned.
            mBoInternal.RaiseDeviceTransferStartedEvent(callbackHolder.CallbackHolderGuid, transferAction);
            // Blocks the calling thread on the holder's ArEvent.
            if (waitUntilFinished)
                callbackHolder.ArEvent.WaitOne();

            return callbackHolder.CallbackHolderGuid;
        }

        private List<DataObjectDescriptor> GetDataObjects(IEnumerable<int> internalIds, bool onlyModified, IParameterDataSet editDataSet)
        {
            var result = new List<DataObjectDescriptor>();

            foreach (var id in internalIds)
            {
                // Ids are cast to uint for the lookup. Ids with no matching data object are
                // silently skipped.
                var dataObject = mParameterManager.GetDataObject((uint)id);
                if (dataObject != null)
                    if (!onlyModified || editDataSet.IsDataObjectValueModified(dataObject, editDataSet.Parent))
                        result.Add(dataObject);
            }
            // May be empty, for example when no id matches or nothing is modified. The transfer is
            // still requested with the empty list.
            return result;
        }
    }
}
