/*
 * Builds the application-view tree for this device variant: one level-1 node holding one level-2
 * node, which holds a single applet level for LifeViewBoosterControlAdvanced. The constructor
 * creates the nodes top-down through inherited factory helpers, then links them bottom-up and
 * finally adds the level-1 node to AppViewStructure. The applet's parameter list comes from
 * CreateLifeViewParameterDescription, which turns fixed numeric identifiers into device-parameter
 * descriptors.
 */
using System.Collections.Generic;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.Dtm2Gui.Description.Common.AppView;
using DRASATOR.LifeViewBoosterControlAdvanced;

namespace DRASATOR.Dtm2Gui.Description.BCA15.AppView
{
    public class AppletsDescriptorBCA : AppletsDescriptor
    {
        /// <summary>
        /// guiParametersDescription is handed straight to the base constructor and is not used
        /// again in this class.
        /// </summary>
        public AppletsDescriptorBCA(GuiParametersCollectionDescriptor guiParametersDescription) : base(guiParametersDescription)
        {
            // Only the third argument, a resource key, is filled; the first two are null and the
            // last is an empty string.
            var level1Description = CreateLevel1Description(null, null, "DRASATOR.DTMLib|Resource|TEXT_LEVEL1_DESCRIPTION_SYSTEM", string.Empty);

            // Level 2
            var level2Description = CreateLevel2Description("DRASATOR.DTMLib|Resource|TEXT_LEVEL2_DESCRIPTION_OVERVIEW", string.Empty);

            // The applet level is keyed by the control's type, and its applet descriptor wraps the
            // parameter list built in CreateLifeViewParameterDescription.
            var lifeViewAppletLevelDescription = CreateAppletLevelDescription(typeof(LifeViewBoosterControlAdvanced.LifeViewBoosterControlAdvanced), CreateLifeViewAppletDescription(CreateLifeViewParameterDescription()));

            // Linking starts only after every node exists: the applet goes into level 2 here,
            // level 2 into level 1 next, and level 1 into AppViewStructure last.
            level2Description.AppletLevelDescription.Add(lifeViewAppletLevelDescription);

            // Fill Level 2 with content
            level1Description.Level2Description.Add(level2Description);

            // Fill Level 1 with content
            AppViewStructure.Level1Description.Add(level1Description);
        }

        /// <summary>
        /// Returns nine descriptors, one per identifier, in list order; 4128 sits last even though
        /// it is smaller than the seven identifiers above it, so the list is not sorted by number.
        /// </summary>
        private List<DeviceParameterDescriptor> CreateLifeViewParameterDescription()
        {
            return new List<DeviceParameterDescriptor>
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
        }

        private TabDescriptor CreateTabDescriptionTest()
        {
            TabDescriptor tabTest = new TabDescriptor();
            tabTest.LanguageDescription.Text = new Ixmetia.Common.Localization.String("Tab 2 Content", false);
            tabTest.LanguageDescription.Help = new Ixmetia.Common.Localization.String("Tab 2 Help", false);

            GroupDescriptor groupTest = new GroupDescriptor();
            groupTest.LanguageDescription.Text = new Ixmetia.Common.Localization.String("Group of Tab 2 Content", false);
            groupTest.LanguageDescription.Help = new Ixmetia.Common.Localization.String("Group of Tab 2 Help", false);

            groupTest.DeviceParametersDescription.Add(CreateDeviceParameterDescription(4629));
            groupTest.DeviceParametersDescription.Add(CreateDeviceParameterDescription(4480));
            tabTest.GroupDescription.Add(groupTest);
            return tabTest;
        }
    }
}
