/*
 * Builds the Standard variant's application-view tree from the GUI parameter collection that is
 * passed to the base constructor. The constructor creates one level-1 system entry, gives it a
 * single level-2 overview entry, and appends it to AppViewStructure. Both levels are labelled only
 * by resource ids.
 */
using DRASATOR.Dtm2Gui.Description.Common.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;

namespace DRASATOR.Dtm2Gui.Description.Standard.AppView
{
    public class AppletsDescriptorStandard : AppletsDescriptor
    {
        #region Public methods

        public AppletsDescriptorStandard(GuiParametersCollectionDescriptor guiParametersDescription) : base(guiParametersDescription)
        {
            // The first two arguments are null; only the resource id for the system label is
            // given.
            var systemLevel1 = CreateLevel1Description(null, null, "DRASATOR.DTMLib|Resource|TEXT_LEVEL1_DESCRIPTION_SYSTEM");
            var overviewLevel2 = CreateLevel2Description("DRASATOR.DTMLib|Resource|TEXT_LEVEL2_DESCRIPTION_OVERVIEW");
            // The overview level is attached before the system level is added, so the branch is
            // already complete when it joins AppViewStructure.
            systemLevel1.Level2Description.Add(overviewLevel2);

            AppViewStructure.Level1Description.Add(systemLevel1);
        }

        private TabDescriptor CreateTabDescriptionTest()
        {
            var tabDescription = new TabDescriptor();
            tabDescription.LanguageDescription.Text = new Ixmetia.Common.Localization.String("Tab 2 Content");
            tabDescription.LanguageDescription.Help = new Ixmetia.Common.Localization.String("Tab 2 Help");

            var groupDescription = new GroupDescriptor();
            groupDescription.LanguageDescription.Text = new Ixmetia.Common.Localization.String("Group of Tab 2 Content");
            groupDescription.LanguageDescription.Help = new Ixmetia.Common.Localization.String("Group of Tab 2 Help");
            groupDescription.DeviceParametersDescription.Add(
                CreateDeviceParameterDescription(4629));
            groupDescription.DeviceParametersDescription.Add(
                CreateDeviceParameterDescription(4480));

            tabDescription.GroupDescription.Add(groupDescription);

            return tabDescription;
        }

        #endregion
    }
}
