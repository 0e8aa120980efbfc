using System;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies;
using System.ComponentModel.DataAnnotations;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    /// <summary>
    /// Xml menu parameter node.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(XmlSelectionParameterNode))]
    [XmlInclude(typeof(XmlNumeralParameterNode))]
    [XmlInclude(typeof(XmlEnumParameterNode))]
    [XmlInclude(typeof(XmlStringParameterNode))]
    [XmlInclude(typeof(XmlBoolParameterNode))]
    [XmlInclude(typeof(XmlFunctionParameterNode))]
    [XmlInclude(typeof(XmlNumeralArrayParameterNode))]
    public abstract class XmlParameterMenuNode : XmlMenuNode
    {
        /// <summary>
        /// The paramter id ref.
        /// </summary>
        [Required]
        [XmlAttribute("ParameterIDRef")]
        public string ParameterIdRef { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu.XmlMenuNode"/> reload after change.
        /// </summary>
        /// <value><c>true</c> if reload after change; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        public bool ReloadAfterChange { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu.XmlMenuNode"/> reset after change.
        /// </summary>
        /// <value><c>true</c> if reset after change; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        public bool ResetAfterChange { get; set; }
        /// <summary>
        /// Gets or sets the write dependencies.
        /// </summary>
        /// <value>The write dependencies.</value>
        [XmlElement("WriteDependencies")]
        public XmlDependencyRefListType WriteDependencies { get; set; }
    }
}
