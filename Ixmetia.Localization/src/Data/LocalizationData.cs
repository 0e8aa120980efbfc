/*
 * Holds localization data as text ids, each with its texts per language, in data-contract form
 * with empty XML namespaces. Add merges another data set into this one by text id, and each
 * LocalizationItem then merges its languages, refusing a second text for a language it already
 * has. Equals on all three classes compares contents without regard to list order, so the same
 * texts read in a different order count as equal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Ixmetia.Localization.Data
{
    /// <summary>
    /// LocalizationData gets in the Deserializer if an xml file is read 
    /// </summary>
    [DataContract(Namespace = "")]
    public class LocalizationData
    {
        /// <summary>
        /// Not initialized here; Add and Equals need this list to be non-null on both sides.
        /// </summary>
        [DataMember]
        public List<LocalizationItem> LocalizationItems { get; set; }

        public void Add(LocalizationData localizationData)
        {
            foreach (var localizationItemToAdd in localizationData.LocalizationItems)
            {
                // Items are matched by ordinal string equality of TextId; an unknown id gets a
                // fresh item holding only that id, which the Add below then fills.
                var localizationItem = LocalizationItems.FirstOrDefault(item => item.TextId.Equals(localizationItemToAdd.TextId));
                if (localizationItem == null || localizationItem.Equals(null))
                {
                    localizationItem = new LocalizationItem() { TextId = localizationItemToAdd.TextId };
                    LocalizationItems.Add(localizationItem);
                }
                // If this throws for a duplicate language, the items merged earlier in the loop
                // stay merged.
                localizationItem.Add(localizationItemToAdd);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var other = obj as LocalizationData;
            if (other == null) return false;

            if (other.LocalizationItems.Count != LocalizationItems.Count) return false;
            // True when every item here has an equal item in the other list; with equal counts, a
            // list {A, B} equals {B, A}.
            return !LocalizationItems.Any(textItem => other.LocalizationItems.All(x => x.Equals(textItem) == false));
        }

        public override int GetHashCode()
        {
            return (LocalizationItems != null ? LocalizationItems.GetHashCode() : 0);
        }
    }

    [DataContract(Namespace = "")]
    public class LocalizationItem
    {
        public LocalizationItem()
        {
            // Gives every constructed item an empty list so that Add and Equals can run on it.
            TextItems = TextItems ?? new List<TextItem>();
        }
        [DataMember]
        public string TextId { get; set; }

        [DataMember]
        public List<TextItem> TextItems { get; set; }

        public void Add(LocalizationItem localizationItem)
        {
            foreach (var textItem in localizationItem.TextItems)
            {
                if (TextItems.Any(item => item.Language.Equals(textItem.Language)))
                {
                    throw new Exceptions.LanguageForIdAlreadyExistsException(string.Format(
                        "The text for language {0} is already defined for the Id {1}", textItem.Language, TextId));
                }
                else
                {
                    // Copies the text item instead of sharing the caller's instance.
                    TextItems.Add(new TextItem() { Language = textItem.Language, Text = textItem.Text });
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var other = obj as LocalizationItem;
            if(other == null) return false;

            if (other.TextItems.Count != TextItems.Count || other.TextId != TextId) return false;
            return TextItems.All(textItem => other.TextItems.Any(x => x.Equals(textItem)));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (TextItems.GetHashCode()*397) ^ TextId.GetHashCode();
            }
        }
    }

    [DataContract(Namespace = "")]
    public class TextItem
    {
        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public string Text { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var textItem = obj as TextItem;
            if (textItem == null) return false;
            return (Language == textItem.Language && Text == textItem.Text);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines both strings with the multiplier 397, and a null string counts as 0.
                return ((Language != null ? Language.GetHashCode() : 0)*397) ^ (Text != null ? Text.GetHashCode() : 0);
            }
        }
    }
}
