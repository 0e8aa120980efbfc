/*
 * Base for serializable GUI descriptions, giving each one localizable display text and help text.
 */
using System.Runtime.Serialization;
using Ixmetia.Common.Localization;

namespace Ixmetia.GUILib.GuiDescription.Common
{
    [DataContract(Namespace = "")]
    public abstract class Descriptor
    {
        public Descriptor()
        {
            // Set only when the object is constructed in code. Deserialized instances skip
            // constructors and keep whatever the data provides.
            LanguageDescription = new LanguageDescriptor();
        }

        [DataMember]
        public LanguageDescriptor LanguageDescription { get; set; }
    }

    [DataContract(Namespace = "")]
    public class LanguageDescriptor
    {
        [DataMember]
        public String Text { get; set; }

        [DataMember]
        public String Help { get; set; }
    }
}
