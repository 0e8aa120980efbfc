/*
 * Three data logger modes. Off is 0 and therefore the default value.
 */
using Ixmetia.IDTMKitRemote;

namespace DRASATOR.DTMLib.OCX
{
    public enum DataLoggerState
    {
        Off,
        Record,
        Play
    }
}
