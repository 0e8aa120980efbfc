/*
 * Classifies an alert as Alarm, Warning or Info, numbered 0 to 2.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject
{
    [Serializable]
    public enum XmlAlertDataObjectType
    {
        Alarm,
        Warning,
        Info
    }
}
