using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    /// <summary>
    /// Both labels are text ID references rather than literal text; each is marked when set, so
    /// missing ones can be detected.
    /// </summary>
    [Serializable]
    public class XmlBoolDataObject : XmlDataObjectWithDefaultValue<bool>
    {
        /// <summary>
        /// Gets or sets the text id ref false.
        /// </summary>
        /// <value>The text id ref false.</value>
        [XmlAttribute("TextIDRefFalse")]
        public string TextIdRefFalse
        {
            get
            {
                return mTextIdRefFalse;
            }
            set
            {
                mTextIdRefFalse = value;
                // Recorded only when the TextIDRefFalse attribute exists in the XML.
                MarkPropertyAsInitialized(() => TextIdRefFalse);
            }
        }

        private string mTextIdRefFalse;

        /// <summary>
        /// Gets or sets the text id ref true.
        /// </summary>
        /// <value>The text id ref true.</value>
        [XmlAttribute("TextIDRefTrue")]
        public string TextIdRefTrue
        {
            get
            {
                return mTextIdRefTrue;
            }
            set
            {
                mTextIdRefTrue = value;
                // Recorded only when the TextIDRefTrue attribute exists in the XML.
                MarkPropertyAsInitialized(() => TextIdRefTrue);
            }
        }

        private string mTextIdRefTrue;
    }
}
