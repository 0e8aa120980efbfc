using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    /// <summary>
    /// Type and Priority record when they are assigned, so a base-class check can tell which
    /// required attributes were present in the XML.
    /// </summary>
    [Serializable]
    public class XmlAlertDataObject : XmlDataObject
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [Required]
        [XmlAttribute("Type")]
        public XmlAlertDataObjectType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
                // The setter runs only when the attribute is present, so a missing Type is never
                // marked, even though its value is the enum default.
                MarkPropertyAsInitialized(() => Type);
            }
        }

        private XmlAlertDataObjectType mType;
        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>The priority.</value>
        [Required]
        [XmlAttribute("Priority")]
        public int Priority
        {
            get
            {
                return mPriority;
            }
            set
            {
                mPriority = value;
                // Marks Priority as set, so a missing attribute can be told apart from an explicit
                // 0.
                MarkPropertyAsInitialized(() => Priority);
            }
        }

        private int mPriority;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is auto acknowledge.
        /// </summary>
        /// <value><c>true</c> if this instance is auto acknowledge; otherwise, <c>false</c>.</value>
        [XmlAttribute("AutoAcknowledge")]
        public bool AutoAcknowledge { get; set; }
    }
}
