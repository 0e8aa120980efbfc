/*
 * Keeps one LocalizationData in memory and answers lookups by text id and by culture, matching a
 * text's Language to CultureInfo.Name exactly. AddText merges through LocalizationData.Add, and
 * GetLocalizationData hands out the very instance the store works on.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixmetia.Localization.Data;

namespace Ixmetia.Localization
{
    /// <summary>
    /// Text store that keeps the texts of a <see cref="LocalizationData"/> in memory. Languages are
    /// culture names such as "en" or "de".
    /// </summary>
    public class TextStore : ITextStore
    {
        private readonly LocalizationData _localizationData;

        public TextStore(LocalizationData localizationData)
        {
            // Null data becomes empty data and a null item list becomes an empty one, set on the
            // passed object itself, so the queries below can enumerate without null checks.
            _localizationData = localizationData ?? new LocalizationData();
            _localizationData.LocalizationItems = _localizationData.LocalizationItems ?? new List<LocalizationItem>();
        }

        public IEnumerable<CultureInfo> GetAvailableCultures()
        {
            // A language that is not a valid culture name makes the CultureInfo constructor throw.
            return _localizationData.LocalizationItems.SelectMany(item => item.TextItems)
                .Select(text => text.Language).Distinct().Select(language => new CultureInfo(language)).ToList();
        }

        public bool ContainsTextId(string textId)
        {
            return _localizationData.LocalizationItems.Any(item => item.TextId == textId);
        }

        public string GetText(string textId, CultureInfo culture)
        {
            // String == is ordinal and case-sensitive, so a text stored as "en" is not found for
            // "en-US". With no match the result is null, and with repeated ids the first text in
            // list order wins.
            return _localizationData.LocalizationItems.Where(item => item.TextId == textId)
                .SelectMany(item => item.TextItems).FirstOrDefault(text => text.Language == culture.Name)?.Text;
        }

        public List<LocalizationItem> GetTextCollection(CultureInfo culture)
        {
            return _localizationData.LocalizationItems
                .Where(item => item.TextItems.Any(text => text.Language == culture.Name))
                .Select(item => new LocalizationItem
                {
                    TextId = item.TextId,
                    TextItems = item.TextItems.Where(text => text.Language == culture.Name).ToList()
                }).ToList();
        }

        public void AddText(string textId, CultureInfo culture, string text)
        {
            var textItem = new TextItem { Language = culture.Name, Text = text };
            _localizationData.Add(new LocalizationData
            {
                LocalizationItems = new List<LocalizationItem> { new LocalizationItem { TextId = textId, TextItems = new List<TextItem> { textItem } } }
            });
        }

        public LocalizationData GetLocalizationData()
        {
            return _localizationData;
        }
    }
}
