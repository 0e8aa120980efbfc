using DRASATOR.Dtm2Gui.Description.Common.Menu;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.PD.Menu
{
    /// <summary>
    /// The pump-drive toolbar holds a single button, reused from the menubar's parameter-view
    /// entry. That entry must already be in the shared command structure.
    /// </summary>
    public class ToolbarDescriptorPD : ToolbarDescriptor
    {
        public ToolbarDescriptorPD(CommandsDescriptor menuDesc)
            : base(menuDesc)
        {
        }

        protected override void AddChildToToolbar()
        {
            AddItemFromMenubarDescription(ItemsConfig.ParameterView);
        }
    }
}
