/*
 * Closes the GUI the command was created for and returns the result of IGUI.Close. CheckVisibility
 * always reports Visibility(true, true).
 */
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions {
	public class CloseGui : Dtm3GuiCommand {
		private readonly IGUI mIGui;

		public CloseGui(IGUI gui, CommandDescriptor descriptor)
			: base(gui, descriptor) {
			mIGui = gui;
		}

		protected override bool OnExecute(CommandInfo commandInfo = null) {
			return mIGui.Close();
		}

		public override Visibility CheckVisibility() {
			return new Visibility(true, true);
		}

		protected override void OnPrepareToRelease() {
		}
	}
}
