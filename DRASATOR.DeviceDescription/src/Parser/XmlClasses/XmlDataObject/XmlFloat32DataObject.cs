/*
 * Float data object whose default, minimum and maximum attributes are read as double.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlFloat32DataObject : XmlNumberDataObject<double>
    {
    }
}
