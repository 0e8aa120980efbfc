/*
 * Stop-cyclic-upload command: wraps StopCyclicUploadService, and gets menu refreshes on
 * registration changes from ExecuteStartStopCyclicUploadBase.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices {
	public class ExecuteStopCyclicUpload : ExecuteStartStopCyclicUploadBase {
		public ExecuteStopCyclicUpload(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription, ((IDtmGuiManagerNew)gui).OnlineServices.StopCyclicUploadService) {
		}
	}
}
