/*
 * Carries the menu id and device serial number that a caller may pass to a command's Execute.
 */
namespace Ixmetia.GUILib.Command
{
    public class CommandInfo
    {
        public CommandInfo(string id, string serialNumber)
        {
            UniqueMenuId = id;
            DeviceSerialNumber = serialNumber;
        }

        public string UniqueMenuId { get; private set; }

        public string DeviceSerialNumber { get; private set; }
    }
}
