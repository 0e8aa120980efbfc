/*
 * Fills the PM toolbar by taking two existing menubar entries, the parameter view and then the
 * application view, identified by their ItemsConfig ids.
 */
using DRASATOR.Dtm2Gui.Description.Common.Menu;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.PM.Menu {
    public class ToolbarDescriptorPM : ToolbarDescriptor {
        #region Constructor

        public ToolbarDescriptorPM(CommandsDescriptor menuDesc) : base(menuDesc) {
        }

        #endregion

        #region Overrides

        protected override void AddChildToToolbar() {
            AddItemFromMenubarDescription(ItemsConfig.ParameterView);
 
            AddItemFromMenubarDescription(ItemsConfig.ApplicationView);
  
         }
        #endregion
    }
}
