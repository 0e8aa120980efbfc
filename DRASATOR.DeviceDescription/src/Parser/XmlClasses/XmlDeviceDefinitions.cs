/*
 * Holds the Definitions section: typed data objects plus enumerations, dimensions, dependencies,
 * alerts and relations. None of these is [Required], so any may be null after deserialization;
 * XmlDeviceDescription.InitEnumerations checks Enumerations for null for that reason.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDimensionConversion;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public class XmlDeviceDefinitions : XmlBaseClass
    {
        /// <summary>
        /// The items sit inside a &lt;DataObjects&gt; wrapper, and each element name selects the
        /// class; e.g. &lt;Float32Data&gt; becomes XmlFloat32DataObject. The array is typed
        /// Object[], so Validate descends into an item only if its class derives from XmlBaseClass.
        /// </summary>
        [XmlArrayItem("AlertObject", typeof(XmlAlertDataObject), IsNullable = false)]
        [XmlArrayItem("EnumData", typeof(XmlEnumDataObject), IsNullable = false)]
        [XmlArrayItem("Float32Data", typeof(XmlFloat32DataObject), IsNullable = false)]
        [XmlArrayItem("StringData", typeof(XmlStringDataObject), IsNullable = false)]
        [XmlArrayItem("UInt8Data", typeof(XmlUInt8DataObject), IsNullable = false)]
        [XmlArrayItem("UInt16Data", typeof(XmlUInt16DataObject), IsNullable = false)]
        [XmlArrayItem("UInt32Data", typeof(XmlUInt32DataObject), IsNullable = false)]
        [XmlArrayItem("Int8Data", typeof(XmlInt8DataObject), IsNullable = false)]
        [XmlArrayItem("Int16Data", typeof(XmlInt16DataObject), IsNullable = false)]
        [XmlArrayItem("Int32Data", typeof(XmlInt32DataObject), IsNullable = false)]
        [XmlArrayItem("FunctionObject", typeof(XmlFunctionDataObject), IsNullable = false)]
        [XmlArrayItem("ListData", typeof(XmlListDataObject), IsNullable = false)]
        [XmlArrayItem("BoolData", typeof(XmlBoolDataObject), IsNullable = false)]
        [XmlArrayItem("UINT32ArrayObject", typeof(XmlUInt32ArrayDataObject), IsNullable = false)]
        public Object[] DataObjects { get; set; }

        /// <summary>
        /// XmlDeviceDescription.InitEnumerations indexes these by Id, and also indexes their
        /// ordinal items.
        /// </summary>
        [XmlArrayItem("Enumeration")]
        public XmlEnumerationItem[] Enumerations { get; set; }

        [XmlArrayItem("Dimension")]
        public XmlDimension[] Dimensions { get; set; }

        [XmlArrayItem("Dependency")]
        public XmlDependencyType[] Dependencies { get; set; }

        [XmlArrayItem("Alert")]
        public XmlAlertItem[] Alerts { get; set; }

        /// <summary>
        /// A single element named Relations, with no array wrapper.
        /// </summary>
        public XmlRelationListType Relations { get; set; }
    }
}
