using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    /// <summary>
    /// Unsigned 8-bit number data object; its values range from 0 to 255.
    /// </summary>
    [Serializable]
    public class XmlUInt8DataObject : XmlNumberDataObject<byte>
    {
    }
}
