/*
 * Turns a service-protocol request into a Modbus exchange and turns the Modbus reply back into a
 * service-protocol response. A derived command supplies the sub-command, the request mapping and
 * the error-code mapping. Execute wraps OnExecute, which by default calls ExecuteInternal: it maps
 * the request, lets the sub-command send, receive and retry, then converts the reply unless no
 * response is expected. A short read becomes a no-device-connected response, and other exceptions
 * become an unknown-program-error frame. IOResponseException passes through unchanged. The logging
 * delegate given to the command is handed on to the sub-command.
 */
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using System;
using System.Text;


namespace DRASATOR.CommDTM.Communication.Modbus
{
    public abstract class ModbusCommandBase : ProtocolCommand
    {
        /// <summary>
        /// Passed to every sub-command Execute call made by ExecuteInternal; the sub-command copies
        /// it onto each response frame it receives.
        /// </summary>
        private readonly bool mIsLogEncrypted;

        /// <summary>
        /// Created once in the constructor and reused for every request, so the last request it
        /// stored and its logging delegate persist from call to call.
        /// </summary>
        protected ModbusSubCommandBase mModbusSubCommand;

        /// <summary>
        /// Called from this base constructor, before any derived constructor body has run, so an
        /// override sees only field initializers and base state.
        /// </summary>
        protected abstract ModbusSubCommandBase NewModbusSubCommand(IDriver driver);

        protected abstract bool HasFixedResponseDataBodyLength { get; }
        protected abstract byte FixedResponseDataBodyLength { get; }
        protected abstract int LengthResponseHeaders { get; }
        protected abstract byte FunctionCodeModbusProtocol { get; }

        /// <summary>
        /// Builds the Modbus frame to send; ExecuteInternal calls it on every execution, and the
        /// sub-command then recomputes the frame's CRC before sending.
        /// </summary>
        protected abstract ModbusRequestFrameBase ConvertToModbusProtocolRequest(ProtocolRequestFrame protocolRequestFrame,
                                                                                 RequestSettings requestSettings,
                                                                                 ProtocolSettings protocolSettings);

        protected ModbusCommandBase(IDriver driver, bool isLogEncrypted)
            : base(driver)
        {
            mIsLogEncrypted = isLogEncrypted;
            mModbusSubCommand = NewModbusSubCommand(driver);
        }

        protected byte ModbusDeviceAddress { get { return CommandHelpers.ModbusDeviceAddress; } }

        /// <summary>
        /// Communication management and error handling
        /// </summary>
        public override ProtocolResponseFrame Execute(ProtocolRequestFrame protocolRequestFrame,
                                                      RequestSettings requestSettings,
                                                      ProtocolSettings protocolSettings)
        {
            // NotAllBytesReceivedException also covers its subtype NoBytesReceivedException, which
            // the sub-command throws once its no-response retries run out, so both end up as a
            // no-device-connected response.
            try
            {
                return OnExecute(protocolRequestFrame, requestSettings, protocolSettings);
            }
            catch (NotAllBytesReceivedException toolEx)
            {
                // The buffered exchange log is written first, so the partial exchange appears
                // before the error summary.
                Log(mLogMessage.ToString());
                string logMessage = string.Format("No device connected! Error receiving {0}. Received: {1}, expected: {2}.",
                                                  toolEx.Parameter,
                                                  toolEx.BytesReceived,
                                                  toolEx.BytesExpected);
                Log(logMessage);
                return CreateNoDeviceConnectedResponse(protocolRequestFrame, true);
            }
            catch (IOResponseException)
            {
                // Rethrown here so the general clause below does not turn it into an unknown-error
                // frame.
                throw;
            }
            // ReSharper disable once RedundantCatchClause
#pragma warning disable CC0004
            catch (Exception e)
#pragma warning restore CC0004
            {
                Log(mLogMessage.ToString());
                string logMessage = string.Format("An unknown exception occurred on trying to execute the following DrasatorModbus request: {0}\n{1}",
                                                   protocolRequestFrame.ToString(), e.ToString());
                Log(logMessage);

                // Unkown programmexception: Do not retry request
                return new ProtocolResponseFrame(true) { Error = e.Message, IsUnknownProgrammExceptionOccurred = true };
            }
        }

        /// <summary>
        /// Hook around the exchange: an override can add steps before or after ExecuteInternal and
        /// still gets Execute's error handling.
        /// </summary>
        protected virtual ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame,
                                                          RequestSettings requestSettings,
                                                          ProtocolSettings protocolSettings)
        {
            return ExecuteInternal(protocolRequestFrame, requestSettings, protocolSettings);
        }

