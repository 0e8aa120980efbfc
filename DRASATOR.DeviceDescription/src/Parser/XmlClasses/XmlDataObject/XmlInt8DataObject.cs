/*
 * Signed 8-bit number data object; its values range from -128 to 127.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlInt8DataObject : XmlNumberDataObject<sbyte>
    {
    }
}
