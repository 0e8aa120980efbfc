/*
 * Floating-point parameter view model that adds nothing of its own: unit tracking, limit tracking
 * and decimal-based input patterns all come from NumberParameterViewModel, and the descriptor is
 * accepted as a plain ParameterDescriptor.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    public class FloatParameterViewModel : NumberParameterViewModel
    {
        public FloatParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager,ParameterDescriptor floatParameterDescriptor, IDispatcher guiDispatcher, bool showInternalId)
            : base(editDataSet, kernel, onlineManager, parameterManager, floatParameterDescriptor, guiDispatcher, showInternalId)
        {
        }
    }
}
