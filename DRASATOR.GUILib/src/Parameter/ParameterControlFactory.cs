/*
 * Builds the control that displays one parameter view model, choosing a concrete ParameterControl
 * subclass from the model's runtime type. The kernel, background colour and name-width offset are
 * passed unchanged to that control's constructor. Init is then called before the control is
 * returned. Group header controls for parameter lists are built the same way, with the base font
 * applied after Init.
 */
using System;
using Ixmetia.DTMKit.Engine;
using DRASATOR.GUILib.ListControl;
using DRASATOR.GUILib.Parameter.DerivedParameterControls;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using DRASATOR.DeviceDescription;

namespace DRASATOR.GUILib.Parameter
{
    public static class ParameterControlFactory
    {
        public static ParameterControl CreateParameterControl(ParameterViewModel parameterViewModel, IKernel kernel, System.Drawing.Color backColor, int additionalOffsetDueToWidestParameterName)
        {
            ParameterControl parameterControl;
            // A type-pattern switch takes the first case that matches, so if one of these view
            // model types derives from another, the order of the cases decides which control is
            // built.
            switch (parameterViewModel)
            {
                // Enum and bool parameters share one generic combi control, specialised by the
                // view model type.
                case EnumParameterViewModel enumParameterViewModel:
                    parameterControl = new CombiParameterControl<EnumParameterViewModel>(enumParameterViewModel, kernel, backColor, additionalOffsetDueToWidestParameterName);
                    break;
                case FloatParameterViewModel floatParameterViewModel:
                    parameterControl = new FloatTextParameterControl(floatParameterViewModel, kernel, backColor, additionalOffsetDueToWidestParameterName);
                    break;
                case StringParameterViewModel textParameterViewModel:
                    parameterControl = new StringTextParameterControl(textParameterViewModel, kernel, backColor, additionalOffsetDueToWidestParameterName);
                    break;
                case BoolParameterViewModel boolParameterViewModel:
                    parameterControl = new CombiParameterControl<BoolParameterViewModel>(boolParameterViewModel, kernel, backColor, additionalOffsetDueToWidestParameterName);
                    break;
                case FunctionExecutionViewModel functionExecutionViewModel:
                    parameterControl = new FunctionExecutionControl(functionExecutionViewModel, kernel, backColor, additionalOffsetDueToWidestParameterName);
                    break;
                case BitMaskParameterViewModel bitMaskParameterViewModel:
                    parameterControl = new BitMaskParameterControl(bitMaskParameterViewModel, kernel, backColor, additionalOffsetDueToWidestParameterName);
                    break;
                // A null view model matches no type pattern and lands here, where calling GetType
                // throws a NullReferenceException instead of the ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(parameterViewModel.GetType().ToString());
            }
            // Init runs once here, after construction, so every caller receives a control that is
            // already initialised.
            parameterControl.Init();
            return parameterControl;
        }

        /// <summary>
        /// Despite the argument's name, it is a whole parameter list, which the header represents.
        /// </summary>
        public static GroupHeaderControl CreateParameterHeaderControl(ParameterListViewModel parameterViewModel, IKernel kernel, System.Drawing.Color backColor, System.Drawing.Color foreColor)
        {
            var groupHeader = new GroupHeaderControl(parameterViewModel, kernel, backColor, foreColor);
            groupHeader.Init();
            // Setting the font after Init means the base font replaces any font that Init may have
            // assigned.
            groupHeader.Font = KSBUIStyles.BaseFont;
            return groupHeader;
        }
    }
}
