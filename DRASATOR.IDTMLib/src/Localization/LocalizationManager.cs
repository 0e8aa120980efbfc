/*
 * Keeps the current language id, "en" by default, in a shared static field. LanguageLabel reads it
 * on every lookup.
 */
namespace DRASATOR.IDTMLib.Localization
{
    public class LocalizationManager
    {
        private static string mLanguageId = "en";

        public LocalizationManager()
        {
        }

        public static string LanguageId
        {
            get
            {
                return mLanguageId;
            }
            set
            {
                mLanguageId = value;
            }
        }
    }
}
