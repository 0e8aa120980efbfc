/*
 * Lets a list-view node run a named function. Its command forwards the node's LinkedDTMFunction
 * name to the menu manager, together with a CommandInfo built from the node id and the device
 * serial number. The command can execute only while the view model is Enabled, and a node without
 * a linked function does nothing when invoked.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using System;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Menu;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    public class MultipleListViewNodeViewModel : FunctionExecutionViewModel
    {
        private readonly DeviceInstance mDeviceInstance;
        private readonly MultipleListViewNodeDescriptor mMultipleListViewNodeDescriptor;


        public MultipleListViewNodeViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, MultipleListViewNodeDescriptor multipleListViewNodeDescriptor, IDispatcher guiDispatcher, bool showInternalId, IMenuManager menuManager)
            : base(editDataSet, kernel, onlineManager, parameterManager, multipleListViewNodeDescriptor, guiDispatcher, showInternalId, menuManager)
        {
            // The device instance is captured once here, and its serial number is read each time
            // the command runs.
            mDeviceInstance = editDataSet.DeviceInstance;
            mMultipleListViewNodeDescriptor = multipleListViewNodeDescriptor;

            // Both lambda parameters are ignored: execution always runs the linked function, and
            // the can-execute check follows Enabled.
            ExecuteFunctionCommandDelegate = new DelegateCommandWithResult<bool>(action => ExecuteLinkedDTMFunction(), predicate => Enabled);
        }

        private void ExecuteLinkedDTMFunction()
        {
            if (!string.IsNullOrEmpty(mMultipleListViewNodeDescriptor.LinkedDTMFunction))
            {
                // A menu manager is required only once there is a function name, so a node without
                // one never throws here.
                if (MenuManager == null)
                {
                    throw new InvalidOperationException("There is no menu manager.");
                }
                MenuManager.ExecuteCommandByName(mMultipleListViewNodeDescriptor.LinkedDTMFunction, new CommandInfo(mMultipleListViewNodeDescriptor.Id, mDeviceInstance.SerialNumber));
            }
        }
    }
}
