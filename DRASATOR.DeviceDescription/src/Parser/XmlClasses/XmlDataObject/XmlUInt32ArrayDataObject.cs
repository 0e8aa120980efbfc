/*
 * Array data object of unsigned 32-bit values: repeated Default elements give the default entries,
 * while size cap, bounds and dimension reference are plain attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlUInt32ArrayDataObject : XmlDataObject
    {
        [XmlElement(ElementName = "Default")]
        public List<uint> DefaultArrayElements { get; set; }

        [XmlAttribute]
        public uint MaxArraySize { get; set; }

        [XmlAttribute]
        public uint MinValue { get; set; }

        [XmlAttribute]
        public uint MaxValue { get; set; }

        [XmlAttribute]
        public string DimensionRef { get; set; }
    }
}
