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

        /// <summary>Throws KeyNotFoundException for a language without a text.</summary>
        public string this[string language]
        {
            get { return mValues[language]; }
            set { mValues[language] = value; }
        }

        internal string Find(string language) => mValues.TryGetValue(language, out var value) ? value : null;

        public ICollection Keys => mValues.Keys;

        public int Count => mValues.Count;

        public bool ContainsKey(string language) => mValues.ContainsKey(language);
    }
}
