using Ixmetia.GUILib.GuiDescription.Menu;

using DRASATOR.Dtm2Gui.Description.Common.Menu;

namespace DRASATOR.Dtm2Gui.Description.BCA.Menu
{
    /// <summary>
    /// Class to create the toolbar description for the BCA
    /// </summary>
    public class ToolbarDescriptorBCA : ToolbarDescriptor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="menuDesc">Object to describe menu and toolbar</param>
        public ToolbarDescriptorBCA(CommandsDescriptor menuDesc)
            : base(menuDesc)
        {
        }

        /// <summary>
        /// Add children to toolbar
        /// </summary>
        protected override void AddChildToToolbar()
        {
            // Both entries are looked up in the already built menubar by id. If no menubar item
            // carries the ApplicationView key, the second call adds nothing.
            AddItemFromMenubarDescription(ItemsConfig.ParameterView);
            AddItemFromMenubarDescription(ItemsConfig.ApplicationView);
        }
    }
}
