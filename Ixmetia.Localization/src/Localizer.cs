using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Localization;
using Ixmetia.Localization.Data;
using Ixmetia.Localization.LocalizedTexts;

namespace Ixmetia.Localization
{
    /// <summary>
    ///     The localizer to access texts.
    /// </summary>
    public class Localizer : ILocalizer, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// The text store to handle texts of the application.
        /// Read and write is allowed.
        /// </summary>
        private readonly ITextStore _textStore;

        /// <summary>
        /// The texts to the current culture.
        /// </summary>
        private List<LocalizationItem> _textsToCurrentCulture;

        /// <summary>
        ///   Default culture of application.
        /// </summary>
        private readonly CultureInfo _defaultCulture;

        /// <summary>
        ///   Current culture.
        /// </summary>
        private CultureInfo _currentCulture;
        #endregion
        #region Construction
        /// <summary>
        ///     Gets the single global instance of <see cref="ILocalizer" />.
        /// </summary>
        public static ILocalizer Instance { get; private set; }

        /// <summary>
        ///     Initializes the <see cref="Instance" /> property.
        /// </summary>
        /// <param name="instance"> The instance to set. </param>
        /// <param name="overrideExistingInstance">
        ///     Value indicating wheter the <see cref="Instance" /> should be overridden, if it already has been
        ///     assigned.
        /// </param>
        public static void Init(ILocalizer instance, bool overrideExistingInstance = false)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // Without the override flag, the first instance passed to Init stays. Later calls
            // still check for null but change nothing.
            if ((Instance == null) | overrideExistingInstance)
            {
                Instance = instance;
            }
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="Localizer" /> class.
        /// </summary>
        /// <param name="textStore">
        ///     <see cref="ITextStore" /> that holds all texts.
        /// </param>
        /// <param name="defaultCulture">
        ///     default culture of application
        /// </param>
        public Localizer(ITextStore textStore, CultureInfo defaultCulture)
        {
            _textStore = textStore ?? throw new ArgumentNullException("textStore");
            if (defaultCulture == null)
            {
                throw new ArgumentNullException("defaultCulture");
            }

            // A specific culture is reduced to its parent, so "de-DE" is stored as "de". Texts are
            // then looked up by the neutral culture name.
            _defaultCulture = defaultCulture.IsNeutralCulture ? defaultCulture : defaultCulture.Parent;
            // This runs while _currentCulture is still null, so the setter always loads texts
            // here. No listener can be attached yet.
            CurrentCulture = _defaultCulture;
            // After this call the indexer always has a loaded list to search.
            UpdateTextsToCurrentCulture();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the current culture.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get
            {
                return _currentCulture;
            }

            private set
            {
                // Texts are reloaded and listeners notified only when the culture actually
                // changes. Assigning the current culture again does nothing.
                if (!value.Equals(null) && (_currentCulture == null || !_currentCulture.Equals(value)))
                {
                    _currentCulture = value;
                    UpdateTextsToCurrentCulture();
                    // Raised after the texts are reloaded, so bindings that re-read the indexer
                    // get the new language.
                    OnPropertyChanged("CurrentCulture");
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the texts to current culture.
        /// </summary>
        private void UpdateTextsToCurrentCulture()
        {
            // The whole list is replaced, so lookups always use the set returned for the culture
            // now current.
            _textsToCurrentCulture = _textStore.GetTextCollection(CurrentCulture);
        }
        #endregion

        #region ILocalizer Implementation

        /// <summary>
        /// Gets the list of all available cultures.
        /// </summary>
        /// <returns>List of all available cultures</returns>
        public List<CultureInfo> GetAvailableCultures()
        {
            // The store is queried on every call and a new list is returned. Callers may change it
            // without touching the store.
            return _textStore.GetAvailableCultures().ToList();
        }

        /// <summary>
        /// Gets the available cultures to show in language menu.
        /// </summary>
        /// <param name="updateCurrentCulture">if set to <c>true</c> [update current culture].</param>
        /// <returns>
        /// Available cultures of application
        /// </returns>
        public AvailableCultures GetAvailableCulturesForMenu(bool updateCurrentCulture)
        {
            return new AvailableCultures(GetAvailableCultures(), updateCurrentCulture);  
        }

        /// <summary>
        ///   Switches the culture.
        /// </summary>
        /// <param name="newCulture"> New culture. </param>
        public void SwitchCulture(CultureInfo newCulture)
        {
            if (newCulture == null)
            {
                throw new ArgumentNullException("newCulture");
            }

            // Normalized to the neutral culture as in the constructor, so "fr-CA" is compared as
            // "fr".
            if (!newCulture.IsNeutralCulture)
            {
                newCulture = newCulture.Parent;
            }

            // Cultures are matched by name. A culture the store does not offer switches back to
            // the default culture instead of failing.
            if (!(GetAvailableCultures().Any(culture => culture.Name.Equals(newCulture.Name))))
            {
                CurrentCulture = _defaultCulture;
            }
            else if (!newCulture.Equals(_currentCulture))
            {
                CurrentCulture = newCulture;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified textId.
        /// </summary>
        /// <value>
        /// Text depending on the current culture.
        /// </value>
        public string this[string textId]
        {
            get
            {
                // An id found for the current culture is used only if one of its items has a
                // Language equal to the current culture name. Otherwise lookup falls through to
                // the default culture.
                if (_textsToCurrentCulture.Any(x => x.TextId == textId))
                {
                    // This is reached only after Any found a match, so First cannot fail here.
                    var textItem = _textsToCurrentCulture.First(x => x.TextId == textId);
                    if (textItem.TextItems.Any(x => x.Language == CurrentCulture.Name))
                    {
                        return textItem.TextItems.First(x => x.Language == CurrentCulture.Name).Text;
                    }
                }

                // An empty default text counts as missing, the same as an absent one.
                string text = _textStore.GetText(textId, _defaultCulture);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }

                // The indexer returns a readable message rather than throwing. The message tells
                // an id with no usable text apart from an id the store does not know.
                return _textStore.ContainsTextId(textId) ?
                    string.Format("To id {0} was no text found for the current language {1} or default language {2}", textId, _currentCulture.Name, _defaultCulture) :
                    string.Format("The id {0} was not found.", textId);
            }
        }

        /// <summary>
        ///     Gets all texts.
        /// </summary>
        /// <returns>
        /// A <see cref="LocalizationData"/> with all available texts.
        /// </returns>
        public LocalizationData GetLocalizationData()
        {
            return _textStore.GetLocalizationData();
        }

        /// <summary>
        /// Gets the localized text with the specified textId.
        /// </summary>
        /// <param name="textId">The text identifier.</param>
        /// <returns>A string with the text to use with the specified textId.</returns>
        public ILocalizedText GetLocalizedText(string textId)
        {
            return new LocalizedText(textId, this);
        }

        /// <summary>
        /// Gets the localized text with the specified textId.
        /// </summary>
        /// <param name="textId">The text identifier.</param>
        /// <param name="defaultValue">The default value for an unspecified text id.</param>
        /// <returns>
        /// A string with the text to use with the specified textId.
        /// </returns>
        public ILocalizedText GetLocalizedText(string textId, string defaultValue)
        {
            // A default value is recorded only while the default culture is active and the loaded
            // list has no entry for this id. In any other culture the default value is ignored, so
            // a new id gets a text in the default language first.
            if (CurrentCulture.Equals(_defaultCulture) && _textsToCurrentCulture.All(x => x.TextId != textId))
            {
                _textStore.AddText(textId, CurrentCulture, defaultValue);
                // The list is reloaded so the indexer sees the new text. It also makes the next
                // call with the same id skip AddText instead of adding it again.
                UpdateTextsToCurrentCulture();
            }

            return GetLocalizedText(textId);
        }

        /// <summary>
        /// Gets the localized text with the specified textId.
        /// </summary>
        /// <param name="textId">The text id.</param>
        /// <param name="placeholders">The placeholders.</param>
        /// <returns>A string with the text to use with the specified textId.</returns>
        public ILocalizedText GetLocalizedText(string textId, params object[] placeholders)
        {
            return new LocalizedPlaceholder(textId, this, placeholders);
        }

        /// <summary>
        /// Gets the localized text with the specified textId.
        /// </summary>
        /// <param name="textId">The text id.</param>
        /// <param name="defaultValue">The default value for an unspecified text id.</param>
        /// <param name="placeholders">The placeholders.</param>
        /// <returns>
        /// A string with the text to use with the specified textId.
        /// </returns>
        public ILocalizedText GetLocalizedText(string textId, string defaultValue, params object[] placeholders)
        {
            if (CurrentCulture.Equals(_defaultCulture) && _textsToCurrentCulture.All(x => x.TextId != textId))
            {
                // Same rule as the overload without placeholders: record the text only in the
                // default culture for unknown ids, then reload.
                _textStore.AddText(textId, CurrentCulture, defaultValue);
                UpdateTextsToCurrentCulture();
            }

            return GetLocalizedText(textId, placeholders);
        }

        /// <summary>
        /// Gets the localized text with the specified textId.
        /// </summary>
        /// <param name="textId">The text identifier.</param>
        /// <returns>
        /// A string with the text to use with the specified textId.
        /// </returns>
        public ILocalizedText GetLocalizedText(Enum textId)
        {
            string text = GetTextIdWithNamespace(textId);
            return GetLocalizedText(text);
        }

        /// <summary>
        /// Gets the localized text with the specified textId.
        /// </summary>
        /// <param name="textId">The text identifier.</param>
        /// <param name="defaultValue">The default value for an unspecified text id.</param>
        /// <returns>
        /// A string with the text to use with the specified textId.
        /// </returns>
        public ILocalizedText GetLocalizedText(Enum textId, string defaultValue)
        {
            string text = GetTextIdWithNamespace(textId);
            return GetLocalizedText(text, defaultValue);
        }

        /// <summary>
        /// Gets the localized text with the specified textId.
        /// </summary>
        /// <param name="textId">The text identifier.</param>
        /// <param name="placeholders">The placeholders.</param>
        /// <returns>
        /// A string with the text to use with the specified textId.
        /// </returns>
        public ILocalizedText GetLocalizedText(Enum textId, params object[] placeholders)
        {
            string text = GetTextIdWithNamespace(textId);
            return GetLocalizedText(text, placeholders);
        }

        /// <summary>
        /// Gets the localized text with the specified textId.
        /// </summary>
        /// <param name="textId">The text identifier.</param>
        /// <param name="defaultValue">The default value for an unspecified text id.</param>
        /// <param name="placeholders">The placeholders.</param>
        /// <returns>
        /// A string with the text to use with the specified textId.
        /// </returns>
        public ILocalizedText GetLocalizedText(Enum textId, string defaultValue, params object[] placeholders)
        {
            string text = GetTextIdWithNamespace(textId);
            return GetLocalizedText(text, defaultValue, placeholders);
        }

        /// <summary>
        /// Get enum textId with full namespace
        /// </summary>
        /// <param name="textId">The text identifier as enum.</param>
        /// <returns>
        /// A string with the text to use with the specified textId.
        /// </returns>
        private string GetTextIdWithNamespace(Enum textId)
        {
            // Nested enum types report their FullName with "+". For example, value Save of
            // "App.Texts+Buttons" becomes "App.Texts+Buttons.Save" and then
            // "App.Texts.Buttons.Save". Invariant formatting keeps the id the same in every
            // culture.
            var textIdWithNamespace = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", textId.GetType().FullName, textId);
            return textIdWithNamespace.Replace("+", ".");
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        /// <summary>
        ///     Event to update the ui.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">
        ///     Name of the property that has changed.
        /// </param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
