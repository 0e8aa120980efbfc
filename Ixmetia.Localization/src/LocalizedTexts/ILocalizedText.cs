/*
 * Read-only localized text that reports changes of Text through PropertyChanged.
 */
using System.ComponentModel;

namespace Ixmetia.Localization.LocalizedTexts
{
    public interface ILocalizedText
    {
        string Text { get; }

        event PropertyChangedEventHandler PropertyChanged;
    }
}
