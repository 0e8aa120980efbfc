/*
 * Unsigned 16-bit number data object; default, minimum and maximum range from 0 to 65535.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlUInt16DataObject : XmlNumberDataObject<ushort>
    {
    }
}
