/*
 * Stores texts keyed by name, language and version in a serializable list, so they can be written
 * and read back in several languages. Set creates the named entry and the language entry on
 * demand, and its return value tells whether it added or updated. Get follows the same path and
 * succeeds only for non-empty text. Name lookup is a linear, case-sensitive scan of
 * ListOfTextItem. How language and version are matched is decided by TextItem.Get.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DlStKit.Resources.Constants;

namespace DRASATOR.DlStKit.BaseLib.MultiLanguage
{
    /// <summary>
    /// TextItemList is data storage that implements IGetMultiLanguageText and ISetMultiLanguageText.
    /// </summary>
    [System.Serializable()]
    public class TextItemList : IGetMultiLanguageText, ISetMultiLanguageText
    {
        /// <summary>
        /// Set never adds a second item with an existing name, so each name appears once unless
        /// callers add to the list directly.
        /// </summary>
        public List<TextItem> ListOfTextItem = new List<TextItem>();
        public TextItemList()
        {
        }

        // IGetMultiLanguageText:
        public int Get(ref string Value, string Name, int LanguageID)
        {
            // resolve language:
            return Get(ref Value, Name, LanguageID, "");
        }
        public int Get(ref string Value, string Name, int LanguageID, string Version)
        {
            // resolve language:
            int iRet = -1;
            // get appropriate textItem:
            TextItem Item = GetTextItem(Name);
            if (Item != null)
            {
                // resolve version and languageId:
                LangTextItem LangItem = Item.Get(LanguageID, Version);
                if (LangItem != null)
                {
                    // Value is overwritten as soon as a language entry exists, even when the text
                    // is empty and -1 is returned.
                    Value = LangItem.Value;
                    if (Value.Length != 0)
                    {
                        iRet = 0;
                    }
                }
            }

            return iRet;
        }


        // ISetMultiLanguageText:
        public int Set(string Value, string Name, int LanguageID)
        {
            return Set(Value, Name, LanguageID, "0.0.0.0");
        }
        public int Set(string Value, string Name, int LanguageID, string Version)
        {
            int iRet = -1;
            // create new item if not exist:
            TextItem Item = GetTextItem(Name);
            if (Item == null)
            {
                Item = new TextItem();
                Item.Name = Name;
                ListOfTextItem.Add(Item);
            }
            LangTextItem LangItem = Item.Get(LanguageID, Version);
            if (LangItem == null)
            {
                LangItem = new LangTextItem();
                LangItem.LanguageID = LanguageID;
                LangItem.Name = Name;
                LangItem.Version = Version;
                Item.Add(LangItem);
                // Set returns 0 when it created a new language entry and 1 when it replaced the
                // text of an existing one.
                iRet = 0;
            }
            else
            {
                // update
                iRet = 1;
            }
            // Line breaks are stored escaped: "a\r\nb" is kept as the six characters a, \, r, \,
            // n, b. Get hands back this escaped form unchanged.
            LangItem.Value = Value.Replace("\r\n", "\\r\\n");

            return iRet;
        }

        // tool functions:
        public TextItem GetTextItem(string Name)
        {
            TextItem Item = null;
            foreach (TextItem it in ListOfTextItem)
            {
                // Exact, case-sensitive comparison; the first match wins.
                if (it.Name == Name)
                {
                    Item = it;
                    break;
                }
            }

            return Item;
        }
    }
}
