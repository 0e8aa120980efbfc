/*
 * Lists four operand choices, CompBitMask, CompOrdinalRef, CompParameterDORef and CompValue,
 * numbered 0 to 3.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies
{
    [Serializable]
    public enum ItemChoiceType
    {
        CompBitMask,
        CompOrdinalRef,
        CompParameterDORef,
        CompValue
    }
}
