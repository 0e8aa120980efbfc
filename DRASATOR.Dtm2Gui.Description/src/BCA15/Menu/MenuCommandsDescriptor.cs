/*
 * Creates one CommandsDescriptor, lets the menubar builder and then the toolbar builder fill it,
 * and publishes the result as MenuStructure.
 */
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.BCA15.Menu
{
    public class MenuCommandsDescriptor
    {
        public MenuCommandsDescriptor()
        {
            CommandsDescriptor menuStructure = new CommandsDescriptor();
            // Only the builders' effect on menuStructure is kept, not the builder objects; the
            // menubar runs first because the toolbar adds its items through
            // AddItemFromMenubarDescription.
            new MenubarDescriptorBCA(menuStructure);
            new ToolbarDescriptorBCA(menuStructure);
            MenuStructure = menuStructure;
        }

        public CommandsDescriptor MenuStructure { get; private set; }
    }
}
