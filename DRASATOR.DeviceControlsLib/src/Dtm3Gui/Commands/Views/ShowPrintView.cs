/*
 * View command that creates a new PrintControl on each show. It uses the shared localization, the
 * XSL print style file from GuiConfigurations, and the menu-derived view name as its control name.
 */
using DRASATOR.DTMLib.OCX;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views
{
    public class ShowPrintView : ShowView
    {
        public ShowPrintView(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription) {
        }

        protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null) {
            return new PrintControl(Localization) {
                XSLPrintFile = DtmGuiManager.GuiConfigurations.XSLPrintStyleFile,
                ControlName = GetViewName()
            };
        }
    }
}
