using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    /// <summary>
    /// Does not derive from XmlBaseClass, so Validate never reaches it and its Required attributes
    /// are not checked.
    /// </summary>
    [Serializable]
    public class XmlAlertItem
    {
        [XmlAttribute]
        [Required]
        public string Name { get; set; }

        [XmlAttribute]
        public string ErrorCode { get; set; }

        /// <summary>
        /// Required only takes effect on types derived from XmlBaseClass.
        /// </summary>
        [Required]
        [XmlAttribute(AttributeName = "AlertObjectRef")]
        public string AlertObjectRef { get; set; }

        [XmlAttribute(AttributeName = "TextIDRef")]
        public string TextIdRef { get; set; }
    }
}
