/*
 * Orders permission levels from Everybody at 0 to Nobody last, so their numeric values do not
 * match AccessLevel's.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public enum XmlPermissionLevel
    {
        Everybody,
        Customer,
        Service,
        Factory,
        Develop,
        Nobody
    }
}
