using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    /// <summary>
    /// Xml selection parameter node.
    /// </summary>
    [Serializable]
    public class XmlSelectionParameterNode : XmlParameterMenuNode
    {
        /// <summary>
        /// Gets or sets the xml enumeration element nodes.
        /// </summary>
        /// <value>The xml enumeration element nodes.</value>
        [XmlElement("EnumerationElementNode")]
        public XmlEnumerationElementNode[] XmlEnumerationElementNodes
        {
            // Each EnumerationElementNode child becomes one entry, in document order. With no
            // children the array is null, not empty.
            get;
            set;
        }
    }
}
