/*
 * XML shapes for dimension conversions. A relation list gathers simple conversions, each holding
 * one conversion item, and data-object-dependent conversions, which reference an enum data object
 * and list items each tied to an enum ordinal. Both kinds share ID, name and IntervalConversion
 * from the abstract base.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDimensionConversion
{
    /// <summary>
    /// XmlInclude lets an element declared as this type carry the derived XmlDoDepDimConvItemType
    /// through xsi:type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(XmlDoDepDimConvItemType))]
    public class XmlDimConvItemType : XmlBaseClass
    {
        [XmlAttribute("ID", DataType = "ID")]
        public string Id { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("DimensionRef", DataType = "IDREF")]
        public string DimensionRef { get; set; }

        [XmlAttribute("MinParameterRef", DataType = "IDREF")]
        public string MinParameterRef { get; set; }

        [XmlAttribute("MaxParameterRef", DataType = "IDREF")]
        public string MaxParameterRef { get; set; }

        /// <summary>
        /// Unlike MinParameterRef and MaxParameterRef, the two Ref2 attributes are parsed as float
        /// numbers and read as 0 when absent.
        /// </summary>
        [XmlAttribute("MinParameterRef2")]
        public float MinParameterRef2 { get; set; }

        [XmlAttribute("MaxParameterRef2")]
        public float MaxParameterRef2 { get; set; }

        [XmlAttribute("OtherConvItemRef", DataType = "IDREF")]
        public string OtherConvItemRef { get; set; }
    }

    public abstract class XmlDimensionConversionBaseType : XmlBaseClass
    {
        [XmlAttribute("ID", DataType = "ID")]
        public string Id { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Read as false when absent; with DefaultValue(false), XmlSerializer leaves the attribute
        /// out on write when it is false.
        /// </summary>
        [XmlAttribute("IntervalConversion")]
        [DefaultValue(false)]
        public bool IntervalConversion { get; set; }
    }

    [Serializable]
    public class XmlSimpleDimensionConversionType : XmlDimensionConversionBaseType
    {
        /// <summary>
        /// No XmlElement attribute, so the child element is named DimConvItem.
        /// </summary>
        public XmlDimConvItemType DimConvItem { get; set; }
    }


    [Serializable]
    public class XmlDoDepDimConvItemType : XmlDimConvItemType
    {
        [XmlAttribute("EnumOrdinalRef", DataType = "IDREF")]
        public string EnumOrdinalRef { get; set; }
    }

    [Serializable]
    public class XmlDoDependendDimensionConversionType : XmlDimensionConversionBaseType
    {
        [XmlElement("OrdinalDoDepDimConvItem")]
        public XmlDoDepDimConvItemType[] OrdinalDoDepDimConvItem { get; set; }

        [XmlAttribute("EnumDORef", DataType = "IDREF")]
        public string EnumDoRef { get; set; }
    }

    [Serializable]
    public class XmlRelationListType : XmlBaseClass
    {
        /// <summary>
        /// The two element kinds may appear in any number, and each collects into its own array.
        /// </summary>
        [XmlElement("DODependendDimensionConversion")]
        public XmlDoDependendDimensionConversionType[] DoDependendDimensionConversions { get; set; }

        [XmlElement("DimensionConversion")]
        public XmlSimpleDimensionConversionType[] SimpleDimensionConversions { get; set; }
    }
}
