/*
 * Supplies the PM variant's menu commands, GUI parameters and application views to
 * Dtm2GuiDescriptionGeneral by overriding its three descriptor properties. The menu and app-view
 * getters build a fresh descriptor on every read. The GUI parameter collection is built once and
 * then reused, and the app-view descriptor is constructed from that same collection.
 */
using DRASATOR.Dtm2Gui.Description.Common;
using DRASATOR.Dtm2Gui.Description.PM.AppView;
using DRASATOR.Dtm2Gui.Description.PM.GuiParams;
using DRASATOR.Dtm2Gui.Description.PM.Menu;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.PM {
    public class Dtm2GuiDescriptionPM : Dtm2GuiDescriptionGeneral {
        #region Public methods

        public Dtm2GuiDescriptionPM() {
        }

        #endregion

        #region Overrides

        protected override CommandsDescriptor MenuCommandsDescriptor
        {
            get { return new MenuCommandsDescriptor().MenuStructure; }
        }

        protected override GuiParametersCollectionDescriptor GuiParametersDescriptor
        {
            get
            {
                // Lazy caching: the first read builds the collection and stores it in
                // mGuiParametersDescriptor. Every later read, including the one in
                // AppViewsDescriptor, returns that same instance.
                return mGuiParametersDescriptor ??
                       (mGuiParametersDescriptor = new GuiDescriptor().GuiParamsStructure);
            }
        }

        protected override AppViewDescriptor AppViewsDescriptor
        {
            get { return new AppletsDescriptorPM(GuiParametersDescriptor).AppViewStructure; }
        }

        #endregion
    }
}
