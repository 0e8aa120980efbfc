/*
 * Reads pending messages and differs from the historical-messages command only by sending sub-code
 * 3 under the shared read-messages base.
 */
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.ReadMessages
{
    public class ReadPendingMessagesDrasatorServiceMCommand : ReadMessagesDrasatorServiceMCommandBase
    {
        public ReadPendingMessagesDrasatorServiceMCommand(IDriver driver, bool isLogEncrypted)
            : base(driver, isLogEncrypted)
        {
        }

        protected override byte SubCode => 3;
    }
}
