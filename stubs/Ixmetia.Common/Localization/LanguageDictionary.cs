// Stands in for the DTM toolkit's common library (Ixmetia.Common): texts by language code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixmetia.Common.Localization
{
    [Serializable]
    public class LanguageDictionary
    {
        private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();

        /// <summary>A language without a text of its own gives the plain text of a String made from one
        /// (a label's default text); otherwise throws KeyNotFoundException.</summary>
        public string this[string language]
        {
            get { return mValues.TryGetValue(language, out var value) ? value : PlainText ?? mValues[language]; }
            set { mValues[language] = value; }
        }

        [NonSerialized] internal string PlainText;

        internal string Find(string language) => mValues.TryGetValue(language, out var value) ? value : null;

        public ICollection Keys => mValues.Keys;

        public int Count => mValues.Count;

        public bool ContainsKey(string language) => mValues.ContainsKey(language);
    }
}
