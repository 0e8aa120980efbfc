using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    /// <summary>
    /// Xml view node.
    /// </summary>
    [Serializable]
    public class XmlViewNode : XmlMenuNode, ILinkedDTMFunction
    {
        #region ILinkedDTMFunction Members

        /// <summary>
        /// Gets or sets the linked DTM function.
        /// </summary>
        /// <value>The linked DTM function.</value>
        [XmlAttribute("LinkDTMFunction")]
        public string LinkedDTMFunction
        {
            // The XML attribute is named "LinkDTMFunction", not the property name; renaming either
            // side breaks reading of existing files.
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Gets or sets the type of the xml view node.
        /// </summary>
        /// <value>The type of the xml view node.</value>
        [XmlAttribute("ViewType")]
        public XmlViewNodeType XmlViewNodeType
        {
            // Bound to the "ViewType" attribute; the enum member names must match the attribute
            // text exactly, or deserialization fails.
            get;
            set;
        }
    }
}
