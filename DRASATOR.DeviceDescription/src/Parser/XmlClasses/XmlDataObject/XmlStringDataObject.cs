using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlStringDataObject : XmlDataObjectWithDefaultValue<string>
    {
        /// <summary>
        /// Gets or sets the length of the max.
        /// </summary>
        /// <value>The length of the max.</value>
        [Required]
        [XmlAttribute("MaxLength")]
        public int MaxLength 
        { 
            // Setting is marked so the required check sees whether MaxLength came from the XML.
            get
            {
                return mMaxLength;
            }
            set
            {
                mMaxLength = value;
                MarkPropertyAsInitialized(() => MaxLength);
            }
        }

        private int mMaxLength;
    }
}
