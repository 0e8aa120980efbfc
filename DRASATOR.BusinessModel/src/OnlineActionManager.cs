/*
 * Runs configured online actions after a normal upload: the constructor subscribes to the online
 * manager's UploadFinished event and Dispose removes that subscription. The handler moves itself
 * onto the GUI dispatcher. While the view is active it runs each after-upload action's function
 * command for the directly connected instance when the action's dependencies are met, and it
 * reports a localized error when the command is missing or cannot run.
 */
using System;
using System.Linq;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel
{
    public class OnlineActionManager : IDisposable
    {
        private readonly IParameterManager mParameterManager;
        private readonly IOnlineManager mOnlineManager;
        private readonly IKernel mKernel;
        private readonly IViewActivityTransmitter mViewActivityTransmitter;
        private readonly IViewModelManager mViewModelManager;
        private readonly IDispatcher mGUIDispatcher;

        public OnlineActionManager(IParameterManager parameterManager, IOnlineManager onlineManager, IKernel kernel, IViewActivityTransmitter viewActivityTransmitter, IViewModelManager viewModelManager, IDispatcher guiDispatcher)
        {
            mParameterManager = parameterManager;
            mOnlineManager = onlineManager;
            mKernel = kernel;
            mViewActivityTransmitter = viewActivityTransmitter;
            mViewModelManager = viewModelManager;
            mGUIDispatcher = guiDispatcher;

            // The subscription lasts until Dispose, so Dispose must be called to detach the
            // handler.
            mOnlineManager.UploadFinished += OnlineManagerUploadFinishedEventHandler;
        }

        private void OnlineManagerUploadFinishedEventHandler(object sender, UploadFinishedEventArgs uploadFinishedEventArgs)
        {
            // When InvokeIfRequired returns true the call has been passed to the dispatcher and
            // this invocation stops; otherwise the handler continues on the current thread.
            if (mGUIDispatcher.InvokeIfRequired<object, UploadFinishedEventArgs>(OnlineManagerUploadFinishedEventHandler, sender, uploadFinishedEventArgs))
                return;

            // Only normal uploads trigger actions, and only while the view is active.
            if (mViewActivityTransmitter.IsActive && uploadFinishedEventArgs.UploadCommand.UploadType == UploadType.Normal)
            {
                foreach (var onlineAction in mParameterManager.OnlineActions)
                {
                    if (onlineAction.ActionTrigger == OnlineActionTrigger.AfterUpload)
                    {
                        // First throws if no instance is directly connected; the lookup repeats
                        // for each matching action.
                        var deviceInstance = mParameterManager.DeviceInstances.First(x => x.IsDirectlyConnected);

                        // Dependencies are checked against the data set delivered with the upload.
                        if (uploadFinishedEventArgs.GlobalParameterDataSet.AreDependenciesFulfilled(onlineAction.ExecutionDependenciesDescriptor, deviceInstance))
                        {
                            var functionParameterViewModel = mViewModelManager.GetFunctionParameterViewModel(onlineAction.FunctionParameterDescriptor, deviceInstance);

                            // A missing view model or a command that cannot run produces an error
                            // naming the action's menu number.
                            if (functionParameterViewModel != null && functionParameterViewModel.ExecuteFunctionCommand.CanExecute(null))
                                functionParameterViewModel.ExecuteFunctionCommand.Execute(null);
                            else
                            {
                                var errorMsg = string.Format(mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_FUNCTION_NOT_EXECUTED"), onlineAction.FunctionParameterDescriptor.MenuNumber);
                                mKernel.OnError(errorMsg);
                            }
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            mOnlineManager.UploadFinished -= OnlineManagerUploadFinishedEventHandler;
        }
    }
}
