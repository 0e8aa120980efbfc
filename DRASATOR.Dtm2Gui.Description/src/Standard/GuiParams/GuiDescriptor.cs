/*
 * Builds the Standard variant's GUI parameter collection. The constructor adds one numeric up-down
 * timer-interval parameter, starting at 10, with text and tooltip resource ids. It publishes the
 * collection through GuiParamsStructure, which only the constructor assigns.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.Dtm2Gui.Description.Helper;

namespace DRASATOR.Dtm2Gui.Description.Standard.GuiParams
{
    public class GuiDescriptor
    {
        #region Constructor

        public GuiDescriptor()
        {
            var guiParametersCollection = new GuiParametersCollectionDescriptor();

            // The initial value here is 10, while the PM variant's GuiDescriptor uses the same two
            // resource ids with 2.
            guiParametersCollection.GuiParametersDescription
                                   .Add(CreateNumericUpDownParameter("DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_TIMER_INTERVAL_TEXT",
                                                                     "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_TIMER_INTERVAL_TOOLTIP",
                                                                     10));

            GuiParamsStructure = guiParametersCollection;
        }

        #endregion

        public GuiParametersCollectionDescriptor GuiParamsStructure { get; private set; }

        #region Private methods

        /// <summary>
        /// Turns the two resource ids into a language description through
        /// Config.CreateLanguageDescription and stores value as the descriptor's Value, giving
        /// Value 10 for the call above.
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
