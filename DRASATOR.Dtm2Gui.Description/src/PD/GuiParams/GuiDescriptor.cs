/*
 * Builds the pump-drive GUI parameter collection in the constructor: an operating-mode combo box
 * with three choices, a sensor-mode combo box with two, and a numeric up-down starting at 10. Each
 * parameter is labelled by a text and a help resource ID. The static factories attach that
 * language description and set the starting value. The static lookup finds a parameter in any
 * collection by its text resource ID. Callers read the finished collection through
 * GuiParamsStructure.
 */
using System.Collections.Generic;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.Dtm2Gui.Description.Helper;

namespace DRASATOR.Dtm2Gui.Description.PD.GuiParams
{
    public class GuiDescriptor
    {
        public GuiDescriptor()
        {
            GuiParametersCollectionDescriptor guiParameters = new GuiParametersCollectionDescriptor();
            // Parameters are appended in this order, so the collection always lists operating
            // mode, then sensor mode, then timer interval.
            guiParameters.GuiParametersDescription.Add(CreateComboBoxParameter("DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_TEXT",
                                                                               "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_TOOLTIP",
                                              new[]
                                              {
                                                   "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_PD",
                                                   "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_CIRCULATION",
                                                   "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_WATERSUPPLY"
                                              }));

            guiParameters.GuiParametersDescription.Add(CreateComboBoxParameter("DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_TEXT",
                                                                               "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_TOOLTIP",
                                              new[]
                                              {
                                                   "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_ON",
                                                   "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_OFF",
                                              }));

            // Only the starting value of 10 is set here; the factory sets no minimum, maximum or
            // step.
            guiParameters.GuiParametersDescription.Add(CreateNumericUpDownParameter("DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_TIMER_INTERVAL_TEXT",
                                                                                    "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_TIMER_INTERVAL_TOOLTIP", 10));
            GuiParamsStructure = guiParameters;
        }

        /// <summary>
        /// The match is case-insensitive on the text resource ID, so
        /// "drasator.dtmlib|resource|text_guiparam_sensor_mode_text" finds the sensor-mode combo
        /// box. List.Find returns the first match, or null when no parameter has that ID.
        /// </summary>
        public static GuiParameterDescriptor GetGuiParameterDescriptor(GuiParametersCollectionDescriptor guiParamsCollection, string resourceId)
        {
            return guiParamsCollection.GuiParametersDescription.Find(param => string.Compare(param.LanguageDescription.Text.ResourceID, resourceId, true) == 0);
        }

        public GuiParametersCollectionDescriptor GuiParamsStructure { get; private set; }

        /// <summary>
        /// Values keep the order they are passed in, and index 0 is selected. For the
        /// operating-mode list, the PD entry is therefore the default.
        /// </summary>
        public static ComboBoxGuiParameterDescriptor CreateComboBoxParameter(string paramTextResourceId, string paramHelpResourceId, IEnumerable<string> values)
        {
            var parameter = new ComboBoxGuiParameterDescriptor
            {
                LanguageDescription = Config.CreateLanguageDescription(paramTextResourceId, paramHelpResourceId)
            };
            parameter.Values.AddRange(values);

            parameter.CurrentSelectedValueIndex = 0;
            return parameter;
        }

        /// <summary>
        /// The value is assigned after the object initializer has set the language description. No
        /// range is applied.
        /// </summary>
        public static NumericUpDownGuiParameterDescriptor CreateNumericUpDownParameter(string paramTextResourceId, string paramHelpResourceId, int value)
        {
            var parameter = new NumericUpDownGuiParameterDescriptor
            {
                LanguageDescription = Config.CreateLanguageDescription(paramTextResourceId, paramHelpResourceId)
            };
            parameter.Value = value;
            return parameter;
        }
    }
}
