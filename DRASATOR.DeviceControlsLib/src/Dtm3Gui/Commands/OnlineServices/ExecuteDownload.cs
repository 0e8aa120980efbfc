/*
 * Download command: ExecuteService wraps the DownloadService of the gui's OnlineServices. Throws
 * InvalidCastException if the gui is not an IDtmGuiManagerNew.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices {
	public class ExecuteDownload : ExecuteService {

		public ExecuteDownload(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription, ((IDtmGuiManagerNew)gui).OnlineServices.DownloadService) {
		}
	}
}
