/*
 * Holds one language's display text and help text for an item, with every field starting as an
 * empty string.
 */
namespace DRASATOR.DlStKit.BaseLib.DeviceDBHelper
{
    public class LanguageTextItem
    {
        /// <summary>
        /// The empty-string defaults mean the getters return "" rather than null until a value is
        /// assigned, unless null is assigned explicitly.
        /// </summary>
        private string mLanguage = "";
        private string mDisplayText = "";
        private string mHelpText = "";

        public LanguageTextItem()
        {
        }
  
        public LanguageTextItem(string language, string displayText, string helpText)
        {
            mLanguage = language;
            mHelpText = helpText;
            mDisplayText = displayText;
        }
    
        public string language
        {
            get{return mLanguage;}
            set{mLanguage = value;}
        }
    
        public string displayText
        {
            get{return mDisplayText;}
            set{mDisplayText = value;}
        }
    
        public string helpText
        {
            get{return mHelpText;}
            set{mHelpText = value;}
        }
    }
}
