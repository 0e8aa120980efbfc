// Stands in for the DTM toolkit's common library (Ixmetia.Common): localization manager interface.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Ixmetia.Common.Localization
{
    public interface ILocalizationManager
    {
        CultureInfo CurrentCulture { get; }
        IReadOnlyDictionary<string, string> AvailableLanguages { get; }
        string GetResString(string resourceId, params object[] args);
        Bitmap GetResImage(string resourceId);
        Icon GetResIcon(string resourceId);
        Icon GetIconFromFilePath(string filePath);
        void UseCurrentCulture();
        void SetCurrentCulture(string cultureName);
    }
}
