/*
 * Generic base that adds a DefaultValue attribute of type T, which XmlSerializer converts from
 * text for each subclass's T; every assignment is also recorded through MarkPropertyAsInitialized.
 */
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    public abstract class XmlDataObjectWithDefaultValue<T> : XmlDataObject
    {
        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>The default value.</value>
        [NotNullRequired]
        [XmlAttribute("DefaultValue")]
        public T DefaultValue
        {
            get
            {
                return mDefaultValue;
            }
            set
            {
                mDefaultValue = value;
                MarkPropertyAsInitialized(() => DefaultValue);
            }
        }

        private T mDefaultValue;
    }
}
