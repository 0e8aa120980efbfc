/*
 * Contract for a store of localized strings keyed by text id and culture: lookup, an existence
 * check, a listing per culture, adding a text, and export of everything as LocalizationData.
 */
using System.Collections.Generic;
using System.Globalization;
using Ixmetia.Localization.Data;

namespace Ixmetia.Localization
{
    /// <summary>
    /// Storage system for localized Strings
    /// </summary>
    public interface ITextStore
    {
        IEnumerable<CultureInfo> GetAvailableCultures();
        bool ContainsTextId(string textId);
        string GetText(string textId, CultureInfo culture);
        List<LocalizationItem> GetTextCollection(CultureInfo culture);
        void AddText(string textId, CultureInfo culture, string text);
        LocalizationData GetLocalizationData();
    }
}
