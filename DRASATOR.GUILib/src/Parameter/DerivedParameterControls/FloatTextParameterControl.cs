using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using System;
using System.Drawing;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    /// <summary>
    /// Class for value input with an explicit numeric value.
    /// </summary>
    /// <seealso cref="TextParameterControl" />
    public partial class FloatTextParameterControl : TextParameterControl
    {
        private readonly FloatParameterViewModel mFloatParameterViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatTextParameterControl" /> class.
        /// </summary>
        /// <param name="floatParameterViewModel">The float parameter view model.</param>
        /// <param name="kernel">The kernel.</param>
        public FloatTextParameterControl(FloatParameterViewModel floatParameterViewModel, IKernel kernel, Color backColor,
            int additionalOffsetDueToWidestParameterName) : base(floatParameterViewModel, kernel, additionalOffsetDueToWidestParameterName)
        {
            if (floatParameterViewModel == null)
            {
                throw new ArgumentNullException(nameof(floatParameterViewModel));
            }

            // This InitializeComponent only creates the components container. mParameterUnitLabel
            // and the other sub-controls come from TextParameterControl.
            InitializeComponent();
            BackColor = backColor;

            mFloatParameterViewModel = floatParameterViewModel;
        }

        /// <summary>
        /// Inits the toolTip infos.
        /// </summary>
        protected override void OnInitToolTipInfos()
        {
            // This is a hook called by the base class. It only adds the unit tooltip to whatever
            // tooltips the base sets.
            if (mFloatParameterViewModel != null)
            {
                // unit help
                string unitHelp = mFloatParameterViewModel.UnitHelp;
                // A null or empty UnitHelp sets no tooltip here, so the unit label keeps whatever
                // the base assigned.
                if (!string.IsNullOrEmpty(unitHelp))
                {
                    Tooltip.SetToolTip(mParameterUnitLabel, unitHelp);
                }
            }
        }
    }
}
