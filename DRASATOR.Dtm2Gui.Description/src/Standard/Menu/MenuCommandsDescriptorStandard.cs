/*
 * Assembles the Standard menu model. One empty CommandsDescriptor is passed first to the Standard
 * menubar descriptor and then to the Standard toolbar descriptor, and the filled result is exposed
 * as MenuStructure.
 */
using DRASATOR.Dtm2Gui.Description.Common.Menu;

namespace DRASATOR.Dtm2Gui.Description.Standard.Menu {
    public class MenuCommandsDescriptorStandard {
        #region Constructor

        public MenuCommandsDescriptorStandard() {
            var menuStructure = new Ixmetia.GUILib.GuiDescription.Menu.CommandsDescriptor();
            // Neither descriptor object is kept, so their effect on menuStructure comes from
            // construction alone.
            new MenubarDescriptorStandard(menuStructure);
            new ToolbarDescriptorStandard(menuStructure);

            MenuStructure = menuStructure;
        }

        #endregion

        public Ixmetia.GUILib.GuiDescription.Menu.CommandsDescriptor MenuStructure { get; private set; }
    }
}
