using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    /// <summary>
    /// Min and max use the value type T, so an XML value out of T's range makes deserialization
    /// fail.
    /// </summary>
    public abstract class XmlNumberDataObject<T> : XmlDataObjectWithDefaultValue<T>
    {
        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        /// <value>The max value.</value>
        [Required]
        [DefaultValue(0)]
        [XmlAttribute("MaxValue")]
        public T MaxValue 
        { 
            get 
            { 
                return mMaxValue;
            }
            set 
            {
                mMaxValue = value;
                // DefaultValue(0) makes XmlSerializer omit a zero maximum when writing; reading it
                // back without the attribute leaves the property unmarked, so the required check
                // may fail.
                MarkPropertyAsInitialized(() => MaxValue); 
            }
        }
        /// <summary>
        /// Gets or sets the min value.
        /// </summary>
        /// <value>The min value.</value>
        [Required]
        [DefaultValue(0)]
        [XmlAttribute("MinValue")]
        public T MinValue
        {
            get
            {
                return mMinValue;
            }
            set
            {
                mMinValue = value;
                // Same as MaxValue: a zero minimum is omitted on write and unmarked on read.
                MarkPropertyAsInitialized(() => MinValue);
            }
        }

        /// <summary>
        /// Gets or sets the dimension ref.
        /// </summary>
        /// <value>The dimension ref.</value>
        [XmlAttribute("DimensionRef")]
        public string DimensionRef { get; set; }

        private T mMaxValue;
        private T mMinValue;
    }
}
