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
        /// The driver is used through its transaction interface. If mDriver does not implement it,
        /// this is null and every send or receive throws.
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
            byte[] binaryDataToDevice = protocolRequestFrame.DownloadData;
            byte[] binaryDataFromDevice = null;
            if (requestSettings.NumberOfBytesUploadData > 0u)
            {
                binaryDataFromDevice = new byte[requestSettings.NumberOfBytesUploadData];
            }

            bool expectResponse = !requestSettings.ExpectResponse;
            CRCEnum crcCalcMode = requestSettings.CrcCalculationMode;
            string error = "";
            NACKErrorCode nackErrorCode = NACKErrorCode.NO_NACK;
            ReceivedResponseType receivedResponseType = ReceivedResponseType.COMMAND;
            string reply = IOTransfer(address, fc, data, binaryDataToDevice, ref binaryDataFromDevice, ref error, ref nackErrorCode, expectResponse, crcCalcMode, ref receivedResponseType, out bool hasBytesReceived);

            ProtocolResponseFrame ret = new ProtocolResponseFrame();
            ret.HasBytesReceived = hasBytesReceived;
            ret.FunctionCode = GetFunctionCode(reply, receivedResponseType, !expectResponse, fc, error);
            _ = ret.FunctionCode;
            ret.Error = error;
            ret.NackErrorCode = nackErrorCode;
            ret.UploadData = binaryDataFromDevice;
            ret.IsEmpty = expectResponse;
            ret.Data = GetReplyData(reply, receivedResponseType);
            ret.CRC = GetCRC(reply, (uint)crcCalcMode != 0u, !expectResponse);
            ret.IsAcknowledge = receivedResponseType == ReceivedResponseType.ACK;
            return ret;
        }

        /// <summary>
        /// Create the device table manager for this communication.
        /// </summary>
        /// <returns></returns>
        protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            LowLevelIOWrapper lowLevelIOWrapper = new LowLevelIOWrapper(this, mDriver, IOResultLogger, IsLogEncrypted, mKernel);
            return new DeviceTableManagerStandardDrasatorService(ProtocolType, IOResultLogger, mKernel, lowLevelIOWrapper);
        }

        private byte[] GetCRC(string reply, bool withCRC, bool expectResponse)
		{
			if (expectResponse & withCRC)
			{
				if (reply != null && reply.Length > 0)
				{
					try
					{
						reply = reply.Replace("\r", "");
						reply = reply.Replace("\n", "");
						// The CRC is the last ";"-separated field, read as hex. Any parse failure
						// returns null rather than throwing.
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

        private int GetFunctionCode(string reply, ReceivedResponseType receivedResponseType, bool expectResponse, int functionCodeRequest, string error)
        {
            if (receivedResponseType == ReceivedResponseType.COMMAND & expectResponse)
            {
                if (reply != null && reply.Length != 0 && (error == null || error.Length <= 0))
                {
                    // The function code is the first field of the reply. A reply that is present
                    // but whose first field is empty or not an integer yields -1. Without a reply,
                    // or when there is an error, the request's code is kept.
                    string text = GetData(reply, 0);
                    if (text != null && text.Length > 0)
                    {
                        try
                        {
                            return Convert.ToInt32(text);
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

        private string GetReplyData(string reply, ReceivedResponseType receivedResponseType)
		{
			switch (receivedResponseType)
			{
			// An ACK has no body, so callers get the fixed data "1" instead.
			case ReceivedResponseType.ACK:
				return "1";
			case ReceivedResponseType.COMMAND:
			{
				string text = "";
				if (reply == null)
				{
					text = null;
				}
				else if (reply.Length > 0)
				{
					// The reply body is trimmed at both ends: the last field (the CRC) is removed,
					// then the leading function code. For example, "5;a;b;1A2F" becomes "a;b". A
					// reply without a ";" is returned unchanged by both steps.
					text = reply.Remove(reply.LastIndexOf(';'), reply.Length - reply.LastIndexOf(';'));
					text = text.Substring(text.IndexOf(';') + 1);
				}
				return text;
			}
			case ReceivedResponseType.NACK:
			case ReceivedResponseType.ERROR:
				return "";
			default:
				throw new ArgumentOutOfRangeException("receivedResponseType");
			}
		}

        private string IOTransferFrame(string frame, int fc, byte[] binaryDataToDevice, ref byte[] binaryDataFromDevice, ref string error, ref NACKErrorCode nackErrorCode, bool noResponse, CRCEnum crcCalcMode, string tracemsg, ref ReceivedResponseType receivedResponseType, out bool hasBytesReceived)
        {
            hasBytesReceived = false;
            byte[] array = null;
            error = null;
            nackErrorCode = NACKErrorCode.NO_NACK;
            if (crcCalcMode != CRCEnum.CRC_None)
            {
                // The CRLF is stripped before the CRC is computed, so the CRC covers only "$"
                // through the payload. The CRC is then appended as 4 uppercase hex digits,
                // zero-padded, and the CRLF is restored after it.
                frame = frame.Replace("\r\n", "");
                array = Encoding.UTF8.GetBytes(frame);
                string s = CalculateCRC(array, crcCalcMode).ToString("X").PadLeft(4, '0');
                frame = frame + s + "\r\n";
            }
            tracemsg = tracemsg + " frame=" + frame;
            // Leftover bytes from an earlier exchange are discarded first, so that the first byte
            // read back belongs to this request's reply.
            Driver.Purge();
            int num = 0;
            try
            {
                array = Encoding.UTF8.GetBytes(frame);
                num = Driver.Send(array);
            }
            catch (Exception ex)
            {
                error = "send failed: " + ex.Message;
                LogSendError(error, tracemsg, ex);
                return null;
            }

            // Send is expected to report every byte of the frame as written. Anything less is
            // reported as a send failure and yields a null reply.
            if (num != frame.Length)
            {
                error = "send failed, got=" + num;
                LogSendError(error, tracemsg, null);
                return null;
            }

            // When no response is expected the reply is the empty string, and response type and
            // hasBytesReceived keep their initial values.
            string result = noResponse ? "" : IOResponse(ref error, ref nackErrorCode, ref tracemsg, fc, ref binaryDataFromDevice, crcCalcMode, ref receivedResponseType, out hasBytesReceived);
            if (noResponse)
            {
                IOResultLogger.Info($"NO-RESPONSE request: {tracemsg}");
            }
            // Download data is sent only after the command frame has been sent without error. The
            // device's second reply, to the binary block, overwrites the response type and error
            // of the first.
            if (error == null && binaryDataToDevice != null)
            {
                try
                {
                    byte[] array2 = binaryDataToDevice;
                    if (crcCalcMode != CRCEnum.CRC_None)
                    {
                        byte[] array3 = new byte[binaryDataToDevice.Length + 2];
                        binaryDataToDevice.CopyTo(array3, 0);
                        ushort num2 = CalculateCRC(binaryDataToDevice, crcCalcMode);
                        int num3 = binaryDataToDevice.Length;
                        // The CRC is appended high byte first. For example, 0x1A2F is sent as 1A
                        // then 2F, which is the order ValidateCRC expects on received binary data.
                        array3[num3] = (byte)((num2 >> 8) & 0xFFu);
                        num3++;
                        array3[num3] = (byte)(num2 & 0xFFu);
                        array2 = array3;
                    }
                    if (array2.Length != 0)
                    {
                        string text = "";
                        for (int i = 0; i < array2.Length; i++)
                        {
                            text = text + array2[i].ToString("X2") + ":";
                        }
                        IOResultLogger.Info($"SEND-Binary length={array2.Length} data={text}");
                    }
                    if (Driver.Send(array2) != array2.Length)
                    {
                        throw new Exception("not all bytes send");
                    }

                    IOResponse(ref error, ref nackErrorCode, ref tracemsg, fc, ref binaryDataFromDevice, crcCalcMode, ref receivedResponseType, out hasBytesReceived);
                }
                catch (Exception ex2)
                {
                    error = "binary send failed";
                    LogSendError(error, tracemsg, ex2);
                    return null;
                }
            }

            return result;
        }

        private string IOTransfer(int address, int fc, string data, byte[] binaryDataToDevice, ref byte[] binaryDataFromDevice, ref string error, ref NACKErrorCode nackErrorCode, bool noResponse, CRCEnum crcCalcMode, ref ReceivedResponseType receivedResponseType, out bool hasBytesReceived)
        {
            // The trace message is built before framing so that log entries show the logical
            // request, with the raw frame added later.
            string tracemsg = "address=" + address + " fc=" + fc + " data=" + data;
            string text = fc + ";" + data;
            // Without a CRC the header is a single "0", giving a frame like "$0;5;abc\r\n".
            int num = 1;
            int num2 = 0;
            if (crcCalcMode != CRCEnum.CRC_None)
            {
                // The length header counts itself, so its width is fixed before the total is
                // computed. For example, "5;abc" has length 5, giving a 3-digit header and a total
                // of 5 + 1 + 3 + 1 + 4 = 14. That covers "$", "014", ";", the payload and 4 CRC
                // hex digits, so the frame is "$014;5;abc" plus the CRC. The trailing CRLF is not
                // counted.
                num = ((text.Length <= 2) ? 2 : 3);
                int num3 = 4;
                num2 = text.Length + 1 + num + 1 + num3;
            }
            text = "$" + num2.ToString().PadLeft(num, '0') + ";" + text;
            text += "\r\n";
            return IOTransferFrame(text, fc, binaryDataToDevice, ref binaryDataFromDevice, ref error, ref nackErrorCode, noResponse, crcCalcMode, tracemsg, ref receivedResponseType, out hasBytesReceived);
        }

        private string IOResponse(ref string error, ref NACKErrorCode nackErrorCode, ref string tracemsg, int originalCommand, ref byte[] binaryDataFromDrive, CRCEnum crcCalcMode, ref ReceivedResponseType receivedResponseType, out bool hasBytesReceived)
        {
            string replyString = "";
            receivedResponseType = GetResponseType(ref error, ref nackErrorCode, ref tracemsg, ref replyString, originalCommand, crcCalcMode, out hasBytesReceived);
            // Line breaks are flattened so that each exchange logs on one line.
            tracemsg = tracemsg.Replace("\n", " ").Replace("\r", " ");
            switch (receivedResponseType)
            {
                case ReceivedResponseType.ACK:
                    if (binaryDataFromDrive != null)
                    {
                        // Upload data is read only after an ACK and only when the caller sized a
                        // buffer for it. The buffer length is taken from NumberOfBytesUploadData.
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

        private ReceivedResponseType GetResponseType(ref string error, ref NACKErrorCode nackErrorCode, ref string tracemsg, ref string replyString, int originalCommand, CRCEnum crcCalcMode, out bool hasBytesReceived)
        {
            hasBytesReceived = false;
            try
            {
                byte[] array = new byte[1];
                // Only the first byte is read here. It decides how the rest of the reply is
                // parsed: "$" (36) starts a framed reply and "~" (126) is a bare acknowledge.
                int num = Driver.Receive(array, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
                hasBytesReceived = (num > 0 ? true : false);
                tracemsg = tracemsg + $" FirstReceivedByte = {array[0].ToString("X")}";
                byte b = array[0];
                switch (b)
                {
                    case 36:
                    {
                        replyString = ReadCommand(ref error, ref tracemsg, crcCalcMode);
                        if (error != null)
                        {
                            return ReceivedResponseType.ERROR;
                        }

                        string[] array2 = replyString.Split(new char[]{';'});
                        string text = originalCommand.ToString();
                        if (array2 != null && array2.Length != 0)
                        {
                            // If the first field echoes the request's function code, the reply is
                            // a command reply. This is checked before the "1"/"2" ACK/NACK codes,
                            // so a request whose function code is 1 or 2 is reported as COMMAND.
                            if (array2[0] == text)
                            {
                                return ReceivedResponseType.COMMAND;
                            }

                            string text2 = array2[0];
                            if (text2 != null)
                            {
                                switch (text2)
                                {
                                    case "1":
                                        return ReceivedResponseType.ACK;
                                    case "2":
                                        {
                                            error = "NACK";
                                            int num2 = -1;
                                            try
                                            {
                                                // A NACK carries its error code in the second field.
                                                // A missing or unparseable code is logged and stored
                                                // as -1.
                                                num2 = Convert.ToInt32(array2[1]);
                                            }
                                            catch (Exception exception)
                                            {
                                                KitLogger.GetErrorLogger().Error(string.Empty, exception);
                                            }

                                            nackErrorCode = (NACKErrorCode)num2;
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
                    // A zero first byte is treated as no response. If a byte was actually
                    // received, the port is cleaned up so that any trailing bytes do not spill
                    // into the next exchange.
                    case 0:
                        error = "no response from device";
                        if (num > 0)
                        {
                            CleanUpComPort(Driver, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
                        }
                        return ReceivedResponseType.ERROR;
                    default:
                        // An unexpected start byte means the rest of the reply cannot be framed,
                        // so the remaining input is cleaned up and ERROR is returned.
                        CleanUpComPort(Driver, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
                        return ReceivedResponseType.ERROR;
                }
            }
            catch (Exception)
            {
                return ReceivedResponseType.ERROR;
            }
        }

        private string ReadCommand(ref string error, ref string tracemsg, CRCEnum crcCalcMode)
        {
            int num = 4;
            byte[] array = new byte[num];
            int num2 = Driver.Receive(array, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
            tracemsg += " resHdr=";
            for (int i = 0; i < num2; i++)
            {
                tracemsg = tracemsg + array[i].ToString("X2") + ":";
            }

            if (num2 != num)
            {
                error = "received bad header length=" + num2;
                return null;
            }

            string @string = Encoding.UTF8.GetString(array);
            // The 4 header bytes are the length digits plus ";", for example "014;". The last
            // character is dropped before parsing, and the header's own 4 bytes are subtracted to
            // get the number of bytes still to read: 14 - 4 = 10. A header that is not numeric
            // throws here, and the caller turns that into ERROR.
            int num3 = int.Parse(@string.Substring(0, @string.Length - 1)) - @string.Length;
            byte[] array2 = new byte[num3];
            int num4 = Driver.Receive(array2, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
            tracemsg += " resData=";
            try
            {
                string @string2 = Encoding.ASCII.GetString(array2);
                tracemsg += @string2;
            }
            catch
            {
                for (int j = 0; j < num4; j++)
                {
                    tracemsg = tracemsg + array2[j] + ":";
                }
            }

            if (num4 != num3)
            {
                error = "bad reponse length=" + num4;
                return null;
            }

            string text = Encoding.UTF8.GetString(array2);
            // A reply body needs at least a function code and one more ";"-separated field. A body
            // without a ";" is flagged, but it is still returned.
            if (text != null && text.Length > 0 && text.Split(new char[1]
            {
                ';'
            }).Length < 2)
            {
                error = "bad response";
            }

            if (crcCalcMode != CRCEnum.CRC_None)
            {
                // The frame is rebuilt starting with "$" (36) and the header bytes, because the
                // sender's CRC covers the whole frame from "$" onward, not just the body.
                byte[] array3 = new byte[array2.Length + 4 + 1];
                array3[0] = 36;
                array3[1] = array[0];
                array3[2] = array[1];
                array3[3] = array[2];
                array3[4] = array[3];
                Buffer.BlockCopy(array2, 0, array3, 5, array2.Length);
                ulong calcCRC = 0uL;
                ulong gotCRC = 0uL;
                if (!ValidateCRC(array3, CRCTransmissionMode.COMMAND, out calcCRC, out gotCRC, crcCalcMode))
                {
                    error = "crc not valid: got=" + gotCRC.ToString("X") + ";expected=" + calcCRC.ToString("X");
                }
            }

            return text;
        }

        private void ReadBinaryTransmission(ref string error, ref string tracemsg, ref byte[] binaryDataFromDrive, CRCEnum crcCalcMode)
        {
            int num = Driver.Receive(binaryDataFromDrive, ProtocolSettings.RS232TimeoutBetweenRetries, ProtocolSettings.RS232MaxTimeoutOfAllRetries);
            // A short read is flagged, but the CRC check below still runs on the whole buffer. A
            // CRC failure overwrites the length error message.
            if (num != binaryDataFromDrive.Length)
            {
                error = "read binary data bad reponse length=" + num;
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

        private bool ValidateCRC(byte[] dataWithCRC, CRCTransmissionMode mode, out ulong calcCRC, out ulong gotCRC, CRCEnum crcCalcMode)
        {
            int num;
            int num2;
            int num3;
            if (mode == CRCTransmissionMode.BINARY_TRANSMISSION)
            {
                num = 2;
                num2 = dataWithCRC.Length - num;
                num3 = dataWithCRC.Length;
            }
            else
            {
                // In command mode the frame ends with 4 ASCII hex CRC digits followed by one final
                // byte that is excluded. In binary mode the last 2 bytes are a raw CRC.
                num = 4;
                num2 = dataWithCRC.Length - num - 1;
                num3 = dataWithCRC.Length - 1;
            }

            byte[] array = new byte[num];
            byte[] array2 = new byte[num2];
            // The CRC bytes are copied in reverse order into the array. Command mode reverses them
            // back again when building the hex string. In binary mode, BitConverter reads the
            // reversed pair little-endian, which yields the value as high byte then low byte. This
            // matches how outgoing binary data appends its CRC.
            for (int i = num, j = num2; j < num3; j++)
            {
                if (i <= 0)
                {
                    break;
                }

                i--;
                array[i] = dataWithCRC[j];
            }

            Buffer.BlockCopy(dataWithCRC, 0, array2, 0, num2);
            if (mode == CRCTransmissionMode.BINARY_TRANSMISSION)
            {
                ushort value = BitConverter.ToUInt16(array, 0);
                gotCRC = Convert.ToUInt64(value);
            }
            else
            {
                string s = ((char)array[3]).ToString() + (char)array[2] + (char)array[1] + (char)array[0];
                gotCRC = Convert.ToUInt64(s, 16);
            }

            calcCRC = CalculateCRC(array2, crcCalcMode);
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
            // A new CRCTool is initialised on each call, so concurrent or repeated calls share no
            // table state.
            if (crcCalc == CRCEnum.CRC_New)
            {
                CRCTool cRCTool = new CRCTool();
                cRCTool.Init(CRCTool.CRCCode.CRC16);
                return (ushort)cRCTool.crctablefast(data);
            }

            if (crcCalc == CRCEnum.CRC_DRASATOR)
            {
                return IOFrame.CRC_ServiceProtocol(data, (ushort)data.Length);
            }

            // Any other mode, including CRC_None, throws. Callers check for CRC_None before
            // calling.
            throw new Exception("No CRC calculation!");
        }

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
            // A ping is forwarded only when identification info is present and the device is
            // marked connected. Otherwise it fails without touching the driver.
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
            // The base release runs first, and the encryption bound to this driver is released
            // after it.
            base.OnPrepareToRelease();
            DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.DrasatorModbusEncryption.ReleaseEncryption(mDriver);
        }
    }
}
