using DRASATOR.Dtm2Gui.Description.Common.Menu;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.PumpDriveLib.Dtm3Gui.Commands.Views;
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.IDTMKitRemote;

namespace DRASATOR.Dtm2Gui.Description.PD.Menu
{
    /// <summary>
    /// Adds four pump-drive entries under the View menu item. These are the parameter view, device
    /// alerts, digital inputs and flux reduction. Each entry is bound to the command type that
    /// opens it, and its caption and hint come from resource IDs.
    /// </summary>
    public class MenubarDescriptorPD : MenubarDescriptor
    {
        public MenubarDescriptorPD(CommandsDescriptor menuDesc) : base(menuDesc)
        {
        }

        protected override void AddChildToViewMenuEntry(MenuItemDescriptor viewMeuItem)
        {
            // The parameter view is the only entry with an icon, and its two flags are the reverse
            // of the other three entries. ToolbarDescriptorPD copies this entry by
            // ItemsConfig.ParameterView, so removing it would leave the toolbar nothing to copy.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.ParameterView,
                "Ixmetia.DTMKit|Controls.Icons|Configuration.ico", false, true,
                typeof(ShowParameterView), null, true, "DRASATOR.DTMLib|Resource|viewCheckItemParameter.Caption",
                "DRASATOR.DTMLib|Resource|toolbarIconParamView.Hint");

            // The alerts caption and help are read from this assembly's resources, not from
            // DRASATOR.DTMLib.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.Alerts, string.Empty, true,
                false, typeof(ShowDeviceAlertsView), null,
                false, "DRASATOR.Dtm2Gui.Description|Resource|DeviceAlerts", "DRASATOR.Dtm2Gui.Description|Resource|DeviceAlerts_Help");

            // The digital-inputs and flux-reduction entries pass string.Empty as their hint
            // resource, so they carry no hint text.
            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.DigitalInputs, string.Empty, true,
                false, typeof(ShowDigitalInputsView), null,
                false, "DRASATOR.DTMLib|Resource|deviceDataButtonDigitalInputs.Caption", string.Empty);

            BarDescriptor.CreateChild(viewMeuItem, ItemsConfig.FluxReduction, string.Empty, true,
                false, typeof(ShowFluxReductionView), null,
                false, "DRASATOR.DTMLib|Resource|deviceDataButtonFluxReduction.Caption", string.Empty);
        }
    }
}
