/*
 * Disconnect command: ExecuteService wraps the DisconnectService of the gui's OnlineServices.
 * Throws InvalidCastException if the gui is not an IDtmGuiManagerNew.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices {
	public class ExecuteDisconnect : ExecuteService {

		public ExecuteDisconnect(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription, ((IDtmGuiManagerNew)gui).OnlineServices.DisconnectService) {
		}
	}
}
