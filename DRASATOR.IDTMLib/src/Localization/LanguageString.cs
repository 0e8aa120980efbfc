/*
 * Display text and help text for one language. LanguageLabel holds one of these per language id.
 */
using System.Runtime.Serialization;

namespace DRASATOR.IDTMLib.Localization
{
    [DataContract]
    public class LanguageString
    {
        [DataMember]
        public string HelpText;
        [DataMember]
        public string DisplayText;

        public LanguageString( string displayText, string helpText )
        {
            DisplayText = displayText;
            HelpText = helpText;
        }
    }
}
