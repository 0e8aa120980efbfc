/*
 * Read and write permission levels of a menu node. An absent attribute keeps the default set in
 * the base constructor: readable by Everybody, writable by Nobody.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlAccessRights : XmlBaseClass
    {
        [XmlAttribute("ReadLevel")]
        [DefaultValue(XmlPermissionLevel.Everybody)]
        public XmlPermissionLevel ReadLevel { get; set; }

        [XmlAttribute("WriteLevel")]
        [DefaultValue(XmlPermissionLevel.Nobody)]
        public XmlPermissionLevel WriteLevel { get; set; }
    }
}
