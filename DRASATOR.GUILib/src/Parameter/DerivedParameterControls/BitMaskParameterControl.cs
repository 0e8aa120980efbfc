using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    /// <summary>
    /// represents the bitmask parameter control -> label + button
    /// </summary>
    /// <seealso cref="Parameter.ParameterControl" />
    public partial class BitMaskParameterControl : ParameterControl
    {
        private readonly BitMaskParameterViewModel mBitMaskParameterViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="BitMaskParameterControl" /> class.
        /// </summary>
        /// <param name="bitMaskParameterViewModel">The bit mask parameter view model.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="backColor">The back color.</param>
        /// <param name="additionalOffsetDueToWidestParameterName">The additional offset due to the widest parameter name.</param>
        public BitMaskParameterControl(BitMaskParameterViewModel bitMaskParameterViewModel, IKernel kernel, Color backColor,
            int additionalOffsetDueToWidestParameterName) : base(bitMaskParameterViewModel, kernel)
        {
            InitializeComponent();
            // Runs after InitializeComponent, because mLabelParameterName is only created there.
            // The offset shifts the sub-controls so that they line up with the widest parameter
            // name.
            AdjustSubControls(this, mLabelParameterName, additionalOffsetDueToWidestParameterName);
            BackColor = backColor;
            // The view model is only stored here. Nothing is bound until Init runs
            // InitDataBinding.
            mBitMaskParameterViewModel = bitMaskParameterViewModel;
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
                // This control never reports itself as modified. default(bool) is false.
                return default(bool);
            }
        }

        /// <summary>
        /// Gets a value indicating whether valid input was made.
        /// </summary>
        /// <value>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </value>
        public override bool Valid
        {
            // Always valid. The value is set only by the initializer and has no setter.
            get;
        } = true;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Init()
        {
            InitDataBinding();
        }

        /// <summary>
        /// Handles the Click event of the mEditButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void EditButtonClickEventHandler(object sender, EventArgs e)
        {
            // The using block disposes the dialog. A form shown with ShowDialog is not disposed
            // when it closes.
            using (var bitMaskDialog = new BitMaskDialog(Kernel.Localization, mBitMaskParameterViewModel))
            {
                // Any result other than OK, including closing the window, reloads the value from
                // the data set.
                if (bitMaskDialog.ShowDialog() == DialogResult.OK)
                {
                    // The save runs before EnterKeyCommand executes.
                    mBitMaskParameterViewModel.SaveChangesToEditDataSet();
                    mBitMaskParameterViewModel.EnterKeyCommand.Execute(null);
                }
                else
                    mBitMaskParameterViewModel.LoadValueFromDataSet();
            }
        }

        /// <summary>
        /// Initializes the data binding.
        /// </summary>
        private void InitDataBinding()
        {
            // The DataSource must be set before the bindings below are added to it.
            mBindingViewModel.DataSource = mBitMaskParameterViewModel;

            // resource strings do not work for datbindings...
            mEditButton.DataBindings.Add("Enabled", mBindingViewModel, "Enabled", true, DataSourceUpdateMode.OnPropertyChanged);
            // With DataSourceUpdateMode.Never, the label text flows only from the view model to
            // the label.
            mLabelParameterName.DataBindings.Add("Text", mBindingViewModel, "ParameterName", true, DataSourceUpdateMode.Never);
        }
    }
}
