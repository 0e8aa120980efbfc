/*
 * Builds the GUI-parameter collection for this device variant at construction and exposes it
 * through GuiParamsStructure. The collection holds a single numeric up-down parameter whose label
 * and tooltip come from resource keys and whose initial value is 10.
 */
using Ixmetia.GUILib.GuiDescription.Common;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.Dtm2Gui.Description.Helper;

namespace DRASATOR.Dtm2Gui.Description.BCA15.GuiParams
{
    public class GuiDescriptor
    {
        public GuiDescriptor()
        {
            GuiParametersCollectionDescriptor guiParamsStructure = new GuiParametersCollectionDescriptor();

            guiParamsStructure.GuiParametersDescription.Add(CreateNumericUpDownParameter("DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_TIMER_INTERVAL_TEXT", "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_TIMER_INTERVAL_TOOLTIP", 10));

            // The property is assigned only after the collection is filled, and its private setter
            // keeps code outside the class from replacing it.
            GuiParamsStructure = guiParamsStructure;
        }

        public GuiParametersCollectionDescriptor GuiParamsStructure { get; private set; }

        /// <summary>
        /// The language description is built by Config from the two resource keys, and value is
        /// stored unchanged as the parameter's Value.
        /// </summary>
        private static NumericUpDownGuiParameterDescriptor CreateNumericUpDownParameter(string paramTextResourceId, string paramHelpResourceId, int value)
        {
            NumericUpDownGuiParameterDescriptor numericUpDownGuiParameterDescriptor = new NumericUpDownGuiParameterDescriptor();
            numericUpDownGuiParameterDescriptor.LanguageDescription = Config.CreateLanguageDescription(paramTextResourceId, paramHelpResourceId);
            numericUpDownGuiParameterDescriptor.Value = value;
            return numericUpDownGuiParameterDescriptor;
        }
    }
}
