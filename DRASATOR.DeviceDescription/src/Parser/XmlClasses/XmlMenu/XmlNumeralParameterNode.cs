using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    /// <summary>
    /// Numeral parameter node.
    /// </summary>
    [Serializable]
    public class XmlNumeralParameterNode : XmlParameterMenuNode
    {
        /// <summary>
        /// Gets or sets the min parameter ref.
        /// </summary>
        /// <value>The min data object ref.</value>
        [XmlAttribute("MinParameterRef")]
        public string MinParameterRef { get; set; }
        /// <summary>
        /// Gets or sets the max parameter ref.
        /// </summary>
        /// <value>The max parameter ref.</value>
        [XmlAttribute("MaxParameterRef")]
        public string MaxParameterRef { get; set; }
        /// <summary>
        /// Gets or sets the min value.
        /// </summary>
        /// <value>The min value.</value>
        [XmlAttribute]
        public string MinValue { get; set; }
        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        /// <value>The max value.</value>
        [XmlAttribute]
        public string MaxValue { get; set; }
        /// <summary>
        /// Gets or sets the conversion ref.
        /// </summary>
        /// <value>The conversion ref.</value>
        [XmlAttribute("ConversionRef", DataType = "IDREF")]
        public string ConversionRef { get; set; }
        /// <summary>
        /// Gets or sets the additional decimals.
        /// </summary>
        /// <value>The additional decimals.</value>
        [XmlAttribute("AdditionalDecimals")]
        [DefaultValue(0)]
        public int AdditionalDecimals { get; set; }
        /// <summary>
        /// Gets or sets the display digits at all.
        /// </summary>
        /// <value>The display digits at all.</value>
        [XmlAttribute("DisplayDigitsAtAll")]
        public int DisplayDigitsAtAll
        {
            // A value of 0 is written out like any other, since this property carries no
            // DefaultValue attribute, unlike AdditionalDecimals.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the display as.
        /// </summary>
        /// <value>The display as.</value>
        [XmlAttribute("DisplayAs")]
        [DefaultValue(XmlDisplayFormatType.Decimal)]
        public XmlDisplayFormatType DisplayAs
        {
            // Because of the DefaultValue attribute, XmlSerializer leaves out the attribute when
            // the value is Decimal, and a missing attribute reads back as Decimal.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the unit selection ref.
        /// </summary>
        /// <value>The unit selection ref.</value>
        [XmlAttribute]
        public string UnitSelectionRef
        {
            // Plain string with no IDREF data type, so XmlSerializer does not check this reference
            // against the IDs in the document.
            get;
            set;
        }
    }
}
