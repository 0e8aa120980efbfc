/*
 * Fills the toolbar of the shared commands descriptor during construction by adding items by their
 * ItemsConfig key. A virtual hook lets derived classes add items between Download and Print.
 */
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.Common.Menu
{
    public class ToolbarDescriptor : BarDescriptor
    {
        protected ToolbarDescriptor(CommandsDescriptor menuDesc)
            : base(menuDesc)
        {
            // Replaces any existing toolbar with a new empty bar, which must exist before
            // BuildToolbar adds items to it.
            mMenuDescription.Toolbar = new BarDescriptor<ToolbarItemDescriptor>();
            BuildToolbar();
        }

        /// <summary>
        /// Build Toolbar items from the corresponding menu items.
        /// </summary>
        private void BuildToolbar()
        {
            AddItemFromMenubarDescription(ItemsConfig.Connect);
            AddItemFromMenubarDescription(ItemsConfig.Disconnect);
            AddItemFromMenubarDescription(ItemsConfig.Upload);
            AddItemFromMenubarDescription(ItemsConfig.Download);

            // Called from the base constructor, so an override runs before the derived constructor
            // body does. Its items are added after Download and before Print.
            AddChildToToolbar();

            AddItemFromMenubarDescription(ItemsConfig.Print);
        }

        /// <summary>
        /// Adds nothing by default, so Print follows Download directly.
        /// </summary>
        protected virtual void AddChildToToolbar()
        {
        }

    }
}
