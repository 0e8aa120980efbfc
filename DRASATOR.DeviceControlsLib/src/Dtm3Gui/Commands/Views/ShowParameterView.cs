/*
 * View command whose view is a new ParameterView built without arguments. ShowView then
 * initializes it and hands it to the views container.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views.ParameterView;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views
{
    public class ShowParameterView : ShowView {
        public ShowParameterView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription) {
        }

        protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null) {
            return new DRASATOR.DeviceControlsLib.Dtm3Gui.Views.ParameterView.ParameterView();
        }
    }
}
