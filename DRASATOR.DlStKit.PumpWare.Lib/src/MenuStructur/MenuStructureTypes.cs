/*
 * Maps the menu structure XML for XmlSerializer. The root menustructure holds the selection
 * enumerations under definition and the menu tree as nested sections that end in menu items with
 * access channel and parameter elements. XmlAttribute fields read attributes, unmarked fields read
 * child elements of the same name, and the object[] Items fields take mixed child elements in
 * document order, so readers must test each item's type.
 */
using System.Xml.Serialization;

namespace DRASATOR.DlStKit.PumpWare.Lib.MenuStructur
{
    // The device description (menu structure) XML as MenuStructureHandler reads it; the enums
    // are in MenuStructureHandlerXMLSerializerREADONLY.cs.

    [XmlRoot("menustructure")]
    public class menustructureType
    {
        public definitionType definition;
        /// <summary>
        /// XmlArrayItem expects a wrapping menutree element whose mainSection children fill the
        /// array.
        /// </summary>
        [XmlArrayItem("mainSection")]
        public menutreeTypeMainSection[] menutree;
    }

    public class definitionType
    {
        [XmlArrayItem("selection")]
        public enumerationsTypeSelection[] enumerations;
    }

    public class enumerationsTypeSelection
    {
        [XmlAttribute] public string id;
        [XmlAttribute] public enumerationsTypeSelectionReference reference;
        [XmlElement("item")] public enumerationsTypeSelectionItem[] Item;
    }

    public class enumerationsTypeSelectionItem
    {
        [XmlAttribute] public string name;
        [XmlAttribute] public string ordinal;
        [XmlAttribute] public string sapValue;
        [XmlAttribute] public bool @default;
        [XmlElement("languageText")] public languageTextType[] languageText;
    }

    public class languageTextType
    {
        [XmlAttribute] public languageId language;
        public string displayText;
        public string helpText;
    }

    public class menutreeTypeMainSection
    {
        [XmlElement("section", typeof(menuMainSectionTypeSection))]
        public object[] Items;
    }

    public class menuMainSectionTypeSection
    {
        /// <summary>
        /// A mainSection may nest inside a section of this type, but a section child becomes
        /// menuSectionType, which holds only menu items and further sections.
        /// </summary>
        [XmlElement("menuItem", typeof(menuItemType))]
        [XmlElement("mainSection", typeof(menuMainSectionTypeSection))]
        [XmlElement("section", typeof(menuSectionType))]
        public object[] Items;
    }

    public class menuSectionType
    {
        [XmlElement("menuItem", typeof(menuItemType))]
        [XmlElement("section", typeof(menuSectionType))]
        public object[] Items;
    }

    public class menuItemType
    {
        [XmlAttribute] public string devType;
        [XmlElement("languageText")] public languageTextType[] languageText;
        /// <summary>
        /// A menu item's access channel and parameter elements share this one array.
        /// </summary>
        [XmlElement("accessChannel", typeof(menuItemTypeAccessChannel))]
        [XmlElement("selectionParameter", typeof(selectionParameterType))]
        [XmlElement("numeralParameter", typeof(numeralParameterType))]
        public object[] Items;
    }

    public class menuItemTypeAccessChannel
    {
        public menuItemTypeAccessChannelAccessInternal accessInternal;
    }

    public class menuItemTypeAccessChannelAccessInternal
    {
        [XmlAttribute] public string internalId;
        [XmlAttribute] public string sapToken;
        /// <summary>
        /// Enum attributes need a value matching an enum member's XML name, or deserialization
        /// fails.
        /// </summary>
        [XmlAttribute] public CType cType;
        [XmlAttribute] public string mapToVariable;
        [XmlAttribute] public menuItemTypeAccessChannelAccessInternalCfgInput cfgInput;
    }

    public class selectionParameterType
    {
        [XmlAttribute] public string selectionName;
        [XmlElement("factoryValue")] public string[] factoryValue;
    }

    public class numeralParameterType
    {
        [XmlElement("factoryValue")] public string[] factoryValue;
    }
}
