/*
 * Comparison view command. On each call to GetOrInstantiateView it builds a new ParameterComparer
 * through ShowCompareView, with function id 18 and the view name found in the menu description.
 */
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.GuiDescription.Command;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views.Compare
{
	public class ShowCompareDefault2DeviceView : ShowView
    {
        public ShowCompareDefault2DeviceView(IGUI gui, CommandDescriptor commandDescription)
            : base(gui, commandDescription)
        {
        }

	    protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
	    {
	        return new ShowCompareView(DtmGuiManager, 18, GetViewName()).ParameterComparerControl;
        }
    }
}
