/*
 * Supplies the BCA device's menu, parameter and application-view descriptions to
 * Dtm2GuiDescriptionGeneral through three overridden properties. Each getter builds a new object
 * on every read, with no caching. The app view getter reads GuiParametersDescriptor and hands that
 * value to AppletsDescriptorBCA.
 */
using DRASATOR.Dtm2Gui.Description.BCA.AppView;
using DRASATOR.Dtm2Gui.Description.BCA.Menu;
using DRASATOR.Dtm2Gui.Description.Common;
using DRASATOR.Dtm2Gui.Description.Common.AppView;

using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.BCA
{
    /// <summary>
    /// Device specific Description
    /// </summary>
    public class Dtm2GuiDescriptionBCA : Dtm2GuiDescriptionGeneral
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Dtm2GuiDescriptionBCA() : base()
        {
        }

        protected override CommandsDescriptor MenuCommandsDescriptor
        {
            get
            {
                // MenuCommandsDescriptor builds the menu bar before the toolbar, and the toolbar
                // copies its items from the menu bar by unique name.
                return new MenuCommandsDescriptor().MenuStructure;
            }
        }

        /// <summary>
        /// Get Gui Param Description
        /// </summary>
        protected override GuiParametersCollectionDescriptor GuiParametersDescriptor
        {
            get { return null; }
        }

        protected override AppViewDescriptor AppViewsDescriptor
        {
            get { return new AppletsDescriptorBCA(GuiParametersDescriptor).AppViewStructure; }
        }
    }
}
