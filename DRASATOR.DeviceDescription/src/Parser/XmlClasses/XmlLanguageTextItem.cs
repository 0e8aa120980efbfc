/*
 * Holds the text and help text of one text entry for the language named by LanguageIDRef.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlLanguageTextItem : XmlBaseClass
    {
        [XmlAttribute("LanguageIDRef")]
        [Required]
        public string LanguageIdRef { get; set; }

        /// <summary>
        /// NotNullRequired, unlike Required, accepts an empty string; Text="" passes while a
        /// missing attribute fails.
        /// </summary>
        [XmlAttribute("Text")]
        [NotNullRequired]
        public string Text { get; set; }

        [XmlAttribute("HelpText")]
        [NotNullRequired]
        public string HelpText { get; set; }
    }

    /// <summary>
    /// Narrows RequiredAttribute to a plain null check. Because it still derives from
    /// RequiredAttribute, Validate's value-type branch would also apply to it.
    /// </summary>
    public sealed class NotNullRequiredAttribute : RequiredAttribute
    {
        public override bool IsValid(object value)
        {
            return (value != null);
        }
    }
}
