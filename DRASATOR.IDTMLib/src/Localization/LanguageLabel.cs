/*
 * Localized text keyed by language id. DisplayText and HelpText look up the entry for the current
 * LocalizationManager.LanguageId on each read.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.IDTMLib.Localization
{
    [DataContract]
    [KnownType( typeof( LanguageString ) )]
    public class LanguageLabel
    {
        [DataMember]
        public Dictionary<string, LanguageString> Languages;

        public LanguageLabel()
        {
            Languages = new Dictionary<string, LanguageString>();
        }

        public string DisplayText
        {
            get
            {
                // A missing language gives an empty string, with no fallback. With LanguageId "de"
                // and only an "en" entry, the result is "". Keys use the dictionary's default
                // case-sensitive comparison.
                if ( Languages.ContainsKey( LocalizationManager.LanguageId ) == true )
                {
                    return Languages[LocalizationManager.LanguageId].DisplayText;
                }
                else
                {
                    return "";
                }
            }
        }

        public string HelpText
        {
            get
            {
                if ( Languages.ContainsKey( LocalizationManager.LanguageId ) == true )
                {
                    return Languages[LocalizationManager.LanguageId].HelpText;
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
