/*
 * A text entry keyed by TextId, with one LanguageText child per language;
 * XmlDeviceDescription.GetXmlTextById returns it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlTextItem : XmlBaseClass
    {
        [Required]
        [XmlElement("LanguageText")]
        public XmlLanguageTextItem[] LanguageText { get; set; }

        [XmlAttribute("TextId")]
        [Required]
        public string TextId { get; set; }
    }
}
