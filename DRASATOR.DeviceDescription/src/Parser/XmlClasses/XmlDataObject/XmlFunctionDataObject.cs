/*
 * Function data object with only the attributes shared by all data objects.
 */
using System;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public class XmlFunctionDataObject : XmlDataObject
    {
    }
}
