/*
 * Calio device table entry reusing the main-device entry unchanged, passing the device number
 * straight through.
 */
using DRASATOR.DTMLib.Communication.ServiceM;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.CommDTM.Communication.Modbus.Calio
{
    public class DeviceTableEntryCalio : DeviceTableEntryMainDevice
    {
        public DeviceTableEntryCalio(int deviceNumber)
            : base(deviceNumber)
        {
        }
    }
}
