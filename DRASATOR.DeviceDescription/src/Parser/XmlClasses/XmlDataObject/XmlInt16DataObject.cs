/*
 * Signed 16-bit number data object; default, minimum and maximum must lie within -32768 to 32767.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlInt16DataObject : XmlNumberDataObject<short>
    {
    }
}
