/*
 * Holds the Version element's string attribute. It does not derive from XmlBaseClass, so Validate
 * only checks that the element is present.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlVersion
    {
        [XmlAttribute]
        public string Version { get; set; }
    }
}
