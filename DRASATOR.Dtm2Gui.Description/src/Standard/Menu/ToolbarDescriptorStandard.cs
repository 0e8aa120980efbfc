/*
 * Fills the Standard toolbar with a single entry, the parameter view, taken from the menubar
 * description by its ItemsConfig id.
 */
using DRASATOR.Dtm2Gui.Description.Common.Menu;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.Standard.Menu {
    public class ToolbarDescriptorStandard : ToolbarDescriptor {
        #region Constructor

        public ToolbarDescriptorStandard(CommandsDescriptor menuDesc) : base(menuDesc) {
        }

        #endregion

        #region Overrides

        protected override void AddChildToToolbar() {
            AddItemFromMenubarDescription(ItemsConfig.ParameterView);
        }
        #endregion
    }
}
