/*
 * Sends a Modbus command with function code 100 and subcode 10 that carries no request data, and
 * reports whether the device accepted it. The inherited Execute builds and sends the frame and
 * parses the reply. The overrides tell it to expect a 4-byte response header followed by an empty
 * body of fixed length.
 */
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands;

/// <summary>
/// Delete all historical messages
/// </summary>
public class DeleteAllHistoricalMessagesDrasatorServiceMCommand(DTMLib.Drivers.IDriver driver, bool isLogEncrypted) : DrasatorServiceMCommand(driver, isLogEncrypted)
{
    protected override bool HasRequestValueToEncrypt => false;

    protected override byte SubCode => 10;

    protected override bool HasFixedResponseDataBodyLength => true;

    protected override byte FixedResponseDataBodyLength => 0;

    protected override int LengthResponseHeaders => 4;

    protected override byte FunctionCodeModbusProtocol => 100;

    /// <summary>
    /// Az összes üzenet törlése.
    /// </summary>
    public CommandResultDrasatorServiceM DeleteAllMessages(int deviceNumber, ProtocolSettings protocolSettings)
    {
        RequestSettings requestSettings = new()
        {
            ExpectResponse = true,
            CrcCalculationMode = CRCEnum.CRC_None
        };

        //Default, a rs485 infok miatt kell.
        DrasatorServiceMResponseFrame responseFrame = Execute(
                                    (byte)deviceNumber,
                                    null,
                                    requestSettings,
                                    protocolSettings
                                );


        // Success is the inverse of the frame's error flag. The exception code goes through the
        // base mapping, because this class does not override it.
        return new CommandResultDrasatorServiceM()
        {
            HdrInfo = responseFrame.CommandHeader,
            NACKErrorCode = GetMappedErrorCode(responseFrame.ModbusExceptionCode),
            Succeeded = !responseFrame.IsError,
        };

    }
}
