/*
 * One ordinal of an enumeration, keyed by ID, with its integer value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlEnumerationOrdinalItem : XmlBaseClass
    {
        [Required]
        [XmlAttribute("ID")]
        public string Id { get; set; }

        /// <summary>
        /// The setter records the property, so Validate can tell an Ordinal="0" in the XML from a
        /// missing attribute.
        /// </summary>
        private int mOrdinal;
        [Required]
        [XmlAttribute("Ordinal")]
        public int Ordinal
        {
            get { return mOrdinal; }
            set { mOrdinal = value; MarkPropertyAsInitialized(() => Ordinal); }
        }
    }
}
