/*
 * A language entry mapping its ID to a short name, loaded into XmlDeviceDescription's language
 * dictionary; both attributes must be non-empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlLanguageItem : XmlBaseClass
    {
        [XmlAttribute("ID")]
        [Required]
        public string Id { get; set; }

        [XmlAttribute("NameShort")]
        [Required]
        public string NameShort { get; set; }
    }
}
