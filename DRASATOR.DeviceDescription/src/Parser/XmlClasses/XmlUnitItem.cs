/*
 * One unit of a dimension: a scale factor, an offset, a decimal count, a name, and references to a
 * text and an ordinal item.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlUnitItem : XmlBaseClass
    {
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// Absent Factor and Offset attributes keep 1f and 0f, set by the base constructor, which
        /// converts the int defaults to float.
        /// </summary>
        [DefaultValue(1)]
        [XmlAttribute("Factor")]
        public float Factor { get; set; }

        [DefaultValue(0)]
        [XmlAttribute("Offset")]
        public float Offset { get; set; }

        /// <summary>
        /// Decimals must appear in the XML: Decimals="0" is accepted, but a missing attribute fails
        /// Validate through the initialized set.
        /// </summary>
        private int mDecimals;
        [Required]
        [XmlAttribute("Decimals")]
        public int Decimals
        {
            get { return mDecimals; }
            set { mDecimals = value; MarkPropertyAsInitialized(() => Decimals); }
        }

        [Required]
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("TextIDRef")]
        public string TextIdRef { get; set; }

        [XmlAttribute("OrdinalItemRef")]
        public string OrdinalItemRef { get; set; }
    }
}
