/*
 * Fills the toolbar for this variant by adding two items taken from the menubar description, the
 * parameter view and the application view, looked up by their ItemsConfig keys.
 */
using Ixmetia.GUILib.GuiDescription.Menu;
using DRASATOR.Dtm2Gui.Description.Common.Menu;

namespace DRASATOR.Dtm2Gui.Description.BCA15.Menu
{
    public class ToolbarDescriptorBCA : ToolbarDescriptor
    {
        public ToolbarDescriptorBCA(CommandsDescriptor menuDesc)
            : base(menuDesc)
        {
        }

        /// <summary>
        /// The two items are added in call order.
        /// </summary>
        protected override void AddChildToToolbar()
        {
            AddItemFromMenubarDescription(ItemsConfig.ParameterView);
            AddItemFromMenubarDescription(ItemsConfig.ApplicationView);
        }
    }
}
