/*
 * Save-project command: ExecuteService wraps the SaveProjectService of the gui's
 * QuanevelFileServices, so that service's IsEnabled and Execute drive the command.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.QuanevelServices {
	public class ExecuteSaveProject : ExecuteService {
		public ExecuteSaveProject(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription, ((IDtmGuiManagerNew)gui).QuanevelFileServices.SaveProjectService) {
		}
	}
}
