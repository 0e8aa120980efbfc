/*
 * Serves English and German UI strings by resource id, picking the table from the thread's UI
 * culture name. Culture names other than de-DE and en-US fall back to English, so de-AT gets
 * English text. An unknown id returns a readable placeholder message instead of throwing. The
 * constructor registers each id once through Add, with both translations together, so the two
 * tables share the same ids.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DTMSetup {
    public class LocalizationManager {

        ///////////////////////////////////////////////////////////////
        // class variables

        // en-US and de-DE are the culture codes
        private Dictionary<string, Dictionary<string,string>> mLocalizedTexts = new Dictionary<string, Dictionary<string,string>>();
        private Dictionary<string, string> mLocalizedTextsDE = new Dictionary<string, string>();
        private Dictionary<string, string> mLocalizedTextsEN = new Dictionary<string, string>();
        
        ///////////////////////////////////////////////////////////////
        // class properties
        private string DefaulLanguageCode { get; set; }

        ///////////////////////////////////////////////////////////////
        // constructor

        public LocalizationManager() {
            // Captured once per instance, so later culture changes don't affect an instance that
            // already exists.
            DefaulLanguageCode = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            
            // kind of init of the table
            mLocalizedTexts.Add("de-DE", mLocalizedTextsDE);
            mLocalizedTexts.Add("en-US", mLocalizedTextsEN);

            // fill the tables with the right values. every entry has
            // the same resource-id. english should be the default.
            // english and german initialization:
            Add("lLanguageSelection", "Please select the language:", "Bitte Sprache wählen:");            
            Add("bCancel", "Cancel", "Abbrechen");
        }

        public string GetLocalizedString(string resourceId) {
            // For a de-DE UI culture, "bCancel" gives "Abbrechen"; for fr-FR it falls back to
            // "Cancel".
            return GetLocalizedString( DefaulLanguageCode, resourceId);
        }

        //
        // private
        //

        ///////////////////////////////////////////////////////////////
        // method GetLocalizedString

        private string GetLocalizedString(string languageCode, string resourceId) {
            if (!mLocalizedTexts.ContainsKey(languageCode)) {
                languageCode = "en-US";
            }

            Dictionary<string,string> dict = mLocalizedTexts[languageCode];
            if (dict.ContainsKey(resourceId)) {
                return dict[resourceId];
            } else {
                // The id is echoed in the text, so a missing entry shows up on screen instead of
                // raising an exception.
                return String.Format("The string with the resource id '{0}' is not localized.", resourceId);
            }
        }

        /// <summary>
        /// A repeated id keeps the texts from its first Add in each table.
        /// </summary>
        private void Add(string resourceId, string textEnglish, string textGerman) {
            if (!mLocalizedTextsEN.ContainsKey(resourceId)) {
                mLocalizedTextsEN.Add(resourceId, textEnglish);
            }

            if (!mLocalizedTextsDE.ContainsKey(resourceId)) {
                mLocalizedTextsDE.Add(resourceId, textGerman);
            }
        }
    }
}
