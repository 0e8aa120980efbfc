/*
 * Links one enumeration entry in a menu to an ordinal, a text and a string data object, with
 * visibility dependencies and how to combine them. The class does not derive from XmlBaseClass, so
 * Validate does not descend into it.
 */
using System;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlEnumerationElementNode
    {
        [XmlElement("VisibilityDependencies")]
        public XmlDependencyRefListType VisibilityDependencies { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("OrdinalRef")]
        public string OrdinalRef { get; set; }

        [XmlAttribute("TextIDRef")]
        public string TextIdRef { get; set; }

        [XmlAttribute("StringDOIDRef")]
        public string StringDOIdRef { get; set; }

        /// <summary>
        /// An absent attribute leaves the enum's zero value.
        /// </summary>
        [XmlAttribute]
        public XmlDependencyLogicType DependencyLogic { get; set; }
    }
}
