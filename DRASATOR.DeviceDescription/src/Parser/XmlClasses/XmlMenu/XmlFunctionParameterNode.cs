/*
 * A function parameter node that names a function through LinkDTMFunction and lists its stages in
 * document order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlFunctionParameterNode : XmlParameterMenuNode, ILinkedDTMFunction
    {
        [XmlAttribute("LinkDTMFunction")]
        public string LinkedDTMFunction { get; set; }

        [XmlElement("Stage")]
        public XmlFunctionStageNode[] Stages { get; set; }

        /// <summary>
        /// Read on its own from the NumberOfStages attribute; nothing here compares it with the
        /// number of Stage elements.
        /// </summary>
        [XmlAttribute]
        public int NumberOfStages { get; set; }
    }
}
