namespace DRASATOR.DlStKit.BaseLib.MultiLanguage
{
    /// <summary>
    /// Reads a text by name and language (and version); returns 0 when found.
    /// </summary>
    public interface IGetMultiLanguageText
    {
        int Get(ref string Value, string Name, int LanguageID);
        int Get(ref string Value, string Name, int LanguageID, string Version);
    }

    /// <summary>
    /// Stores a text by name and language (and version).
    /// </summary>
    public interface ISetMultiLanguageText
    {
        int Set(string Value, string Name, int LanguageID);
        int Set(string Value, string Name, int LanguageID, string Version);
    }
}
