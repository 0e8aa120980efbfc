using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.BCA.Menu
{
    /// <summary>
    /// Class to create menu structure for the BCA
    /// </summary>
    public class MenuCommandsDescriptor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MenuCommandsDescriptor()
        {
            // Construction order matters here. The menubar must fill the structure before the
            // toolbar, because the toolbar copies items found in the menubar.
            var menuStructure = new CommandsDescriptor();

            // These objects are used only for their constructor side effects on menuStructure.
            new MenubarDescriptorBCA(menuStructure);
            new ToolbarDescriptorBCA(menuStructure);

            MenuStructure = menuStructure;
        }

        public CommandsDescriptor MenuStructure { get; private set; }
    }
}
