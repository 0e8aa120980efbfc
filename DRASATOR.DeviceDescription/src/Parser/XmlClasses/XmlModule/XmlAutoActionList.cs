/*
 * Wraps the AutoAction elements of an ActionList. The class does not derive from XmlBaseClass, so
 * Validate does not reach the actions.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlModule
{
    [Serializable]
    public class XmlAutoActionList
    {
        [XmlElement]
        public XmlAutoAction[] AutoAction { get; set; }
    }
}
