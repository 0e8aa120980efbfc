/*
 * A numeral parameter node shown as named bits; the BitAndName items sit inside a
 * BitAndNameCollection wrapper element.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlBitMaskNode : XmlNumeralParameterNode
    {
        [XmlArrayItem("BitAndName")]
        public XmlBitAndName[] BitAndNameCollection { get; set; }
    }
}
