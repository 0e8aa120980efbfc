/*
 * Per-family permission queries: two yes/no checks for firmware actions and one that returns an
 * access level.
 */
using Ixmetia.IDTMKitRemote;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.DTMLib.Login
{
    public interface IUserRights
    {
        bool FirmwareDownload(DeviceFamily deviceFamily);
        bool FirmwareFileSelection(DeviceFamily deviceFamily);
        AccessRights GetDrasatorAccessLevel(DeviceFamily deviceFamily);
    }
}
