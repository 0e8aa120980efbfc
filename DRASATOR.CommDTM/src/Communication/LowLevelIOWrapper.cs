/*
 * Builds semicolon-separated request frames for parameter, function and command requests, each
 * with a numeric function code, and passes them to the shared IOTransportHandler, which carries
 * out the transfer. The plain transmit path may first switch the bus's active device, and it
 * counts a reply as successful only when Error is null and all bytes arrived. The Once path calls
 * TransmitJobToDeviceOnce with CRC_None, never switches the device, and judges success by Error
 * alone. Switching writes the assigned SetActiveDeviceParameter and caches the last can id, so
 * repeated requests to the same device skip the write. Transport AfterIOExecuted events are
 * re-raised to subscribers of this wrapper.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using IDriver = DRASATOR.DTMLib.Drivers.IDriver;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.CommDTM.Communication
{
    public class LowLevelIOWrapper
    {
        private IOTransportHandler mIOTransporthandler;
        private KitLogger mIOResultLogger;
        private DeviceIdentificationModbusCommand mDeviceIdentificationModbusCommand;
        private IDriver mDriver;
        private bool mIsLogEncrypted;
        private Kernel mKernel;
        /// <summary>
        /// Normalized can id last written to the active device parameter. It starts at 0, which is
        /// also what the HMI address normalizes to, so the first request for the HMI writes nothing
        /// unless forced.
        /// </summary>
        private int mCanIdOfLastRequest;

        /// <summary>
        /// Raised from OnAfterIOExecuted for every transfer the transport handler reports, with
        /// this wrapper as sender.
        /// </summary>
        public event AfterIOExecutedDelegate AfterIOExecuted;

        /// <summary>
        /// Address and data type of the parameter that selects the active device. While it is null,
        /// SetActiveDeviceByCanId sends nothing and returns false. The device table manager assigns
        /// it through AssignActiveDeviceParameter.
        /// </summary>
        public ParameterAddressInfo SetActiveDeviceParameter { private get; set; }

        public LowLevelIOWrapper(IOTransportHandler ioTransporthandler, IDriver driver, KitLogger ioResultLogger, bool isLogEncrypted, Kernel kernel)
        {
            mIOTransporthandler = ioTransporthandler;
            mDriver = driver;
            mIOResultLogger = ioResultLogger;
            mIsLogEncrypted = isLogEncrypted;
            InitializeDeviceIdentificationCommand();
            this.mKernel = kernel;
            // The subscription lives as long as the transport handler keeps this wrapper, since
            // nothing here unsubscribes.
            mIOTransporthandler.AfterIOExecuted += OnAfterIOExecuted;
        }

        private void OnAfterIOExecuted(object sender, AfterIOExecutedEventArgs e)
        {
            if (AfterIOExecuted != null)
            {
                AfterIOExecuted(this, e);
            }
        }

        private void InitializeDeviceIdentificationCommand()
        {
            LogMethodDelegate creator = new LogMethodDelegate(OnLogCommunication);
            // The command keeps the driver and is reused by every ReadDeviceIdentification call.
            // Its log entries go through OnLogCommunication to the IO result logger.
            mDeviceIdentificationModbusCommand = new DeviceIdentificationModbusCommand(mDriver, 4);
            mDeviceIdentificationModbusCommand.AssignLoggingDelegate(creator);
        }

        /// <summary>
        /// Sends EXECUTE_FUNCTION with only the id, e.g. "12;", over the Once path, so no
        /// active-device switch happens first.
        /// </summary>
        private ProtocolResponseFrame ExecuteFunctionOnce(uint internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            string data = string.Format("{0};", internalId);
            return TransmitFdtJobToDeviceOnce(FunctionCodes.EXECUTE_FUNCTION, data, parameterDataType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
        }

        /// <summary>
        /// The value is appended only when it is non-empty. Id 12 with "3" gives "12;3;", while id
        /// 12 with "" or null gives "12;". The caller's RequestSettings go to the transport
        /// unchanged.
        /// </summary>
        public ProtocolResponseFrame ExecuteFunction(uint internalId, string value, RequestSettings requestSettings, ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            string data = string.Format("{0};", internalId);
            if (!string.IsNullOrEmpty(value))
            {
                data += value + ";";
            }
            return TransmitFdtJobToDevice(FunctionCodes.EXECUTE_FUNCTION, data, protocolSettings, requestSettings, deviceAddressOfCurrentRequest);
        }

        /// <summary>
        /// The value is always included, even when empty, so the data keeps the "id;value;" shape
        /// that EXECUTE_FUNCTION_STAGE gets. An empty value gives "12;;".
        /// </summary>
        public ProtocolResponseFrame ExecuteFunctionStage(uint internalId, string value, ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            string data = string.Format("{0};{1};", internalId, value);
            bool commandSuccessfull;

            // The success flag is dropped, so callers judge the returned frame's Error themselves.
            return TransmitFdtJobToDevice(FunctionCodes.EXECUTE_FUNCTION_STAGE, data, protocolSettings, ParameterDataType.NoType, out commandSuccessfull, deviceAddressOfCurrentRequest);
        }

        public string ExecuteFunctionStringOnce(uint internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            ProtocolResponseFrame response = ExecuteFunctionOnce(internalId, parameterDataType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
            if (commandSuccessfull)
            {
                nackErrorCode = NACKErrorCode.NO_NACK;
                // Already true at this point; kept so success is explicit alongside
                // NACKErrorCode.NO_NACK.
                commandSuccessfull = true;
                return response.Data;
            }
            else
            {
                // On failure the caller gets the frame's NACK code and an empty string, not null.
                nackErrorCode = response.NackErrorCode;
            }
            return "";
        }

        /// <summary>
        /// Passes command log entries to the static IOTransportHandler.LogIOResult together with
        /// this wrapper's IO result logger.
        /// </summary>
        private void OnLogCommunication(LoggingCommandEventArgs e)
        {
            IOTransportHandler.LogIOResult(mIOResultLogger, e);
        }
        
        /// <summary>
        /// Convenience overload that discards the bytes-received flag and the NACK code.
        /// </summary>
        public string UploadParameterOnce(uint internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, out bool commandSuccessfull)
        {
            bool hasBytesReceived;
            NACKErrorCode code;

            return UploadParameterOnce(internalId, parameterDataType, protocolSettings, out commandSuccessfull, out hasBytesReceived, out code);
        }

        /// <summary>
        /// Same as the private overload but drops the bytes-received flag.
        /// </summary>
        public string UploadParameterOnce(uint internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, out bool commandSuccessfull, out NACKErrorCode nackErrorCode)
        {
            bool hasBytesReceived;

            return UploadParameterOnce(internalId, parameterDataType, protocolSettings, out commandSuccessfull, out hasBytesReceived, out nackErrorCode);
        }

        /// <summary>
        /// Reads with GET_PARAMETER_USING_ID over the Once path. Data is returned only when Error
        /// is null. Any other Error, even an empty one, gives null and an error log that shows the
        /// id in hex, e.g. 0x5074 as "5074". An empty Error still leaves commandSuccessfull true,
        /// because the Once path treats it as success.
        /// </summary>
        private string UploadParameterOnce(uint internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            string errorMessage = "";
            string data = string.Format("{0};", internalId);
            
            ProtocolResponseFrame responseFrame = TransmitFdtJobToDeviceOnce(FunctionCodes.GET_PARAMETER_USING_ID, data, parameterDataType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
            // The NACK code is copied whether or not the read succeeded.
            nackErrorCode = responseFrame.NackErrorCode;
            if (responseFrame.Error == null)
            {
                return responseFrame.Data;
            }
            else
            {
                errorMessage = string.Format("Upload for address '{0}' responses with '{1}'.", internalId.ToString("X"), responseFrame.Error);
                if (errorMessage.Length > 0)
                {
                    mIOResultLogger.Error(errorMessage);
                }
            }
            return null;
        }
        
        /// <summary>
        /// For the FDT 1.0 protocol types, parameters are read through slot read and functions
        /// through exec. Any other protocol keeps GET_PARAMETER_USING_ID.
        /// </summary>
        public ProtocolResponseFrame UploadParameter(uint internalId, RequestSettings requestSettings, ProtocolSettings protocolSettings, ParameterTypeUsedInProtocol parameterTypeUsedInProtocol, int deviceAddressOfCurrentRequest)
        {
            FunctionCodes functionCodeToUse = FunctionCodes.GET_PARAMETER_USING_ID;

            string data = string.Format("{0};", internalId);
            DeviceProtocolType protocolType = mIOTransporthandler.ProtocolType;
            // This may change the code and extend the data. For example, id 12 as a Parameter on
            // an FDT 1.0 protocol becomes SLOT_READ with "12;0;;".
            data = SpecialHandlingBeforeServiceProtocolTransportHandlerIsUsed(protocolType, parameterTypeUsedInProtocol, data, ref functionCodeToUse);

            ProtocolResponseFrame frame = new ProtocolResponseFrame();
            // A function read on DRASATOR Modbus is refused locally and never sent. The returned
            // frame carries only the error, and its Data stays as the new frame has it.
            if (protocolType == DeviceProtocolType.DrasatorModbus && parameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Function)
            {
                string errorMessage = string.Format("Error on uploading parameter {0}. Uploading a parameter which is declared as a function is not expected for DRASATOR Modbus protocol.", internalId.ToString("x"));
                mKernel.ErrorLogger.Error(errorMessage);
                frame.Error = errorMessage;
            }
            else
            {
                frame = TransmitFdtJobToDevice(functionCodeToUse, data, protocolSettings, requestSettings, deviceAddressOfCurrentRequest);
            }

            // This runs on both branches. In the refused case the protocol is DrasatorModbus,
            // which the post-handling leaves untouched.
            frame.Data = SpecialHandlingAfterServiceProtocolTransportHandlerWasUsed(frame.Data, protocolType, parameterTypeUsedInProtocol);
            return frame;
        }

        /// <summary>
        /// For FDT 1.0 function reads it keeps only the second semicolon field, so "12;345;" gives
        /// "345". Null or empty data, other protocols, parameters, and replies without a semicolon
        /// pass through unchanged.
        /// </summary>
        private string SpecialHandlingAfterServiceProtocolTransportHandlerWasUsed(string responseDataFrame, DeviceProtocolType deviceProtocolType, ParameterTypeUsedInProtocol parameterTypeUsedInProtocol)
        {
            string extractedDataFromResponseFrame = responseDataFrame;
            if (!string.IsNullOrEmpty(responseDataFrame))
            {
                if (deviceProtocolType == DeviceProtocolType.FDT_1_0_MFI_xx || deviceProtocolType == DeviceProtocolType.FDT_1_0_Ixmetia_RS485 || deviceProtocolType == DeviceProtocolType.FDT_1_0_Ixmetia_Ethernet)
                {
                    if (parameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Function)
                    {
                        string[] splitResult = responseDataFrame.Split(';');
                        if (splitResult != null && splitResult.Length > 1)
                        {
                            extractedDataFromResponseFrame = splitResult[1];
                        }
                    }
                }
            }
            return extractedDataFromResponseFrame;
        }

        /// <summary>
        /// Checks the same three FDT 1.0 protocol types as the post-handling, and both lists must
        /// change together. Parameters get SLOT_READ with "0;;" appended. Functions keep the data
        /// and switch to EXECUTE_FUNCTION. Anything else is returned unchanged.
        /// </summary>
        private string SpecialHandlingBeforeServiceProtocolTransportHandlerIsUsed(DeviceProtocolType deviceProtocolType, ParameterTypeUsedInProtocol parameterTypeUsedInProtocol, string data, ref FunctionCodes functionCodeToUse)
        {
            if (deviceProtocolType == DeviceProtocolType.FDT_1_0_MFI_xx ||
                deviceProtocolType == DeviceProtocolType.FDT_1_0_Ixmetia_RS485 ||
                deviceProtocolType == DeviceProtocolType.FDT_1_0_Ixmetia_Ethernet)
            {
                if (parameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Parameter)
                {
                    functionCodeToUse = FunctionCodes.SLOT_READ;
                    data += "0;;";
                }
                else if (parameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Function)
                {
                    functionCodeToUse = FunctionCodes.EXECUTE_FUNCTION;
                }
            }
            return data;
        }

        /// <summary>
        /// Function writes are refused for every protocol, not just DRASATOR Modbus, before the
        /// protocol type is even checked.
        /// </summary>
        public ProtocolResponseFrame DownloadParameter(uint internalId, string value, RequestSettings requestSettings, ProtocolSettings protocolSettings, ParameterTypeUsedInProtocol parameterTypeUsedInProtocol, int deviceAddressOfCurrentRequest)
        {
            ProtocolResponseFrame frame = new ProtocolResponseFrame();
            if (parameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Function)
            {
                string errorMessage = string.Format("Error on downloading parameter {0}. Downloading a parameter which is declared as a function is not expected for DRASATOR Modbus protocol.", internalId.ToString("x"));
                mKernel.ErrorLogger.Error(errorMessage);
                frame.Error = errorMessage;
                return frame;
            }

            FunctionCodes functionCodeToUse = FunctionCodes.PUT_PARAMETER_USING_ID;
            // Default frame "id;value;", e.g. "12;5;" with PUT_PARAMETER_USING_ID. It is kept for
            // every protocol outside the FDT 1.0 set.
            string data = string.Format("{0};{1};", internalId, value);

            DeviceProtocolType protocolType = mIOTransporthandler.ProtocolType;
            if (protocolType == DeviceProtocolType.FDT_1_0_MFI_xx ||
                protocolType == DeviceProtocolType.FDT_1_0_Ixmetia_RS485 ||
                protocolType == DeviceProtocolType.FDT_1_0_Ixmetia_Ethernet)
            {
                if (parameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Parameter)
                {
                    // FDT 1.0 writes also use SLOT_READ, told apart from reads by the write
                    // access key. For example id 12 with value 5 gives "12;1;5;".
                    functionCodeToUse = FunctionCodes.SLOT_READ;
                    const string writeAccessKey = "1";
                    data = string.Format("{0};{1};{2};", internalId, writeAccessKey, value);
                }
                else if (parameterTypeUsedInProtocol == ParameterTypeUsedInProtocol.Function)
                {
                    functionCodeToUse = FunctionCodes.EXECUTE_FUNCTION;
                }
            }

            frame = TransmitFdtJobToDevice(functionCodeToUse, data, protocolSettings, requestSettings, deviceAddressOfCurrentRequest);
            return frame;
        }

        /// <summary>
        /// Only ParameterDataType is taken from requestSettings, because the Once path builds its
        /// own settings with CRC_None. No active-device switch happens here, so
        /// SetActiveDeviceByCanId can call this method without calling itself again.
        /// </summary>
        public ProtocolResponseFrame DownloadParameterOnce(uint internalid, string value, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            string data = string.Format("{0};{1};", internalid, value);
            bool commandSuccessfull, hasBytesReceived;
            return TransmitFdtJobToDeviceOnce(FunctionCodes.PUT_PARAMETER_USING_ID, data, requestSettings.ParameterDataType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
        }
        
        private RequestSettings CreateRequestSettings(bool expectReponse, ParameterDataType parameterDataType, CRCEnum crcCalcMode)
        {
            return new RequestSettings(expectReponse, crcCalcMode, "", parameterDataType);
        }
        
        /// <summary>
        /// Every frame built here carries ModbusDeviceAddress as its address. A sub-device is
        /// selected separately, by writing the active device parameter.
        /// </summary>
        private ProtocolRequestFrame CreateProtocolRequestFrame(int functionCode, string data)
        {
            return new ProtocolRequestFrame(CommandHelpers.ModbusDeviceAddress, null, functionCode, data);
        }

        public string ReadDeviceIdentification(DeviceIdentificationCode deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull)
        {
            // The identification code must be set on the shared command before Execute, because
            // the request frame itself has function code 0 and empty data.
            mDeviceIdentificationModbusCommand.SetDeviceIdentificationCode((byte)deviceIdentificationCode);

            ProtocolRequestFrame request = CreateProtocolRequestFrame(0, "");
            RequestSettings settings = CreateRequestSettings(true, ParameterDataType.UInt8, CRCEnum.CRC_None);
            ProtocolResponseFrame frame = mDeviceIdentificationModbusCommand.Execute(request, settings, protocolSettings);

            // A non-empty Error or missing bytes counts as failure. In that case the method
            // returns null and logs the code together with the error.
            if (!string.IsNullOrEmpty(frame.Error) || frame.AreNotAllBytesReceived)
            {
                commandSuccessfull = false;
                string errorMessage = string.Format("Command for DeviceIdenticationCode '{0}' responses with '{1}'.",
                    deviceIdentificationCode, frame.Error);
                mIOResultLogger.Error(errorMessage);
                return null;
            }
            else
            {
                commandSuccessfull = true;
                return frame.Data;
            }
        }

        public string TransmitFdtJobToDeviceStringOnce(
            FunctionCodes functionCode,
            string data,
            ParameterDataType parameterDataType,
            ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            ProtocolResponseFrame frame = TransmitFdtJobToDeviceOnce(functionCode, data, parameterDataType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
            if (commandSuccessfull)
            {
                // Reply is returned here, not Data, and an empty string on failure.
                return frame.Reply;
            }
            else
            {
                return "";
            }
        }

        private ProtocolResponseFrame TransmitFdtJobToDevice(
                                            FunctionCodes functionCode,
                                            string data,
                                            ProtocolSettings protocolSettings,
                                            ParameterDataType parameterDataType,
                                            out bool commandSuccessfull,
                                            int deviceAddressOfCurrentRequest)
        {
            // The settings always expect a response and use the transport's CRC mode. Success
            // needs a null Error and all bytes received, so an empty Error string counts as
            // failure on this path.
            RequestSettings settings = CreateRequestSettings(true, parameterDataType, mIOTransporthandler.GetCrcCalcMode());
            ProtocolResponseFrame frame = TransmitFdtJobToDevice(functionCode, data, protocolSettings, settings, deviceAddressOfCurrentRequest);
            commandSuccessfull = (frame.Error == null && !frame.AreNotAllBytesReceived);
            return frame;
        }

        /// <summary>
        /// Transmit <paramref name="functionCode"/> as one job to device. If parameter <paramref name="deviceAddressOfCurrentRequest"/> is given then set this device as active device. 
        /// </summary>
        /// <param name="functionCode">Function code which shall be executed.</param>
        /// <param name="data">Parameters of <paramref name="functionCode"/>. If there are multiple parameters then they are separated with semicolon.
        /// Example: "50902;1;", 50902 = Access Key, 1 = 'unlock'.</param>
        /// <param name="protocolSettings">Defines how responses of the device are handled.</param>
        /// <param name="requestSettings">Defines how request to be build on execution.</param>
        /// <param name="deviceAddressOfCurrentRequest">If value != -1, then make sure that this device is active device before execute <paramref name="functionCode"/>.</param>
        private ProtocolResponseFrame TransmitFdtJobToDevice(
                                    FunctionCodes functionCode,
                                    string data,
                                    ProtocolSettings protocolSettings,
                                    RequestSettings requestSettings,
                                    int deviceAddressOfCurrentRequest)
        {
            // The frame is built before the active-device switch, but the switch is sent first.
            // SetActiveDeviceByBusId throws when the address has no can id, and then this request
            // is never sent.
            var request = CreateProtocolRequestFrame((int)functionCode, data);
            if (deviceAddressOfCurrentRequest != -1)
            {
                SetActiveDeviceByBusId(deviceAddressOfCurrentRequest, protocolSettings);
            }
            return mIOTransporthandler.TransmitJobToDevice(request, requestSettings, protocolSettings);
        }

        private ProtocolResponseFrame TransmitFdtJobToDeviceOnce(
                                            FunctionCodes functionCode,
                                            string data,
                                            ParameterDataType parameterDataType,
                                            ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            ProtocolRequestFrame request = CreateProtocolRequestFrame((int)functionCode, data);
            // The Once path always uses CRC_None, whatever the transport's CRC mode is.
            RequestSettings settings = CreateRequestSettings(true, parameterDataType, CRCEnum.CRC_None);

            ProtocolResponseFrame frame = mIOTransporthandler.TransmitJobToDeviceOnce(request, settings, protocolSettings, out hasBytesReceived);
            // A null or empty Error means success. Whether all bytes arrived is reported only
            // through hasBytesReceived.
            if (frame.Error == null || frame.Error.Length == 0)
            {
                commandSuccessfull = true;
            }
            else
            {
                commandSuccessfull = false;
            }
            return frame;
        }

        public ProtocolResponseFrame ExecuteReset(ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            bool commandSuccessfull;
            // The reset, save, acknowledge, poll and generic command methods below all send with
            // NoType and drop the success flag, so callers inspect the frame.
            return TransmitFdtJobToDevice(FunctionCodes.RESET, "", protocolSettings, ParameterDataType.NoType, out commandSuccessfull, deviceAddressOfCurrentRequest);
        }

        public ProtocolResponseFrame SaveParameters(ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            mIOResultLogger.Info("Trying to execute 'save parameters' command");
            bool commandSuccessfull;
            return TransmitFdtJobToDevice(FunctionCodes.SAVE_PARAMETERS, "", protocolSettings, ParameterDataType.NoType, out commandSuccessfull, deviceAddressOfCurrentRequest);
        }

        public ProtocolResponseFrame ExecuteAcknowledgeAll(ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            bool commandSuccessfull;
            return TransmitFdtJobToDevice(FunctionCodes.ACKNOWLEDGE_ALL_FAILURES, "", protocolSettings, ParameterDataType.NoType, out commandSuccessfull, deviceAddressOfCurrentRequest);
        }

        public ProtocolResponseFrame ExecutePoll(ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            bool commandSuccessfull;
            return TransmitFdtJobToDevice(FunctionCodes.GET_ACTIVE_FAILURES, "", protocolSettings, ParameterDataType.NoType, out commandSuccessfull, deviceAddressOfCurrentRequest);
        }

        public ProtocolResponseFrame ExecuteAcknowledgeSingleFailure(int failureId, ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            // Failure id 7 is sent as "7;".
            string data = string.Format("{0};", failureId);
            bool commandSuccessfull;
            return TransmitFdtJobToDevice(FunctionCodes.ACKNOWLEDGE_SINGLE_FAILURE, data, protocolSettings, ParameterDataType.NoType, out commandSuccessfull, deviceAddressOfCurrentRequest);
        }

        public ProtocolResponseFrame ExecuteCommand(FunctionCodes _functionCode, string _data, ProtocolSettings _protocolSettings, int deviceAddressOfCurrentRequest)
        {
            bool commandSuccessfull;
            // Data is passed through exactly as given, so the caller must supply the
            // "field;field;" form the function code expects.
            return TransmitFdtJobToDevice(_functionCode, _data, _protocolSettings, ParameterDataType.NoType, out commandSuccessfull, deviceAddressOfCurrentRequest);
        }

        public CRCEnum GetCrcCalcMode()
        {
            return mIOTransporthandler.GetCrcCalcMode();
        }

        /// <summary>
        /// The HMI address maps to 0 and any other can id stays as it is: 247 gives 0, and 5 gives
        /// 5.
        /// </summary>
        private int GetNormalizedCanId(int canId)
        {
            if (IsHmi(canId))
            {
                return 0;
            }
            else
            {
                return canId;
            }
        }

        private bool IsSetActiveDeviceRequired(int canIdOfCurrentRequest)
        {
            return canIdOfCurrentRequest != mCanIdOfLastRequest;
        }

        /// <summary>
        /// Writes the normalized can id to SetActiveDeviceParameter when it differs from the cached
        /// one or when forced. It returns true only if the write produced no Error. False comes
        /// back both when the write fails and when nothing needed sending.
        /// </summary>
        public bool SetActiveDeviceByCanId(int canId, ProtocolSettings protocolSettings, bool forceSetActiveDevice = false)
        {
            if (SetActiveDeviceParameter != null)
            {
                int currentRequestCanId = GetNormalizedCanId(canId);
                if (IsSetActiveDeviceRequired(currentRequestCanId) || forceSetActiveDevice)
                {
                    // Only the data type from these settings reaches the request, because
                    // DownloadParameterOnce rebuilds its settings with CRC_None.
                    RequestSettings settings = CreateRequestSettings(true, SetActiveDeviceParameter.ParameterDataType, mIOTransporthandler.GetCrcCalcMode());

                    mIOResultLogger.Debug($"Trying to set 'active device' parameter ({SetActiveDeviceParameter.InternalId.ToString("x")})");
                    // The value is written as a decimal string through the Once path, e.g. can id
                    // 3 as "3".
                    bool isSuccessfull = string.IsNullOrEmpty(DownloadParameterOnce(SetActiveDeviceParameter.InternalId, currentRequestCanId.ToString(), settings, protocolSettings).Error);
                    if (!isSuccessfull)
                    {
                        var warningMessage = string.Format("Couldn't set active device parameter to can id '{0}'. Maybe the device does not support setting active device parameter {1}.", currentRequestCanId, SetActiveDeviceParameter.InternalId.ToString("x"));
                        mIOResultLogger.Warn(warningMessage);
                    }

                    // The cache is updated even after a failed write, so the same id is not tried
                    // again unless forceSetActiveDevice is set.
                    mCanIdOfLastRequest = currentRequestCanId;
                    return isSuccessfull;
                }
            }

            return false;
        }

        /// <summary>
        /// Calculate can id for given <paramref name="deviceAddress"/> and then try to set active device parameter to the calculated can id.
        /// </summary>
        public bool SetActiveDeviceByBusId(int deviceAddress, ProtocolSettings protocolSettings, bool forceSetActiveDevice = false)
        {
            // The HMI address passes through as itself and becomes 0 only later, in
            // GetNormalizedCanId.
            int canId = GetCanId(deviceAddress);
            if (canId == -1)
            {
                // The exception leaves TransmitFdtJobToDevice before anything is sent.
                throw new Exception(string.Format("Can't get canid to deviceAddress '{0}'.", deviceAddress));
            }
            else
            {
                return SetActiveDeviceByCanId(canId, protocolSettings, forceSetActiveDevice);
            }
        }

        private int GetCanId(int deviceAddress)
        {
            if (IsHmi(deviceAddress))
            {
                return deviceAddress;
            }
            else
            {
                // Other addresses are looked up in the top transport handler's table, which is
                // cast to DeviceTable. The cast throws if the table is another type, and -1 from
                // the lookup is treated as not found by the caller.
                return ((DeviceTable)mIOTransporthandler.TopTransporthandler.DeviceTable).GetCanId(deviceAddress);
            }
        }
        
        private static bool IsHmi(int deviceAddress)
        {
            // Compares against the static ModbusDeviceAddress, so changing that field also changes
            // which address counts as the HMI.
            return deviceAddress == CommandHelpers.ModbusDeviceAddress;
        }
    }
}
