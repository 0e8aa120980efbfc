using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using DRASATOR.DeviceDescription.ParameterDescriptors;

namespace DRASATOR.BusinessModel.ViewModels
{
    /// <summary>Hands out the view models of the parameter screen (implemented by the parameter view).</summary>
    public interface IViewModelManager
    {
        FunctionParameterViewModel GetFunctionParameterViewModel(FunctionParameterDescriptor functionParameterDescriptor, DeviceInstance deviceInstance);
    }
}
