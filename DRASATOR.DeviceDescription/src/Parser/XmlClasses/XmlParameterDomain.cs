/*
 * Lists the three parameter domains, Global, Local and Private, numbered 0 to 2.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    [Serializable]
    public enum XmlParameterDomain
    {
        Global,
        Local,
        Private
    }
}
