using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    /// <summary>
    /// Xml string parameter node.
    /// </summary>
    [Serializable]
    public class XmlStringParameterNode : XmlParameterMenuNode
    {
    }
}
