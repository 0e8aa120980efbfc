/*
 * A numeral parameter node for arrays, adding only DisplayType; a missing attribute leaves the
 * enum's zero value.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlNumeralArrayParameterNode : XmlNumeralParameterNode
    {
        [XmlAttribute]
        public XmlNumeralArrayParameterDisplayType DisplayType { get; set; }
    }
}
