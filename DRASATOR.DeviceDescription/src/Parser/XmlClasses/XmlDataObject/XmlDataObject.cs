/*
 * Abstract base for every data object element read by XmlSerializer, holding the attributes all
 * kinds share: ID, name, domain, reboot flag and an internal id. The XmlInclude list names the
 * concrete subclasses, so a property typed as this base can be read when the XML marks its actual
 * type. The internalId attribute is kept as text and converted to an integer inside its setter, so
 * InternalId is filled as a side effect of deserialization.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    [XmlInclude(typeof(XmlAlertDataObject))]
    [XmlInclude(typeof(XmlBoolDataObject))]
    [XmlInclude(typeof(XmlStringDataObject))]
    [XmlInclude(typeof(XmlUInt8DataObject))]
    [XmlInclude(typeof(XmlUInt16DataObject))]
    [XmlInclude(typeof(XmlUInt32DataObject))]
    [XmlInclude(typeof(XmlInt8DataObject))]
    [XmlInclude(typeof(XmlInt16DataObject))]
    [XmlInclude(typeof(XmlInt32DataObject))]
    [XmlInclude(typeof(XmlFloat32DataObject))]
    [XmlInclude(typeof(XmlEnumDataObject))]
    [XmlInclude(typeof(XmlFunctionDataObject))]
    [XmlInclude(typeof(XmlListDataObject))]
    [XmlInclude(typeof(XmlUInt32ArrayDataObject))]
    public abstract class XmlDataObject : XmlBaseClass
    {

        /// <summary>
        /// Holds the attribute text as given, so writing the object back out reproduces the
        /// original spelling.
        /// </summary>
        private string mInternalIdString;

        /// <summary>
        /// Gets or sets the id ref.
        /// </summary>
        /// <value>The id ref.</value>
        [Required]
        [XmlAttribute("ID")]
        public string Id
        {
            get;
            set;
        }

        [Required]
        [XmlAttribute("internalId")]
        public string InternalIdString
        {
            get
            {
                return mInternalIdString;
            }
            set
            {
                mInternalIdString = value;
                // A 0x or 0X prefix selects hex: "0x1A" loses two characters, becomes "1A" and
                // parses to 26, while "26" parses as decimal 26; text that does not parse throws
                // from this setter.
                if(mInternalIdString.ToLower().StartsWith("0x"))
                    InternalId = int.Parse(mInternalIdString.Remove(0, 2), NumberStyles.AllowHexSpecifier);
                else
                    InternalId = int.Parse(mInternalIdString);
            }
        }

        /// <summary>
        /// Never read from XML itself; only the InternalIdString setter assigns it.
        /// </summary>
        [XmlIgnore]
        public int InternalId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Required]
        [XmlAttribute("name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        [XmlAttribute("domain")]
        [DefaultValue(XmlParameterDomain.Global)]
        public XmlParameterDomain Domain
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the reboot required after change.
        /// </summary>
        /// <value>The reboot required after change.</value>
        [XmlAttribute("rebootRequiredAfterChange")]
        public bool RebootRequiredAfterChange
        {
            get;
            set;
        }
    }
}
