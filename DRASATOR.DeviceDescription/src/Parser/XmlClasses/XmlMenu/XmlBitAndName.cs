/*
 * Describes one bit of a bit mask by its zero-based index, with a text reference, a name and an
 * inversion flag. The class does not derive from XmlBaseClass, so Validate does not descend into
 * it and the reflection-based defaults are not applied; Inverted is false when absent all the
 * same.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlBitAndName
    {
        [XmlAttribute]
        public int IndexZeroBased { get; set; }

        [XmlAttribute("TextIDRef", DataType = "IDREF")]
        public string TextIdRef { get; set; }

        [XmlAttribute]
        [System.ComponentModel.DefaultValue(false)]
        public bool Inverted { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }
}
