/*
 * One function parameter of a stage: a sequence of Info, NumeralParameter, SelectionParameter or
 * StringParameter elements, plus a direction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlFunctionStageFunctionParameterNode : XmlBaseClass
    {
        /// <summary>
        /// Items keep document order, and the element name picks the class; e.g.
        /// &lt;StringParameter&gt; becomes XmlStringParameterNode. Validate descends into the items
        /// that derive from XmlBaseClass.
        /// </summary>
        [XmlElement("Info", typeof(XmlInfoNode))]
        [XmlElement("NumeralParameter", typeof(XmlNumeralParameterNode))]
        [XmlElement("SelectionParameter", typeof(XmlSelectionParameterNode))]
        [XmlElement("StringParameter", typeof(XmlStringParameterNode))]
        public Object[] Items { get; set; }

        [XmlAttribute]
        public XmlFunctionStageFunctionParameterTypeDirection Direction { get; set; }
    }
}
