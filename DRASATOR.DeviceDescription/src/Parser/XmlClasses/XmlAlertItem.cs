/*
 * Maps one alert element's XML attributes onto string properties that XmlSerializer fills in.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlAlertItem : XmlBaseClass
    {
        [XmlAttribute]
        [Required]
        public string Name { get; set; }

        [XmlAttribute]
        public string ErrorCode { get; set; }

        /// <summary>
        /// XmlSerializer ignores Required, so a missing attribute leaves this null unless a
        /// DataAnnotations validator checks it.
        /// </summary>
        [Required]
        [XmlAttribute(AttributeName = "AlertObjectRef")]
        public string AlertObjectRef { get; set; }

        [XmlAttribute(AttributeName = "TextIDRef")]
        public string TextIdRef { get; set; }
    }
}
