/*
 * One stage of a function, with its parameters, dependencies, number and flags for reload or reset
 * after a change. SubStage elements nest the same type, and Validate follows them to any depth.
 */
using System;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlFunctionStageNode : XmlBaseClass
    {
        [XmlElement("FunctionParameter")]
        public XmlFunctionStageFunctionParameterNode[] FunctionParameter { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// With no name given, the element is read as DependencyRefList.
        /// </summary>
        [XmlElement]
        public XmlDependencyRefListType DependencyRefList { get; set; }

        [XmlAttribute]
        public int Number { get; set; }

        [XmlAttribute]
        public bool ReloadAfterChange { get; set; }

        [XmlAttribute]
        public bool ResetAfterChange { get; set; }

        [XmlElement("SubStage")]
        public XmlFunctionStageNode[] SubStages { get; set; }
    }
}
