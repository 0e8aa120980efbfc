/*
 * Backs a view node in the parameter menu by supplying the node's label text and a command that
 * runs the DTM function linked to the node through the menu manager. The command is enabled
 * whenever the item is Enabled. Running it does nothing for a node without a linked function name.
 */
namespace DRASATOR.BusinessModel.ViewModels {
    using System;
    using System.Windows.Input;
    using DRASATOR.BusinessModel.Parameter;
    using DRASATOR.DeviceDescription;
    using Ixmetia.Common.Dispatching;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.GUILib.Command;
    using ICommand = System.Windows.Input.ICommand;
    using Ixmetia.GUILib.Menu;


    public class ViewNodeViewModel : ParameterUIItemViewModel {
        readonly IMenuManager mMenuManager;
        readonly DeviceInstance mDeviceInstance;
        readonly ViewNodeDescriptor mViewNodeDescriptor;

        readonly DelegateCommandWithResult<bool> mLinkedDtmFunctionCommand;

        public ViewNodeViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, ViewNodeDescriptor viewNodeDescriptor, IDispatcher guiDispatcher, IMenuManager menuManager)
            : base(editDataSet, kernel, onlineManager, parameterManager, viewNodeDescriptor, guiDispatcher) {
            // The device instance is captured once, so the command can pass its serial number.
            mDeviceInstance = editDataSet.DeviceInstance;
            mViewNodeDescriptor = viewNodeDescriptor;
            mMenuManager = menuManager;

            mLinkedDtmFunctionCommand = new DelegateCommandWithResult<bool>(x => { ExecuteLinkedDTMFunction(); }, y => Enabled);
        }

        public ICommand LinkedDTMFunctionCommand { get { return mLinkedDtmFunctionCommand; } }


        /// <summary>
        /// Text for label of viewnode menu
        /// </summary>
        public string LabelName {
            get { 
                // With ShowGroupIdentifier set, the menu number is prefixed with one space, so
                // MenuNumber 3 and Name Limits give "3 Limits".
                if (this.ShowGroupIdentifier) {
                    return this.MenuNumber + " " + this.Name;
                }else {
                    return this.Name;
                }
            }
        }


        private void ExecuteLinkedDTMFunction()  {

            if (!string.IsNullOrEmpty(mViewNodeDescriptor.LinkedDTMFunction)) {
                // A linked function without a menu manager throws, while a node without a linked
                // function returns without needing one.
                if (mMenuManager == null) {
                    throw new InvalidOperationException("There is no menu manager.");
                }

                // The function is looked up by name and receives the node's Id and the device's
                // serial number.
                mMenuManager.ExecuteCommandByName(mViewNodeDescriptor.LinkedDTMFunction, new CommandInfo(mViewNodeDescriptor.Id, mDeviceInstance.SerialNumber));
            }
        }
    }
}
