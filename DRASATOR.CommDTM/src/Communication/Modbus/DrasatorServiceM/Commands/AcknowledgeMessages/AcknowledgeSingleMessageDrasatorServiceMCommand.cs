/*
 * Acknowledge command variant with sub-code 7 and a 6-byte response header. The base's fixed empty
 * response body and function code 0x64 still apply.
 */
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.AcknowledgeMessages
{
    public class AcknowledgeSingleMessageDrasatorServiceMCommand : AcknowledgeMessagesDrasatorServiceMCommandBase
    {
        public AcknowledgeSingleMessageDrasatorServiceMCommand(IDriver driver, bool isLogEncrypted)
            :base(driver, isLogEncrypted)
        {
        }

        protected override int LengthResponseHeaders => 6;

        protected override byte SubCode => 7;
    }
}
