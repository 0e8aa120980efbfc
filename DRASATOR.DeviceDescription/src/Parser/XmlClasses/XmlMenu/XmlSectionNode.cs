/*
 * Menu section whose children are read into the Items array in document order; each child
 * element's name picks the node class it becomes, and Section children recurse into nested
 * sections.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    /// <summary>
    /// Xml menu section node.
    /// </summary>
    [Serializable]
    public class XmlSectionNode : XmlMenuNode
    {
        /// <summary>
        /// Gets or sets the sub nodes.
        /// </summary>
        /// <value>The sub nodes.</value>
        [XmlElement("NumeralParameter", typeof(XmlNumeralParameterNode))]
        [XmlElement("Section", typeof(XmlSectionNode))]
        [XmlElement("SelectionParameter", typeof(XmlSelectionParameterNode))]
        [XmlElement("StringParameter", typeof(XmlStringParameterNode))]
        [XmlElement("BoolNode", typeof(XmlBoolParameterNode))]
        [XmlElement("Function", typeof(XmlFunctionParameterNode))]
        [XmlElement("ViewNode", typeof(XmlViewNode))]
        [XmlElement("MultipleViewNodeList", typeof(XmlMultipleListViewNode))]
        [XmlElement("BitMaskNode", typeof(XmlBitMaskNode))]
        [XmlElement("NumeralArrayParameter", typeof(XmlNumeralArrayParameterNode))]
        public object[] Items 
        { 
            // Callers must check each entry's type; elements with names outside this mapping are
            // not added.
            get;
            set;
        }
    }
}
