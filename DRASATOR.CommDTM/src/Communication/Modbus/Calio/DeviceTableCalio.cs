/*
 * Calio device table reusing the ServiceM device table unchanged, passing the protocol type
 * straight through.
 */
using DRASATOR.DTMLib.Communication.ServiceM;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.CommDTM.Communication.Modbus.Calio
{
    public class DeviceTableCalio : DeviceTableServiceM
    {
        public DeviceTableCalio(DeviceProtocolType deviceProtocolType)
            : base(deviceProtocolType)
        {
        }
    }
}
