/*
 * One named dependency definition: an ID, repeated Condition elements and the logic that combines
 * them.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies
{
    [Serializable]
    public class XmlDependencyType : XmlBaseClass
    {
        [XmlElement("Condition")]
        public XmlConditionItemType[] Conditions { get; set; }

        [XmlAttribute("ID", DataType = "ID")]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// An absent Logic attribute leaves the enum's zero value.
        /// </summary>
        [XmlAttribute]
        public XmlDependencyLogicType Logic { get; set; }
    }
}
