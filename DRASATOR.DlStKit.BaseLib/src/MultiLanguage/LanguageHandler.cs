/*
 * Keeps named texts per language and version in a TextItemList, which it loads from and stores to
 * XML with XmlSerializer. Get resolves a text for a given language or the current one. In Mode 1
 * it turns a miss into a marked placeholder and writes that placeholder back into the list. Add
 * merges a second XML file into the loaded list without overwriting anything. AddLanguage seeds a
 * new language from a base language with the same ### marker, so untranslated texts stay visible.
 * Call Load before calling Store with an empty path, because Store falls back to the path that
 * Load remembered.
 */
using System;
using System.IO;

using System.Xml.Serialization;
using System.Diagnostics;

using DRASATOR.DlStKit.IBaseLib;

namespace DRASATOR.DlStKit.BaseLib.MultiLanguage
{
    /// <summary>
    /// This class may be used to provide static access to language text item lists. 
    /// </summary>
    public class LanguageHandler: IGetMultiLanguageText, ISetMultiLanguageText, IObjectFactoryUser
    {
        /// <summary>
        /// Returns 0 on success. A LanguageID of -1 is replaced by CurrentLanguageID before the
        /// lookup.
        /// </summary>
        public int Get(ref string Value, string Name, int LanguageID, string Version)
        {
            int iResult = 0;
            string strTemp = "";

            if (LanguageID == -1)
            {
                LanguageID = CurrentLanguageID;
            }

            iResult = mTextItemList.Get(ref Value, Name, LanguageID, Version);

            // In Mode 1 a failed lookup still succeeds. The value as it stands after the lookup is
            // wrapped, so "Start" becomes "###Start###". It is stored under this name, language
            // and version so later calls find it, and 0 is returned.
            if (iResult != 0)
            {
                if (Mode == 1)
                {
                    strTemp = "###" + Value + "###";
                    mTextItemList.Set(strTemp, Name, LanguageID, Version);
                    Value = strTemp;
                    iResult = 0;
                }
            }

            // The verbatim string is the four characters backslash, r, backslash, n, as they
            // appear in XML text. They are replaced with a real carriage return and line feed.
            if (Value.Contains(@"\r\n"))
            {
                strTemp = Value.Replace(@"\r\n", "\r\n");
                Value = strTemp;
            }

            return iResult;
        }
        public int Get(ref string Value, string Name, int LanguageID)
        {
            return (Get(ref Value, Name, LanguageID, null));
        }

        public int Set(string Value, string Name, int LanguageID)
        {
            return mTextItemList.Set(Value, Name, LanguageID);
        }

        public int Set(string Value, string Name, int LanguageID, string Version)
        {
            return mTextItemList.Set(Value, Name, LanguageID, Version);
        }

        protected string mXMLPath = "";
        public TextItemList mTextItemList = new TextItemList();

