/*
 * An enum parameter node; it adds no members, and only its type distinguishes it.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public class XmlEnumParameterNode : XmlParameterMenuNode
    {
    }
}
