/*
 * Builds the PM variant's GUI parameter collection. The constructor adds a single numeric up-down
 * timer-interval parameter, starting at 2, whose text and tooltip are given as resource ids, and
 * publishes the finished collection through GuiParamsStructure. Only the constructor assigns that
 * property, so it does not change after construction.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.Dtm2Gui.Description.Helper;

namespace DRASATOR.Dtm2Gui.Description.PM.GuiParams
{
    public class GuiDescriptor
    {
        #region Constructor

        public GuiDescriptor()
        {
            var guiParametersCollection = new GuiParametersCollectionDescriptor();

            guiParametersCollection.GuiParametersDescription
                                   .Add(CreateNumericUpDownParameter("DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_TIMER_INTERVAL_TEXT",
                                                                     "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_TIMER_INTERVAL_TOOLTIP",
                                                                     2));

            GuiParamsStructure = guiParametersCollection;
        }

        #endregion

        public GuiParametersCollectionDescriptor GuiParamsStructure { get; private set; }

        #region Private methods

        /// <summary>
        /// Creates one numeric up-down descriptor. Config.CreateLanguageDescription turns the two
        /// resource ids into its language description, and value becomes its Value; the
        /// constructor's call yields Value 2 with the timer-interval text and tooltip ids.
        /// </summary>
        private static NumericUpDownGuiParameterDescriptor CreateNumericUpDownParameter(string paramTextResourceId,
                                                                                        string paramHelpResourceId,
                                                                                        int value)
        {
            var appletDescriptorData = new NumericUpDownGuiParameterDescriptor();

            appletDescriptorData.LanguageDescription = Config.CreateLanguageDescription(paramTextResourceId,
                                                                                        paramHelpResourceId);
            appletDescriptorData.Value = value;

            return appletDescriptorData;
        }

        #endregion
    }
}
