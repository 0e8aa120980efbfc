/*
 * Base of the menu node kinds: menu number, text reference, ids, access rights and visibility
 * dependencies. The XmlInclude list lets the XmlSerializer read and write the listed subclasses
 * wherever XmlMenuNode is the declared type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    [XmlInclude(typeof(XmlInfoNode))]
    [XmlInclude(typeof(XmlSelectionParameterNode))]
    [XmlInclude(typeof(XmlNumeralParameterNode))]
    [XmlInclude(typeof(XmlEnumParameterNode))]
    [XmlInclude(typeof(XmlStringParameterNode))]
    [XmlInclude(typeof(XmlFunctionParameterNode))]
    [XmlInclude(typeof(XmlSectionNode))]
    [XmlInclude(typeof(XmlBitMaskNode))]
    [XmlInclude(typeof(XmlNumeralArrayParameterNode))]
    public class XmlMenuNode : XmlBaseClass
    {
        [Required]
        [XmlAttribute("MenuNumber")]
        public string MenuNumber { get; set; }

        [XmlAttribute("TextIDRef")]
        public string TextIdRef { get; set; }

        /// <summary>
        /// A plain int that is not marked initialized, so a missing attribute reads as 0 and
        /// nothing checks it.
        /// </summary>
        [XmlAttribute("InternalID")]
        public int InternalId { get; set; }

        [XmlAttribute("ID")]
        public string Id { get; set; }

        /// <summary>
        /// The AccessRights element must be present; its missing attributes fall back to the
        /// defaults in XmlAccessRights.
        /// </summary>
        [XmlElement("AccessRights")]
        [Required]
        public XmlAccessRights AccessRights { get; set; }

        [XmlElement("VisibilityDependencies")]
        public XmlDependencyRefListType VisibilityDependencies { get; set; }
    }
}
