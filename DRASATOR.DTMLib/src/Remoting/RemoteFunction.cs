/*
 * Wraps a function parameter descriptor for remote callers and turns the function executer's
 * callback-based operations into blocking calls. Each operation is started with a callback chain
 * that ends in mFinishedCallback, which sets a single shared AutoResetEvent; the calling thread
 * then waits on that event. The constructor fixes which device's data set all operations use.
 * Function execution and the in- and out-parameter uploads all share that one event, and each wait
 * consumes one signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.IDTMKitRemote;
using Ixmetia.IDTMKitRemote.Kernel;
using Command = Ixmetia.ProtocolContract.Command;
using DownloadParameter = Ixmetia.ProtocolContract.DownloadParameter;
using IKernel = Ixmetia.DTMKit.Engine.IKernel;
using IParameterDataSet = DRASATOR.BusinessModel.Parameter.IParameterDataSet;
using ParameterDescriptor = DRASATOR.DeviceDescription.ParameterDescriptor;
using ProgressDisplay = DRASATOR.BusinessModel.ProgressDisplay;
using IOnlineManager = DRASATOR.BusinessModel.IOnlineManager;

namespace DRASATOR.DTMLib.Remoting
{
    public class RemoteFunction : RemotingObject, IFunction3
    {
        private readonly FunctionParameterDescriptor mFunctionParameterDescriptor;
        private readonly IParameterManager mParameterManager;
        private readonly IOnlineManager mOnlineManager;
        private readonly IKernel mKernel;
        /// <summary>
        /// Starts unsignalled. Each Set releases exactly one WaitOne and then resets itself.
        /// </summary>
        private readonly AutoResetEvent mAutoResetEvent;
        /// <summary>
        /// Final callback handed to every executer operation. Its only effect is to signal the
        /// event the caller is blocked on.
        /// </summary>
        private readonly Action<Command, IParameterDataSet> mFinishedCallback;
        private readonly IParameterDataSet mInstanceDeviceDataSet;

        public RemoteFunction(FunctionParameterDescriptor functionParameterDescriptor, IParameterManager parameterManager, IOnlineManager onlineManager, IKernel kernel, int deviceIndex = 0)
        {
            if (functionParameterDescriptor == null)
            {
                throw new ArgumentNullException(nameof(functionParameterDescriptor));
            }

            if (parameterManager == null)
            {
                throw new ArgumentNullException(nameof(parameterManager));
            }

            if (onlineManager == null)
            {
                throw new ArgumentNullException(nameof(onlineManager));
            }

            if (kernel == null)
            {
                throw new ArgumentNullException(nameof(kernel));
            }

            mFunctionParameterDescriptor = functionParameterDescriptor;
            mParameterManager = parameterManager;
            mOnlineManager = onlineManager;
            mKernel = kernel;

            mAutoResetEvent = new AutoResetEvent(false);
            // Adding to the still-null delegate field is the same as assigning FinishedCallback to
            // it.
            mFinishedCallback += FinishedCallback;

            // Index 0 selects the directly connected device instance; any other value selects the
            // instance with that bus address. First throws InvalidOperationException if no
            // instance matches.
            if (deviceIndex == 0)
            {
                mInstanceDeviceDataSet = mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(mParameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));
            }
            else
            {
                mInstanceDeviceDataSet = mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(mParameterManager.DeviceInstances.First(x => x.DeviceAddress == deviceIndex));
            }
        }

        /// <summary>
        /// Builds new stage wrappers on every call, so each read of FunctionStages returns a fresh
        /// array of fresh objects.
        /// </summary>
        private static IFunctionStage[] GetFunctionStages(FunctionParameterDescriptor functionParameterDescriptor)
        {
            var functionStages = new List<IFunctionStage>();

            foreach (var functionStage in functionParameterDescriptor.FunctionStages)
            {
                functionStages.Add(new RemoteFunctionStage(functionStage));
            }

            return functionStages.ToArray();
        }

        private IEnumerable<ParameterDescriptor> GetVisibleParametersWithoutInfoNodes(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            // Visibility is taken from the state manager of the device instance this function targets.
            var stateManager = mParameterManager.StateManagerByDeviceInstance.First(x => Equals(x.Key, mInstanceDeviceDataSet.DeviceInstance)).Value;
            // Info nodes are removed first, then visibility is checked. Where is lazy, so
            // visibility is only evaluated when the caller enumerates the result. First above
            // throws if the target device instance has no state manager.
            return ParameterManager.GetParametersWithoutInfoNodes(parameterDescriptors).Where(parameter => stateManager.VisibilityManager.IsVisible(parameter));
        }

        /// <summary>
        /// Removes duplicate internal ids and keeps the order of first occurrence. For example,
        /// descriptors with ids 5, 7, 5 give [5, 7].
        /// </summary>
        private static int[] GetInternalIdsOfParameters(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            var intList = new List<int>();

            foreach (var parameterDescriptor in parameterDescriptors)
            {
                if (!intList.Contains(parameterDescriptor.DataObject.InternalId))
                {
                    intList.Add(parameterDescriptor.DataObject.InternalId);
                }
            }

            return intList.ToArray();
        }

        /// <summary>
        /// Ignores its arguments; it only wakes the thread waiting in one of the public methods.
        /// </summary>
        private void FinishedCallback(Command command, IParameterDataSet parameterDataSet)
        {
            mAutoResetEvent.Set();
        }

        public bool ExecuteFunction()
        {
            // Runs the stage numbered 1.
            return ExecuteFunctionStage(1);
        }

        public bool ExecuteFunctionStage(int stageNumber)
        {
            // Captured by the callback and read only after WaitOne returns, so the callback's
            // write happens before the check below.
            var throwDownloadFailedException = false;
            Action<Command, IParameterDataSet> localCallback = (command, dataSet) =>
            {
                var downloadParameter = command as DownloadParameter;
                // A failed download skips any reload. It marks the failure and signals straight
                // away, so the waiting caller throws.
                if (downloadParameter != null && !downloadParameter.DownloadExecutedSuccessfully)
                {
                    throwDownloadFailedException = true;
                    mFinishedCallback(command, dataSet);
                    return;
                }

                // Uses the larger of the two delays. For example, 200 before upload and 500 after
                // reset give 500.
                var commandDelay = command.WaitingTimeBeforeUpload > command.WaitAfterReset ? command.WaitingTimeBeforeUpload : command.WaitAfterReset;

                // With reload enabled, mFinishedCallback is passed on to the delayed upload
                // instead of being called here. The caller then stays blocked until the re-upload
                // completes as well as the execution.
                if (mFunctionParameterDescriptor.ReloadAfterChange)
                {
                    FunctionExecuter.StartDelayedUpload(dataSet.GlobalParameterDataSet, dataSet.DeviceInstance, mOnlineManager, mKernel, commandDelay, new Action<Command, IParameterDataSet>[] { mFinishedCallback });
                }
                else
                {
                    mFinishedCallback(command, dataSet);
                }
            };

            // When the executer does not start the stage, the method returns false at once without
            // waiting.
            if (mOnlineManager.FunctionExecuter.ExecuteFunctionStage(mFunctionParameterDescriptor, stageNumber, mInstanceDeviceDataSet, ProgressDisplay.WithProgressNoWindow, new Action<Command, IParameterDataSet>[] { localCallback }))
            {
                // Blocks with no timeout until a callback in the chain sets the event.
                mAutoResetEvent.WaitOne();
                if (throwDownloadFailedException)
                {
                    // The failure is raised on the calling thread after the wait, not inside the
                    // callback.
                    throw new DownloadFailedException($"The function with id '{mFunctionParameterDescriptor.Id}' is not allowed to be executed!");
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the stage by number (an unknown number throws ArgumentException), uploads its
        /// in-parameters and blocks until the upload signals. It then returns the deduplicated
        /// internal ids of the visible in-parameters that are not info nodes. If the upload is not
        /// started, it returns an empty array.
        /// </summary>
        public int[] GetVisibleInParameters(int stageNumber)
        {
            var functionStageDescriptor = mFunctionParameterDescriptor.FunctionStages.FirstOrDefault(x => x.StageNumber == stageNumber);

            if (functionStageDescriptor == null)
            {
                throw new ArgumentException($"Unable to find a '{nameof(FunctionStageDescriptor)}' with '{nameof(functionStageDescriptor.StageNumber)}' '{stageNumber}'.");
            }

            var uploaded = mOnlineManager.FunctionExecuter.UploadInParameters(functionStageDescriptor, mInstanceDeviceDataSet, ProgressDisplay.WithProgressNoWindow, new Action<Command, IParameterDataSet>[] { mFinishedCallback });

            if (uploaded)
            {
                mAutoResetEvent.WaitOne();
                // Filtering runs after the wait, so visibility is judged once the upload has
                // signalled completion.
                return GetInternalIdsOfParameters(GetVisibleParametersWithoutInfoNodes(functionStageDescriptor.InParameter));
            }

            return new int[0];
        }

        /// <summary>
        /// Same sequence as GetVisibleInParameters, but for the stage's out-parameters.
        /// </summary>
        public int[] GetVisibleOutParameters(int stageNumber)
        {
            var functionStageDescriptor = mFunctionParameterDescriptor.FunctionStages.FirstOrDefault(x => x.StageNumber == stageNumber);

            if (functionStageDescriptor == null)
            {
                throw new ArgumentException($"Unable to find a '{nameof(FunctionStageDescriptor)}' with '{nameof(functionStageDescriptor.StageNumber)}' '{stageNumber}'.");
            }

            var uploaded = mOnlineManager.FunctionExecuter.UploadOutParameters(functionStageDescriptor, mInstanceDeviceDataSet, ProgressDisplay.WithProgressNoWindow, new Action<Command, IParameterDataSet>[] { mFinishedCallback });

            if (uploaded)
            {
                mAutoResetEvent.WaitOne();
                return GetInternalIdsOfParameters(GetVisibleParametersWithoutInfoNodes(functionStageDescriptor.OutParameter));
            }

            return new int[0];
        }

        public int NumberOfStages => mFunctionParameterDescriptor.FunctionStages.Count;

        public bool ResetAfterChange
        {
            // Reads and writes the flag on the descriptor's data object, so a change is seen by
            // everything that shares that descriptor.
            get => mFunctionParameterDescriptor.DataObject.RebootRequiredAfterChange;
            set
            {
                // The flag is written only when the value actually changes.
                if (mFunctionParameterDescriptor.DataObject.RebootRequiredAfterChange != value)
                {
                    mFunctionParameterDescriptor.DataObject.RebootRequiredAfterChange = value;
                }
            }
        }

        public bool UploadDataAfterDownload { get; set; }

        public IFunctionStage[] FunctionStages => GetFunctionStages(mFunctionParameterDescriptor);

        public string Id => mFunctionParameterDescriptor.Id;

        public int InternalId => mFunctionParameterDescriptor.DataObject.InternalId;

        public string Name => mFunctionParameterDescriptor.DataObject.Name;
    }
}
