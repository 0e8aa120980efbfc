/*
 * Supplies the pump-drive variant of the general GUI description by overriding its menu, parameter
 * and app-view descriptors. The parameter collection is built once and cached, and the app views
 * are built from that same cached collection. Menus and app views are rebuilt on every read.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.Dtm2Gui.Description.Common;
using DRASATOR.Dtm2Gui.Description.PD.GuiParams;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.PD
{
    public class Dtm2GuiDescriptionPumpDrive : Dtm2GuiDescriptionGeneral
    {
        public Dtm2GuiDescriptionPumpDrive()
        {
        }

        protected override CommandsDescriptor MenuCommandsDescriptor
        {
            get { return new Menu.MenuCommandsDescriptor().MenuStructure; }
        }

        protected override GuiParametersCollectionDescriptor GuiParametersDescriptor
        {
            get { return mGuiParametersDescriptor ?? (mGuiParametersDescriptor = new GuiDescriptor().GuiParamsStructure); }
        }

        protected override AppViewDescriptor AppViewsDescriptor
        {
            // Reading GuiParametersDescriptor here fills the cache if it is empty, so views and
            // parameters share the same objects.
            get { return new AppView.AppletsDescriptorPD(GuiParametersDescriptor).AppViewStructure; }
        }
    }
}
