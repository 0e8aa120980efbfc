/*
 * Builds a root menu view for one device. Without CommandInfo it uses the directly connected
 * device and finds the root menu descriptor through the RootMenuSettings entry of the device
 * table. With CommandInfo it uses the device whose serial number matches and the descriptor with
 * UniqueMenuId. Either way, a RootMenuViewModel is built from that device's data set, the kernel,
 * the parameter and online managers and the dispatcher, then initialized and wrapped in a
 * RootMenuView.
 */
using System.Linq;
using DRASATOR.BusinessModel;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.GUILib.RootMenu;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views
{
    public class ShowRootMenuView : ShowView {
        public ShowRootMenuView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription) {
        }

        protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
        {
            // Throws InvalidCastException if the kernel's Parameters is not a ParametersNew.
            var paramsNew = (ParametersNew)DtmGuiManager.Bo.Kernel.Parameters;
            var parameterManager = paramsNew.ParameterManager;
            var onlineManager = paramsNew.OnlineManager;
            BusinessModel.Parameter.IParameterDataSet dataSet;
            DeviceDescription.ParameterDescriptors.MultipleListViewNodeDescriptor rootMenuDescriptor;

            // In both branches First throws InvalidOperationException when no device instance
            // matches.
            if (null == commandInfo)
            {
                //Show root menu from directly connected device
                dataSet = DtmGuiManager.Dtm2DataSet.GetDeviceDataSet(parameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));

                var internalId = DeviceConfigLoaderFactory.Create(DtmGuiManager, parameterManager)
                    .LoadDeviceTableParameter(DeviceTableParameterType.RootMenuSettings).InternalId;

                // InternalId is cast to int for the lookup. A descriptor of another type gives
                // null here, just as a missing one does.
                rootMenuDescriptor = parameterManager.GetParameter((int) internalId) as DeviceDescription.ParameterDescriptors.MultipleListViewNodeDescriptor;
                // A missing or wrongly typed descriptor is logged and then raised as
                // DeviceConfigParamterNotFoundException, so no view is built.
                if (null == rootMenuDescriptor)
                {
                    DtmGuiManager.Bo.Kernel.ErrorLogger.Error($"Please check your 'DeviceConfig.xml' if the device table parameter 'RootMenuSettings' is defined properly.");
                    throw new DeviceConfigParamterNotFoundException(DeviceTableParameterType.RootMenuSettings);
                }
            }
            else
            {
                //Show root menu from slave device
                dataSet = DtmGuiManager.Dtm2DataSet.GetDeviceDataSet(parameterManager.DeviceInstances.First(x => x.SerialNumber == commandInfo.DeviceSerialNumber));
                // Here UniqueMenuId is the parameter id itself, with no device-table lookup.
                rootMenuDescriptor = parameterManager.GetParameter(commandInfo.UniqueMenuId) as DeviceDescription.ParameterDescriptors.MultipleListViewNodeDescriptor;
            }
            var rootMenuViewModel = new BusinessModel.ViewModels.RootMenuViewModel(dataSet, DtmGuiManager.Bo.Kernel, parameterManager, onlineManager, rootMenuDescriptor, DtmGuiManager.Dispatcher);

            // The view model is initialized before it is handed to RootMenuView.
            rootMenuViewModel.Init();
            return new RootMenuView(Localization, rootMenuViewModel);
        }
    }
}
