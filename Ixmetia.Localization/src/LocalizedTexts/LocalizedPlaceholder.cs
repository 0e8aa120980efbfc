/*
 * Localized text that fills the format items of the resolved text with the stored placeholder
 * values. Format errors are not thrown; the error message itself becomes the text.
 */
using System;
using System.Diagnostics;
using Localization;

namespace Ixmetia.Localization.LocalizedTexts
{
    /// <summary>
    /// Provides text-id and text in selected language.
    /// Contains the placeholders.
    /// </summary>
    public class LocalizedPlaceholder : LocalizedTextBase, ILocalizedText
    {
        private readonly object[] _placeholders;

        public LocalizedPlaceholder(string textId, ILocalizer localizer, params object[] placeholders)
            : base(textId, localizer)
        {
            _placeholders = placeholders;
            // Runs only after _placeholders is set, because GetTextFromValue reads it.
            UpdateText();
        }

        protected override string GetTextFromValue(string value)
        {
            var numberOfPlaceholders = 0;
            try
            {
                numberOfPlaceholders = _placeholders == null ? 0 : _placeholders.Length;
                // With no placeholders the text is returned unchanged, braces included; "Hello
                // {0}" with one placeholder "Ann" gives "Hello Ann", while "{1}" with only one
                // value throws FormatException.
                return numberOfPlaceholders == 0 ? value : String.Format(value, _placeholders);
            }
            catch (FormatException)
            {
                var errorMessage = String.Format(ErrorText.ErrorMessageNotEnoughPlaceholders, Id, numberOfPlaceholders, value);
                Debug.Assert(true, errorMessage);
                return errorMessage;
            }
            catch (Exception)
            {
                var errorMessage = String.Format(ErrorText.ErrorMessageCommonErrorWhileSetPlaceholders, Id, value, _placeholders);
                Debug.Assert(true, errorMessage);
                return errorMessage;
            }
        }
    }
}
