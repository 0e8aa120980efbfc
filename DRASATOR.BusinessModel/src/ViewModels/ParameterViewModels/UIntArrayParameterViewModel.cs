/*
 * Numeric view model for unsigned integer array parameters that adds the descriptor's DisplayType
 * to the inherited unit, limit and pattern handling.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    public class UIntArrayParameterViewModel : NumberParameterViewModel
    {
        public UIntArrayParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, UIntArrayParameterDescriptor uintArrayParameterDescriptor, IDispatcher guiDispatcher, bool showInternalId)
            : base(editDataSet, kernel, onlineManager, parameterManager, uintArrayParameterDescriptor, guiDispatcher, showInternalId)
        {
            // Copied once after the base constructor runs; the property is get-only and does not
            // follow later descriptor changes.
            DisplayType = uintArrayParameterDescriptor.DisplayType;
        }

        public DisplayType DisplayType { get; }
    }
}
