/*
 * Node control that shows a label and a button running the view model's linked DTM function
 * command. The constructor lays out the subcontrols, applies the back color and subscribes to the
 * command's CanExecuteChanged; Init, called separately, binds the button's Enabled and the label's
 * Text to the view model and sets the label tooltip. PrepareToReleaseDTM2 detaches both handlers
 * before the base release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.BusinessModel.ViewModels;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib
{
    public partial class ViewNodeControl : NodeControl
    {
        private readonly ViewNodeViewModel mViewNodeViewModel;


        public ViewNodeControl(ViewNodeViewModel viewNodeViewModel, IKernel kernel, Color backColor, int additionalOffsetDueToWidestParameterName)
            : base(viewNodeViewModel, kernel)
        {
            if (viewNodeViewModel == null)
            {
                throw new ArgumentNullException(nameof(viewNodeViewModel));
            }

            // The designer code reads Localization, which relies on Kernel set by the base
            // constructor that has already run here.
            InitializeComponent();

            // Needs the controls created by InitializeComponent; everything but the name label
            // moves right by the offset.
            AdjustSubControls(this, mViewNodeNameLabel, additionalOffsetDueToWidestParameterName);
            BackColor = backColor;
            mViewNodeViewModel = viewNodeViewModel;
            // The button's Enabled is written both by this handler and by the Enabled binding set
            // up in Init, so the most recent update wins.
            mViewNodeViewModel.LinkedDTMFunctionCommand.CanExecuteChanged += LinkedDTMFunctionCommandCanExecuteChangedEventHandler;

        }

        public override void Init()
        {
            InitDataBinding();
            InitToolTipInfos();
        }

        private void InitDataBinding()
        {
            if (mViewNodeViewModel != null)
            {
                mBindingViewNodeViewModel.DataSource = mViewNodeViewModel;

                // With OnPropertyChanged, every Enabled change on the view model is pushed to the
                // button through the binding source.
                mExecuteButton.DataBindings.Add(new Binding(nameof(Button.Enabled), mBindingViewNodeViewModel, nameof(ViewNodeViewModel.Enabled), true, DataSourceUpdateMode.OnPropertyChanged));
                mViewNodeNameLabel.DataBindings.Add(new Binding(nameof(Label.Text), mBindingViewNodeViewModel, nameof(ViewNodeViewModel.LabelName), true));

                mViewNodeViewModel.PropertyChanged += ViewNodeViewModelPropertyChangedEventHandler;
            }
        }

        private void InitToolTipInfos()
        {
            if (mViewNodeViewModel != null)
            {
                Tooltip.SetToolTip(mViewNodeNameLabel, mViewNodeViewModel.TooltipInfo);
            }
        }

        private void LinkedDTMFunctionCommandCanExecuteChangedEventHandler(object sender, EventArgs eventArgs)
        {
            mExecuteButton.Enabled = mViewNodeViewModel.LinkedDTMFunctionCommand.CanExecute(null);
        }

        /// <summary>
        /// Any exception from the command is shown in a message box with its full text and is not
        /// rethrown.
        /// </summary>
        private void ExecuteButtonClickEventHandler(object sender, EventArgs e)
        {
            try
            {
                mViewNodeViewModel.LinkedDTMFunctionCommand.Execute(null);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while executing the linked DTM function: " + ex);
            }

        }

        /// <summary>
        /// Enabled itself reaches the button through the binding; this handler only keeps TabStop
        /// in step.
        /// </summary>
        private void ViewNodeViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewNodeViewModel.Enabled))
            {
                UpdateTabStopState();
            }
        }

        /// <summary>
        /// Detaches this class's handlers first, then runs the base release for the tooltip and the
        /// Visible handler.
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            if (mViewNodeViewModel != null)
            {
                mViewNodeViewModel.PropertyChanged -= ViewNodeViewModelPropertyChangedEventHandler;
                mViewNodeViewModel.LinkedDTMFunctionCommand.CanExecuteChanged -= LinkedDTMFunctionCommandCanExecuteChangedEventHandler;
            }
            base.PrepareToReleaseDTM2();
        }
    }
}
