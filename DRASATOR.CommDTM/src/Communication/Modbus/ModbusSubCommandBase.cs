/*
 * Sends one Modbus request over a driver and reads the reply piece by piece: first the command
 * header, then either an exception code or the additional header, data header and data body, and
 * finally a two-byte CRC checked against the Modbus CRC. When protocol handling is enabled,
 * Execute retries missing replies and CRC failures up to a count, and retries busy replies with a
 * wait until a deadline. Short reads travel as NotAllBytesReceivedException or its subtype
 * NoBytesReceivedException. They become marked response frames or are rethrown for retrying.
 * Derived classes supply header lengths, exception codes and the response frame type.
 */
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Communication.Modbus;
using System;
using System.Text;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using System.Threading;
using Ixmetia.DTMKit.Drivers.RS232;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.CommDTM.Communication.Modbus
{
    public abstract class ModbusSubCommandBase
    {
        /// <summary>
        /// Prefix of every request and response log line; SetProtocolName replaces it.
        /// </summary>
        private string mProtocolName = "DRASATOR Modbus Protocol";

        /// <summary>
        /// The first request byte is the device address; ReceiveModbusResponse compares it with
        /// byte 0 of the reply header to match the answer to the request.
        /// </summary>
        private const int DeviceAddressIndexInRequest = 0;

        private const int DeviceAdressIndexInResponse = 0;
        /// <summary>
        /// An exception reply carries its code as the third byte, after address and function code;
        /// if the command header is shorter, the code is read as a separate byte.
        /// </summary>
        private const int ExceptionCodeIndexInResponse = 2;

        protected const int DeviceAddressLength = 1;
        protected const int FunctionCodeLength = 1;
        private const int ExceptionCodeLength = 1;
        
        protected IDriverTransaction mDriver;
        /// <summary>
        /// Buffer passed in by the owner: the send and receive steps clear it and rebuild the log
        /// text, and error paths append to it before logging the whole buffer.
        /// </summary>
        private StringBuilder mLogMessage;
        /// <summary>
        /// Set only when a send throws and never cleared, so it can still hold an exception from an
        /// earlier request.
        /// </summary>
        private Exception mLogException;

        /// <summary>
        /// The last request bytes sent; ReceiveModbusResponse reads its address byte, so a send
        /// must come before each receive.
        /// </summary>
        protected byte[] mModbusRequest;

        private bool mHasFixedResponseDataBodyLength;
        private int mFixedResponseDataBodyLength;
        /// <summary>
        /// Total length of all reply headers; the data header gets whatever the command header and
        /// the additional command header leave over.
        /// </summary>
        private readonly int mLengthResponseHeaders;

        private LogMethodDelegate mLogMethodDelegate;

        public ModbusSubCommandBase(IDriverTransaction driver, StringBuilder logMessage, int lengthResponseHeaders,
                                    bool hasFixedResponseDataBodyLength, int fixedResponseDataBodyLength)
        {
            mDriver = driver;
            mLogMessage = logMessage;
            mLengthResponseHeaders = lengthResponseHeaders;
            mHasFixedResponseDataBodyLength = hasFixedResponseDataBodyLength;
            mFixedResponseDataBodyLength = fixedResponseDataBodyLength;
        }

        /// <summary>
        /// Together with FixedResponseDataBodyLength, this lets a caller switch between a fixed
        /// body length and one read from the data header.
        /// </summary>
        public bool HasFixedResponseDataBodyLength
        {
            get { return mHasFixedResponseDataBodyLength; }
            set { mHasFixedResponseDataBodyLength = value; }
        }

        public int FixedResponseDataBodyLength
        {
            get { return mFixedResponseDataBodyLength; }
            set { mFixedResponseDataBodyLength = value; }
        }

        public void SetProtocolName(string protocolName)
        {
            mProtocolName = protocolName;
        }

        /// <summary>
        /// Only serial drivers raise the received-nothing event, so for other drivers registering
        /// and unregistering do nothing; a registration lasts for one ReceiveModbusResponse call.
        /// </summary>
        private void RegisterToRs232ReceivedNothingEvent()
        {
            var rs232Driver = mDriver as CommBase;
            if (rs232Driver != null)
            {
                rs232Driver.Rs232ReceivedNothing += OnRs232ReceivedNothing;
            }
        }

        private void UnregisterFromRs232ReceivedNothingEvent()
        {
            var rs232Driver = mDriver as CommBase;
            if (rs232Driver != null)
            {
                rs232Driver.Rs232ReceivedNothing -= OnRs232ReceivedNothing;
            }
        }

        private void OnRs232ReceivedNothing(CommBase serialDriver, Rs232ReceivedNothingEventArgs e)
        {
            Log(string.Format("[{0}] Driver received no bytes: Number of bytes to read '{1}', Number of received bytes '{2}', " +
                              "Rs232MaxTimeoutOfAllRetries '{3}'.",
                              mProtocolName, e.NumberOfBytesToRead, e.NumberOfBytesReceived, e.Rs232MaxTimeoutOfAllRetries));
        }

        public Exception LogException
        {
            get { return mLogException; }
        }



        /// <summary>
        /// With protocol handling off, one attempt is made and short reads come back as busy-marked
        /// frames. With it on, if the first attempt got no header or failed the CRC, up to
        /// MaxNumberOfRetries more attempts follow; MaxNumberOfRetries 3 allows 4 attempts in all.
        /// If still no header arrives, NoBytesReceivedException is thrown, while a reply that still
        /// fails the CRC is returned as it is. Busy replies are retried only when the first attempt
        /// had a header and a good CRC.
        /// </summary>
        public ModbusResponseFrameBase Execute(ModbusRequestFrameBase modbusRequestFrame,
                                               RequestSettings requestSettings, ProtocolSettings protocolSettings, 
                                               bool isLogEncrypted, Func<byte[], byte[]> receiveDataBodyDelegate = null)
        {
            if (protocolSettings.ProtocolTimings.ProtocolHandlingActivated)
            {
                bool commandHeaderReceived = false;
                ModbusResponseFrameBase modbusResponseFrame = null;
                // Start values only: each ExecuteWithRetryInfo call overwrites the busy and CRC
                // flags when it gets a frame back, but leaves them as they were when it catches a
                // short read.
                bool didHaveNoResponseOrCrcFailedRetries = false, hadBusyRetries = false;
                modbusResponseFrame = ExecuteWithRetryInfo(modbusRequestFrame, requestSettings, protocolSettings, isLogEncrypted,
                                                           receiveDataBodyDelegate, 
                                                           ref hadBusyRetries, ref commandHeaderReceived, ref didHaveNoResponseOrCrcFailedRetries);
                if (!commandHeaderReceived || didHaveNoResponseOrCrcFailedRetries)
                {
                    // No response handling
                    // Or repeat: if crc failed
                    // -------------------------------------
                    for (int noResponseRetryCounter = 0; noResponseRetryCounter < protocolSettings.ProtocolTimings.MaxNumberOfRetries &&
                                                  (!commandHeaderReceived || didHaveNoResponseOrCrcFailedRetries);
                        noResponseRetryCounter++)
                    {
                        Log("Start NoResponse/CRC-retry: " + noResponseRetryCounter);
                        modbusResponseFrame = ExecuteWithRetryInfo(modbusRequestFrame, requestSettings, protocolSettings, isLogEncrypted,
                                                                   receiveDataBodyDelegate,
                                                                   ref hadBusyRetries, ref commandHeaderReceived, ref didHaveNoResponseOrCrcFailedRetries);
                    }

                    if (!commandHeaderReceived)
                    {
                        Log("No bytes received after retries");
                        throw new NoBytesReceivedException("command header", GetCommandHeaderLength());
                    }
                }
                else if (hadBusyRetries)
                {
                    // Busy handling 
                    // -------------------------------------
                    var milliSecWaitingTime = protocolSettings.ProtocolTimings.NextRetryMinWaitTimeSec * 1000;
                    // Waits NextRetryMinWaitTimeSec between attempts until
                    // MaxTimeoutOfAllRetriesSec has passed since this point; a 2 s wait and a 10 s
                    // limit give about five busy retries. The deadline is checked before each
                    // sleep, so the last attempt can end after it.
                    var endTime = DateTime.Now.AddSeconds(protocolSettings.ProtocolTimings.MaxTimeoutOfAllRetriesSec);
                    while (endTime >= DateTime.Now && hadBusyRetries)
                    {
                        Log("Start Busy-retry ...");
                        Thread.Sleep(milliSecWaitingTime);
                        modbusResponseFrame = ExecuteWithRetryInfo(modbusRequestFrame, requestSettings, protocolSettings, isLogEncrypted,
                                                                   receiveDataBodyDelegate,
                                                                   ref hadBusyRetries, ref commandHeaderReceived, ref didHaveNoResponseOrCrcFailedRetries);
                    }
                }

                return modbusResponseFrame;
            }

            return ExecuteInternal(modbusRequestFrame, requestSettings, protocolSettings, isLogEncrypted, receiveDataBodyDelegate);
        }

        /// <summary>
        /// Runs one attempt and reports the outcome through the ref flags: hasBytesReceived is
        /// false only when a short read was caught, busy is set when the reply carries
        /// BusyErrorExceptionCode, and crcFailed copies the frame's CRC result.
        /// </summary>
        private ModbusResponseFrameBase ExecuteWithRetryInfo(ModbusRequestFrameBase modbusRequestFrame,
                                                             RequestSettings requestSettings, ProtocolSettings protocolSettings,
                                                             bool isLogEncrypted, Func<byte[], byte[]> receiveDataBodyDelegate,
                                                             ref bool busyExceptionOccured, ref bool hasBytesReceived, ref bool crcFailed)
        {
            ModbusResponseFrameBase modbusResponseFrame = null;
            try
            {
                modbusResponseFrame = ExecuteInternal(modbusRequestFrame, requestSettings, protocolSettings, isLogEncrypted,
                                                      receiveDataBodyDelegate);
                hasBytesReceived = true;
                busyExceptionOccured = modbusResponseFrame.ModbusExceptionCode == BusyErrorExceptionCode;
                crcFailed = modbusResponseFrame.CRCFailed;
            }
            catch (NoBytesReceivedException noBytesEx)
            {
                // Both short-read cases return a frame flagged as no response, so the caller's
                // retry loop sees hasBytesReceived false and tries again.
                hasBytesReceived = false;
                LogNotAllBytesReceivedException(noBytesEx);
                modbusResponseFrame = CreateResponseFrameNoResponse();
            }
            catch (NotAllBytesReceivedException notAllBytesEx)
            {
                hasBytesReceived = false;
                LogNotAllBytesReceivedException(notAllBytesEx);
                modbusResponseFrame = CreateResponseFrameNoResponse();
            }

            return modbusResponseFrame;
        }

        /// <summary>
        /// Marks both AreNotAllBytesReceived and NoResponseReceived; unlike
        /// CreateBusyResponseFrame, it sets no exception code.
        /// </summary>
        private ModbusResponseFrameBase CreateResponseFrameNoResponse()
        {
            var modbusResponseFrame = NewModbusResponseFrame();
            modbusResponseFrame.AreNotAllBytesReceived = true;
            modbusResponseFrame.NoResponseReceived = true;
            return modbusResponseFrame;
        }

        /// <summary>
        /// One send/receive cycle. When protocol handling is on, a NoBytesReceivedException is
        /// rethrown so Execute can retry; otherwise it becomes a busy-marked frame, as a partial
        /// read always does. Any other exception is logged and yields an empty frame.
        /// </summary>
        private ModbusResponseFrameBase ExecuteInternal(ModbusRequestFrameBase modbusRequestFrame, RequestSettings requestSettings,
                                                        ProtocolSettings protocolSettings, bool isLogEncrypted, Func<byte[], byte[]> receiveDataBodyDelegate)
        {
            try
            {
                // Set crc in request, because there are parameters like "ResetCommand" which cannot be set in constructor 
                // and after constructor the request cannot be built because the counter is still null. 
                // The counter is set from the ioservice module.
                modbusRequestFrame.CRC = null; // Delete existing crc.
                modbusRequestFrame.CRC = IOFrame.CalculateCRC(modbusRequestFrame.Request);
                SendModbusRequest(modbusRequestFrame);
                if (requestSettings.ExpectResponse)
                {
                    // Cleared here because SendModbusRequest left the request text in the buffer;
                    // the receive path appends the response in its finally block.
                    mLogMessage.Remove(0, mLogMessage.Length);
                    mLogMessage.Append("[" + mProtocolName + "] RESPONSE: ");
                    ModbusResponseFrameBase modbusResponseFrame = ReceiveModbusResponse(protocolSettings, isLogEncrypted, receiveDataBodyDelegate);
                    Log(mLogMessage.ToString());
                    return modbusResponseFrame;
                }
                // No reply is read and an empty frame is returned, so with protocol handling on
                // this attempt counts as having received a header.
                return NewModbusResponseFrame();
            }
            catch (NoBytesReceivedException noBytesEx)
            {
                if (protocolSettings.ProtocolTimings.ProtocolHandlingActivated)
                {
                    // Directly rethrow exception to communication protocol handling if retries are posible.
                    throw;
                }

                LogNotAllBytesReceivedException(noBytesEx);
                // No retries: Server is busy or crashed: Let service continue his actions and just read the lost bytes if present.
                return CreateBusyResponseFrame();
            }
            catch (NotAllBytesReceivedException notAllBytesEx)
            {
                LogNotAllBytesReceivedException(notAllBytesEx);
                return CreateBusyResponseFrame();
            }
            catch (Exception ex)
            {
                // Appends to what the buffer already holds, so the partial response text stays in
                // front of the exception text.
                mLogMessage.Append("Unknown excpetion during sent/receive:");
                mLogMessage.Append(Environment.NewLine);
                mLogMessage.Append(ex.ToString());
                Log(mLogMessage.ToString());
                return NewModbusResponseFrame();
            }
        }

        /// <summary>
        /// A partial reply gets the busy code, so with protocol handling on, Execute's busy loop
        /// retries it like a busy device.
        /// </summary>
        private ModbusResponseFrameBase CreateBusyResponseFrame()
        {
            var modbusResponseFrame = NewModbusResponseFrame();
            modbusResponseFrame.AreNotAllBytesReceived = true;
            modbusResponseFrame.ModbusExceptionCode = BusyErrorExceptionCode;
            return modbusResponseFrame;
        }

        /// <summary>
        /// Appends to the buffer and then logs the whole buffer, so the request or response text
        /// gathered so far is part of the entry.
        /// </summary>
        private void LogNotAllBytesReceivedException(NotAllBytesReceivedException ex)
        {
            mLogMessage.Append("Not all bytes received: " + ex.Parameter);
            mLogMessage.Append(Environment.NewLine);
            mLogMessage.Append(ex.ToString());
            Log(mLogMessage.ToString());
        }

        /// <summary>
        /// Shorthand that always marks replies for encrypted logging and uses the standard body
        /// reception.
        /// </summary>
        public ModbusResponseFrameBase Execute(ModbusRequestFrameBase modbusRequestFrame,
                                               RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            return Execute(modbusRequestFrame, requestSettings, protocolSettings, true);
        }

        /// <summary>
        /// Remembers the request for the address check on receive; an empty request is neither sent
        /// nor logged. The request is logged even if Send throws. A failed or short send is logged
        /// but not raised, so the caller still goes on to read a reply.
        /// </summary>
        private void SendModbusRequest(ModbusRequestFrameBase modbusRequestFrame)
        {
            var modbusRequest = modbusRequestFrame.Request;
            mModbusRequest = modbusRequest;
            if (modbusRequest.Length != 0)
            {
                try
                {
                    mDriver.Purge();
                    int numSend = 0;
                    try
                    {
                        numSend = mDriver.Send(modbusRequest);
                    }
                    finally
                    {
                        mLogMessage.Remove(0, mLogMessage.Length);
                        mLogMessage.Append("[" + mProtocolName + "] REQUEST: " + modbusRequestFrame.ToString());
                        Log(mLogMessage.ToString());
                    }
                    if (numSend != modbusRequest.Length)
                    {
                        var message = string.Format("Last send failed, not all bytes sent! Number of bytes sent = {0}", numSend);
                        Log(message);
                    }
                }
                catch (Exception ex)
                {
                    mLogException = ex;
                    var message = string.Format("Last driver send failed: {0}", ex.Message);
                    Log(message, ex);
                    mLogMessage.Append(message);
                    KitLogger.GetErrorLogger().Error(mLogMessage.ToString(), ex);
                }
            }
        }

        /// <summary>
        /// Reads the reply in stages, each a separate blocking Receive. If the reply address
        /// differs from the request's, the frame gets UnknownErrorExceptionCode and nothing more is
        /// read before the CRC. A CRC mismatch marks CRCFailed instead of throwing.
        /// </summary>
        private ModbusResponseFrameBase ReceiveModbusResponse(ProtocolSettings protocolSettings, bool isLogEncrypted,
                                                        Func<byte[], byte[]> receiveDataBodyDelegate = null)
        {
            string logExceptionMessage = "";
            var modbusResponseFrame = NewModbusResponseFrame();
            modbusResponseFrame.IsLogEncrypted = isLogEncrypted;
            try
            {
                RegisterToRs232ReceivedNothingEvent();
                modbusResponseFrame.CommandHeader = ReceiveCommandHeader(protocolSettings);
                // Set as soon as the header arrives, so a later short read still shows that the
                // device answered.
                modbusResponseFrame.HasBytesReceived = true;
                modbusResponseFrame.DeviceAddress = modbusResponseFrame.CommandHeader[DeviceAdressIndexInResponse];
                byte modbusDevAdrr = mModbusRequest[DeviceAddressIndexInRequest];
                if (modbusResponseFrame.DeviceAddress == modbusDevAdrr)
                {
                    if (modbusResponseFrame.IsError)
                    {
                        modbusResponseFrame.ModbusExceptionCode = GetModbusExceptionCode(modbusResponseFrame.CommandHeader, protocolSettings);
                        if (IsModbusExceptionOccurred(modbusResponseFrame.ModbusExceptionCode))
                        {
                            logExceptionMessage = string.Format("Receive modbus error '{0}'.", modbusResponseFrame.ModbusExceptionCode);
                        }
                    }
                    else
                    {
                        modbusResponseFrame.AdditionalCommandHeader = ReceiveAdditionalCommandHeader(protocolSettings);
                        // Example: a header total of 4, a 2-byte command header and a 1-byte
                        // additional header leave a 1-byte data header.
                        int lengthDataHeader = mLengthResponseHeaders
                                               - modbusResponseFrame.CommandHeader.Length
                                               - modbusResponseFrame.AdditionalCommandHeader.Length;
                        modbusResponseFrame.DataHeader = ReceiveDataHeader(protocolSettings, lengthDataHeader);
                        if (receiveDataBodyDelegate == null)
                        {
                            modbusResponseFrame.ResponseDataBody = ReceiveDataBody(protocolSettings, modbusResponseFrame.DataHeader);
                        }
                        else
                        {
                            try
                            {
                                // The delegate gets the bytes received so far and reads the body
                                // itself; on a short read, the partial body is kept on the frame
                                // before the exception goes on.
                                modbusResponseFrame.ResponseDataBody = receiveDataBodyDelegate(modbusResponseFrame.Response);
                            }
                            catch (NotAllBytesReceivedException ex)
                            {
                                modbusResponseFrame.ResponseDataBody = ex.ReceivedBytes;
                                throw;
                            }
                        }

                        modbusResponseFrame.IsAcknowledge = IsAcknowledged(modbusResponseFrame);
                    }
                }
                else
                {
                    modbusResponseFrame.ModbusExceptionCode = UnknownErrorExceptionCode;
                    logExceptionMessage = string.Format("Receive modbus error '{0}'.", modbusResponseFrame.ModbusExceptionCode);
                }

                // Read for every reply whose header arrived, including exception replies and
                // address mismatches.
                var modbusResponseCrc = ReceiveModbusResponseCRC(protocolSettings);
                // The reply CRC always uses the Modbus CRC, whatever CRC mode the request settings name.
                var calculatedResponseCrc = CalculateCRC(modbusResponseFrame.Response, CRCEnum.Modbus);
                if (!IsEqual(modbusResponseCrc, calculatedResponseCrc))
                {
                    logExceptionMessage = BuildCrcErrorMessage(modbusResponseCrc, calculatedResponseCrc);
                    modbusResponseFrame.CRCFailed = true;
                }

                modbusResponseFrame.CRC = modbusResponseCrc;
                return modbusResponseFrame;
            }
            finally
            {
                UnregisterFromRs232ReceivedNothingEvent();
                // Also runs when a receive throws, so the buffer shows whatever part of the frame
                // arrived; the catch paths in ExecuteInternal then log it.
                mLogMessage.Append(modbusResponseFrame);
                mLogMessage.Append(" " + logExceptionMessage);
            }
        }

        protected abstract byte UnknownErrorExceptionCode { get; }
        protected abstract byte BusyErrorExceptionCode { get; }

        protected abstract bool IsModbusExceptionOccurred(byte modbusExceptionCode);

        private byte GetModbusExceptionCode(byte[] commandHeader, ProtocolSettings protocolSettings)
        {
            byte modbusErrorCode;
            // Example: with a 3-byte command header (address, function code, exception code) the
            // code is taken from byte 2; with a 2-byte header, one more byte is read.
            if (commandHeader.Length > ExceptionCodeIndexInResponse)
            {
                modbusErrorCode = commandHeader[ExceptionCodeIndexInResponse];
            }
            else
            {
                modbusErrorCode = Receive(ExceptionCodeLength, protocolSettings, "exception code")[0];
            }

            return modbusErrorCode;
        }

        protected abstract int GetCommandHeaderLength();

        /// <summary>
        /// A header with zero bytes received becomes NoBytesReceivedException, meaning no reply at
        /// all, which drives the no-response retry; a partly received header stays a
        /// NotAllBytesReceivedException.
        /// </summary>
        private byte[] ReceiveCommandHeader(ProtocolSettings protocolSettings)
        {
            string description = "command header";
            int commandHeaderLength = GetCommandHeaderLength();
            try
            {
                // access data header length
                return Receive(commandHeaderLength, protocolSettings, description);
            }
            catch (NotAllBytesReceivedException exception)
            {
                if (exception.BytesReceived == 0)
                {
                    throw new NoBytesReceivedException(description, commandHeaderLength, exception);
                }

                throw;
            }
        }

        protected abstract int GetAddtionalCommandHeaderLength();

        private byte[] ReceiveAdditionalCommandHeader(ProtocolSettings protocolSettings)
        {
            string description = "addtional command header";
            int length = GetAddtionalCommandHeaderLength();
            return Receive(length, protocolSettings, description);
        }

        private byte[] ReceiveDataHeader(ProtocolSettings protocolSettings, int dataHeaderLength)
        {
            string description = "data header";
            return Receive(dataHeaderLength, protocolSettings, description);
        }

        private byte[] ReceiveDataBody(ProtocolSettings protocolSettings, byte[] dataHeader)
        {
            string description = "response body";
            int lengthResponseDataBody = GetLengthResponseDataBody(dataHeader);
            return Receive(lengthResponseDataBody, protocolSettings, description);
        }


        /// <summary>
        /// Reads exactly expectedResponseBytes within the RS232 timeouts; any shortfall throws with
        /// the partly filled buffer, so callers can keep what arrived.
        /// </summary>
        protected byte[] Receive(int expectedResponseBytes, ProtocolSettings protocolSettings, string description)
        {
            var response = new byte[expectedResponseBytes];
            int numRecieved = mDriver.Receive(response, protocolSettings.RS232TimeoutBetweenRetries,
                                              protocolSettings.RS232MaxTimeoutOfAllRetries);
            if (response.Length != numRecieved)
            {
                throw new NotAllBytesReceivedException(description, numRecieved, expectedResponseBytes, response);
            }
            return response;
        }

        /// <summary>
        /// Formats both CRC values, each read by IOFrame.Get from offset 0, as hex for the log
        /// line.
        /// </summary>
        public static string BuildCrcErrorMessage(byte[] receivedCRC, byte[] calculatedCRC)
        {
            var crcReceived = IOFrame.Get(receivedCRC, 0);
            var crcExpected = IOFrame.Get(calculatedCRC, 0);
            return string.Format("CRC not valid: got='{0:X}'; expected='{1:X}'.", crcReceived, crcExpected);
        }

        /// <summary>
        /// CRC_None and any other mode throw, so callers either check the mode first or pass Modbus
        /// explicitly.
        /// </summary>
        public static byte[] CalculateCRC(byte[] data, CRCEnum crcCalc)
        {
            if (crcCalc == CRCEnum.CCITT)
            {
                CRCTool crcTool = new CRCTool();
                crcTool.Init(CRCTool.CRCCode.CRC_CCITT);
                return crcTool.CalculateCRCFast(data);
            }
            else if (crcCalc == CRCEnum.Modbus)
            {
                return IOFrame.CalculateCRC(data);
            }
            else
            {
                throw new Exception("No CRC calculation!");
            }
        }

        /// <summary>
        /// True only when both arrays exist, the first is no longer than the second and each of its
        /// bytes matches; for two 2-byte CRCs that means an exact match, so {0x12,0x34} against
        /// {0x12,0x35} is false.
        /// </summary>
        public static bool IsEqual(byte[] array1, byte[] array2)
        {
            if (array1 != null && array2 != null && array1.Length <= array2.Length)
            {
                for (int i = 0; i < array1.Length; ++i)
                {
                    if (array1[i] != array2[i])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A fixed length takes precedence over the header; it is cast to a byte, so it must lie in
        /// 0..255. Otherwise the last data-header byte gives the body length: data header {0x03,
        /// 0x06} gives 6 bytes. With no data header, the body length is 0.
        /// </summary>
        private byte GetLengthResponseDataBody(byte[] dataHeader)
        {
            byte lengthResponseDataBody = 0;
            if (mHasFixedResponseDataBodyLength)
            {
                lengthResponseDataBody = (byte)mFixedResponseDataBodyLength;
            }
            else if (dataHeader != null && dataHeader.Length > 0)
            {
                int diffSetVariableCountIndex = dataHeader.Length - 1;
                lengthResponseDataBody = dataHeader[diffSetVariableCountIndex];
            }

            return lengthResponseDataBody;
        }

        /// <summary>
        /// Unlike Receive, a short CRC read throws with no partial bytes attached.
        /// </summary>
        private byte[] ReceiveModbusResponseCRC(ProtocolSettings protocolSettings)
        {
            const int lengthCrc = 2;
            var response = new byte[lengthCrc];
            int numReceived = mDriver.Receive(response, protocolSettings.RS232TimeoutBetweenRetries,
                                              protocolSettings.RS232MaxTimeoutOfAllRetries);
            if (response.Length != numReceived)
            {
                throw new NotAllBytesReceivedException("CRC", numReceived, lengthCrc, null);
            }

            return response;
        }

        protected abstract bool IsAcknowledged(ModbusResponseFrameBase modbusResponseFrame);

        protected abstract ModbusResponseFrameBase NewModbusResponseFrame();

        protected void Log(string logMessage)
        {
            Log(logMessage, null);
        }

        /// <summary>
        /// Falls back to the error logger while no delegate is assigned, so messages logged before
        /// AssignLoggingDelegate are still written.
        /// </summary>
        protected void Log(string logMessage, Exception exception)
        {
            if (LogMethodDelegate == null)
            {
                KitLogger.GetErrorLogger().Error(logMessage, exception);
            }
            else
            {
                LogMethodDelegate(new LoggingCommandEventArgs(logMessage, exception));
            }
        }

        private LogMethodDelegate LogMethodDelegate
        {
            get { return mLogMethodDelegate; }
        }

        public void AssignLoggingDelegate(LogMethodDelegate logMethodDelegate)
        {
            mLogMethodDelegate = logMethodDelegate;
        }
    }
}
