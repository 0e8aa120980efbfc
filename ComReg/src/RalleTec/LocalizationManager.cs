/*
 * Keeps English and German texts for a COM-port selection screen in in-memory tables that the
 * constructor fills, and returns them by resource id. The public lookup uses the language code
 * taken at construction. An unsupported language falls back to English, and an unknown id yields
 * an explanatory message instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using RalleTec;

namespace RalleTec
{
    public class LocalizationManager
    {
        /// <summary>
        /// Maps a two-letter language code to its text table. The constructor stores the two tables
        /// below in it, so Add fills both views at once.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> mLocalizedTexts = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, string> mLocalizedTextsDE = new Dictionary<string, string>();
        Dictionary<string, string> mLocalizedTextsEN = new Dictionary<string, string>();

        public LocalizationManager()
        {
            // Captured once, so later changes to the thread's UI culture are not seen. Lookup
            // compares its two-letter language exactly against "de" and "en"; any other gets English.
            this.DefaulLanguageCode = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            this.mLocalizedTexts.Add("de", mLocalizedTextsDE);
            this.mLocalizedTexts.Add("en", mLocalizedTextsEN);

            // Arguments run id, English, then German, so swapping the last two would show each
            // language's text under the other.
            this.Add("lComport", "COM-Port:", "COM-Port:");
            this.Add("lWarning", "No COM-Port available!", "Kein COM-Port verfügbar!");
            this.Add("bOK", "Next >", "Weiter >");

            this.Add("ComPortSelectionDialog", "Please select the default COM-Port!", "Bitte den Standard COM-Port wählen!");
            this.Add("ComPortNoSelectionText", "<Please select>", "<Bitte wählen>");
        }

        private string DefaulLanguageCode { get; set; }
        public string GetLocalizedString(string resourceId)
        {
            return GetLocalizedString(this.DefaulLanguageCode, resourceId);
        }

        private string GetLocalizedString(string languageCode, string resourceId)
        {
            if (!(this.mLocalizedTexts.ContainsKey(languageCode)))
            {
                // Switch to english as fallback.
                languageCode = "en";
            }

            // The indexer cannot throw here, because the fallback above ensures the key exists.
            Dictionary<string, string> dict = this.mLocalizedTexts[languageCode];
            if (dict.ContainsKey(resourceId))
            {
                return dict[resourceId];
            }
            // Missing ids get this English message in every language, and never null.
            return String.Format("The string with the resource id '{0}' is not localized.", resourceId);
        }

        /// <summary>
        /// The first text added for an id is kept. A repeated id is skipped per language rather
        /// than throwing, as Dictionary.Add would.
        /// </summary>
        private void Add(string resourceId, string textEnglish, string textGerman)
        {
            if (!(this.mLocalizedTextsEN.ContainsKey(resourceId)))
            {
                this.mLocalizedTextsEN.Add(resourceId, textEnglish);
            }
            if (!(this.mLocalizedTextsDE.ContainsKey(resourceId)))
            {
                this.mLocalizedTextsDE.Add(resourceId, textGerman);
            }
        }
    }


}
