using Localization;

namespace Ixmetia.Localization.LocalizedTexts
{
    /// <summary>
    /// Provides text-id and text in selected language.
    /// </summary>
    public class LocalizedText : LocalizedTextBase, ILocalizedText
    {
        /// <summary>
        /// This adds nothing to LocalizedTextBase. Use LocalizedPlaceholder for texts with {n}
        /// slots.
        /// </summary>
        public LocalizedText(string textId, ILocalizer localizer)
            : base(textId, localizer)
        {
        }
    }
}
