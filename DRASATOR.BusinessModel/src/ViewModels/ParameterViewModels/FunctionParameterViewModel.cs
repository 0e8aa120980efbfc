/*
 * Runs a device function through a command whose ExecuteFunction picks one of three paths in
 * order. If the descriptor names a linked DTM function, it goes to the menu manager. If not, and
 * there is one stage without parameters, the user confirms, the online function executer runs it,
 * and a completion callback starts a delayed upload or reset wait and then clears the busy flag.
 * Otherwise a dialog is shown through ShowFunctionDialog. Every reload or reset wait takes its
 * length from GetWaitingTimeInSeconds, and mIsExecuting links the command's enabled state to that
 * callback.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.XML;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Menu;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    /// <summary>
    /// Runs a device function in one of three ways: a linked menu command, a single confirmed
    /// download stage, or a dialog.
    /// </summary>
    public class FunctionParameterViewModel : FunctionExecutionViewModel
    {
        /// <summary>
        /// Read by the command's can-execute check; only the download path and its completion
        /// callback change it.
        /// </summary>
        private bool mIsExecuting;

        public FunctionParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager,
           FunctionParameterDescriptor functionParameterDescriptor, IDispatcher guiDispatcher, bool showInternalId, IMenuManager menuManager)
           : base(editDataSet, kernel, onlineManager, parameterManager, functionParameterDescriptor, guiDispatcher, showInternalId, menuManager)
        {
            // Kept as the typed descriptor so ExecuteFunction can read the linked function, the
            // stages and the reload and reset flags.
            FunctionParameterDescriptor = functionParameterDescriptor;

            // Disabled while a download stage runs, so the function cannot be started twice.
            ExecuteFunctionCommandDelegate = new DelegateCommandWithResult<bool>(x => ExecuteFunction(), y => Enabled && !mIsExecuting);
        }

        public FunctionParameterDescriptor FunctionParameterDescriptor { get; private set; }

        /// <summary>
        /// Set from outside; when it is null and neither of the first two cases applies,
        /// ExecuteFunction does nothing at all.
        /// </summary>
        public Func<FunctionDialogViewModel, DialogResult> ShowFunctionDialog { get; set; }

        /// <summary>
        /// The checks run in order: a non-empty LinkedDTMFunction wins even when the stages would
        /// also fit the download case.
        /// </summary>
        private void ExecuteFunction()
        {
            if (!string.IsNullOrEmpty(FunctionParameterDescriptor.LinkedDTMFunction))
            {
                // Only the linked path needs the menu manager, so only that path throws; the
                // command info carries the descriptor Id and the device serial number.
                if (MenuManager == null)
                {
                    throw new InvalidOperationException("There is no menu manager.");
                }
                MenuManager.ExecuteCommandByName(FunctionParameterDescriptor.LinkedDTMFunction, new CommandInfo(FunctionParameterDescriptor.Id, EditDataSet.DeviceInstance.SerialNumber));
            }
            else if(FunctionParameterDescriptor.FunctionStages.Count == 1 && FunctionParameterDescriptor.FunctionStages[0].InParameter.Count == 0 && FunctionParameterDescriptor.FunctionStages[0].OutParameter.Count == 0)
            {
                // Reached only with exactly one stage that has no input and no output parameters;
                // two stages, or one stage with an input parameter, lead to the dialog instead.
                var downloadMessage = Kernel.Localization.GetResString(Ixmetia.DTMKit.Config.DefaultResource + "MSG_TEXT_DOWNLOAD_ACTION", FunctionParameterDescriptor.Label.Text.Value);
                var downloadMessageTitle = Kernel.Localization.GetResString(Ixmetia.DTMKit.Config.DefaultResource + "MSG_TITLE_DOWNLOAD_ACTION", FunctionParameterDescriptor.Label.Text.Value);
                // Any answer other than Yes cancels before anything is sent to the device; No is
                // the default button.
                if (Kernel.OnQuanevelDialog(downloadMessage, downloadMessageTitle, MessageTypesEnum.messageQuestion, MessageButtonsEnum.buttonsYesNo, MessageDefaultEnum.buttonNo) != ResultMessageEnum.buttonYes)
                {
                    return;
                }

                // When the executer returns false, the flag is never set, so the command stays
                // enabled.
                if (OnlineManager.FunctionExecuter.ExecuteFunction(FunctionParameterDescriptor, EditDataSet, ProgressDisplay.WithProgressNoWindow, new List<Action<Command, IParameterDataSet>>
                {
                    (cmd, dataSet) =>
                    {
                        // Stays false unless a delayed upload was started; then that upload's own
                        // callback clears the busy flag instead of the finally block.
                        var resetMessageShown = false;
                        // Shared finisher that ignores its arguments; resetMessageShown decides
                        // whether the delayed upload or the finally block invokes it.
                        Action<Command, IParameterDataSet> executeFunctionCommandDelegate = (command, parameterDataSet) =>
                        {
                            mIsExecuting = false;
                            ExecuteFunctionCommandDelegate.RaiseCanExecuteChanged();
                        };

                        try
                        {
                            // Reload or reset waiting happens only if the write dependency manager
                            // still enables this function.
                            if (ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].WriteDependencyManager.IsEnabled(FunctionParameterDescriptor))
                            {
                                // Reload is checked first, so with both flags only the delayed
                                // upload runs, though its wait is still the larger of the two
                                // settings.
                                if (FunctionParameterDescriptor.ReloadAfterChange)
                                {
                                    // If StartDelayedUpload throws, resetMessageShown stays false
                                    // and the finally block clears the flag.
                                    resetMessageShown = FunctionExecuter.StartDelayedUpload(EditDataSet.GlobalParameterDataSet.Parent, EditDataSet.DeviceInstance, OnlineManager, Kernel, GetWaitingTimeInSeconds(FunctionParameterDescriptor), new List<Action<Command, IParameterDataSet>>
                                    {
                                        executeFunctionCommandDelegate
                                    });
                                }
                                else if (FunctionParameterDescriptor.ResetAfterChange)
                                {
                                    // This branch never sets resetMessageShown, so the flag is
                                    // cleared in finally once ShowWaitFormAfterReset returns.
                                    FunctionExecuter.ShowWaitFormAfterReset(Kernel.Localization, Kernel.LanguageId, GetWaitingTimeInSeconds(FunctionParameterDescriptor));
                                }
                            }
                        }
                        finally
                        {
                            // Ensures the busy flag is cleared on every path, including
                            // exceptions, unless the delayed upload will do it.
                            if (!resetMessageShown) // execute after all
                            {
                                // EditDataSet is passed instead of the callback's dataSet, which
                                // makes no difference because the finisher reads neither.
                                executeFunctionCommandDelegate.Invoke(cmd, EditDataSet);
                            }
                        }
                    }
                }))
                {
                    // Set only when the executer accepts the function; the completion callback
                    // above resets it.
                    mIsExecuting = true;
                    // Makes bound controls query the can-execute check again, so the command shows
                    // as disabled while the stage runs.
                    ExecuteFunctionCommandDelegate.RaiseCanExecuteChanged();
                }
            }
            else if (ShowFunctionDialog != null)
            {
                // A new dialog view model is built for each run, and it gets no menu manager.
                var functionDialogViewModel = new FunctionDialogViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager, FunctionParameterDescriptor, GuiDispatcher,ShowInternalId);
                var result = ShowFunctionDialog(functionDialogViewModel);

                // Any result other than OK skips both reload and reset handling.
                if (result == DialogResult.OK)
                {
                    if (FunctionParameterDescriptor.ReloadAfterChange)
                    {
                        // Queued on the thread pool so the delayed upload does not block the
                        // dialog's thread.
                        ThreadPool.QueueUserWorkItem(x => FunctionExecuter.StartDelayedUpload(EditDataSet.GlobalParameterDataSet.Parent, EditDataSet.DeviceInstance, OnlineManager, Kernel, GetWaitingTimeInSeconds(FunctionParameterDescriptor)));
                    }
                    else if (FunctionParameterDescriptor.ResetAfterChange)
                    {
                        // Called on the current thread, unlike the reload branch, which is queued
                        // to the thread pool.
                        FunctionExecuter.ShowWaitFormAfterReset(Kernel.Localization, Kernel.LanguageId, GetWaitingTimeInSeconds(FunctionParameterDescriptor));
                    }
                }
            }
        }

        /// <summary>
        /// Returns seconds to wait: with both flags the larger setting, e.g. reload 5 and reset 8
        /// gives 8; with neither flag 0.
        /// </summary>
        private int GetWaitingTimeInSeconds(FunctionParameterDescriptor functionParameterDescriptor)
        {
            var waitingTime = 0;

            // Both settings are read from Kernel.ParameterSettings on every call, so a changed
            // setting applies from the next run on.
            var delayedReadingTime = Kernel.ParameterSettings.WaitBeforeReloadData;
            var waitingTimeForResetAfterChange = Kernel.ParameterSettings.ResetAfterChangeVal;

            if (functionParameterDescriptor.ReloadAfterChange && functionParameterDescriptor.ResetAfterChange)
            {
                // When the two values are equal the ternary takes the reset setting; the number is
                // the same either way.
                waitingTime = delayedReadingTime > waitingTimeForResetAfterChange ? delayedReadingTime : waitingTimeForResetAfterChange;
            }
            else if (functionParameterDescriptor.ReloadAfterChange)
            {
                waitingTime = delayedReadingTime;
            }
            else if (functionParameterDescriptor.ResetAfterChange)
            {
                waitingTime = waitingTimeForResetAfterChange;
            }

            return waitingTime;
        }
    }
}
