/*
 * List of IDREF references to dependency definitions, plus an optional logic attribute.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies
{
    [Serializable]
    public class XmlDependencyRefListType : XmlBaseClass
    {
        [XmlElement("DependencyRef", DataType = "IDREF")]
        public string[] DependencyRefs { get; set; }

        [XmlAttribute]
        public XmlDependencyLogicType DependencyLogic { get; set; }

        /// <summary>
        /// By the XmlSerializer Specified convention, true means DependencyLogic was present; false
        /// leaves it out on write.
        /// </summary>
        [XmlIgnore]
        public bool DependencyLogicSpecified { get; set; }
    }
}
