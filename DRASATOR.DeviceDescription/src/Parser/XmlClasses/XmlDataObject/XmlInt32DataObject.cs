/*
 * Signed 32-bit number data object whose default, minimum and maximum attributes are read as int.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlInt32DataObject : XmlNumberDataObject<int>
    {
    }
}
