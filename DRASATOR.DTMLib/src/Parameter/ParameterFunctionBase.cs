/*
 * Wraps a function parameter from the device description, runs its stages on the device through
 * the online manager, and exposes it through the IFunction interfaces. Upload and execute requests
 * are asynchronous. Each request subscribes the finished handler and stores a fresh GUID as the
 * pending id, and the caller blocks on a shared AutoResetEvent until the finished event with that
 * id arrives. mFunctionExecutionResponse records whether the completed request was the execute
 * request, and the execute methods return it. The reset and upload-after flags combine the
 * function's own flags with those of all stage input parameters.
 */
using System;
using System.Collections;
using System.Threading;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Remoting;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.DTMLib.Parameter
{
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;

    /// <summary>
    /// Base class for all parameters that also have a "Functionname" field on the device and therefore can execute device functions
    /// </summary>
    public class ParameterFunctionBase : RemotingObject, IFunction, IFunction2, IFunction3
    {
        /// <summary>
        /// Shared by all requests and auto-reset: one Set releases one waiter. A Set that happens
        /// before the wait is kept until the wait consumes it, so a fast completion is not lost.
        /// </summary>
        private AutoResetEvent mAREvent = new AutoResetEvent(false);
        private ParameterDataSet mInstanceDataset;
        private Parameter mFunction;
        private OnlineManager mOnlineManager = null;
        private DTMBObase mBO = null;
        /// <summary>
        /// Set to true by a matching execute response and reset at the start of each execution.
        /// </summary>
        private bool mFunctionExecutionResponse = false;

        /// <summary>
        /// Id of the request currently being waited for; finished events with other ids are ignored.
        /// </summary>
        private string mPendingUuid = "";

        /// <summary>
        /// mOnlineManager stays null when the configuration's online manager is not an
        /// OnlineManager. Uploads, downloads and executions all need it set.
        /// </summary>
        public ParameterFunctionBase(DTMBObase bo, ParameterDataSet ds, Parameter function)
        {
            mInstanceDataset = ds;
            mBO = bo;
            mFunction = function;

            Parameters parameters = mBO.Kernel.Configuration.Parameters as Parameters;
            OnlineManager onlineManager = parameters.OnlineManager as OnlineManager;

            if (onlineManager != null)
            {
                mOnlineManager = onlineManager;
            }
        }

        /// <summary>
        /// Id of the last execute request. The finished handler compares against it to tell an
        /// execute completion from an upload or download completion that shares the same handler.
        /// </summary>
        private string mExecuteFunctionUuid = "";

        /// <summary>
        /// Returns the "ready to transmit" Parameter ArrayList from a specific stage This List also contains the dependency parameter!
        /// </summary>
        /// <param name="stageNumber"></param>
        /// <returns></returns>
        private ArrayList GetUploadParamemeters(int stageNumber)
        {
            // Each input parameter is followed by its dependency parameter unless that is already
            // listed; inputs A and B that both depend on D give [A, D, B].
            ArrayList transmitParameters = new ArrayList();
            FunctionStage functionStage = GetFunctionStage(stageNumber);

            if (functionStage.FunctionInputParameters.Count > 0)
            {
                foreach (Parameter tmp in functionStage.FunctionInputParameters)
                {
                    transmitParameters.Add(tmp);

                    // if there is a dependency parameter, we also recieve it!
                    if ((tmp.Dependency.DependencyOnParameter != null) && (!transmitParameters.Contains(tmp.Dependency.DependencyOnParameter)))
                    {
                        transmitParameters.Add(tmp.Dependency.DependencyOnParameter);
                    }
                }
            }

            return transmitParameters;
        }

        /// <summary>
        /// Returns the "ready to transmit" Parameter ArrayList from a specific stage
        /// </summary>
        /// <param name="stageNumber"></param>
        /// <returns></returns>
        private ArrayList GetDownloadParms(int stageNumber)
        {
            // An enabled stage sends only inputs whose dependency value matches the instance
            // dataset, while a disabled stage sends every input unfiltered. A stage with no inputs
            // yields an empty list.
            ArrayList transmitParameters = new ArrayList();
            FunctionStage functionStage = GetFunctionStage(stageNumber);

            // Get parameter input array
            if (functionStage.FunctionInputParameters.Count > 0)
            {
                if (functionStage.IsEnabled)
                {
                    foreach (Parameter tmp in functionStage.FunctionInputParameters)
                    {
                        // Check and add only if one of the dependency parameter are enabled
                        if (tmp.Dependency.CompareDependencyValue(mInstanceDataset))
                        {
                            transmitParameters.Add(tmp);
                        }
                    }
                }
                else
                {
                    foreach (Parameter tmp in functionStage.FunctionInputParameters)
                    {
                        transmitParameters.Add(tmp);
                    }
                }
            }

            return transmitParameters;
        }

        /// <summary>
        /// Get stage from generic ArrayList, throw exeption if stage doesn´t exist
        /// </summary>
        /// <param name="stageNumber"></param>
        /// <returns></returns>
        private FunctionStage GetFunctionStage(int stageNumber)
        {
            // The explicit exception covers an entry that is null or not a FunctionStage; the
            // index must also be within the list's range.
            FunctionStage functionStage = mFunction.FunctionStages[stageNumber] as FunctionStage;

            if (functionStage == null)
            {
                throw new Exception("Stage number '" + stageNumber.ToString() + "'doesn´t exist in ArrayList 'FunctionStages'");
            }

            return functionStage;
        }

        /// <summary>
        /// Download a given function parameter arrayList
        /// </summary>
        /// <param name="downloadParams"></param>
        private void DownloadFunctionParameters(ArrayList downloadParams)
        {
            // Unlike Execute, this returns without waiting. Its completion only unsubscribes the
            // handler and sets mAREvent.
            mPendingUuid = Guid.NewGuid().ToString();
            mOnlineManager.UpDownloadFinishedEvent += OnUpDownloadOrFunctionExecuted;
            mOnlineManager.Download(mPendingUuid, downloadParams, mInstanceDataset, false, false, true, false);
        }

        /// <summary>
        /// Uploads a given function parameter arrayList
        /// </summary>
        /// <param name="uploadParams"></param>
        private void UploadFunctionParameters(ArrayList uploadParams)
        {
            // The pending id is set before subscribing and before starting the upload, so a
            // finished event raised during Upload already matches. The caller waits afterwards.
            mPendingUuid = Guid.NewGuid().ToString();
            mOnlineManager.UpDownloadFinishedEvent += OnUpDownloadOrFunctionExecuted;
            mOnlineManager.Upload(mPendingUuid, uploadParams, mInstanceDataset, true);
        }

        /// <summary>
        /// Execute the whole function
        /// </summary>
        private void ExecuteFunction(int stageNumber)
        {
            Execute(stageNumber);
        }

        /// <summary>
        /// Execute only one single function stage
        /// </summary>
        /// <param name="stageNumber"></param>
        private void ExecuteFunctionStage(int stageNumber)
        {
            Execute(stageNumber);
        }

        /// <summary>
        /// The result is reset before the request, so an earlier success cannot leak into this one.
        /// The cast requires the online manager to be a HighLevelOnlineManager; otherwise an
        /// InvalidCastException is thrown after the handler is already subscribed.
        /// </summary>
        private void Execute(int stageNumber)
        {
            mFunctionExecutionResponse = false;
            mOnlineManager.UpDownloadFinishedEvent += OnUpDownloadOrFunctionExecuted;
            HighLevelOnlineManager hlom = (HighLevelOnlineManager)mOnlineManager;

            // The same GUID becomes both the execute id and the pending id, so its finished event
            // both releases the wait and sets the result to true.
            mExecuteFunctionUuid = Guid.NewGuid().ToString();
            mPendingUuid = mExecuteFunctionUuid;
            hlom.ExecuteFunction(mExecuteFunctionUuid, mFunction, stageNumber, mInstanceDataset);

            // No timeout: the calling thread stays blocked until the matching finished event
            // arrives.
            mAREvent.WaitOne();
        }

        /// <summary>
        /// Only the finished event of the pending request releases the waiter; other events are
        /// ignored.
        /// </summary>
        private void OnUpDownloadOrFunctionExecuted(object sender, UpDownloadFinishedEventArgs e)
        {
            if (string.Compare(mPendingUuid, e.Uuid) != 0)
                return;

            // Unsubscribing on the match keeps one subscription per request, since each request
            // method subscribes again.
            mOnlineManager.UpDownloadFinishedEvent -= OnUpDownloadOrFunctionExecuted;

            //only, if the recieved uuid fits with that of the image,
            //our uploadresponse has to be set.
            if (string.Compare(mExecuteFunctionUuid, e.Uuid) == 0)
                this.mFunctionExecutionResponse = true;
            // Set comes after the result flag, so the released caller reads the updated
            // mFunctionExecutionResponse.
            mAREvent.Set();
        }

        #region IFunction Members

        /// <summary>
        /// Execute the whole function -> all stages
        /// </summary>
        bool IFunction.ExecuteFunction()
        {
            // -1 is handed unchanged to the online manager as the stage number. No stage lookup
            // happens, so it is not range-checked here.
            this.ExecuteFunction(-1);

            return mFunctionExecutionResponse;
        }

        /// <summary>
        /// Execute only a single stage of a function
        /// </summary>
        /// <param name="stageNumber"></param>
        bool IFunction.ExecuteFunctionStage(int stageNumber)
        {
            // Validates the stage first, so an invalid number throws before any request is sent.
            // Both branches end in Execute with the same stage number.
            FunctionStage functionStage = GetFunctionStage(stageNumber);

            if (functionStage.IsEnabled)
            {
                this.ExecuteFunctionStage(stageNumber);
            }
            else
            {
                this.ExecuteFunction(stageNumber);
            }

            return mFunctionExecutionResponse;
        }

        int[] IFunction.GetVisibleInParameters(int stageNumber)
        {
            // The list includes dependency parameters, so the returned slot addresses can
            // outnumber the stage's inputs; A at slot 10 depending on D at slot 3 gives {10, 3}.
            ArrayList inputParameters = GetUploadParamemeters(stageNumber);

            if (inputParameters.Count > 0)
            {
                // Upload and wait for parameter upload
                UploadFunctionParameters(inputParameters);
                // Blocks until the upload's finished event arrives; an upload does not set
                // mFunctionExecutionResponse.
                mAREvent.WaitOne();

                int[] visibleParas = new int[inputParameters.Count];

                for (int ndx = 0; ndx < inputParameters.Count; ndx++)
                {
                    visibleParas[ndx] = (int)((Parameter)inputParameters[ndx]).SlotAddress;
                }

                return visibleParas;
            }
            else
            {
                // No inputs means no upload and no wait.
                return new int[0];
            }
        }

        int[] IFunction.GetVisibleOutParameters(int stageNumber)
        {
            return new int[0];
        }

        int IFunction.NumberOfStages
        {
            get { return mFunction.FunctionStages.Count; }
        }

        #endregion

        #region IFunction2 Members

        bool IFunction2.ResetAfterChange
        {
            // True if the function or any input parameter of any stage has either reset flag. The
            // setter writes the same value to both function flags and to both flags of every input
            // parameter.
            get { return mFunction.ResetAfterChange || mFunction.ResetAfterExecute || FunctionStageHas2BeResettedForRemote; }
            set
            {
                mFunction.ResetAfterExecute = mFunction.ResetAfterChange = FunctionStageHas2BeResettedForRemote = value;
            }
        }

        private bool FunctionStageHas2BeResettedForRemote
        {
            get
            {
                return GetFunctionInParametersOfAStageForRemote(true, false);
            }
            set
            {
                SetFunctionInParametersOfAStageForRemote(true, false, value);
            }
        }

        bool IFunction2.UploadDataAfterDownload
        {
            // True if the function or any stage input parameter uploads after execution. The
            // setter writes the value to the function and to every input parameter.
            get { return mFunction.DoUploadAfterFunctionExecuted || FunctionStageHas2BeUploadedAfterDownloadForRemote; }
            set
            {
                mFunction.DoUploadAfterFunctionExecuted = FunctionStageHas2BeUploadedAfterDownloadForRemote = value;
            }
        }

        private bool FunctionStageHas2BeUploadedAfterDownloadForRemote
        {
            get
            {
                return GetFunctionInParametersOfAStageForRemote(false, true);
            }
            set
            {
                SetFunctionInParametersOfAStageForRemote(false, true, value);
            }
        }

        /// <summary>
        /// The first flag selects the reset check, and the second is looked at only when the first
        /// is false. Returns true at the first match, and false when there are no stages, no
        /// inputs, or both flags are false.
        /// </summary>
        private bool GetFunctionInParametersOfAStageForRemote(bool isResetAfterFunctionExecution, bool isDoUploadAfterFunctionExecution)
        {
            foreach (FunctionStage tmpStage in mFunction.FunctionStages)
            {
                foreach (Parameter tmpParam in tmpStage.FunctionInputParameters)
                {
                    if (isResetAfterFunctionExecution)
                    {
                        if (tmpParam.ResetAfterExecute || tmpParam.ResetAfterChange)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (isDoUploadAfterFunctionExecution)
                        {
                            if (tmpParam.DoUploadAfterFunctionExecuted)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes to every input parameter of every stage, so one value overwrites differing
        /// per-parameter settings; with both flags false nothing is written.
        /// </summary>
        private void SetFunctionInParametersOfAStageForRemote(bool isResetAfterFunctionExecution, bool isDoUploadAfterFunctionExecution, bool val)
        {
            foreach (FunctionStage tmpStage in mFunction.FunctionStages)
            {
                foreach (Parameter tmpParam in tmpStage.FunctionInputParameters)
                {
                    if (isResetAfterFunctionExecution)
                    {
                        tmpParam.ResetAfterExecute = tmpParam.ResetAfterChange = val;
                    }
                    else
                    {
                        if (isDoUploadAfterFunctionExecution)
                        {
                            tmpParam.DoUploadAfterFunctionExecuted = val;
                        }
                    }
                }
            }
        }

        #endregion

        #region IFunction3 Members

        IFunctionStage[] IFunction3.FunctionStages
        {
            get
            {
                // Returns null rather than an empty array when there are no stages. ToArray throws
                // InvalidCastException if an entry does not implement IFunctionStage.
                if (mFunction.FunctionStages.Count > 0)
                {
                    return (IFunctionStage[])mFunction.FunctionStages.ToArray(typeof(IFunctionStage));
                }
                else
                {
                    return null;
                }
            }
        }

        string IFunction3.Id
        {
            get { return mFunction.ID; }
        }

        int IFunction3.InternalId
        {
            // Convert.ToInt32 throws OverflowException for a slot address outside the int range.
            get { return Convert.ToInt32(mFunction.SlotAddress); }
        }

        string IFunction3.Name
        {
            get { return mFunction.Name; }
        }

        #endregion
    }
}
