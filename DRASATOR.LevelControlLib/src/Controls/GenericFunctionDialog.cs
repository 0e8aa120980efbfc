/*
 * Dialog that runs a device function, or one stage of it, through the online manager and then
 * resets the device or uploads parameters. Execute chooses the stage code when the current stage
 * is enabled, builds a DeviceFunction frame and subscribes to its executed event before sending
 * the job. On completion the handler moves to the UI thread, unsubscribes and uploads the out
 * parameters. Finish is skipped, and no job is sent, when the online manager is not this library's
 * OnlineManager.
 */
using DRASATOR.DTMLib.Controls;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using DeviceFunction = DRASATOR.LevelControlLib.Parameter.DeviceFunction;
using Job = Ixmetia.DTMKit.DeviceDescription.Job;
using Manager = Ixmetia.DTMKit.Localisation.Manager;
using OnlineManager = DRASATOR.LevelControlLib.Parameter.OnlineManager;
using Parameters = DRASATOR.LevelControlLib.Parameter.Parameters;

namespace DRASATOR.LevelControlLib.Controls
{
    public class GenericFunctionDialog : GenericFunctionDialogBase
    {
        public GenericFunctionDialog(DTMBObase bo, ParameterDataSet ds, Ixmetia.DTMKit.DeviceDescription.Parameter function)
            : base(bo, ds, function)
        {
        }

        protected override void Finish()
        {
            var onlineManager = mOnlineManager as OnlineManager;
            if (null == onlineManager)
                return;

            var reset = false;
            // Either reset flag triggers a reset; ExecuteReset gets the upload flag itself, so the
            // plain upload below runs only when no reset was done.
            if (mFunction.ResetAfterExecute || mFunction.ResetAfterChange)
            {
                reset = true;
                onlineManager.ExecuteReset(mFunction.DoUploadAfterFunctionExecuted, mOnlineDataset, mFunction.DeviceAddressIndex, null);
            }

            if (mFunction.DoUploadAfterFunctionExecuted && !reset)
            {
                var parameters = ((Parameters)mBO.Kernel.Configuration.Parameters).Manager.Views.AllParameters;
                onlineManager.DoUploadAfterLastJobFinished(parameters, mOnlineDataset);
            }
        }

        protected override void Execute()
        {
            if (CurrentStage.IsEnabled)
            {
                Execute(FunctionCodes.EXECUTE_FUNCTION_STAGE);
                return;
            }

            Execute(FunctionCodes.EXECUTE_FUNCTION);
        }

        private void Execute(FunctionCodes functionCode)
        {
            var func = new DeviceFunction(functionCode, mBO.Kernel.XMLManager);
            // Frame fields end in semicolons: slot address 12 gives "12;", and for a stage call
            // stage number 3 extends it to "12;3;".
            func.Frame = mFunction.SlotAddress + ";";
            if (functionCode == FunctionCodes.EXECUTE_FUNCTION_STAGE)
            {
                func.Frame = func.Frame + mCurrentStageNumber + ";";
            }
            // Subscribed before the job is sent, so a completion that arrives right away is still
            // handled.
            func.ExecutedEvent += OnFunctionExecuted;

            var onlineManager = mOnlineManager as OnlineManager;
            if (onlineManager != null)
            {
                Job job = onlineManager.Command(mKernel.Addresses[mFunction.DeviceAddressIndex].UserId, func, "Execute function or function stage");
                // A null job means the command was not queued; the handler is detached so it
                // cannot fire later, the error goes to the kernel and the dialog closes.
                if (job == null)
                {
                    func.ExecutedEvent -= OnFunctionExecuted;
                    var msg = string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_EXECUTING_FUNCTION_STAGE", new object[] { CurrentStageNumberDisplayed, mCurrentStageNumber }));
                    mBO.Kernel.OnError(msg);
                    CloseDialogOnError();
                }
            }
        }

        private void OnFunctionExecuted(Ixmetia.DTMKit.DeviceDescription.DeviceFunction _func)
        {
            // Completion can be raised off the UI thread; BeginInvoke re-posts the call so
            // UploadOutParameters runs on the dialog's thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Ixmetia.DTMKit.DeviceDescription.DeviceFunction.ExecutedDelegate(OnFunctionExecuted), new object[] { _func });
                return;
            }

            _func.ExecutedEvent -= OnFunctionExecuted;
            UploadOutParameters();
        }
    }
}
