/*
 * Comparison view command that builds a ParameterComparer through ShowCompareView with function id
 * 17. Unlike the other comparison commands, it reports Visibility(false, false) while the kernel
 * is in DTMState.Online, and defers to ShowView otherwise.
 */
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views.Compare {
	public class ShowCompareDtm2DeviceView : ShowView {
		public ShowCompareDtm2DeviceView(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription) {
		}

		public override Visibility CheckVisibility() {
		    if (DtmGuiManager.Bo.Kernel.State == DTMState.Online)
		    {
		        return new Visibility(false, false);
		    }
		    return base.CheckVisibility();
		}

		protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null) {
			return new ShowCompareView(DtmGuiManager, 17, GetViewName()).ParameterComparerControl;
		}
	}
}
