/*
 * Base for the start and stop cyclic upload commands. Besides wrapping the given service, it
 * subscribes to the cyclic updater's RegistrationChanged event. On the dispatcher's thread it then
 * calls MenuManager.StateChanged, so menu states are recomputed whenever registration changes.
 * CanExecute returns true in every state.
 */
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
			// Off the UI thread the handler hands itself to the dispatcher and the posted call
			// updates the command state.
			if (DtmGuiManager.Dispatcher.InvokeIfRequired<object, EventArgs>(CyclicUpdaterRegistrationChangedEventHandler, sender, eventArgs)) {
				return;
			}

			DtmGuiManager.MenuManager.StateChanged();
		}

		/// <summary>
		/// Always true; the service's IsEnabled still drives the Visibility reported by
		/// ExecuteService.
		/// </summary>
		protected override bool CanExecute() {
			return true;
		}
    }
}
