/*
 * Contract for the component that resolves text ids for its current culture, lists the available
 * cultures, switches culture and hands out ILocalizedText objects. Since it extends
 * INotifyPropertyChanged, bindings can watch it for changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ixmetia.Localization.Data;
using Ixmetia.Localization.LocalizedTexts;

namespace Localization
{
    public interface ILocalizer : INotifyPropertyChanged
    {
        string this[string textId] { get; }
        CultureInfo CurrentCulture { get; }
        List<CultureInfo> GetAvailableCultures();
        AvailableCultures GetAvailableCulturesForMenu(bool updateCurrentCulture);
        LocalizationData GetLocalizationData();
        ILocalizedText GetLocalizedText(string textId);
        ILocalizedText GetLocalizedText(string textId, string defaultValue);
        ILocalizedText GetLocalizedText(string textId, params object[] placeholders);
        /// <summary>
        /// Text ids can be given as strings or as Enum values. A call with one string after the id,
        /// such as ("id", "x"), binds to the defaultValue overload and not to the params overload.
        /// </summary>
        ILocalizedText GetLocalizedText(string textId, string defaultValue, params object[] placeholders);
        ILocalizedText GetLocalizedText(Enum textId);
        ILocalizedText GetLocalizedText(Enum textId, string defaultValue);
        ILocalizedText GetLocalizedText(Enum textId, params object[] placeholders);
        ILocalizedText GetLocalizedText(Enum textId, string defaultValue, params object[] placeholders);
        void SwitchCulture(CultureInfo newCulture);
    }
}
