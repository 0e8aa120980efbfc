/*
 * A device module with an optional menu and an optional action list; the first module with a menu
 * supplies XmlDeviceDescription's menu.
 */
using System;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlModule
{
    [Serializable]
    public class XmlModule : XmlBaseClass
    {
        [XmlElement]
        public XmlMenu.XmlMenu Menu { get; set; }
        [XmlElement]
        public XmlAutoActionList ActionList { get; set; }
    }
}
