/*
 * Holds one named text and its entries per language in ListOfLangItems, in a shape XmlSerializer
 * can read and write. Lookups scan that list and return the first match, and instances sort by
 * Name.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.Globalization;

namespace DRASATOR.DlStKit.BaseLib.MultiLanguage
{
    /// <summary>
    /// This class is used for XML sterilization of the TextItem Object
    /// </summary>
    [Serializable]
    public class TextItem: IComparable
    {
        /// <summary>
        /// Name to identity the item.
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        private string mName = "";

        /// <summary>
        /// Get text item for given language.
        /// </summary>
        /// <param name="LanguageId"></param>
        /// <returns></returns>
        public LangTextItem Get(int LanguageID, string Version)
        {
            LangTextItem item = null;
            foreach (LangTextItem litem in ListOfLangItems)
            {
                // An entry matches its own language. Every entry matches when LanguageID is -1,
                // and an entry stored with language -1 matches every request. Version is never
                // compared, so the first match in list order is returned.
                if ((litem.LanguageID == LanguageID)||(LanguageID == -1)||(litem.LanguageID == -1))
                {
                    item = litem;
                    break;
                }
            }
            return item;
        }

        public LangTextItem Get(string strLanguage, string Version)
        {
            LangTextItem item = null;
            // Converts a culture name to its LCID, for example "de-DE" to 1031, then uses the
            // numeric lookup.
            CultureInfo ci = CultureInfo.GetCultureInfo(strLanguage);
            if(ci != null)
            {
                item = Get(ci.LCID, Version);
            }
            return item;
        }

        /// <summary>
        /// Appends without checking for duplicates and always returns 0.
        /// </summary>
        public int Add(LangTextItem Item)
        {
            int iResult = 0;
            ListOfLangItems.Add(Item);
            return iResult;
        }

        public int Add(string Name, string Text, int LanguageId, string Version)
        {
            int iResult = 0;
            LangTextItem item = new LangTextItem();
            if (item != null)
            {
                item.Name = Name;
                item.Value = Text;
                item.LanguageID = LanguageId;
                item.Version = Version;
                iResult = Add(item);
            }
            return iResult;
        }

        
        /// <summary>
        /// Compares names with string.CompareTo, which is culture-sensitive. A null or non-TextItem
        /// argument compares as equal.
        /// </summary>
        public int CompareTo(Object obj)
        {
            int iResult = 0;
            TextItem cobj = obj as TextItem;
            if (cobj != null)
            {
                iResult = this.Name.CompareTo(cobj.Name);
            }
            return iResult;
        }
        

        public List<LangTextItem> ListOfLangItems = new List<LangTextItem>();
    }
}
