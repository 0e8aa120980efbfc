/*
 * One dependency condition: a parameter data object named by IDREF, a comparison type and a single
 * compare item.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies
{
    [Serializable]
    public class XmlConditionItemType : XmlBaseClass
    {
        /// <summary>
        /// XmlChoiceIdentifier ties the four element names to one property: on read, the name found
        /// goes into ItemElementName and CompareItem gets a string, or a float for CompValue; on
        /// write, ItemElementName picks the element name and must match the value's type.
        /// </summary>
        [XmlElement(DataType = "normalizedString", ElementName = "CompBitMask", Type = typeof(string))]
        [XmlElement(DataType = "IDREF", ElementName = "CompOrdinalRef", Type = typeof(string))]
        [XmlElement(DataType = "IDREF", ElementName = "CompParameterDORef", Type = typeof(string))]
        [XmlElement(ElementName = "CompValue", Type = typeof(float))]
        [XmlChoiceIdentifier(MemberName = "ItemElementName")]
        public object CompareItem { get; set; }

        [XmlAttribute]
        public ItemChoiceType ItemElementName { get; set; }

        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute(DataType = "IDREF")]
        public string ParameterDORef { get; set; }

        [XmlAttribute]
        public XmlConditionComparisonType CompType { get; set; }
    }
}
