using DRASATOR.DTMLib.Communication.CyclicUpdateManager;
using DRASATOR.DTMLib.OCX;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views {
	public class ShowProcessValuesView : ShowView {
		public ShowProcessValuesView(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription) {
		}

		/// <summary>
		/// The trend control is built on the shared cyclic updater, so it reads the same update
		/// interval that the settings form writes; the start service registers the process values
		/// of the user settings for it, which the cyclic upload then brings.
		/// </summary>
		protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null) {
			var processor = DtmGuiManager.OnlineServices.CyclicUpdater;
			var view = new TrendControl(Localization, processor);
			var start = DtmGuiManager.OnlineServices.StartCyclicUploadService;
			if (start.IsEnabled) start.Execute();
			return view;
		}
	}
}
