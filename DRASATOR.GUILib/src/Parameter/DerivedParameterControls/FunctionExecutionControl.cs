using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    /// <summary>
    /// Represents a parameter control, which can execute a function.
    /// </summary>
    public partial class FunctionExecutionControl : ParameterControl
    {
        private readonly FunctionExecutionViewModel mFunctionExecutionViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionExecutionControl" /> class.
        /// </summary>
        /// <param name="functionExecutionViewModel">The function execution view model.</param>
        /// <param name="kernel">The kernel.</param>
        /// <exception cref="System.ArgumentNullException">functionExecutionViewModel</exception>
        public FunctionExecutionControl(FunctionExecutionViewModel functionExecutionViewModel, IKernel kernel, Color backColor,
            int additionalOffsetDueToWidestParameterName) : base(functionExecutionViewModel, kernel)
        {
            // The check comes before InitializeComponent and before subscribing to the command. A
            // null view model therefore creates no child controls and no handlers.
            if (functionExecutionViewModel == null)
            {
                throw new ArgumentNullException(nameof(functionExecutionViewModel));
            }

            InitializeComponent();
            AdjustSubControls(this, mParameterNameLabel, additionalOffsetDueToWidestParameterName);
            BackColor = backColor;

            mFunctionExecutionViewModel = functionExecutionViewModel;
            // This handler is removed in PrepareToReleaseDTM2. Until then, the command holds a
            // reference to this control. Only a FunctionParameterViewModel also gets the
            // ShowFunctionDialog callback below.
            mFunctionExecutionViewModel.ExecuteFunctionCommand.CanExecuteChanged += ExecuteFunctionCommandCanExecuteChangedEventHandler;

            // show a function dialog
            if (mFunctionExecutionViewModel is FunctionParameterViewModel)
            {
                (mFunctionExecutionViewModel as FunctionParameterViewModel).ShowFunctionDialog = (functionDialogViewModel) => ShowFunctionDialog(this, functionDialogViewModel, Kernel);
            }
        }

        /// <summary>
        /// Shows the function dialog (executes on the UI thread, if needed)
        /// </summary>
        /// <param name="control">The reference control</param>
        /// <param name="functionDialogViewModel">The function dialog view model.</param>
        /// <param name="kernel">The kernel</param>
        /// <returns>The dialog result</returns>
        public static DialogResult ShowFunctionDialog(Control control, FunctionDialogViewModel functionDialogViewModel, IKernel kernel)
        {
            // This can be called from a worker thread. Control.Invoke runs the call on the UI
            // thread and blocks the caller until the dialog closes, then returns its result as
            // object.
            if (control.InvokeRequired)
            {
                return (DialogResult)control.Invoke(new Func<Control, FunctionDialogViewModel, IKernel, DialogResult>(ShowFunctionDialog), control, functionDialogViewModel, kernel);
            }
            else
            {
                FunctionDialog functionDialog = new FunctionDialog(functionDialogViewModel, kernel);
                // Passing the control makes its form the owner of the modal dialog.
                return functionDialog.ShowDialog(control);
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Init()
        {
            // Binding runs before the tooltip setup. Both read the view model stored by the
            // constructor.
            InitDataBinding();
            InitToolTipInfos();
        }

        /// <summary>
        /// Initializes the data binding.
        /// </summary>
        private void InitDataBinding()
        {
            if (mFunctionExecutionViewModel != null)
            {
                mBindingParameterViewModel.DataSource = mFunctionExecutionViewModel;

                // Enabled is also written directly by the CanExecuteChanged handler. Whichever
                // runs last decides the button state.
                mExecuteButton.DataBindings.Add(new Binding("Enabled", mBindingParameterViewModel, "Enabled", true, DataSourceUpdateMode.OnPropertyChanged));

                mParameterNameLabel.DataBindings.Add(new Binding("Text", mBindingParameterViewModel, "ParameterName", true));

                // This is subscribed in Init, not in the constructor. It is removed again in
                // PrepareToReleaseDTM2.
                mFunctionExecutionViewModel.PropertyChanged += FunctionExecutionViewModelPropertyChangedEventHandler;
            }
        }

        /// <summary>
        /// Initializes the tool tip infos.
        /// </summary>
        private void InitToolTipInfos()
        {
            if (mFunctionExecutionViewModel != null)
            {
                // tooltip infos
                Tooltip.SetToolTip(mParameterNameLabel, mFunctionExecutionViewModel.TooltipInfo);
            }
        }

        /// <summary>
        /// Event handler for execute function command can execute property changed events.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ExecuteFunctionCommandCanExecuteChangedEventHandler(object sender, EventArgs eventArgs)
        {
            // CanExecute gets the same null parameter that the click handler passes to Execute.
            mExecuteButton.Enabled = mFunctionExecutionViewModel.ExecuteFunctionCommand.CanExecute(null);
        }

        /// <summary>
        /// Handles the Enabled property changed events of the mFunctionViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void FunctionExecutionViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // Property names are compared as literal strings. Renaming these view model properties
            // stops these updates without a compile error.
            if (e.PropertyName == "Enabled")
            {
                UpdateTabStopState();
            }
            else if (e.PropertyName == "HasSearchFocus")
            {
                UpdateThisBackColor(mFunctionExecutionViewModel);
            }
        }

        /// <summary>
        /// Handles the Click event of the mExecuteButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ExecuteButtonClickEventHandler(object sender, EventArgs e)
        {
            try
            {
                // Any exception from the command stops here and does not reach the message loop.
                mFunctionExecutionViewModel.ExecuteFunctionCommand.Execute(null);
            }
            catch (Exception exception)
            {
                // Concatenating the exception uses its ToString, so the message includes the type
                // and stack trace.
                System.Windows.Forms.MessageBox.Show("Error while executing the function: " + exception);
            }
        }

        /// <summary>
        /// PrepareToReleaseDTM2 is called whenever the control will not be used anymore. Stop all running stuff like background threads within this method.
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            if (mFunctionExecutionViewModel != null)
            {
                // Both handlers are detached before the base release. Otherwise, later view model
                // events would still reach this control.
                mFunctionExecutionViewModel.PropertyChanged -= FunctionExecutionViewModelPropertyChangedEventHandler;
                mFunctionExecutionViewModel.ExecuteFunctionCommand.CanExecuteChanged -= ExecuteFunctionCommandCanExecuteChangedEventHandler;
            }

            base.PrepareToReleaseDTM2();
        }

        /// <summary>
        /// Gets a value indicating whether valid input was made.
        /// </summary>
        /// <value>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </value>
        public override bool Valid
        {
            get
            {
                // A function control holds no input, so it is always valid.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether input was modified.
        /// </summary>
        /// <value>
        ///   <c>true</c> if modified; otherwise, <c>false</c>.
        /// </value>
        public override bool Modified
        {
            get
            {
                // It is never modified either, so it never contributes pending changes.
                return false;
            }
        }
    }
}