        /// <summary>
        /// Replaces the whole list only when the file exists and deserializes. Otherwise it returns
        /// -1 and the current list is kept. On success the path is remembered for Store.
        /// </summary>
        public int Load(string XMLPath)
        {
            int iResult = -1;
            try
            {
                if (System.IO.File.Exists(XMLPath) == true)
                {
                    mXMLPath = XMLPath;
                    TextReader oTextReader = new StreamReader(XMLPath);
                    XmlSerializer mySerializer = new XmlSerializer(typeof(TextItemList));
                    mTextItemList = (TextItemList)mySerializer.Deserialize(oTextReader);
                    oTextReader.Close();
                    iResult = 0;
                }
            }
            catch (Exception ex)
            {
                string strMsg = String.Format("{0}.Load({1}) caused an exception:\r\n{2}", ToString(), XMLPath, ex.Message);
                Trace.WriteLine(strMsg);
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// Reads another file and merges it through AddTextItemList; the remembered path is not
        /// changed. Returns -1 when the file is missing or cannot be deserialized.
        /// </summary>
        public int Add(string XMLPath)
        {
            int iResult = -1;
            try
            {
                if (System.IO.File.Exists(XMLPath) == true)
                {
                    TextItemList tmpTextItemList = new TextItemList();
                    TextReader oTextReader = new StreamReader(XMLPath);
                    XmlSerializer mySerializer = new XmlSerializer(typeof(TextItemList));
                    tmpTextItemList = (TextItemList)mySerializer.Deserialize(oTextReader);
                    oTextReader.Close();
                    AddTextItemList(tmpTextItemList);
                    iResult = 0;
                }
            }
            catch (Exception ex)
            {
                string strMsg = String.Format("{0}.Load({1}) caused an exception:\r\n{2}", ToString(), XMLPath, ex.Message);
                Trace.WriteLine(strMsg);
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// An item whose name is new is appended whole. For a name that already exists, only
        /// language entries that TextItem.Get cannot find are added, so existing texts are never
        /// overwritten. Because that lookup treats language -1 as a wildcard, an existing entry
        /// with language -1 blocks all additions for that name.
        /// </summary>
        private void AddTextItemList(TextItemList addTextItemList)
        {
            foreach (TextItem item in addTextItemList.ListOfTextItem)
            {
                TextItem tItem = mTextItemList.GetTextItem(item.Name);
                if (tItem == null)
                {
                    mTextItemList.ListOfTextItem.Add(item);
                }
                else
                {
                     foreach(LangTextItem litem in item.ListOfLangItems)
                     {
                         LangTextItem tItem1 = tItem.Get(litem.LanguageID, litem.Version);
                         if(tItem1 == null)
                         {
                            tItem.Add(litem);
                         }
                     }
                    
                }

            }
        }

        /// <summary>
        /// A null or empty path writes back to the file given to Load. FileMode.Create overwrites
        /// any existing file. Returns 0 on success or -1 on failure.
        /// </summary>
        public int Store(string XMLPath)
        {
            int iResult = -1;
            if ((XMLPath == null) || (XMLPath == ""))
            {
                XMLPath = mXMLPath;
            }
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(TextItemList));
                Stream sFStream = new FileStream(XMLPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                mySerializer.Serialize(sFStream, mTextItemList);
                sFStream.Close();
                iResult = 0;

            }
            catch (Exception ex)
            {
                string strMsg = String.Format("{0}.Load({1}) caused an exception:\r\n{2}", ToString(), XMLPath, ex.Message);
                Trace.WriteLine(strMsg);
                iResult = -1;

            }
            return iResult;
        }

        /// <summary>
        /// This method adds a new language to all existing text item list.
        /// It copies from existing list with BaseLanguageID to LanguageIDToAdd.
        /// </summary>
        /// <param name="LanguageIDToAdd"></param>
        /// <param name="BaseLanguageID"></param>
        /// <returns></returns>
        public int AddLanguage(int LanguageIDToAdd, int BaseLanguageID, string Version)
        {
            // The return value is the number of entries added, not an error code.
            int iResult = 0;
            foreach (TextItem ti in mTextItemList.ListOfTextItem)
            {
                // TextItem.Get does not compare versions, so an entry in this language with any
                // version counts as already present.
                LangTextItem li = ti.Get(LanguageIDToAdd, "");
                if (li == null)
                {
                    LangTextItem liBase = ti.Get(BaseLanguageID, "");
                    li = new LangTextItem();
                    li.LanguageID = LanguageIDToAdd;
                    li.Name = ti.Name;
                    if (liBase != null)
                    {
                        // For example, the base value "Save" gives "###Save###" and keeps the base
                        // version. Without a base entry, the marker "### ###" and the given
                        // Version are used.
                        li.Value = "###" + liBase.Value + "###";
                        li.Version = liBase.Version;
                    }
                    else
                    {
                        li.Value = "### ###";
                        li.Version = Version;
                    }
                    ti.Add(li);
                    iResult++;
                }
            }
            return iResult;
        }

        private int mCurrentLanguageID = 1031;//German
        private int mDefaultLanguageID = 1033;//English

        /// <summary>
        /// Gets or sets the ID of the current language.
        /// </summary>
        public int CurrentLanguageID
        {
            get { return mCurrentLanguageID; }
            set { mCurrentLanguageID = value; }
        }

        /// <summary>
        /// Gets or sets the ID of the default language.
        /// </summary>
        public int DefaultLanguageID
        {
            get { return mDefaultLanguageID; }
            set { mDefaultLanguageID = value; }
        }

        /// <summary>
        /// With any value other than 1, Get returns the lookup's error code unchanged and stores
        /// nothing.
        /// </summary>
        private int mMode = 1;
        /// <summary>
        /// 1: if item not found insert ### around value and return is successful.
        /// </summary>
        public int Mode
        {
            get { return mMode; }
            set { mMode = value; }
        }

        #region IObjectFactoryUser Members

        public void setIObjectFactory(IObjectFactory iObjFactory)
        {
        }

        #endregion

        #region IGetMultiLanguageText Members

        public IGetMultiLanguageText Create(string XMLPath)
        {
            IGetMultiLanguageText newLanguageHandler = null;

            return newLanguageHandler;
        }

        #endregion

        /// <summary>
        /// Orders the items by Name through TextItem.CompareTo, which also sets the order in which
        /// Store writes them.
        /// </summary>
        public void Sort()
        {
            this.mTextItemList.ListOfTextItem.Sort();
        }
    }
}
