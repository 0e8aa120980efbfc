/*
 * Gives a function parameter's direction as IN or OUT, numbered 0 and 1.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public enum XmlFunctionStageFunctionParameterTypeDirection
    {
        IN,
        OUT
    }
}
