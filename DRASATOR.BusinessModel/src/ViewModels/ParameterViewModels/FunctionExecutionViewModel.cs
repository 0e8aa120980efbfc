/*
 * Abstract base for parameter entries that trigger an action instead of holding a value. It keeps
 * an optional menu manager and exposes an ICommand that subclasses supply through
 * ExecuteFunctionCommandDelegate.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using System;
using System.Windows.Input;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;
using Ixmetia.GUILib.Menu;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    public abstract class FunctionExecutionViewModel : ParameterViewModel
    {
        protected FunctionExecutionViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, ParameterDescriptor parameterDescriptor, IDispatcher guiDispatcher, bool showInternalId, IMenuManager menuManager)
            : base(editDataSet, kernel, onlineManager, parameterManager, parameterDescriptor, guiDispatcher, showInternalId)
        {
            // This null check runs only after the base constructor has already received the
            // descriptor.
            if (parameterDescriptor == null)
            {
                throw new ArgumentNullException(nameof(parameterDescriptor));
            }
            MenuManager = menuManager;
        }

        protected IMenuManager MenuManager { get; private set; }

        protected DelegateCommandWithResult<bool> ExecuteFunctionCommandDelegate { get; set; }
        /// <summary>
        /// Stays null until a subclass assigns ExecuteFunctionCommandDelegate.
        /// </summary>
        public ICommand ExecuteFunctionCommand => ExecuteFunctionCommandDelegate;

        /// <summary>
        /// Left empty and does not call base.OnInit, so no inherited initialization runs for
        /// function entries.
        /// </summary>
        protected override void OnInit()
        {
        }
    }
}
