/*
 * Holds a single trigger, AfterUpload, pinned to 0, so it is also the default value.
 */
namespace DRASATOR.DeviceDescription
{
    public enum OnlineActionTrigger
    {
        AfterUpload = 0
    }
}
