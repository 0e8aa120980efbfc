using System.Collections.Generic;
using DRASATOR.BusinessModel.Firmware;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.BusinessModel
{
  /// <summary>
  /// Contract for the checks made when going online: whether going online is possible and whether
  /// the correct device description is loaded. Each check reports a second result through an out
  /// parameter. It also exposes the connected device, the detected instances, their mapping view
  /// model and two settable flags.
  /// </summary>
  public interface IGoingOnlineDeviceValidation
  {
    IDeviceMain DirectlyConnectedDeviceMain { get; }

    IFirmwareZipfileManager FirmwareZipfileManager { get; }

    bool CanExecuteExchangeDeviceDescription { get; set; }

    bool IsCloseAllGUIRequestExecuting { get; set; }

    bool CanGoOnline(out bool matchingDeviceDescriptionFound);

    bool IsCorrectDeviceDescriptionLoaded(out bool isCorrectDeviceConnected);

    List<DeviceInstance> DetectedDeviceInstances { get; }

    DeviceInstancesMappingViewModel DeviceInstancesMappingViewModel { get; }
  }
}
