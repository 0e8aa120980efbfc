/*
 * Describes the PM application view. The constructor adds one level-1 "system" node with one
 * level-2 "overview" child to the AppViewStructure that the base class holds. Two private helpers
 * build further content from numeric device parameter IDs. One is a flat list of live-view
 * parameters. The other is a tab with a single group of two parameters, using literal rather than
 * resource texts.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using System.Collections.Generic;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using DRASATOR.Dtm2Gui.Description.Common.AppView;
using Ixmetia.Common.Localization;
using DRASATOR.Dtm2Gui.Description.Helper;

namespace DRASATOR.Dtm2Gui.Description.PM.AppView
{
    public class AppletsDescriptorPM : AppletsDescriptor
    {
        public AppletsDescriptorPM(GuiParametersCollectionDescriptor guiParametersDescription)
            : base(guiParametersDescription)
        {
           // The first two arguments are null and the help resource is empty, so only the system
           // caption is supplied.
           var level1 = CreateLevel1Description(null, null, "DRASATOR.DTMLib|Resource|TEXT_LEVEL1_DESCRIPTION_SYSTEM", string.Empty);
           var level2 = CreateLevel2Description("DRASATOR.DTMLib|Resource|TEXT_LEVEL2_DESCRIPTION_OVERVIEW", string.Empty);
           level1.Level2Description.Add(level2);
           // The child is attached before the node joins the structure, so the structure never
           // holds a level-1 node without its overview entry.
           AppViewStructure.Level1Description.Add(level1);
        }

        /// <summary>
        /// Returns nine descriptors in the listed order, one per ID, for any caller to place in a
        /// view.
        /// </summary>
        private List<DeviceParameterDescriptor> CreateLifeViewParameterDescription()
        {
            List<DeviceParameterDescriptor> parameters = new List<DeviceParameterDescriptor>
            {
                CreateDeviceParameterDescription(4112),
                CreateDeviceParameterDescription(4160),
                CreateDeviceParameterDescription(4176),
                CreateDeviceParameterDescription(4192),
                CreateDeviceParameterDescription(4208),
                CreateDeviceParameterDescription(4210),
                CreateDeviceParameterDescription(4212),
                CreateDeviceParameterDescription(4672),
                CreateDeviceParameterDescription(4128)
            };
            return parameters;

        }

        private TabDescriptor CreateTabDescriptionTest()
        {
            TabDescriptor tab = new TabDescriptor();
            // String here resolves to the Ixmetia.Common.Localization type, because there is no
            // using for System. The literal is therefore passed to that type's two-argument
            // constructor, not to System.String.
            tab.LanguageDescription.Text = new String("Tab 2 Content", false);
            tab.LanguageDescription.Help = new String("Tab 2 Help", false);

            //Create group for labels
            GroupDescriptor group = new GroupDescriptor();
            group.LanguageDescription.Text = new String("Group of Tab 2 Content", false);
            group.LanguageDescription.Help = new String("Group of Tab 2 Help", false);
            // The group holds two device parameters and is the tab's only group.
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(4629));
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(4480));
            tab.GroupDescription.Add(group);
            return tab;
        }

    }
}
