using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using System;
using System.Drawing;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    /// <summary>
    /// Class for value input with an explicit text value.
    /// </summary>
    /// <seealso cref="TextParameterControl" />
    public partial class StringTextParameterControl : TextParameterControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StringTextParameterControl" /> class.
        /// </summary>
        /// <param name="stringParameterViewModel">The string parameter view model.</param>
        /// <param name="kernel">The kernel.</param>
        /// <exception cref="System.ArgumentNullException">stringParameterViewModel</exception>
        public StringTextParameterControl(StringParameterViewModel stringParameterViewModel, IKernel kernel, Color backColor,
            int additionalOffsetDueToWidestParameterName) : base(stringParameterViewModel, kernel, additionalOffsetDueToWidestParameterName)
        {
            if (stringParameterViewModel == null)
            {
                throw new ArgumentNullException(nameof(stringParameterViewModel));
            }

            InitializeComponent();
            BackColor = backColor;

            // String values have no unit, so the unit label is hidden.
            mParameterUnitLabel.Visible = false;
            // A negative MaxTextLength makes the MaxLength setter throw
            // ArgumentOutOfRangeException. The limit applies to typed input only. Text assigned
            // from code, such as through bindings, is not truncated.
            textBoxParamValue.MaxLength = stringParameterViewModel.MaxTextLength;
        }
    }
}
