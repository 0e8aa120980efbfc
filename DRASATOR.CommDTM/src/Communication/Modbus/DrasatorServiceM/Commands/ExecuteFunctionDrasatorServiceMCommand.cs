/*
 * Asks the device to run one stage of a function, picked by its internal id, using function code
 * 68 and subcode 1. CreateRequestData packs the id and stage into a three-byte body. That body
 * goes to the inherited Execute with CRC disabled, and the reply is parsed as a 4-byte header
 * followed by a fixed 2-byte body. The result carries the header, the success flag and the mapped
 * error code, but no value.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands;

public class ExecuteFunctionDrasatorServiceMCommand : DrasatorServiceMCommand
{
    // Stages length
    private const int StageLength = 1;

    // Constructors
    public ExecuteFunctionDrasatorServiceMCommand(DTMLib.Drivers.IDriver driver, bool isLogEncrypted)
        : base(driver, isLogEncrypted)
    {
    }

    // Override properties
    protected override bool HasFixedResponseDataBodyLength => true;

    protected override byte FixedResponseDataBodyLength => 2;

    protected override int LengthResponseHeaders => 4;

    protected override byte FunctionCodeModbusProtocol => 68;

    protected override bool HasRequestValueToEncrypt => false;

    protected override byte SubCode => 1;

    public CommandResultDrasatorServiceM ExecuteFunction(int deviceNumber, ushort internalId, byte functionStage, ProtocolSettings protocolSettings)
    {
        byte[] requestData = CreateRequestData(internalId, functionStage);

        RequestSettings requestSettings = new()
        {
            ExpectResponse = true,
            CrcCalculationMode = CRCEnum.CRC_None
        };

        //Default, a rs485 infok miatt kell.
        DrasatorServiceMResponseFrame responseFrame = Execute(
                                    (byte)deviceNumber,
                                    requestData,
                                    requestSettings,
                                    protocolSettings
                                );


        // Value stays null because the 2-byte response body is not copied into the result, so
        // callers only learn success or failure.
        return new CommandResultDrasatorServiceM()
        {
            HdrInfo = responseFrame.CommandHeader,
            NACKErrorCode = GetMappedErrorCode(responseFrame.ModbusExceptionCode),
            Succeeded = !responseFrame.IsError,
            Value = null
        };
    }

    private byte[] CreateRequestData(ushort internalId, byte stage)
    {
        // Three bytes hold the two bytes of a ushort id plus one stage byte.
        byte[] reqData = new byte[3];

        int index = 0;
        IOFrame.AddValue(reqData, ref index, internalId);
        // The stage byte goes wherever AddValue left index after writing the id, so the id always
        // comes first.
        reqData[index] = stage;

        return reqData;
    }

    /// <summary>
    /// Three exception codes, read-only function, safety-function error state and message-function
    /// error state, all map to ACCESS_DENIED, so callers cannot tell them apart. Any other code
    /// falls through to the base mapping.
    /// </summary>
    protected override NACKErrorCode GetMappedErrorCode(byte modbusExceptionType)
    {
        return modbusExceptionType == (byte)ExceptionCodes.ExecuteFunctionExceptionCode.FunctionReadOnly ? NACKErrorCode.ACCESS_DENIED :

           modbusExceptionType == (byte)ExceptionCodes.ExecuteFunctionExceptionCode.SafetyFunctionErrorState ? NACKErrorCode.ACCESS_DENIED :

           modbusExceptionType == (byte)ExceptionCodes.ExecuteFunctionExceptionCode.MessageFunctionErrorState ? NACKErrorCode.ACCESS_DENIED :
           base.GetMappedErrorCode(modbusExceptionType);
    }


}
