using System;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices
{
    public abstract class ExecuteStartStopCyclicUploadBase : ExecuteService
    {
        protected ExecuteStartStopCyclicUploadBase(IGUI gui, CommandDescriptor commandDescription, IService service) : base(gui, commandDescription, service)
        {
            ((IDtmGuiManagerNew)gui).OnlineServices.CyclicUpdater.RegistrationChanged += CyclicUpdaterRegistrationChangedEventHandler;
        }

        private void CyclicUpdaterRegistrationChangedEventHandler(object sender, EventArgs eventArgs) {
			// The handler hands itself to the dispatcher to move onto the right thread, and its
			// only work is that re-dispatch.
			DtmGuiManager.Dispatcher.InvokeIfRequired<object, EventArgs>(CyclicUpdaterRegistrationChangedEventHandler, sender, eventArgs);
		}

		/// <summary>
		/// The command can always execute. Whether it is enabled still comes from the service
		/// state.
		/// </summary>
		protected override bool CanExecute() {
			return true;
		}
    }
}
