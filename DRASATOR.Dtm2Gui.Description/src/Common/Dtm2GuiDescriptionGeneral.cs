/*
 * Assembles the complete GUI description from three parts that derived classes supply: menu
 * commands, GUI parameters and one app view. The override reads each abstract property once per
 * call.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.DeviceControlsLib.GuiDescription;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.Common
{
    public abstract class Dtm2GuiDescriptionGeneral : GuiDescriptionCreatorBase
    {
        #region Attributes
        protected GuiParametersCollectionDescriptor mGuiParametersDescriptor;
        #endregion

        #region Properties
        protected abstract CommandsDescriptor MenuCommandsDescriptor { get; }
        protected abstract GuiParametersCollectionDescriptor GuiParametersDescriptor { get; }
        protected abstract AppViewDescriptor AppViewsDescriptor { get; }
        #endregion

        protected override Dtm2GuiDescriptor OnCreateGuiDesription()
        {
            // The app view is added through a collection initializer, so it goes into the
            // collection that Dtm2GuiDescriptor itself creates rather than replacing that
            // collection.
            return new Dtm2GuiDescriptor
            {
                MenuDescription = MenuCommandsDescriptor,
                GuiParametersDescription = GuiParametersDescriptor,
                AppViewDescription =
                {
                    AppViewsDescriptor
                }
            };
        }
    }
}
