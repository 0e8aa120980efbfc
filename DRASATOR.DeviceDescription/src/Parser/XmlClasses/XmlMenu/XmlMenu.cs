/*
 * The menu of a module, made of Section elements; XmlDeviceDescription.GetXmlMenu returns the
 * first one found.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlMenu : XmlBaseClass
    {
        [XmlElement("Section")]
        public XmlSectionNode[] Items { get; set; }
    }
}
