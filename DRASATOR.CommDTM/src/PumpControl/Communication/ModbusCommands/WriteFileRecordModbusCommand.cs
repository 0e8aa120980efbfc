/*
 * Base for commands that transfer a file to the device with the Modbus write-file-record function
 * (0x15). The startup step writes record 0 with the module id and, when given, the file size and
 * file type. Each data page then goes to its own pair of numbered records, and record 9999 stops
 * the transfer; derived commands decide when to call each step. Every record goes through one
 * file-record sub-command that shares this command's log message and logging delegate.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Parameter;
namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    public abstract class WriteFileRecordModbusCommand : CustomerModbusCommand
    {
        protected const uint MAX_FILE_PACKAGE_SIZE = 264;
        /// <summary>
        /// This is the largest data chunk sent in one record; a page is sent as up to two such
        /// records, 264 bytes in all.
        /// </summary>
        protected const uint MAX_FILE_RECORD_SIZE = 132;

        private FileRecordModbusSubCommand mFileRecordModbusSubcommand;
        private FileRecordType mFileRecordType = FileRecordType.FwFile;

        protected override int LengthResponseHeaders
        {
            get
            {
                return 3;
            }
        }

        protected WriteFileRecordModbusCommand(IDriver driver, FileRecordType fileRecordType)
            : base(driver)
        {
            mFileRecordModbusSubcommand = new FileRecordModbusSubCommand((IDriverTransaction)driver, mLogMessage);
            mFileRecordType = fileRecordType;
        }

        protected bool ExcecuteDownloadFilePage(byte[] downloadData, ProtocolSettings protocolSettings, RequestSettings requestSettings, uint pageNumber)
        {
            // A null or empty page throws instead of sending a zero-length record.
            if ((downloadData == null) || (downloadData.Length == 0))
                throw new Exception("No download data specified.");

            byte[][] splittedData = ExtractDownloadData(downloadData);
            // Each page owns two record numbers starting at 1: page 0 uses 1 and 2, and page 3
            // uses 7 and 8. This leaves record 0 for the startup record.
            ushort recordNumber = (ushort)(pageNumber * 2 + 1);

            foreach (byte[] data in splittedData)
            {
                // Record length is counted in 16-bit words, so 132 bytes give 66. An odd byte
                // count rounds down.
                ushort recordLength = (ushort)(data.Length / 2);
                CustomerModbusResponseFrame response = mFileRecordModbusSubcommand.WriteFileRecord(protocolSettings, requestSettings, mFileRecordType, recordNumber, recordLength, data);
                // A record counts as written only when the response is an error frame carrying
                // exception code 5. Any other response stops the page and returns false.
                if (!(response.IsError && response.ModbusExceptionCode == 5))
                    return false;
                recordNumber++;
            }

            return true;
        }

        private byte[][] ExtractDownloadData(byte[] data)
        {
            byte[][] ret;

            // Example: 200 bytes give a 132-byte record and a 68-byte record. The second record is
            // capped at 132 bytes, so a page yields at most 264 bytes.
            if (data.Length <= MAX_FILE_RECORD_SIZE)
            {
                ret = new byte[1][];
                ret[0] = data;
            }
            else
            {
                ret = new byte[2][];
                ret[0] = new byte[MAX_FILE_RECORD_SIZE];
                System.Buffer.BlockCopy(data, 0, ret[0], 0, ret[0].Length);
                uint remainingSize = (uint)data.Length - MAX_FILE_RECORD_SIZE;
                if (remainingSize > MAX_FILE_RECORD_SIZE)
                    remainingSize = MAX_FILE_RECORD_SIZE;
                ret[1] = new byte[remainingSize];
                System.Buffer.BlockCopy(data, (int)MAX_FILE_RECORD_SIZE, ret[1], 0, ret[1].Length);
            }
            return ret;
        }

        protected bool ExecuteDownloadFileStop(ProtocolSettings protocolSettings, RequestSettings requestSettings)
        {
            // The stop step uses record number 9999 with one zeroed register and succeeds when the
            // sub-command reports an acknowledge.
            ushort recordNumber = 9999;
            var response = mFileRecordModbusSubcommand.WriteFileRecord(protocolSettings, requestSettings, mFileRecordType, recordNumber, 1, new byte[2]);
            return response.IsAcknowledge;
        }

        protected bool ExecuteFileDownloadStartup(ProtocolRequestFrame protocolRequestFrame, ProtocolSettings protocolSettings, RequestSettings requestSettings)
        {
            // "Init"

            ushort recordNumber = 0;
            byte[] recordData = BuildRecordDataForStartup(protocolRequestFrame);
            // Length in words: the 2-byte module id alone gives 1; adding file size and file type
            // gives 8 bytes, or 4 words.
            ushort recordLength = (ushort)(GetRecordDataLength(protocolRequestFrame) / 2);
            CustomerModbusResponseFrame response = mFileRecordModbusSubcommand.WriteFileRecord(protocolSettings, requestSettings, mFileRecordType, recordNumber, recordLength, recordData);

            if (response.IsAcknowledge)
                return true;

            // When the plain acknowledge check fails, the reply is compared with a rebuilt
            // record-0 request instead.
            byte[] alternativeResponse = GetAlternativeResponseForAck(recordNumber);

            return ModbusSubCommandBase.IsEqual(response.Response, alternativeResponse);
        }

        private byte[] GetAlternativeResponseForAck(ushort recordNumber)
        {
            // IOT Module E seems to send an incorrect response after file transfer (length byte is to many). 

            // Expected:
            //   <14> <__Size_Byte__> <7_> <14> <__AnyByte__>
            // Got:
            //   <14> <__Size_Byte__> <7_> <14> <__AnyByte__> <__AnyByte__>
            CustomerModbusRequestFrame request = mFileRecordModbusSubcommand.BuildFileRecordRequestFrame(0x15, mFileRecordType, recordNumber, 1, new byte[2]).ToModbusRequestFrame();
            // The CRC is computed over the request bytes and stored in the frame before Request is
            // read as the expected reply.
            request.CRC = ModbusSubCommandBase.CalculateCRC(request.Request, CRCEnum.Modbus);
            return request.Request;
        }

        private byte[] BuildRecordDataForStartup(ProtocolRequestFrame protocolRequestFrame)
        {
            var recordData = new byte[GetRecordDataLength(protocolRequestFrame)];
            int idx = 0;
            ushort canIdModule = GetCanIdModule(protocolRequestFrame);
            IOFrame.AddValue(recordData, ref idx, canIdModule);

            if (protocolRequestFrame.DownloadFileSize != null)
            {
                // File size takes four bytes, two registers, written with AddValueHighLow.
                IOFrame.AddValueHighLow(recordData, ref idx, (uint)protocolRequestFrame.DownloadFileSize.Value);
            }

            if (protocolRequestFrame.FWFileType != null)
            {
                IOFrame.AddValue(recordData, ref idx, protocolRequestFrame.FWFileType.Value);
            }

            return recordData;
        }

        private ushort GetCanIdModule(ProtocolRequestFrame protocolRequestFrame)
        {
            // Address 247 is sent as module id 0; any other address is passed through as is.
            if (protocolRequestFrame.Address == 247)
                return 0;

            return (ushort)protocolRequestFrame.Address;
        }

        private ushort GetRecordDataLength(ProtocolRequestFrame protocolRequestFrame)
        {
            ushort recordDataLength = 1 * 2;

            if (protocolRequestFrame.DownloadFileSize != null)
                recordDataLength += 2 * 2;

            if (protocolRequestFrame.FWFileType != null)
                recordDataLength += 1 * 2;

            return recordDataLength;
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get
            {
                return 0x15;
            }
        }

        protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
        {
            mFileRecordModbusSubcommand.AssignLoggingDelegate(logMethodDelegate);
        }
    }
}
