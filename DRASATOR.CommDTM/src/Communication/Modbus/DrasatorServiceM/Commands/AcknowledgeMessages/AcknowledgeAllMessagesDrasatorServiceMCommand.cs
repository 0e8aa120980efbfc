/*
 * Acknowledge command variant that sends sub-code 9 under the shared acknowledge base and expects
 * a 4-byte response header with an empty body.
 */
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.AcknowledgeMessages
{
    public class AcknowledgeAllMessagesDrasatorServiceMCommand : AcknowledgeMessagesDrasatorServiceMCommandBase
    {
        public AcknowledgeAllMessagesDrasatorServiceMCommand(IDriver driver, bool isLogEncrypted)
            :base(driver, isLogEncrypted)
        {
        }

        protected override int LengthResponseHeaders => 4;

        protected override byte SubCode => 9;
    }
}
