/*
 * Describes this device's application view as a single branch. One level-1 system node holds one
 * level-2 overview node, which holds one applet for the LifeViewBoosterControlAdvanced control
 * type. That applet is given nine device parameter descriptors. The constructor builds the nodes
 * and appends the finished branch to the AppViewStructure inherited from AppletsDescriptor, which
 * callers read once construction is done.
 */
using DRASATOR.Dtm2Gui.Description.Common.AppView;
using DRASATOR.LifeViewBoosterControlAdvanced;

using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using System.Collections.Generic;

namespace DRASATOR.Dtm2Gui.Description.BCA.AppView
{
    public class AppletsDescriptorBCA : AppletsDescriptor
    {
        /// <summary>
        /// The passed parameter collection goes only to the base constructor; the tree below is
        /// built from the inherited Create helpers.
        /// </summary>
        public AppletsDescriptorBCA(GuiParametersCollectionDescriptor guiParametersDescription)
            : base(guiParametersDescription)
        {
            var level1System = CreateLevel1Description(textResourceID: "DRASATOR.DTMLib|Resource|TEXT_LEVEL1_DESCRIPTION_SYSTEM");

            var level2Overview = CreateLevel2Description(textResourceID: "DRASATOR.DTMLib|Resource|TEXT_LEVEL2_DESCRIPTION_OVERVIEW");


            // The parameter list is built first and wrapped in a LifeView applet description,
            // which is then bound to the control type.
            var applet = CreateAppletLevelDescription(typeof(LifeViewBoosterControlAdvanced.LifeViewBoosterControlAdvanced),
                                                      CreateLifeViewAppletDescription(CreateLifeViewParameterDescription()));

            // Only one applet and one level-2 node are added, so the resulting tree has exactly
            // one leaf.
            level2Overview.AppletLevelDescription.Add(applet);

            level1System.Level2Description.Add(level2Overview);

            AppViewStructure.Level1Description.Add(level1System);
        }

        private List<DeviceParameterDescriptor> CreateLifeViewParameterDescription()
        {
            // Descriptors keep the order written here, so 4128 comes after 4672 and is not sorted
            // numerically. A parameter shows up in the applet only if it is listed here.
            var deviceParameterDescriptorList = new List<DeviceParameterDescriptor>()
            {
                CreateDeviceParameterDescription(4112),
                CreateDeviceParameterDescription(4160),
                CreateDeviceParameterDescription(4176),
                CreateDeviceParameterDescription(4192),
                CreateDeviceParameterDescription(4208),
                CreateDeviceParameterDescription(4210),
                CreateDeviceParameterDescription(4212),
                CreateDeviceParameterDescription(4672),
                CreateDeviceParameterDescription(4128),
            };
            return deviceParameterDescriptorList;
        }

        /// <summary>
        /// Builds a tab with fixed literal strings rather than resource IDs. The tab holds one
        /// group with two parameter descriptors.
        /// </summary>
        private DeviceControlsLib.GuiDescription.AppView.Applet.TabDescriptor CreateTabDescriptionTest()
        {
            var tabDescription = new DeviceControlsLib.GuiDescription.AppView.Applet.TabDescriptor();
            tabDescription.LanguageDescription.Text = new Ixmetia.Common.Localization.String("Tab 2 Content", false);
            tabDescription.LanguageDescription.Help = new Ixmetia.Common.Localization.String("Tab 2 Help", false);

            var group = new DeviceControlsLib.GuiDescription.AppView.Applet.GroupDescriptor();
            group.LanguageDescription.Text = new Ixmetia.Common.Localization.String("Group of Tab 2 Content", false);
            group.LanguageDescription.Help = new Ixmetia.Common.Localization.String("Group of Tab 2 Help", false);
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(4629));
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(4480));

            tabDescription.GroupDescription.Add(group);

            return tabDescription;
        }
    }
}
