/*
 * Supplies the Standard variant's menu commands, GUI parameters and application views to
 * Dtm2GuiDescriptionGeneral by overriding its three descriptor properties. Menu and app-view
 * descriptors are rebuilt on each read. The app view is built from the cached GUI parameter
 * collection, so both refer to the same parameter instance.
 */
using DRASATOR.Dtm2Gui.Description.Common;
using DRASATOR.Dtm2Gui.Description.Standard.AppView;
using DRASATOR.Dtm2Gui.Description.Standard.GuiParams;
using DRASATOR.Dtm2Gui.Description.Standard.Menu;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.Standard
{
    public class Dtm2GuiDescriptionStandard : Dtm2GuiDescriptionGeneral
    {
        #region Public methods

        public Dtm2GuiDescriptionStandard()
        {
        }

        #endregion

        #region Overrides

        protected override CommandsDescriptor MenuCommandsDescriptor
        {
            get { return new MenuCommandsDescriptorStandard().MenuStructure; }
        }

        protected override GuiParametersCollectionDescriptor GuiParametersDescriptor
        {
            get
            {
                // Built on the first read and kept in mGuiParametersDescriptor. Later reads,
                // including the one in AppViewsDescriptor, reuse that instance.
                return mGuiParametersDescriptor ??
                       (mGuiParametersDescriptor = new GuiDescriptor().GuiParamsStructure);
            }
        }

        protected override AppViewDescriptor AppViewsDescriptor
        {
            get { return new AppletsDescriptorStandard(GuiParametersDescriptor).AppViewStructure; }
        }

        #endregion
    }
}
