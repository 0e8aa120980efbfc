/*
 * A menu node that shows the info text referenced by InfoTextIDRef.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlInfoNode : XmlMenuNode
    {
        [XmlAttribute("InfoTextIDRef", DataType = "IDREF")]
        public string InfoTextIdRef { get; set; }
    }
}
