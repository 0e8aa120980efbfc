// Stands in for the DTM toolkit's common library (Ixmetia.Common): a localizable text.
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace Ixmetia.Common.Localization
{
    /// <summary>
    /// A text given per language (Values, e.g. "de"), as a resource id looked up through the
    /// localization manager, or as a plain text.
    /// </summary>
    [Serializable]
    public class String : System.Collections.IEnumerable
    {
        [NonSerialized] private ILocalizationManager mLocalization;
        private string mText;
        private bool mIsResourceId;
        private readonly LanguageDictionary mValues = new LanguageDictionary();

        public String(string text) : this(text, false) { }

        public String(string text, bool isResourceId) : this(null, text, isResourceId) { }

        public String(ILocalizationManager localization, string text, bool isResourceId)
        {
            mLocalization = localization;
            mText = text;
            mIsResourceId = isResourceId;
        }

        public LanguageDictionary Values
        {
            get { mValues.PlainText = mIsResourceId ? null : mText; return mValues; }
        }

        public string ResourceID
        {
            get { return mIsResourceId ? mText : null; }
            set { mText = value; mIsResourceId = true; }
        }

        /// <summary>The text of the current language, else the looked-up resource, else the plain text.</summary>
        public string Value
        {
            get
            {
                var culture = mLocalization != null ? mLocalization.CurrentCulture : Manager.CurrentCulture;
                var text = mValues.Find(culture.Name) ?? mValues.Find(culture.TwoLetterISOLanguageName);
                if (text != null) return text;
                if (mIsResourceId && !string.IsNullOrEmpty(mText))
                    return mLocalization != null ? mLocalization.GetResString(mText) : Manager.GetResString(mText);
                return mText;
            }
            set { mText = value; mIsResourceId = false; }
        }

        public void Add(string language, string value) => mValues[language] = value;

        // Lets callers give the texts per language in a collection initializer.
        IEnumerator System.Collections.IEnumerable.GetEnumerator() => mValues.Keys.GetEnumerator();

        public override string ToString() => Value;

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) => mLocalization = context.Context as ILocalizationManager;
    }
}
