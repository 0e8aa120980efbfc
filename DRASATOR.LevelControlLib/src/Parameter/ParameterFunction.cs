/*
 * Runs a parameter's device function, or one stage of it, by sending a command through the online
 * manager; when the answer to the last stage arrives, it starts a reset or a parameter upload.
 * Both overrides share Execute, which records the stage number, builds the frame and attaches a
 * one-shot completion handler. The handler stores the result flag and signals the remote IO event
 * if needed, then runs the post-processing only for the final stage index.
 */
using System.Collections;

using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.LevelControlLib.Parameter
{
    public class ParameterFunction : DRASATOR.DTMLib.Parameter.ParameterFunctionBase
    {
        public ParameterFunction(Ixmetia.DTMKit.DTMBObase bo, Ixmetia.DTMKit.DeviceDescription.ParameterDataSet parameterDataSet, Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
            : base(bo, parameterDataSet, parameter)
        {
        }

        protected override void ExecuteFunctionStage(int stageNumber)
        {
            Execute(FunctionCodes.EXECUTE_FUNCTION_STAGE, stageNumber);
        }

        protected override void ExecuteFunction(int stageNumber)
        {
            Execute(FunctionCodes.EXECUTE_FUNCTION, stageNumber);
        }

        private void Execute(FunctionCodes functionCode, int stageNumber)
        {
            // Stored so that OnFunctionExecuted can tell whether this was the last stage.
            mExecutedStageNumber = stageNumber;
            DeviceFunction func = new DeviceFunction(functionCode, mBO.Kernel.XMLManager);
            // For slot address 12 and stage 2, a stage command's frame is "12;2;", while a
            // whole-function command sends only "12;".
            func.Frame = this.mFunction.SlotAddress + ";";
            if (functionCode == FunctionCodes.EXECUTE_FUNCTION_STAGE) func.Frame += stageNumber.ToString() + ";";
            func.ExecutedEvent += OnFunctionExecuted;

            OnlineManager manager = mOnlineManager as OnlineManager;
            // If the online manager is not this library's type, nothing is sent and
            // OnFunctionExecuted never runs.
            if (manager != null)
            {
                manager.Command(mKernel.Addresses[mFunction.DeviceAddressIndex].UserId, func, "Execute function or function stage");
            }
        }

        private void OnFunctionExecuted(Ixmetia.DTMKit.DeviceDescription.DeviceFunction _func)
        {            
            _func.ExecutedEvent -= OnFunctionExecuted;

            if (_func.Error)
            {
                mFunctionExecutionResponse = false;
            }
            else
            {
                mFunctionExecutionResponse = true;
            }

            // The result flag is already written when AREventSet runs.
            if (mRemoteIOTransferExecuted)
            {
                AREventSet();
            }
            // With three stages, only stage index 2 triggers the reset or upload below.
            if (mExecutedStageNumber == (mFunction.FunctionStages.Count - 1))   // when the last function stage was executed.
            {
                OnlineManager manager = mOnlineManager as OnlineManager;
                if (manager != null)
                {
                    bool reset = false;
                    // A reset takes precedence and passes the upload flag on, so the separate
                    // upload below runs only when no reset was requested.
                    if (mFunction.ResetAfterExecute || mFunction.ResetAfterChange)
                    {
                        reset = true;
                        manager.ExecuteReset(mFunction.DoUploadAfterFunctionExecuted, mOnlineDataset, mFunction.DeviceAddressIndex, null);
                    }

                    if (mFunction.DoUploadAfterFunctionExecuted && !reset)
                    {
                        ArrayList params1 = ((DRASATOR.DTMLib.DeviceDescription.Parameters)mBO.Kernel.Configuration.Parameters).Manager.Views.AllParameters;
                        manager.DoUploadAfterLastJobFinished(params1, mOnlineDataset);
                    }
                }
            }
        }
    }
}
