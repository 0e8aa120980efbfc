/*
 * Write-clock variant: sub-code 12 with an empty fixed response body, so WriteDataAndTime returns
 * only success and the error code.
 */
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.RTC
{
    public class WriteDateAndTimeDrasatorServiceMCommand : RTCDrasatorServiceMCommandBase
    {
        public WriteDateAndTimeDrasatorServiceMCommand(IDriver driver, bool isLogEncrypted)
            :base(driver, isLogEncrypted)
        {
        }

        protected override byte SubCode => 12;

        protected override byte FixedResponseDataBodyLength => 0;
    }
}
