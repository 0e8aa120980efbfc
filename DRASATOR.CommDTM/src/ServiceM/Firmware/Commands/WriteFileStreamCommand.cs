/*
 * Sends one firmware file chunk per call as a Modbus-framed request with function code 0x48 and
 * sub-code 0x02. It carries the device's returned next offset forward into the following chunk.
 * Only DataFirmwareJob jobs are handled: the first package zeroes the stored offset,
 * CreateRequestData packs the chunk with that offset, and a successful reply overwrites the
 * offset. Results and exceptions are written onto the job rather than thrown, so the chunks of one
 * file must go through the same instance in order.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM;

namespace DRASATOR.CommDTM.ServiceM.Firmware.Commands
{
    public class WriteFileStreamCommand : DrasatorServiceMCommand, IFirmwareServiceMCommand
    {
        /// <summary>
        /// Offset state kept between calls: it is zeroed on the first package, replaced from each
        /// successful reply and sent unchanged in the next request.
        /// </summary>
        private  readonly byte[] mRequestDataOffset = new byte[4];
        /// <summary>
        /// The four-byte next offset is copied from response bytes 6 through 9.
        /// </summary>
        private const int NEXT_OFFSET_INDEX_IN_RESPONSE = 6;


        public WriteFileStreamCommand(IDriver driver, bool isLogEncrypted, LogMethodDelegate logMethodDelegate) : base(driver, isLogEncrypted)
        {
            AssignLoggingDelegate(logMethodDelegate);
        }

        protected override bool HasRequestValueToEncrypt
        {
            get { return false; }
        }

        protected override bool HasFixedResponseDataBodyLength
        {
            get { return true; }
        }

        protected override Byte FixedResponseDataBodyLength
        {
            get { return 6; }
        }


        protected override Int32 LengthResponseHeaders
        {
            get { return 4; }
        }

        protected override Byte FunctionCodeModbusProtocol
        {
            get { return 0x48; }
        }

        protected override Byte SubCode
        {
            get { return 0x02; }
        }


        public void Execute(FirmwareJobServiceM frmJobServiceM, ProtocolSettings protocolSettings)
        {
            try
            {
                // Any other job type is ignored, so nothing is sent and the job's Success and
                // Error keep their earlier values.
                if (frmJobServiceM is DataFirmwareJob)
                {
                    DataFirmwareJob dataFrmJobServiceM = frmJobServiceM as DataFirmwareJob;

                    if (dataFrmJobServiceM.IsFirstPackage)
                    {
                        Array.Clear(mRequestDataOffset, 0, mRequestDataOffset.Length);
                    }

                    Byte[] requestData = CreateRequestData(dataFrmJobServiceM.FileNumber, dataFrmJobServiceM.IsLastPackage, dataFrmJobServiceM.Data);

                    RequestSettings requestSettings = new RequestSettings
                    {
                        ExpectResponse        = true,
                        CrcCalculationMode    = CRCEnum.Modbus,
                    };

                    var response = Execute(0, requestData, requestSettings, protocolSettings, null);

                    frmJobServiceM.NackErrorCode = GetMappedErrorCode(response.ModbusExceptionCode);
                    frmJobServiceM.Success = !response.IsError;
                    frmJobServiceM.Error = response.IsError ? "Error occurred" : "";

                    // On failure the stored offset is not advanced, so resending the same chunk
                    // carries the same offset again.
                    if (!response.IsError)
                    {
                        Buffer.BlockCopy (response.Response, NEXT_OFFSET_INDEX_IN_RESPONSE, mRequestDataOffset, 0, mRequestDataOffset.Length);
                    }
                }
            }
            catch (NotAllBytesReceivedException ex)
            {
                frmJobServiceM.Success = false;
                frmJobServiceM.Error = ex.ToString();
            }
            catch (Exception ex)
            {
                frmJobServiceM.Success = false;
                frmJobServiceM.Error = ex.ToString();
            }
        }


        /// <summary>
        /// ID                2Byte 
        /// LAST FILE         1Byte
        /// NEXT OFFSET       4Byte
        /// DATA LENGTH       1Byte
        /// DATA              1-240Byte
        /// </summary>
        /// <param name="fileNumber"></param>
        /// <param name="isLastPackage"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] CreateRequestData(Int16 fileNumber, Boolean isLastPackage, byte[] data)
        {
            // The request holds 3 bytes for file number and flag, 4 for the offset, 1 for the
            // length, then the data; for example, 240 data bytes give 248 bytes.
            Byte[] requestData = new byte[3/*fileNumber + isLastBlock*/ + mRequestDataOffset.Length + 1/*data Length*/ + data.Length];
            Int32 index = 0;
            
            // The cast to UInt16 keeps the bit pattern of a negative Int16, and the value fills
            // two bytes.
            IOFrame.AddValue(requestData, ref index, (UInt16)fileNumber);

            // 0x00 marks the final package, and 0xFF marks every earlier one.
            if (isLastPackage)
            {
                requestData[index++] = 0x00;
            }
            else
            {
                requestData[index++] = 0xFF;
            }

            Buffer.BlockCopy(mRequestDataOffset, 0, requestData, index, mRequestDataOffset.Length);
            index += mRequestDataOffset.Length;

            // The length is stored in one byte, so 240 data bytes are written as 0xF0.
            requestData[index++] = (Byte)(data.Length);
            Buffer.BlockCopy(data, 0, requestData, index, data.Length); 

            return requestData;
        }

    }
}
