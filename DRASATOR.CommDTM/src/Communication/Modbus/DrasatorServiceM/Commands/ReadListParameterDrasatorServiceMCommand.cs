/*
 * Reads a list-type parameter by reusing the single-parameter read's function code, sub-code,
 * 8-byte header, variable body and request layout. It decodes the reply into parameter ids instead
 * of a value string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.Common;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands
{
    public class ReadListParameterDrasatorServiceMCommand : ReadSingleParameterDrasatorServiceMCommand
    {
        public ReadListParameterDrasatorServiceMCommand(IDriver driver, bool encryptionActivated) : base(driver, encryptionActivated)
        {
        }

        /// <summary>
        /// The request body is just the 2-byte internal id. On success the ids decoded from the
        /// frame, with the data type at index 6, are appended to ParameterIds. On failure nothing
        /// is added to the list.
        /// </summary>
        public ListCommandResultDrasatorServiceM ReadListParameter(int deviceNumber, UInt16 internalId, ProtocolSettings protocolSettings)
        {
            var requestData = CreateRequestData(internalId);
            var info = new RequestSettings
            {
                ExpectResponse = true,
                CrcCalculationMode = CRCEnum.Modbus
            };
            var responseFrame = Execute(deviceNumber: (byte)deviceNumber, requestData: requestData, requestSettings: info, protocolSettings: protocolSettings);
            // The mapped error code comes through the inherited override, so exception 0x10 is
            // reported as ACCESS_DENIED.
            var result = new ListCommandResultDrasatorServiceM
            {
                HdrInfo = responseFrame.CommandHeader,
                NACKErrorCode = GetMappedErrorCode(responseFrame.ModbusExceptionCode),
                Succeeded = !responseFrame.IsError
            };

            if(result.Succeeded)
            {
                var responseValues = ReadSingleParameterDrasatorModbus.GetParameterIdsOfListParameter(
                      responseFrame, 
                      ReadSingleParameterDrasatorServiceMCommand.DataTypeIndexInResponse, 
                      EncryptionActivated, 
                      Driver,
                      Encoding.UTF8,
                      Log);

                result.ParameterIds.AddRange(responseValues);
            }

            return result;
        }
    }
}
