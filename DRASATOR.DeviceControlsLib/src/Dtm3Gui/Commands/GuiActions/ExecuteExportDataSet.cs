/*
 * Exports the data set. A save dialog picks an XML target, and AppDataManager.SaveXMLDataSetAsync
 * writes the data set to that path, queued by BaseDataSetCommand.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using DRASATOR.DTMLib;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions {
	public class ExecuteExportDataSet : BaseDataSetCommand {
		public ExecuteExportDataSet(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription) {
		}

		protected override FileDialog CreateFileDialog() {
			return new SaveFileDialog {
				DefaultExt = ".xml",
				RestoreDirectory = true,
				Title = Localization.GetResString(Config.DefaultResource + "OPEN_FILE_DIALOG_TITLE_EXPORT_DATASET"),
				Filter = Localization.GetResString(Config.DefaultResource + "OPEN_FILE_DIALOG_XML_FILTER"),
				FilterIndex = 0
			};
		}

		protected override async Task ProcessSelectedFile(string filename) {
			await AppDataManager.SaveXMLDataSetAsync(filename);
		}
	}
}
