/*
 * Unsigned 32-bit number data object; its values range from 0 to 4294967295.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlUInt32DataObject : XmlNumberDataObject<uint>
    {
    }
}
