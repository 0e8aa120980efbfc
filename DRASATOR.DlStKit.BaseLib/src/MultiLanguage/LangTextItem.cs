using System;

namespace DRASATOR.DlStKit.BaseLib.MultiLanguage
{
    /// <summary>
    /// One text of a TextItem in one language and version (XML serialized).
    /// </summary>
    [Serializable]
    public class LangTextItem
    {
        public string Name = "";
        public string Value = "";
        public int LanguageID = -1;
        public string Version = "";
    }
}