        /// <summary>
        /// With ExpectResponse false the request is still sent, but the sub-command's frame is
        /// discarded and a plain success frame is returned; with protocol handling on, no retry
        /// happens in that case because no receive can fail.
        /// </summary>
        protected ProtocolResponseFrame ExecuteInternal(ProtocolRequestFrame protocolRequestFrame,
                                                        RequestSettings requestSettings,
                                                        ProtocolSettings protocolSettings)
        {
            var mappedModusRequestFrame = ConvertToModbusProtocolRequest(protocolRequestFrame, requestSettings, protocolSettings);
            ModbusResponseFrameBase modbusResponseFrame = mModbusSubCommand.Execute(mappedModusRequestFrame, requestSettings, protocolSettings, mIsLogEncrypted);
            if (requestSettings.ExpectResponse)
            {
                return ConvertToServiceprotocolResponse(modbusResponseFrame, requestSettings, protocolSettings);
            }
            
            return new ProtocolResponseFrame(true);
        }

        protected int GetFunctionCodeServiceProtocol()
        {
            return (int)mFunctionCodeServiceProtocol;
        }

        /// <summary>
        /// The address is always 1, and the function code is the service-protocol one, not the
        /// Modbus one. A Modbus exception becomes a NACK with a mapped code and text; otherwise the
        /// overridable hook fills Data. The CRC is computed last, over Reply, after all other
        /// fields are set.
        /// </summary>
        ProtocolResponseFrame ConvertToServiceprotocolResponse(ModbusResponseFrameBase modbusResponseFrame,
                                                               RequestSettings requestSettings,
                                                               ProtocolSettings protocolSettings)
        {
            var serviceProtocolResponseFrame = new ProtocolResponseFrame {
                Address = 1,
                FunctionCode = (int)mFunctionCodeServiceProtocol,
                AreNotAllBytesReceived = modbusResponseFrame.AreNotAllBytesReceived,
                HasBytesReceived = modbusResponseFrame.HasBytesReceived
            };

            if (modbusResponseFrame.IsError)
            {
                serviceProtocolResponseFrame.NackErrorCode = GetMappedErrorCode(modbusResponseFrame.ModbusExceptionCode);
                serviceProtocolResponseFrame.Error = "NACK: Exception code '" + modbusResponseFrame.ModbusExceptionCode + "' " +
                                                     GetModbusErrorCodeDescription(modbusResponseFrame.ModbusExceptionCode);
            }
            else
            {
                OnConvertToServiceProtocolResponse(protocolSettings, requestSettings, modbusResponseFrame, 
                                                   ref serviceProtocolResponseFrame);
            }

            // Write CRC
            if (requestSettings.CrcCalculationMode != CRCEnum.CRC_None)
            {
                // CalculateCRC handles only CCITT and Modbus; any other mode throws there, and
                // Execute's general catch turns that into an unknown-error frame.
                var byteArr = ModbusSubCommandBase.CalculateCRC(Encoding.UTF8.GetBytes(serviceProtocolResponseFrame.Reply),
                                                                requestSettings.CrcCalculationMode);
                serviceProtocolResponseFrame.CRC = byteArr;
            }

            return serviceProtocolResponseFrame;
        }

        protected abstract string GetModbusErrorCodeDescription(byte modbusExceptionCode);
        protected abstract NACKErrorCode GetMappedErrorCode(byte modbusExceptionType);

        /// <summary>
        /// Default mapping for replies that carry no data: an acknowledged reply becomes Data "1"
        /// with IsAcknowledge set, and anything else becomes an empty NACK. It is reached only when
        /// the Modbus frame is not an error.
        /// </summary>
        protected virtual void OnConvertToServiceProtocolResponse(ProtocolSettings protocolSettings,
                                                                  RequestSettings requestSettings,
                                                                  ModbusResponseFrameBase modbusResponseFrameBase,
                                                                  ref ProtocolResponseFrame protocolResponseFrame)
        {
            if (modbusResponseFrameBase.IsAcknowledge)
            {
                protocolResponseFrame.Data = "1";
                protocolResponseFrame.IsAcknowledge = true;
            }
            else
            {
                protocolResponseFrame.Data = "";
                protocolResponseFrame.Error = "NACK";
            }
        }
        
        protected virtual void OnConvertToModbusProtocolRequest(ProtocolRequestFrame protocolRequestFrame,
                                                                RequestSettings requestSettings,
                                                                ModbusRequestFrameBase modbusRequestFrame) { }

        /// <summary>
        /// Forwards the delegate so that log lines from the send/receive layer go to the same
        /// target as this command's.
        /// </summary>
        protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
        {
            mModbusSubCommand.AssignLoggingDelegate(logMethodDelegate);
        }
    }
}
