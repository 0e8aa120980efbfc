/*
 * Read-clock variant: sub-code 11 with a fixed 4-byte response body, which ReadDataAndTime in the
 * base decodes as the clock value.
 */
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.RTC
{
    public class ReadDateAndTimeDrasatorServiceMCommand : RTCDrasatorServiceMCommandBase
    {
        public ReadDateAndTimeDrasatorServiceMCommand(IDriver driver, bool isLogEncrypted)
            :base(driver, isLogEncrypted)
        {
        }

        protected override byte SubCode => 11;

        protected override byte FixedResponseDataBodyLength => 4;
    }
}
