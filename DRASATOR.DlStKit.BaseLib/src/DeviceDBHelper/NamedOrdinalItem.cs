using System.Collections.Generic;

namespace DRASATOR.DlStKit.BaseLib.DeviceDBHelper
{
    /// <summary>
    /// One entry of a SelectionObject: ordinal, its SAP string value and its texts.
    /// </summary>
    public class NamedOrdinalItem
    {
        public int Ordinal = 0;
        public string StringValue = "";
        public uint InternalID = 0;
        public string Description = "";
        public bool Default = false;
        public List<LanguageTextItem> LanguageTexts = new List<LanguageTextItem>();
    }
}
