using System.Collections.Generic;

namespace DRASATOR.DlStKit.BaseLib.DeviceDBHelper
{
    /// <summary>
    /// A device parameter mapped to a database (SAP) attribute, as the menu structure defines it.
    /// </summary>
    public class DeviceDBParameter
    {
        public string DBAttributeName = "";
        public string DBValue = "";
        public string InternalID = "";
        public string ParameterType = "";
        public string ParameterVariableName = "";
        public string ParameterDefaultValue = "";
        public string DeviceType = "";
        public bool ValueRequired = true;
        public string SelectionName = "";
        public SelectionObject Selection = null;
        public List<LanguageTextItem> LanguageTexts = new List<LanguageTextItem>();

        /// <summary>
        /// A parameter whose value is chosen from a selection.
        /// </summary>
        public bool isSelection
        {
            get { return !string.IsNullOrEmpty(SelectionName); }
        }

        public void AddLanguageText(string Language, string DisplayText, string HelpText)
        {
            LanguageTexts.Add(new LanguageTextItem(Language, DisplayText, HelpText));
        }
    }
}
