/*
 * Writes a list-type parameter by turning the id list into a count-prefixed byte block. That block
 * goes through the single-parameter write's request builder, so encryption, the 247-byte limit,
 * function code 66 and the error mapping all carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;

using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands
{
    public class WriteListParameterDrasatorServiceMCommand : WriteSingleParameterDrasatorServiceMCommand
    {
        public WriteListParameterDrasatorServiceMCommand(IDriver driver, bool encryptionActivated) : base(driver, encryptionActivated)
        {
        }

        public ListCommandResultDrasatorServiceM WriteListParameter(int deviceNumber, UInt16 internalId, List<ushort> parameterIds, ProtocolSettings protocolSettings)
        {
            // The element count goes first, as another ushort. Ids [0x0102, 0x0304] become [2,
            // 0x0102, 0x0304], which is six value bytes, so with encryption off at most 122 ids
            // fit under the 247-byte limit.
            var listWithCount = new List<ushort>
            {
                (ushort)parameterIds.Count
            };
            
            listWithCount.AddRange(parameterIds);

            var requestData = CreateRequestData(ParameterDataType.ListOfParameters, internalId, GetBytes(listWithCount));
            var info = new RequestSettings
            {
                ExpectResponse = true,
                CrcCalculationMode = CRCEnum.Modbus
            };
            
            var responseFrame = Execute(deviceNumber: (byte) deviceNumber, requestData: requestData, requestSettings: info, protocolSettings: protocolSettings);

            return new ListCommandResultDrasatorServiceM
            {
                HdrInfo = responseFrame.CommandHeader,
                NACKErrorCode = GetMappedErrorCode(responseFrame.ModbusExceptionCode),
                Succeeded = !responseFrame.IsError,
                Value = null
            };
        }

        /// <summary>
        /// Each ushort becomes two bytes in BitConverter's platform byte order, which is
        /// little-endian on common machines, so 2 gives 02 00.
        /// </summary>
        private static byte[] GetBytes(IEnumerable<ushort> listElements)
        {
            var bytes = new List<byte>();
            
            foreach(var element in listElements)
            {
                bytes.AddRange(BitConverter.GetBytes(element));
            }
            
            return bytes.ToArray();
        }
    }
}
