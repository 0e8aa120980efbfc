/*
 * Internal lifecycle interface: Init takes the business object, a component and the configuration.
 * SetMenuManager attaches a menu manager, and PrepareToRelease is also provided.
 */
using DRASATOR.DTMLib;
using DRASATOR.DeviceControlsLib.GuiDescription;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Menu;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui
{
    internal interface IGuiManager
    {
        void Init(DTMBO bo, IDtm2Component dtm3Gui, GuiConfig config);
        void PrepareToRelease();
        void SetMenuManager(MenuManager<IGUI> menuManager);
    }
}
