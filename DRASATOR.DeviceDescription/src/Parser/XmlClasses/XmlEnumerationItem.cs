/*
 * Defines an enumeration with its ordinal items; XmlDeviceDescription indexes the enumeration by
 * Id and each Item by its own Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlEnumerationItem : XmlBaseClass
    {
        [XmlAttribute("ID")]
        [Required]
        public string Id { get; set; }

        [Required]
        [XmlAttribute]
        public string Name { get; set; }

        [Required]
        [XmlElement(ElementName = "Item")]
        public XmlEnumerationOrdinalItem[] Item { get; set; }
    }
}
