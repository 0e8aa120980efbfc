/*
 * Assembles the PM menu model. An empty CommandsDescriptor is handed first to the PM menubar
 * descriptor and then to the PM toolbar descriptor, and the filled result is exposed as
 * MenuStructure.
 */
using DRASATOR.Dtm2Gui.Description.Common.Menu;

namespace DRASATOR.Dtm2Gui.Description.PM.Menu {
    public class MenuCommandsDescriptor {
        #region Constructor

        public MenuCommandsDescriptor() {
            var menuStructure = new Ixmetia.GUILib.GuiDescription.Menu.CommandsDescriptor();
            // The descriptor objects are not kept, so their effect on menuStructure comes from
            // construction alone.
            new MenubarDescriptorPM(menuStructure);
            new ToolbarDescriptorPM(menuStructure);

            MenuStructure = menuStructure;
        }

        #endregion

        public Ixmetia.GUILib.GuiDescription.Menu.CommandsDescriptor MenuStructure { get; private set; }
    }
}
