/*
 * Root of a document, bound to the DeviceDescription element in its XML namespace. After
 * deserializing, call Validate and then Init. Init builds id lookups for languages, texts,
 * enumerations and enumeration ordinals, and picks the menu. Each getter throws
 * InvalidOperationException while its structure is not built, and ArgumentException for an unknown
 * id. Init relies on the [Required] arrays being non-null, which Validate ensures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    [System.Xml.Serialization.XmlRoot(Namespace = "http://www.drasator.com/DDF2", ElementName = "DeviceDescription")]
    public class XmlDeviceDescription : XmlBaseClass
    {
        /// <summary>
        /// Stays null when no module has a menu, so GetXmlMenu throws the "not initialized" error
        /// even after Init.
        /// </summary>
        private XmlMenu.XmlMenu mXmlMenu;
        private Dictionary<string, XmlTextItem> mText;
        /// <summary>
        /// Maps a language ID to its NameShort.
        /// </summary>
        private Dictionary<string, string> mLanguage;
        private Dictionary<string, XmlEnumerationItem> mEnumeration;
        /// <summary>
        /// Holds ordinals from all enumerations in one dictionary, so an ordinal Id must be unique
        /// across every enumeration; a repeat makes Init throw ArgumentException from
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<string, XmlEnumerationOrdinalItem> mEnumerationOrdinals;

        [Required]
        [System.Xml.Serialization.XmlArrayItem("Text")]
        public XmlTextItem[] Texts { get; set; }

        [Required]
        [System.Xml.Serialization.XmlElement("Definitions")]
        public XmlDeviceDefinitions Definitions { get; set; }

        [Required]
        [System.Xml.Serialization.XmlElement("Device")]
        public XmlDevice[] Device { get; set; }

        [Required]
        [System.Xml.Serialization.XmlArrayItem("Language")]
        public XmlLanguageItem[] Languages { get; set; }

        [System.Xml.Serialization.XmlElement("Version")]
        [Required]
        public XmlVersion Version { get; set; }

        /// <summary>
        /// If one step throws, for example on a duplicate id, the later structures are never built
        /// and their getters keep throwing InvalidOperationException. Calling Init again rebuilds
        /// every dictionary.
        /// </summary>
        public void Init()
        {
            this.InitLanguages();
            this.InitTexts();
            this.InitEnumerations();
            this.InitXmlDevices();
        }

        /// <summary>
        /// A null id throws ArgumentNullException from the dictionary before the not-found case is
        /// reached.
        /// </summary>
        public string GetLanguageShortNameById(string id)
        {
            if (this.mLanguage == null)
            {
                throw new InvalidOperationException("Internal structures not initialized. Call 'Init' before access them.");
            }

            if (this.mLanguage.ContainsKey(id))
            {
                return this.mLanguage[id];
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Language with ID '{0}' not found.", id));
        }

        /// <summary>
        /// For example, GetXmlTextById("T1") returns the XmlTextItem whose TextId attribute was
        /// "T1".
        /// </summary>
        public XmlTextItem GetXmlTextById(string id)
        {
            if (this.mText == null)
            {
                throw new InvalidOperationException("Internal structures not initialized. Call 'Init' before access them.");
            }

            if (this.mText.ContainsKey(id))
            {
                return this.mText[id];
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Text by TextId '{0}' not found", id));
        }

        public XmlEnumerationItem GetXmlEnumerationItemById(string id)
        {
            if (this.mEnumeration == null)
            {
                throw new InvalidOperationException("Internal structures not initialized. Call 'Init' before access them.");
            }

            if (this.mEnumeration.ContainsKey(id))
            {
                return this.mEnumeration[id];
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "XmlEnumerationItem by Id '{0}' not found", id));
        }

        /// <summary>
        /// Looks up by the ordinal item's Id attribute, not by its Ordinal number.
        /// </summary>
        public XmlEnumerationOrdinalItem GetXmlEnumerationOrdinalItemById(string id)
        {
            if (this.mEnumerationOrdinals == null)
            {
                throw new InvalidOperationException("Internal structures not initialized. Call 'Init' before access them.");
            }

            if (this.mEnumerationOrdinals.ContainsKey(id))
            {
                return this.mEnumerationOrdinals[id];
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "XmlEnumerationOrdinalItem by Id '{0}' not found", id));
        }

        public XmlMenu.XmlMenu GetXmlMenu()
        {
            if (this.mXmlMenu == null)
            {
                throw new InvalidOperationException("Internal structures not initialized. Call 'Init' before access them.");
            }

            return this.mXmlMenu;
        }

        private void InitLanguages()
        {
            this.mLanguage = new Dictionary<string, string>();

            // A duplicate language Id throws ArgumentException and stops Init.
            foreach (var item in this.Languages)
            {
                this.mLanguage.Add(item.Id, item.NameShort);
            }
        }

        private void InitTexts()
        {
            this.mText = new Dictionary<string, XmlTextItem>();

            // A duplicate TextId throws ArgumentException and stops Init.
            foreach (var item in this.Texts)
            {
                this.mText.Add(item.TextId, item);
            }
        }

        private void InitEnumerations()
        {
            this.mEnumeration = new Dictionary<string, XmlEnumerationItem>();
            this.mEnumerationOrdinals = new Dictionary<string, XmlEnumerationOrdinalItem>();

            // Enumerations is not Required, so a missing Enumerations element leaves both
            // dictionaries empty.
            if (this.Definitions.Enumerations == null)
            {
                return;
            }

            foreach (var item in this.Definitions.Enumerations)
            {
                this.mEnumeration.Add(item.Id, item);

                // Item is [Required] on XmlEnumerationItem, so after Validate it is never null;
                // this check lets Init also run on an unvalidated graph.
                if (item.Item == null)
                {
                    continue;
                }

                foreach (var subItem in item.Item)
                {
                    this.mEnumerationOrdinals.Add(subItem.Id, subItem);
                }
            }
        }

        // Changes to other devices than device 1 will not be part of the final specification yet
        private void InitXmlDevices()
        {
            // Devices and modules are searched in document order; e.g. if device 1 has no menu and
            // device 2 does, device 2's menu is used.
            foreach (var item in this.Device)
            {
                foreach (var module in item.Module)
                {
                    if (module.Menu != null)
                    {
                        this.mXmlMenu = module.Menu;
                        return;
                    }
                }
            }
        }
    }
}
