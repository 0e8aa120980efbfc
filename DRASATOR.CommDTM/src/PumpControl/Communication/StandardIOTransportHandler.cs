/*
 * Sends requests to a device over a text service protocol and turns the replies into response
 * frames. OnTransmitJobToDevice hands the request to IOTransfer, which builds a '$'-prefixed frame
 * with a length header. IOTransferFrame may append a CRC, sends the frame through the transaction
 * driver and may then send a binary block. IOResponse and GetResponseType read each reply and
 * classify it by its first byte, letting ReadCommand or ReadBinaryTransmission read and CRC-check
 * the rest. GetFunctionCode, GetReplyData and GetCRC then split the reply text into the frame's
 * fields, while errors travel back through ref parameters that each stage can overwrite.
 */
using System;
using System.Collections.Generic;
using System.Text;

using DRASATOR.CommDTM.Communication;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.Drivers;
using Ixmetia.DTMKit.Drivers.RS232;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.CommDTM.PumpControl.Communication
{
	/// <summary>
	/// Transport handler for the service protocol
	/// </summary>
	public class StandardIOTransportHandler : DRASATOR.LevelControlLib.Communication.IOTransportHandler
	{
        /// <summary>
        /// Transaction view of the base class driver: the as cast yields null when mDriver does not
        /// implement IDriverTransaction, so every send and receive below needs a driver that does.
        /// </summary>
        IDriverTransaction Driver { get { return mDriver as IDriverTransaction; } }

        private CRCTool mCRCTool = new CRCTool();

        /// <summary>
        /// Initialize the transport handler.
        /// </summary>
        /// <param name="ioJobManager">The lifecube this transport handler should hook to.</param>
        /// <param name="ioResultLogger">The logger to use.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="driverType">The type of low level device driver to use.</param>
        /// <param name="namedPipeName">The named pipe name to use to communicate to the device. If this is specified then it overwrites any COM port assignment.</param>
        /// <param name="uniqueName">Unique name of the instance.</param>
        public StandardIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, Kernel kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName)
			: base(ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
		{
		}

		/// <summary>
		/// Gets the name of the protocol
		/// </summary>
		public override string ProtocolName
		{
			get
			{
				return "Serviceprotocol";
			}
		}

		/// <summary>
		/// Gets the type of the protocol
		/// </summary>
		public override DeviceProtocolType ProtocolType
		{
			get
			{
                return DeviceProtocolType.DrasatorService;
			}
		}

        /// <summary>
        /// Called when a telegram has to be transmitted to the device. This is usually implemented by an inherited class that handles the different communication media like RS232 or networks.
        /// </summary>
        /// <param name="protocolRequestFrame">Transmitted request frame. If the request has no data then the properties are null or empty. The request must be transmitted exactly as the properties demand with the exact start and end characters and all other signal characters.</param>
        /// <param name="requestSettings">The request settings used. These are usually specific for the device and can therefore be device dependend values.</param>
        /// <param name="protocolSettings">The protocol settings. This is usually the same for all devices of the same protocol with the same interface technology.</param>
        /// <returns>Received response telegram. If an invalid telegram is received that contains for instance a CRC/BCC error or similar this should be signaled in the telegram.</returns>
        protected override ProtocolResponseFrame OnTransmitJobToDevice(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            int address = protocolRequestFrame.Address;
            int fc = protocolRequestFrame.FunctionCode;
            string data = protocolRequestFrame.Data;
            // DownloadData, when not null, is sent as a separate binary block after the text
            // frame's reply has been read.
            byte[] binaryDataToDevice = protocolRequestFrame.DownloadData;
            byte[] binaryDataFromDevice = null;
            // A receive buffer exists only when upload bytes are expected; its length is exactly
            // how many bytes ReadBinaryTransmission waits for, CRC bytes included when a CRC mode
            // is set.
            if (requestSettings.NumberOfBytesUploadData > 0u)
            {
                binaryDataFromDevice = new byte[requestSettings.NumberOfBytesUploadData];
            }

            bool noResponse = !requestSettings.ExpectResponse;
            CRCEnum crcCalcMode = requestSettings.CrcCalculationMode;
            string error = "";
            NACKErrorCode nackErrorCode = NACKErrorCode.NO_NACK;
            // Starts as COMMAND so that, when no reply is read, GetReplyData and GetFunctionCode
            // still take the COMMAND path: an empty reply (no response expected) gives Data "",
            // and the null reply of a failed text send gives Data null.
            ReceivedResponseType receivedResponseType = ReceivedResponseType.COMMAND;
            string reply = IOTransfer(address, fc, data, binaryDataToDevice, ref binaryDataFromDevice, ref error, ref nackErrorCode, noResponse, crcCalcMode, ref receivedResponseType, out bool hasBytesReceived);

            ProtocolResponseFrame ret = new ProtocolResponseFrame();
            ret.HasBytesReceived = hasBytesReceived;
            // Echoes the request code unless a COMMAND reply was expected and read without error;
            // then the code from the reply is used, or -1 if it cannot be parsed.
            ret.FunctionCode = GetFunctionCode(reply, receivedResponseType, !noResponse, fc, error);
            ret.Error = error;
            ret.NackErrorCode = nackErrorCode;
            ret.UploadData = binaryDataFromDevice;
            // IsEmpty marks requests sent without waiting for a reply, not replies that merely
            // happened to be empty.
            ret.IsEmpty = noResponse;
            ret.Data = GetReplyData(reply, receivedResponseType);
            // Filled only when a CRC mode is active and a reply was expected; otherwise the CRC
            // field is null.
            ret.CRC = GetCRC(reply, crcCalcMode != CRCEnum.CRC_None, !noResponse);
            // ACK covers both a '$' reply whose first field is "1" and the single '~' byte handled
            // in GetResponseType.
            ret.IsAcknowledge = receivedResponseType == ReceivedResponseType.ACK;
            return ret;
        }

        /// <summary>
        /// Create the device table manager for this communication.
        /// </summary>
        /// <returns></returns>
        protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            // The wrapper gets this handler together with the raw driver and the logging settings,
            // so the table manager created next does its low-level IO through them.
            LowLevelIOWrapper lowLevelIOWrapper = new LowLevelIOWrapper(this, mDriver, IOResultLogger, IsLogEncrypted, mKernel);
            return new DeviceTableManagerStandardDrasatorService(ProtocolType, IOResultLogger, mKernel, lowLevelIOWrapper);
        }

        /// <summary>
        /// Extracts the CRC the device sent: CR and LF are removed and the text after the last ';'
        /// is read as hex. Example: "5;12;3F0A\r" gives "3F0A", parsed as 0x3F0A and converted by
        /// IOFrame.ToBytes. No reply, an empty reply, or a request without a CRC mode or without a
        /// response yields null.
        /// </summary>
        private byte[] GetCRC(string reply, bool withCRC, bool expectResponse)
		{
			if (expectResponse & withCRC)
			{
				if (reply != null && reply.Length > 0)
				{
					// Convert.ToUInt16 throws on text that is not hex or exceeds 0xFFFF, for
					// instance an ACK reply "~" which has no ';' and is taken whole; the exception
					// is swallowed and null is returned.
					try
					{
						reply = reply.Replace("\r", "");
						reply = reply.Replace("\n", "");
						reply = reply.Substring(reply.LastIndexOf(';') + 1);
						return DRASATOR.DTMLib.Parameter.IOFrame.ToBytes(Convert.ToUInt16(reply, 16));
					}
					catch (Exception)
					{
					}
				}
			}
			return null;
		}

        /// <summary>
        /// Only a COMMAND reply that was expected, non-empty and error free yields a code read from
        /// the reply: the text GetData returns for field 0 is parsed as a decimal integer, and -1
        /// marks an empty or unparsable field. ACK, NACK and ERROR replies, and requests without a
        /// response, keep the request's function code.
        /// </summary>
        private int GetFunctionCode(string reply, ReceivedResponseType receivedResponseType, bool expectResponse, int functionCodeRequest, string error)
        {
            if (receivedResponseType == ReceivedResponseType.COMMAND & expectResponse)
            {
                if (reply != null && reply.Length != 0 && (error == null || error.Length <= 0))
                {
                    string functionCodeText = GetData(reply, 0);
                    if (functionCodeText != null && functionCodeText.Length > 0)
                    {
                        try
                        {
                            return Convert.ToInt32(functionCodeText);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    return -1;
                }

                return functionCodeRequest;
            }

            return functionCodeRequest;
        }

        /// <summary>
        /// Strips the leading function code and the trailing CRC field from a COMMAND reply:
        /// "5;12;3F0A" loses everything from the last ';' to become "5;12", then everything up to
        /// the first ';' to become "12". A non-empty COMMAND reply must contain ';', since
        /// LastIndexOf returns -1 otherwise and Remove throws.
        /// </summary>
        private string GetReplyData(string reply, ReceivedResponseType receivedResponseType)
		{
			switch (receivedResponseType)
			{
			case ReceivedResponseType.ACK:
				return "1";
			case ReceivedResponseType.COMMAND:
			{
				string replyData = "";
				// A null reply stays null, so a failed send remains distinguishable from an empty
				// reply.
				if (reply == null)
				{
					replyData = null;
				}
				else if (reply.Length > 0)
				{
					replyData = reply.Remove(reply.LastIndexOf(';'), reply.Length - reply.LastIndexOf(';'));
					replyData = replyData.Substring(replyData.IndexOf(';') + 1);
				}
				return replyData;
			}
			case ReceivedResponseType.NACK:
			case ReceivedResponseType.ERROR:
				return "";
			default:
				throw new ArgumentOutOfRangeException("receivedResponseType");
			}
		}

        /// <summary>
        /// Sends a prepared frame and reads the reply. With a CRC mode the CRLF is removed, the CRC
        /// of the UTF-8 bytes from '$' through the payload is appended as four uppercase hex
        /// digits, and CRLF is added back: "$013;5;12" with CRC 0x3F becomes "$013;5;12003F\r\n".
        /// error is reset to null first, so null after return means success.
        /// </summary>
        private string IOTransferFrame(string frame, int fc, byte[] binaryDataToDevice, ref byte[] binaryDataFromDevice, ref string error, ref NACKErrorCode nackErrorCode, bool noResponse, CRCEnum crcCalcMode, string tracemsg, ref ReceivedResponseType receivedResponseType, out bool hasBytesReceived)
        {
            hasBytesReceived = false;
            byte[] frameBytes = null;
            error = null;
            nackErrorCode = NACKErrorCode.NO_NACK;
            if (crcCalcMode != CRCEnum.CRC_None)
            {
                frame = frame.Replace("\r\n", "");
                frameBytes = Encoding.UTF8.GetBytes(frame);
                string crcText = CalculateCRC(frameBytes, crcCalcMode).ToString("X").PadLeft(4, '0');
                frame = frame + crcText + "\r\n";
            }
            tracemsg = tracemsg + " frame=" + frame;
            Driver.Purge();
            int sentCount = 0;
            try
            {
                frameBytes = Encoding.UTF8.GetBytes(frame);
                sentCount = Driver.Send(frameBytes);
            }
            catch (Exception ex)
            {
                error = "send failed: " + ex.Message;
                LogSendError(error, tracemsg, ex);
                return null;
            }

            // The count is compared to the frame's character count, which equals its byte count
            // only while every character encodes to one UTF-8 byte, as digits, ';', '$' and ASCII
            // data do.
            if (sentCount != frame.Length)
            {
                error = "send failed, got=" + sentCount;
                LogSendError(error, tracemsg, null);
                return null;
            }

            // With noResponse the first reply is skipped and result is "", but a following binary
            // block is still sent and its reply is still read.
            string result = noResponse ? "" : IOResponse(ref error, ref nackErrorCode, ref tracemsg, fc, ref binaryDataFromDevice, crcCalcMode, ref receivedResponseType, out hasBytesReceived);
            if (noResponse)
            {
                IOResultLogger.Info($"NO-RESPONSE request: {tracemsg}");
            }
            // The binary block is sent only after the text exchange left no error. Its reply
            // updates error, nackErrorCode, receivedResponseType and hasBytesReceived, while the
            // string returned is still the first reply.
            if (error == null && binaryDataToDevice != null)
            {
                try
                {
                    byte[] binaryData = binaryDataToDevice;
                    if (crcCalcMode != CRCEnum.CRC_None)
                    {
                        // The binary CRC goes out as two raw bytes, high byte first: data {0x01,
                        // 0x02} with CRC 0x1234 is sent as {0x01, 0x02, 0x12, 0x34}.
                        byte[] dataWithCRC = new byte[binaryDataToDevice.Length + 2];
                        binaryDataToDevice.CopyTo(dataWithCRC, 0);
                        ushort crc = CalculateCRC(binaryDataToDevice, crcCalcMode);
                        int index = binaryDataToDevice.Length;
                        dataWithCRC[index] = (byte)((crc >> 8) & 0xFFu);
                        index++;
                        dataWithCRC[index] = (byte)(crc & 0xFFu);
                        binaryData = dataWithCRC;
                    }
                    if (binaryData.Length != 0)
                    {
                        // Hex dump for the log, two digits and a ':' per byte, for example
                        // "01:02:12:34:".
                        string hexDump = "";
                        for (int i = 0; i < binaryData.Length; i++)
                        {
                            hexDump = hexDump + binaryData[i].ToString("X2") + ":";
                        }
                        IOResultLogger.Info($"SEND-Binary length={binaryData.Length} data={hexDump}");
                    }
                    // A short write is turned into an exception, so the catch below reports it
                    // like any other binary send failure and the method returns null.
                    if (Driver.Send(binaryData) != binaryData.Length)
                    {
                        throw new Exception("not all bytes send");
                    }

                    IOResponse(ref error, ref nackErrorCode, ref tracemsg, fc, ref binaryDataFromDevice, crcCalcMode, ref receivedResponseType, out hasBytesReceived);
                }
                catch (Exception ex)
                {
                    error = "binary send failed";
                    LogSendError(error, tracemsg, ex);
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the text frame "$&lt;length&gt;;&lt;fc&gt;;&lt;data&gt;\r\n". Without a CRC mode
        /// the length is 0 in one digit, so fc 5 and data "12" give "$0;5;12\r\n". With a CRC mode
        /// the length counts '$', the header, ';', the payload and the four CRC digits that
        /// IOTransferFrame appends.
        /// </summary>
        private string IOTransfer(int address, int fc, string data, byte[] binaryDataToDevice, ref byte[] binaryDataFromDevice, ref string error, ref NACKErrorCode nackErrorCode, bool noResponse, CRCEnum crcCalcMode, ref ReceivedResponseType receivedResponseType, out bool hasBytesReceived)
        {
            string tracemsg = "address=" + address + " fc=" + fc + " data=" + data;
            string frame = fc + ";" + data;
            int headerWidth = 1;
            int frameLength = 0;
            if (crcCalcMode != CRCEnum.CRC_None)
            {
                // The header has two digits for payloads of at most two characters and three
                // otherwise. Example: "5;12" is 4 long, so the header has three digits and the
                // length is 4+1+3+1+4 = 13, giving "$013;5;12"; "5;" gives 2+1+2+1+4 = 10 and
                // "$10;5;".
                headerWidth = ((frame.Length <= 2) ? 2 : 3);
                int crcDigits = 4;
                frameLength = frame.Length + 1 + headerWidth + 1 + crcDigits;
            }
            frame = "$" + frameLength.ToString().PadLeft(headerWidth, '0') + ";" + frame;
            frame += "\r\n";
            return IOTransferFrame(frame, fc, binaryDataToDevice, ref binaryDataFromDevice, ref error, ref nackErrorCode, noResponse, crcCalcMode, tracemsg, ref receivedResponseType, out hasBytesReceived);
        }

        /// <summary>
        /// Reads one reply, logs it by type and returns its text. For an ACK with an allocated
        /// upload buffer, the binary block that follows the ACK is read into that buffer. CR and LF
        /// in tracemsg are replaced with spaces before logging.
        /// </summary>
        private string IOResponse(ref string error, ref NACKErrorCode nackErrorCode, ref string tracemsg, int originalCommand, ref byte[] binaryDataFromDrive, CRCEnum crcCalcMode, ref ReceivedResponseType receivedResponseType, out bool hasBytesReceived)
        {
            string replyString = "";
            receivedResponseType = GetResponseType(ref error, ref nackErrorCode, ref tracemsg, ref replyString, originalCommand, crcCalcMode, out hasBytesReceived);
            tracemsg = tracemsg.Replace("\n", " ").Replace("\r", " ");
            switch (receivedResponseType)
            {
                case ReceivedResponseType.ACK:
                    if (binaryDataFromDrive != null)
                    {
                        ReadBinaryTransmission(ref error, ref tracemsg, ref binaryDataFromDrive, crcCalcMode);
                    }

                    IOResultLogger.Info($"[Service Protocol] ACK request: {tracemsg} reply: {replyString}");
                    break;
                case ReceivedResponseType.NACK:
                    IOResultLogger.Info($"[Service Protocol] NACK request: {tracemsg} reply: {replyString}");
                    break;
                case ReceivedResponseType.COMMAND:
                    IOResultLogger.Info($"[Service Protocol] CMD {originalCommand} request: {tracemsg} reply: {replyString}");
                    break;
                case ReceivedResponseType.ERROR:
                    IOResultLogger.Error($"[Service Protocol] ERROR {error} request: {tracemsg} reply: {replyString}");
                    break;
                default:
                    IOResultLogger.Error($"[Service Protocol] UNKNOWN: request: {tracemsg} Error: {error}  reply: {replyString}");
                    break;
            }

            return replyString;
        }

        /// <summary>
        /// Classifies a reply by its first byte: '$' (36) starts a text reply read by ReadCommand,
        /// a lone '~' (126) is an ACK, and anything else is an ERROR. Every exception from the
        /// driver or from parsing the header, such as a non-numeric length, becomes ERROR with
        /// "receive failed" text.
        /// </summary>
        private ReceivedResponseType GetResponseType(ref string error, ref NACKErrorCode nackErrorCode, ref string tracemsg, ref string replyString, int originalCommand, CRCEnum crcCalcMode, out bool hasBytesReceived)
        {
            hasBytesReceived = false;
            try
            {
                byte[] firstByte = new byte[1];
                // If nothing arrives within the timeouts the buffer keeps its zero byte, which the
                // 0 case below reports as no response.
                int receivedCount = Driver.Receive(firstByte, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
                hasBytesReceived = receivedCount > 0;
                tracemsg = tracemsg + $" FirstReceivedByte = {firstByte[0].ToString("X")}";
                switch (firstByte[0])
                {
                    case 36:
                    {
                        replyString = ReadCommand(ref error, ref tracemsg, crcCalcMode);
                        if (error != null)
                        {
                            return ReceivedResponseType.ERROR;
                        }

                        // The first field decides the type. It is compared to the request code
                        // before the ACK and NACK codes, so a request with function code 1 or 2
                        // whose reply starts with that code is COMMAND, not ACK or NACK.
                        string[] fields = replyString.Split(new char[]{';'});
                        string command = originalCommand.ToString();
                        if (fields != null && fields.Length != 0)
                        {
                            if (fields[0] == command)
                            {
                                return ReceivedResponseType.COMMAND;
                            }

                            string firstField = fields[0];
                            if (firstField != null)
                            {
                                switch (firstField)
                                {
                                    case "1":
                                        return ReceivedResponseType.ACK;
                                    // "2" is a NACK whose second field holds the error code; a
                                    // non-numeric field is logged and leaves -1, which is cast to
                                    // NACKErrorCode as is.
                                    case "2":
                                        {
                                            error = "NACK";
                                            int errorCode = -1;
                                            try
                                            {
                                                errorCode = Convert.ToInt32(fields[1]);
                                            }
                                            catch (Exception exception)
                                            {
                                                KitLogger.GetErrorLogger().Error(string.Empty, exception);
                                            }

                                            nackErrorCode = (NACKErrorCode)errorCode;
                                            return ReceivedResponseType.NACK;
                                        }
                                }
                            }
                            return ReceivedResponseType.ERROR;
                        }

                        return ReceivedResponseType.ERROR;
                    }
                    case 126:
                        replyString = "~";
                        return ReceivedResponseType.ACK;
                    case 0:
                        error = "no response from device";
                        // A zero byte counts as no response either way; CleanUpComPort runs only
                        // when a zero byte was actually received, not on a timeout.
                        if (receivedCount > 0)
                        {
                            CleanUpComPort(Driver, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
                        }
                        return ReceivedResponseType.ERROR;
                    default:
                        // Any other first byte also calls CleanUpComPort before returning ERROR;
                        // error is not set in this case.
                        CleanUpComPort(Driver, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
                        return ReceivedResponseType.ERROR;
                }
            }
            catch (Exception ex)
            {
                error = "receive failed: " + ex.Message;
                return ReceivedResponseType.ERROR;
            }
        }

        /// <summary>
        /// Reads the rest of a '$' reply: a four-byte header of three length digits and a ';', then
        /// a body whose size is the header value minus 4, so header "013;" gives a 9-byte body.
        /// Returns null when the header or body arrives short. Fewer than two ';'-separated fields
        /// or a CRC mismatch set error, but the text is still returned.
        /// </summary>
        private string ReadCommand(ref string error, ref string tracemsg, CRCEnum crcCalcMode)
        {
            int headerLength = 4;
            byte[] header = new byte[headerLength];
            int headerCount = Driver.Receive(header, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
            tracemsg += " resHdr=";
            for (int i = 0; i < headerCount; i++)
            {
                tracemsg = tracemsg + header[i].ToString("X2") + ":";
            }

            if (headerCount != headerLength)
            {
                error = "received bad header length=" + headerCount;
                return null;
            }

            string headerText = Encoding.UTF8.GetString(header);
            // int.Parse throws on a non-numeric header; GetResponseType catches this and reports
            // it as a receive failure.
            int bodyLength = int.Parse(headerText.Substring(0, headerText.Length - 1)) - headerText.Length;
            byte[] body = new byte[bodyLength];
            int bodyCount = Driver.Receive(body, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
            tracemsg += " resData=";
            try
            {
                // The trace shows the body as ASCII text; the catch falls back to listing the
                // received bytes as decimal values.
                string bodyText = Encoding.ASCII.GetString(body);
                tracemsg += bodyText;
            }
            catch
            {
                for (int j = 0; j < bodyCount; j++)
                {
                    tracemsg = tracemsg + body[j] + ":";
                }
            }

            if (bodyCount != bodyLength)
            {
                error = "bad reponse length=" + bodyCount;
                return null;
            }

            string reply = Encoding.UTF8.GetString(body);
            if (reply != null && reply.Length > 0 && reply.Split(new char[1]
            {
                ';'
            }).Length < 2)
            {
                error = "bad response";
            }

            // The CRC is checked over the frame rebuilt with its leading '$', the same span the
            // sending side covers; ValidateCRC reads the four bytes before the final byte as the
            // hex CRC.
            if (crcCalcMode != CRCEnum.CRC_None)
            {
                byte[] frame = new byte[body.Length + 4 + 1];
                frame[0] = 36;
                frame[1] = header[0];
                frame[2] = header[1];
                frame[3] = header[2];
                frame[4] = header[3];
                Buffer.BlockCopy(body, 0, frame, 5, body.Length);
                ulong calcCRC = 0uL;
                ulong gotCRC = 0uL;
                if (!ValidateCRC(frame, CRCTransmissionMode.COMMAND, out calcCRC, out gotCRC, crcCalcMode))
                {
                    error = "crc not valid: got=" + gotCRC.ToString("X") + ";expected=" + calcCRC.ToString("X");
                }
            }

            return reply;
        }

        /// <summary>
        /// Fills the caller's upload buffer, whose length comes from the request settings. With a
        /// CRC mode its last two bytes must hold the CRC of the bytes before them, high byte first,
        /// and these bytes stay in the returned data. A short read sets error, but the CRC check
        /// still runs and may replace that text.
        /// </summary>
        private void ReadBinaryTransmission(ref string error, ref string tracemsg, ref byte[] binaryDataFromDrive, CRCEnum crcCalcMode)
        {
            int receivedCount = Driver.Receive(binaryDataFromDrive, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
            if (receivedCount != binaryDataFromDrive.Length)
            {
                error = "read binary data bad reponse length=" + receivedCount;
            }

            if (crcCalcMode != CRCEnum.CRC_None)
            {
                ulong calcCRC = 0uL;
                ulong gotCRC = 0uL;
                if (!ValidateCRC(binaryDataFromDrive, CRCTransmissionMode.BINARY_TRANSMISSION, out calcCRC, out gotCRC, crcCalcMode))
                {
                    error = "crc not valid: got=" + gotCRC.ToString("X") + ";expected=" + calcCRC.ToString("X");
                }
            }
        }

        /// <summary>
        /// Splits a received frame into data and transmitted CRC, then compares that CRC with one
        /// computed over the data. BINARY_TRANSMISSION takes the last two bytes as the CRC; COMMAND
        /// takes four hex characters before a final byte that is neither data nor CRC. Example: a
        /// 14-byte COMMAND frame gives data bytes 0-8 and CRC characters 9-12, and byte 13 is
        /// ignored.
        /// </summary>
        private bool ValidateCRC(byte[] dataWithCRC, CRCTransmissionMode mode, out ulong calcCRC, out ulong gotCRC, CRCEnum crcCalcMode)
        {
            int crcLength;
            int dataLength;
            int crcEnd;
            if (mode == CRCTransmissionMode.BINARY_TRANSMISSION)
            {
                crcLength = 2;
                dataLength = dataWithCRC.Length - crcLength;
                crcEnd = dataWithCRC.Length;
            }
            else
            {
                crcLength = 4;
                dataLength = dataWithCRC.Length - crcLength - 1;
                crcEnd = dataWithCRC.Length - 1;
            }

            byte[] crcBytes = new byte[crcLength];
            byte[] data = new byte[dataLength];
            // The loop copies the CRC bytes in reverse order, so crcBytes[0] holds the last one;
            // both branches below read them back with this reversal in mind.
            for (int i = crcLength, j = dataLength; j < crcEnd; j++)
            {
                if (i <= 0)
                {
                    break;
                }

                i--;
                crcBytes[i] = dataWithCRC[j];
            }

            Buffer.BlockCopy(dataWithCRC, 0, data, 0, dataLength);
            if (mode == CRCTransmissionMode.BINARY_TRANSMISSION)
            {
                // On a little-endian host ToUInt16 reads crcBytes[0] as the low byte, so with the
                // reversal the wire order is high byte first: trailing bytes 0x12, 0x34 give
                // 0x1234.
                ushort value = BitConverter.ToUInt16(crcBytes, 0);
                gotCRC = Convert.ToUInt64(value);
            }
            else
            {
                // Reassembles the four characters in transmitted order, so "3F0A" on the wire
                // parses as 0x3F0A.
                string crcText = ((char)crcBytes[3]).ToString() + (char)crcBytes[2] + (char)crcBytes[1] + (char)crcBytes[0];
                gotCRC = Convert.ToUInt64(crcText, 16);
            }

            calcCRC = CalculateCRC(data, crcCalcMode);
            if (gotCRC == calcCRC)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Calculates the CRC of the data with the given calculation mode.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="crcCalc"></param>
        /// <returns></returns>
        public ushort CalculateCRC(byte[] data, CRCEnum crcCalc)
        {
            if (crcCalc == CRCEnum.CRC_New)
            {
                CRCTool crcTool = new CRCTool();
                crcTool.Init(CRCTool.CRCCode.CRC16);
                return (ushort)crcTool.crctablefast(data);
            }

            if (crcCalc == CRCEnum.CRC_DRASATOR)
            {
                return IOFrame.CRC_ServiceProtocol(data, (ushort)data.Length);
            }

            // Any other mode, including CRC_None, throws. Callers check for CRC_None before
            // calling.
            throw new Exception("No CRC calculation!");
        }

        /// <summary>
        /// Appends the header bytes to tracemsg as two-digit hex values each followed by ':', the
        /// same format ReadCommand writes inline for its header.
        /// </summary>
        private void LogIOResponseHeader(byte[] bytesHeader, ref string tracemsg)
        {
            tracemsg += " resHdr=";
            for (int i = 0; i < bytesHeader.Length; i++)
            {
                tracemsg = tracemsg + bytesHeader[i].ToString("X2") + ":";
            }
        }

        /// <summary>
        /// Check if a ping request uses an acknowledge on ping.
        /// </summary>
        /// <param name="deviceIdentificationInfo">The device identification info.</param>
        /// <param name="pingInformation">Output. The important information regarding the ping.</param>
        /// <returns>True if a ping is an acknowledge or successful in general.</returns>
        protected override bool OnPing(DeviceIdentificationInfo deviceIdentificationInfo, ref PingInformation pingInformation)
        {
            // Delegates to the base ping only when identification info exists and reports a
            // connected device; otherwise this method returns false without sending anything.
            if (deviceIdentificationInfo != null && deviceIdentificationInfo.IsDeviceConnected)
            {
                return base.OnPing(deviceIdentificationInfo, ref pingInformation);
            }

            return false;
        }

        /// <summary>
        /// Called after a device has stopped working.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            // Base release steps run before the encryption is released for the same driver.
            base.OnPrepareToRelease();
            DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.DrasatorModbusEncryption.ReleaseEncryption(mDriver);
        }
    }
}
