using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    /// <summary>
    /// The default value is an ordinal string of the enumeration named by EnumerationRefID.
    /// </summary>
    [Serializable]
    public class XmlEnumDataObject : XmlDataObjectWithDefaultValue<string>
    {
        /// <summary>
        /// Gets or sets the enumeration ref id.
        /// </summary>
        /// <value>The enumeration ref id.</value>
        [Required]
        [XmlAttribute("EnumerationRefID")]
        public string EnumerationRefId { get; set; }
    }
}
