/*
 * Reads historical messages and differs from the pending-messages command only by sending sub-code
 * 4 under the shared read-messages base.
 */
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.ReadMessages
{
    public class ReadHistoricalMessagesDrasatorServiceMCommand : ReadMessagesDrasatorServiceMCommandBase
    {
        public ReadHistoricalMessagesDrasatorServiceMCommand(IDriver driver, bool isLogEncrypted)
            : base(driver, isLogEncrypted)
        {
        }

        protected override byte SubCode => 4;
    }
}
