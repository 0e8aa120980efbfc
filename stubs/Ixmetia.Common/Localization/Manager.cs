// Stands in for the DTM toolkit's common library (Ixmetia.Common): the process-wide localization.
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace Ixmetia.Common.Localization
{
    public static class Manager
    {
        private static readonly LocalizationManager sManager = new LocalizationManager();
        private static readonly StringDictionary sAvailableLanguages = new StringDictionary();

        /// <summary>Two-letter code of the current language, e.g. "de".</summary>
        public static string Current
        {
            get { return sManager.CurrentCulture.TwoLetterISOLanguageName; }
            set { sManager.SetCurrentCulture(value); }
        }

        /// <summary>The Windows user interface language.</summary>
        public static string Default => CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;

        public static CultureInfo CurrentCulture => sManager.CurrentCulture;

        public static StringDictionary AvailableLanguages => sAvailableLanguages;

        public static void AddAvailableLanguage(string loc) => sAvailableLanguages[loc] = CultureInfo.GetCultureInfo(loc).NativeName;

        /// <summary>Makes the current language the thread's culture.</summary>
        public static void SetLocale()
        {
            Thread.CurrentThread.CurrentCulture = CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = CurrentCulture;
        }

        public static string GetResString(string fullResourceID) => sManager.GetResString(fullResourceID);

        public static string GetResString(string fullResourceID, params object[] args) => sManager.GetResString(fullResourceID, args);

        public static Icon GetResIcon(string fullResourceID) => sManager.GetResIcon(fullResourceID);

        public static Icon GetIconFromFilepath(string filepath) => sManager.GetIconFromFilePath(filepath);

        public static Image GetResImage(string fullResourceID) => GetResImage(fullResourceID, false);

        public static Image GetResImage(string fullResourceID, bool throwIfMissing)
        {
            var image = sManager.GetResImage(fullResourceID);
            if (image == null && throwIfMissing) throw new MissingManifestResourceException(fullResourceID);
            return image;
        }
    }
}
