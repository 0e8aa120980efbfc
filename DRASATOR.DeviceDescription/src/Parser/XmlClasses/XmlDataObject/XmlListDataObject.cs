/*
 * List data object with a MaxListSize attribute and default entries collected from repeated
 * Default child elements, each read as a 16-bit unsigned value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlListDataObject : XmlDataObject
    {
        [XmlAttribute]
        public uint MaxListSize { get; set; }

        [XmlElement(ElementName = "Default")]
        public List<UInt16> DefaultElements { get; set; }
    }
}
