/*
 * Connect command: ExecuteService wraps the ConnectService of the gui's OnlineServices. Throws
 * InvalidCastException if the gui is not an IDtmGuiManagerNew.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices
{
    public class ExecuteConnect : ExecuteService {

		public ExecuteConnect(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription, ((IDtmGuiManagerNew)gui).OnlineServices.ConnectService) {
		}
    }
}
