/*
 * Runs a multi-stage device function as a wizard. Init starts at stage 0. StartStage checks the
 * write-dependency manager and, if allowed, uploads and shows the IN parameters. Next asks
 * info-node questions and executes the stage, then shows the OUT parameters or moves on, and
 * NextStage closes once past the last stage. Every online step goes through RunOnline, which keeps
 * both commands disabled until the job's callback fires. mParametersChangeable decides whether
 * Next executes or advances, and mStageExecuted picks the cancel reason.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    /// <summary>
    /// View model of the function dialog: runs a function stage by stage. Each stage shows its IN
    /// parameters (uploaded first) for editing; Next executes the stage and shows its OUT
    /// parameters (uploaded after execution); Next again moves to the following stage or closes.
    /// </summary>
    public class FunctionDialogViewModel : ViewModelBase
    {
        private readonly IParameterDataSet mEditDataSet;
        private readonly IKernel mKernel;
        private readonly IOnlineManager mOnlineManager;
        private readonly IParameterManager mParameterManager;
        private readonly FunctionParameterDescriptor mFunctionParameterDescriptor;
        private readonly bool mShowInternalId;
        /// <summary>
        /// Index into FunctionStages; once it reaches the stage count, CurrentStage is null.
        /// </summary>
        private int mStageIndex;
        /// <summary>
        /// True while an online job is running; both commands' CanExecute read it.
        /// </summary>
        private bool mIsBusy;
        /// <summary>
        /// Set by the first execution callback and never cleared, so from then on Cancel reports
        /// CancelFunctionDialog.
        /// </summary>
        private bool mStageExecuted;
        private bool mVisible = true;
        private bool mIsFunctionExecutionAllowed = true;
        /// <summary>
        /// True while IN parameters are shown, so Next executes; false after execution, so Next
        /// advances.
        /// </summary>
        private bool mParametersChangeable = true;

        public FunctionDialogViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager,
            FunctionParameterDescriptor functionParameterDescriptor, IDispatcher guiDispatcher, bool showInternalId)
            : base(guiDispatcher)
        {
            mEditDataSet = editDataSet;
            mKernel = kernel;
            mOnlineManager = onlineManager;
            mParameterManager = parameterManager;
            mFunctionParameterDescriptor = functionParameterDescriptor;
            mShowInternalId = showInternalId;
            EditableParameterViewModels = new ObservableCollection<EditableParameterViewModel>();
            // Next needs an idle dialog and an enabled function; Cancel only needs an idle dialog.
            NextCommand = new DelegateCommandWithResult<bool>(x => Next(), y => !mIsBusy && IsFunctionExecutionAllowed);
            CancelCommand = new DelegateCommandWithResult<bool>(x => Cancel(), y => !mIsBusy);
        }

        public event EventHandler<CloseEventArgs> CloseRequested;

        /// <summary>Asks the user (text, title) and returns true for OK.</summary>
        public Func<string, string, bool> ShowInfoNodeDelegate { get; set; }

        public Icon ManufacturerIcon => mKernel.ManufacturerIcon;

        public Label FunctionName => mFunctionParameterDescriptor.Label;

        public ObservableCollection<EditableParameterViewModel> EditableParameterViewModels { get; }

        public DelegateCommandWithResult<bool> NextCommand { get; }

        public DelegateCommandWithResult<bool> CancelCommand { get; }

        /// <summary>
        /// The stage's own number from its descriptor, not the index; 0 once past the last stage.
        /// </summary>
        public int StageNumber => CurrentStage?.StageNumber ?? 0;

        public bool Visible
        {
            get => mVisible;
            private set { mVisible = value; OnPropertyChanged(nameof(Visible)); }
        }

        public bool IsFunctionExecutionAllowed
        {
            get => mIsFunctionExecutionAllowed;
            // Also refreshes NextCommand, because its CanExecute reads this value.
            private set { mIsFunctionExecutionAllowed = value; OnPropertyChanged(nameof(IsFunctionExecutionAllowed)); NextCommand.RaiseCanExecuteChanged(); }
        }

        /// <summary>True while the IN parameters of a stage are shown, false for its OUT parameters.</summary>
        public bool ParametersChangeable => mParametersChangeable;

        /// <summary>
        /// For example, with two stages indices 0 and 1 give stages and index 2 gives null.
        /// </summary>
        private FunctionStageDescriptor CurrentStage => mStageIndex < mFunctionParameterDescriptor.FunctionStages.Count ? mFunctionParameterDescriptor.FunctionStages[mStageIndex] : null;

        /// <summary>
        /// Nothing is uploaded or shown until Init runs.
        /// </summary>
        public void Init()
        {
            mStageIndex = 0;
            StartStage();
        }

        private void StartStage()
        {
            OnPropertyChanged(nameof(StageNumber));
            // When the function is not enabled, Next stays disabled and the list keeps whatever it
            // showed before, leaving only Cancel.
            IsFunctionExecutionAllowed = mParameterManager.StateManagerByDeviceInstance[mEditDataSet.DeviceInstance].WriteDependencyManager.IsEnabled(mFunctionParameterDescriptor);
            if (!IsFunctionExecutionAllowed)
                return;
            // Set before the upload so the next click executes this stage.
            mParametersChangeable = true;
            // CurrentStage is read again in the callback; the index cannot move meanwhile because
            // both commands are disabled while busy.
            RunOnline(callback => mOnlineManager.FunctionExecuter.UploadInParameters(CurrentStage, mEditDataSet, ProgressDisplay.WithProgressNoWindow, callback),
                () => ShowParameters(CurrentStage.InParameter));
        }

        private void Next()
        {
            // Captured so all nested callbacks refer to the stage being executed.
            FunctionStageDescriptor stage = CurrentStage;
            if (mParametersChangeable)
            {
                // Info nodes among the IN parameters are questions to the user before the stage runs.
                foreach (var infoNode in stage.InParameter.OfType<InfoNodeParameterDescriptor>())
                {
                    // Declining any question returns before execution with no state changed; with
                    // no delegate set, no questions are asked.
                    if (ShowInfoNodeDelegate != null && !ShowInfoNodeDelegate(infoNode.Label.Text.Value, mFunctionParameterDescriptor.Label.Text.Value))
                        return;
                }

                // The device is told the stage's own StageNumber, not mStageIndex.
                RunOnline(callback => mOnlineManager.FunctionExecuter.ExecuteFunctionStage(mFunctionParameterDescriptor, stage.StageNumber, mEditDataSet, ProgressDisplay.WithProgressNoWindow, callback),
                    () =>
                    {
                        mStageExecuted = true;
                        mParametersChangeable = false;
                        // A stage without OUT parameters advances at once, so the user needs only
                        // one click for it.
                        if (stage.OutParameter.Count == 0)
                            NextStage();
                        else
                            RunOnline(callback => mOnlineManager.FunctionExecuter.UploadOutParameters(stage, mEditDataSet, ProgressDisplay.WithProgressNoWindow, callback),
                                () => ShowParameters(stage.OutParameter));
                    });
            }
            else
            {
                // Second click on a stage, after its OUT parameters were shown.
                NextStage();
            }
        }

        /// <summary>
        /// For example, after the second of two stages the index becomes 2, CurrentStage is null
        /// and the dialog closes normally.
        /// </summary>
        private void NextStage()
        {
            mStageIndex++;
            if (CurrentStage == null)
                Close(ClosingReason.Normal);
            else
                StartStage();
        }

        /// <summary>
        /// Canceled if no stage has run yet, otherwise CancelFunctionDialog.
        /// </summary>
        private void Cancel() => Close(mStageExecuted ? ClosingReason.CancelFunctionDialog : ClosingReason.Canceled);

        private void Close(ClosingReason closingReason)
        {
            // Hidden before listeners are told, so they see the final Visible value.
            Visible = false;
            CloseRequested?.Invoke(this, new CloseEventArgs(closingReason));
        }

        /// <summary>Starts an online job; the commands are disabled until its callback runs <paramref name="finished"/>.</summary>
        private void RunOnline(Func<IEnumerable<Action<Command, IParameterDataSet>>, bool> start, Action finished)
        {
            SetBusy(true);
            // If start reports false, busy is cleared at once and finished never runs. The single
            // callback ignores the command and data set it receives.
            bool started = start(new Action<Command, IParameterDataSet>[] { (command, dataSet) => { SetBusy(false); finished(); } });
            if (!started)
                SetBusy(false);
        }

        private void SetBusy(bool busy)
        {
            mIsBusy = busy;
            // Both commands read mIsBusy, so both must re-query CanExecute.
            NextCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();
        }

        private void ShowParameters(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            // Earlier view models are dropped, so IN and OUT lists never mix.
            EditableParameterViewModels.Clear();
            foreach (ParameterDescriptor descriptor in parameterDescriptors)
            {
                EditableParameterViewModel viewModel = null;
                // Float, int and uint parameters all share FloatParameterViewModel; descriptors of
                // none of the listed types get no view model and are left out.
                if (descriptor is FloatParameterDescriptor || descriptor is IntParameterDescriptor || descriptor is UIntParameterDescriptor)
                    viewModel = new FloatParameterViewModel(mEditDataSet, mKernel, mOnlineManager, mParameterManager, descriptor, GuiDispatcher, mShowInternalId);
                else if (descriptor is EnumParameterDescriptor enumDescriptor)
                    viewModel = new EnumParameterViewModel(mEditDataSet, mKernel, mOnlineManager, mParameterManager, enumDescriptor, GuiDispatcher, mShowInternalId);
                else if (descriptor is StringParameterDescriptor stringDescriptor)
                    viewModel = new StringParameterViewModel(mEditDataSet, mKernel, mOnlineManager, mParameterManager, stringDescriptor, GuiDispatcher, mShowInternalId);
                else if (descriptor is BoolParameterDescriptor boolDescriptor)
                    viewModel = new BoolParameterViewModel(mEditDataSet, mKernel, mOnlineManager, mParameterManager, boolDescriptor, GuiDispatcher, mShowInternalId);
                else if (descriptor is BitMaskParameterDescriptor bitMaskDescriptor)
                    viewModel = new BitMaskParameterViewModel(mEditDataSet, mKernel, mOnlineManager, mParameterManager, bitMaskDescriptor, GuiDispatcher, mShowInternalId);
                else if (descriptor is UIntArrayParameterDescriptor uintArrayDescriptor)
                    viewModel = new UIntArrayParameterViewModel(mEditDataSet, mKernel, mOnlineManager, mParameterManager, uintArrayDescriptor, GuiDispatcher, mShowInternalId);

                if (viewModel != null)
                {
                    viewModel.Init();
                    EditableParameterViewModels.Add(viewModel);
                }
            }
        }
    }
}
