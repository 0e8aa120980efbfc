/*
 * Has the same members in the same order as DisplayType, with Default at 0.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public enum XmlNumeralArrayParameterDisplayType
    {
        Default,
        Subtree,
        Horizontal,
        Vertical
    }
}
