// Stands in for the DTM toolkit's common library (Ixmetia.Common): text, help and hint of an item.
using System;

namespace Ixmetia.Common.Localization
{
    [Serializable]
    public class Label
    {
        public Label(ILocalizationManager localization, string text) : this(localization, text, "") { }

        public Label(ILocalizationManager localization, string text, string help) : this(localization, text, help, "") { }

        public Label(ILocalizationManager localization, string text, string help, string hint)
        {
            Text = new String(localization, text, false);
            Help = new String(localization, help, false);
            Hint = new String(localization, hint, false);
        }

        public String Text { get; set; }

        public String Help { get; set; }

        public String Hint { get; set; }

        public override string ToString() => Text?.Value;
    }
}
