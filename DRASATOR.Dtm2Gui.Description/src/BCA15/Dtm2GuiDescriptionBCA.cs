/*
 * Plays the same role as the BCA description but uses the BCA15 menu and applet descriptors. The
 * parameter collection is built once and kept, while the menu and app view descriptions are
 * rebuilt on every read.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.Dtm2Gui.Description.BCA15.AppView;
using DRASATOR.Dtm2Gui.Description.BCA15.Menu;
using DRASATOR.Dtm2Gui.Description.Common;
using DRASATOR.Dtm2Gui.Description.Common.AppView;

namespace DRASATOR.Dtm2Gui.Description.BCA15
{
    /// <summary>
    /// Device specific Description
    /// </summary>
    public class Dtm2GuiDescriptionBCA : Dtm2GuiDescriptionGeneral
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Dtm2GuiDescriptionBCA()
            : base()
        {
        }

        protected override Ixmetia.GUILib.GuiDescription.Menu.CommandsDescriptor MenuCommandsDescriptor
        {
            get
            {
                return new MenuCommandsDescriptor().MenuStructure;
            }
        }

        /// <summary>
        /// Get Gui Param Description
        /// </summary>
        protected override GuiParametersCollectionDescriptor GuiParametersDescriptor
        {
            // The first read creates the collection and stores it in mGuiParametersDescriptor, and
            // later reads return that same instance. If GuiParamsStructure yields null, the ??
            // test fails again and the collection is rebuilt on the next read.
            get { return mGuiParametersDescriptor ?? (mGuiParametersDescriptor = new GuiParams.GuiDescriptor().GuiParamsStructure); }
        }

        protected override AppViewDescriptor AppViewsDescriptor
        {
            // A new applets descriptor is made on each read, but all of them receive the one
            // cached parameter collection.
            get { return new AppletsDescriptorBCA(GuiParametersDescriptor).AppViewStructure; }
        }
    }
}
