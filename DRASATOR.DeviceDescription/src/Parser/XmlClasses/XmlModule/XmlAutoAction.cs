/*
 * An automatic action: the function to execute, its execution dependencies, a name and the trigger
 * type.
 */
using System;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlModule
{
    [Serializable]
    public class XmlAutoAction : XmlBaseClass
    {
        [XmlElement]
        public XmlDependencyRefListType ExecutionDependencies { get; set; }
        /// <summary>
        /// Read from the text of an ExecuteFunction child element rather than from an attribute, as
        /// an IDREF string.
        /// </summary>
        [XmlElement(DataType = "IDREF")]
        public string ExecuteFunction { get; set; }
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public XmlExecutionTriggerType ExecutionTriggerType { get; set; }
    }
}
