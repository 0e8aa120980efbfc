/*
 * A boolean parameter node with one text reference for each state; Validate requires both
 * attributes to be non-empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlBoolParameterNode : XmlParameterMenuNode
    {
        [Required]
        [XmlAttribute("TextIDRefTrue")]
        public string TextIdRefTrue { get; set; }

        [Required]
        [XmlAttribute("TextIDRefFalse")]
        public string TextIdRefFalse { get; set; }
    }
}
