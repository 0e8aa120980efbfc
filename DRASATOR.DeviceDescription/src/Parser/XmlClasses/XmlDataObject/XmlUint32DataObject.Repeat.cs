/*
 * Fixes the generic numeric data object to unsigned 32-bit values and adds no members of its own.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlUint32DataObject : XmlNumberDataObject<uint>
    {
    }
}
