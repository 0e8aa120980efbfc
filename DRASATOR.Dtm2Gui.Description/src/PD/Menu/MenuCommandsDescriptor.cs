/*
 * Fills one shared command structure with the pump-drive menubar and then the toolbar. The toolbar
 * copies a menubar item, so the menubar must come first.
 */
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.PD.Menu
{
    public class MenuCommandsDescriptor
    {
        public MenuCommandsDescriptor()
        {
            CommandsDescriptor menuStructure = new CommandsDescriptor();
            new MenubarDescriptorPD(menuStructure);
            new ToolbarDescriptorPD(menuStructure);
            MenuStructure = menuStructure;
        }

        public CommandsDescriptor MenuStructure { get; private set; }
    }
}
