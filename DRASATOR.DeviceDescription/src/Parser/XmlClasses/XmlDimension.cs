/*
 * Defines a dimension: an ID and a name, one or more units that scale values, and an optional
 * EnumDORef attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlDimension : XmlBaseClass
    {
        /// <summary>
        /// Unit elements sit directly under the dimension, and Validate recurses into each
        /// XmlUnitItem.
        /// </summary>
        [Required]
        [XmlElement("Unit")]
        public XmlUnitItem[] Unit { get; set; }

        [Required]
        [XmlAttribute("ID")]
        public string Id { get; set; }

        [Required]
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("EnumDORef")]
        public string EnumDoRef { get; set; }
    }
}
