/*
 * Imports application data. An open dialog allows exactly one existing XML file. The file is then
 * opened read-only and its stream is passed to AppDataManager.LoadXMLDataSetAsync.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using DRASATOR.DTMLib;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions {

	public class ExecuteImportAppData : BaseDataSetCommand {
		public ExecuteImportAppData(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription) {
		}

		protected override FileDialog CreateFileDialog() {
			return new OpenFileDialog {
				CheckFileExists = true,
				CheckPathExists = true,
				DefaultExt = ".xml",
				Multiselect = false,
				RestoreDirectory = true,
				Title = Localization.GetResString(Config.DefaultResource + "OPEN_FILE_DIALOG_TITLE_IMPORT_DATA_FROM_APP"),
				Filter = Localization.GetResString(Config.DefaultResource + "OPEN_FILE_DIALOG_XML_FILTER"),
				FilterIndex = 0
			};
		}

		protected override async Task ProcessSelectedFile(string filename) {
			// The stream stays open until the awaited load completes and is closed when the using
			// block ends, even if the load throws.
			using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				await AppDataManager.LoadXMLDataSetAsync(fileStream, null);
			}
		}

    }
}
