/*
 * Base for the Modbus executers. The sealed ExecuteInternal runs the subclass's ExecuteCore, then
 * an optional reset, then a read-back of any UploadParameters attached to a non-upload command,
 * then an optional wait. All device traffic goes through the LowLevelIOWrapper given to the
 * constructor. Failed response frames become Error entries appended to the command rather than
 * exceptions. After downloads, a save request is sent to address 247 when the command is a
 * DownloadBase that supports it. The Create helpers build Parameter and Function objects from
 * addresses supplied by DeviceConfigLoader, which must be set before they are called.
 */
using System;
using System.Text;
using System.Threading;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Parameter;

using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;
using Error = Ixmetia.ProtocolContract.Error;
using Function = Ixmetia.ProtocolContract.Function;
using IOResponse = DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib;
using DRASATOR.BusinessModel;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
    /// <summary>
    /// Execute high level commands and emit low level commands via LowLevelIOWrapper
    /// </summary>
    public abstract class HighLevelCommandExecuterDrasatorModbus : HighLevelCommandExecuter, IDisposable
    {
        /// <summary>
        /// Shared with subclasses; the live-data executer passes this same instance to its nested
        /// upload executer.
        /// </summary>
        protected LowLevelIOWrapper mLowLevelIOWrapper;

        /// <summary>
        /// Implemented by each concrete executer and always run first in ExecuteInternal, before
        /// reset, upload and wait.
        /// </summary>
        protected abstract void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings);

        /// <summary>
        /// Only the three-argument constructor sets this. Otherwise it stays null until assigned,
        /// and CreateParameter and CreateFunction dereference it.
        /// </summary>
        public IDeviceConfigLoaderCommDtm DeviceConfigLoader { protected get; set; }

        #region Constructor

        protected HighLevelCommandExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper, DRASATOR.DTMLib.Engine.Kernel kernel) : base(kernel)
        {
            mLowLevelIOWrapper = lowLevelIOWrapper;
        }

        protected HighLevelCommandExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper, DRASATOR.DTMLib.Engine.Kernel kernel, IDeviceConfigLoaderCommDtm deviceConfigLoader) : base(kernel)
        {
            DeviceConfigLoader = deviceConfigLoader;
            mLowLevelIOWrapper = lowLevelIOWrapper;
        }
        #endregion Constructor

        #region IO Methods (Execution)

        protected LowLevelIOWrapper LowLevelIOWrapper => mLowLevelIOWrapper;

        /// <summary>
        /// Sealed, so subclasses change behaviour only through ExecuteCore; the order of the
        /// following steps is fixed for every command.
        /// </summary>
        protected sealed override void ExecuteInternal(Ixmetia.ProtocolContract.Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            ExecuteCore(highLevelCommand, protocolSettings);
            // Execute reset if ResetAfterExecution is activated
            if (highLevelCommand.ResetAfterExecution)
            {
                // The reset runs even when ExecuteCore has already recorded errors on the command.
                ExecuteReset(highLevelCommand, protocolSettings);
            }

            // An UploadParameter command is excluded here. For any other command, a non-empty
            // UploadParameters list is read back after execution and reset.
            if (!IsUploadCommand(highLevelCommand) && highLevelCommand.UploadParameters.Count > 0)
            {
                // This overwrites the command's own ShowProgressWindow with
                // IsUploadAllAfterExecuteRequired before the read-back.
                highLevelCommand.ShowProgressWindow = highLevelCommand.IsUploadAllAfterExecuteRequired;
                UploadParameters(highLevelCommand, highLevelCommand.UploadParameters, protocolSettings);
            }

            // WaitAfter is in milliseconds and blocks the executing thread. Zero or a negative
            // value skips the wait.
            if (highLevelCommand.WaitAfter > 0)
                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(highLevelCommand.WaitAfter));
        }

        private bool IsUploadCommand(Command highLevelCommand)
        {
            return highLevelCommand is UploadParameter;
        }

        protected void ExecuteReset(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // The reset request always goes to address 247, not to the command's DeviceAddress.
            // ShowWaitForm below runs whether or not the reset frame reports an error.
            var responseFrame = mLowLevelIOWrapper.ExecuteReset(protocolSettings, 247);
            if (ErrorOccurred(responseFrame))
            {
                highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, responseFrame));
            }

            ShowWaitForm(highLevelCommand);
        }

        protected void ExecutePoll(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // Unlike reset and save, polling uses the command's own DeviceAddress.
            var responseFrame = mLowLevelIOWrapper.ExecutePoll(protocolSettings, highLevelCommand.DeviceAddress);
            if (ErrorOccurred(responseFrame))
            {
                highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, responseFrame));
            }
        }

        private Error.ErrorCodes GetErrorCode(ProtocolResponseFrame responseFrame)
        {
            // A NACK from the device keeps its own code; any other failure is an execution error.
            return responseFrame.NackErrorCode != NACKErrorCode.NO_NACK ? Error.ErrorCodes.NACK : Error.ErrorCodes.BadCommand;
        }

        #endregion IO Methods (Execution)

        #region Helper

        protected Error CreateErrorParameter(Parameter highLevelParameter, ProtocolResponseFrame responseFrame)
        {
            // Delegates to the inherited overload that takes the frame's error string and the
            // parameter.
            return CreateErrorParameter(responseFrame.Error, highLevelParameter);
        }

        protected bool ErrorOccurred(ProtocolResponseFrame responseFrame)
        {
            // Success is decided only by the Error string. Null or "" counts as success whatever
            // NackErrorCode holds.
            return responseFrame.Error != null && responseFrame.Error.Length > 0;
        }

        protected Error CreateErrorCommand(Command highLevelCommand, ProtocolResponseFrame protocolResponseFrame, string message)
        {
            var errorObj = CreateErrorCommand(highLevelCommand, protocolResponseFrame);
            // Prefixes the caller's text with a space. For example, the message "Reset" gives
            // "Reset BusId '3', Command ..." instead of "BusId '3', Command ...".
            errorObj.ErrorMessage = errorObj.ErrorMessage.Insert(0, message + " ");
            return errorObj;
        }

        protected Error CreateErrorCommand(Command highLevelCommand, ProtocolResponseFrame responseFrame)
        {
            var errorObj = new Error
            {
                ErrorCode = GetErrorCode(responseFrame),
                ErrorMessage = GetErrorTextCommand(responseFrame, highLevelCommand),
            };

            return errorObj;
        }

        private string GetErrorTextCommand(ProtocolResponseFrame responseFrame, Command highLevelCommand)
        {
            StringBuilder errorText = new StringBuilder();
            // This produces text such as "BusId '5', Command 'ReadLiveData', Error code 'NACK',
            // NackError code '...'", where the last value is the NackErrorCode enum name.
            errorText.AppendFormat("BusId '{0}', ", highLevelCommand.DeviceAddress);
            errorText.AppendFormat("Command '{0}', ", highLevelCommand.Name);
            errorText.AppendFormat("Error code '{0}', ", responseFrame.Error);
            errorText.AppendFormat("NackError code '{0}'", responseFrame.NackErrorCode);
            return errorText.ToString();
        }

        protected RequestSettings CreateReqestSettings(Parameter highLevelParameter)
        {
            // The settings combine the wrapper's current CRC mode with the parameter's
            // MapToVariable and data type, so they must be rebuilt for each parameter.
            return new RequestSettings(true, GetCrcCalcMode(), highLevelParameter.MapToVariable, highLevelParameter.ParameterDataType);
        }

        private CRCEnum GetCrcCalcMode()
        {
            return mLowLevelIOWrapper.GetCrcCalcMode();
        }

        protected override void DownloadParameter(Command highLevelCommand, Parameter highLevelParameter, ProtocolSettings protocolSettings, ref IOResponse.IOResponseCode responseCode)
        {
            RequestSettings requestSettings = CreateReqestSettings(highLevelParameter);
            // The write uses the parameter's own DeviceAddress, not the command's, so a single
            // command can address parameters on different devices.
            var responseFrame = mLowLevelIOWrapper.DownloadParameter(highLevelParameter.InternalId, highLevelParameter.Value, requestSettings, protocolSettings, highLevelParameter.ParameterTypeUsedInProtocol, highLevelParameter.DeviceAddress);
            if (ErrorOccurred(responseFrame))
            {
                highLevelCommand.Errors.Add(CreateErrorParameter(highLevelParameter, responseFrame));
                // On success responseCode is left untouched, so a failure recorded for an earlier
                // parameter is not cleared by a later success.
                responseCode = IOResponse.IOResponseCode.Error;
            }
        }

        protected override void UploadParameter(Command highLevelCommand, Parameter highLevelParameter, ProtocolSettings protocolSettings, ref IOResponse.IOResponseCode responseCode)
        {
            RequestSettings requestSettings = CreateReqestSettings(highLevelParameter);
            var responseFrame = mLowLevelIOWrapper.UploadParameter(highLevelParameter.InternalId, requestSettings, protocolSettings, highLevelParameter.ParameterTypeUsedInProtocol, highLevelParameter.DeviceAddress);
            if (ErrorOccurred(responseFrame))
            {
                highLevelCommand.Errors.Add(CreateErrorParameter(highLevelParameter, responseFrame));
                responseCode = IOResponse.IOResponseCode.Error;
                // The early return leaves the parameter's previous Value in place when the read
                // fails.
                return;
            }
            // The frame's Data string is stored unconverted; callers such as the live-data
            // executer parse it themselves.
            highLevelParameter.Value = GetParameterValue(responseFrame);
        }

        private string GetParameterValue(ProtocolResponseFrame responseFrame)
        {
            return responseFrame.Data;
        }

        protected override void OnAfterDownloadParameters(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // Runs after the whole download list has been sent, so at most one save request
            // follows a download command.
            TryToExecuteSaveParameters(protocolSettings, highLevelCommand);
        }

        protected void TryToExecuteSaveParameters(ProtocolSettings protocolSettings, Command highLevelcommand)
        {
            var dlcommand = highLevelcommand as DownloadBase;
            var saveCommandSucceeded = false;
            // Save is only sent if it is supported, and it goes to address 247.
            if (dlcommand != null && dlcommand.IsSaveParametersCommandSupported)
            {
                var frame = LowLevelIOWrapper.SaveParameters(protocolSettings, 247);
                // Only an Error string exactly equal to "NACK" counts as a failed save. Any other
                // error string, or no error at all, is treated as success.
                saveCommandSucceeded = !IsNackOccurred(frame);
            }

            // Flags are only updated for a DownloadBase command. Both flags end up equal to the
            // save result, so a failed save disables saving for later downloads with this command.
            if (dlcommand != null)
            {
                dlcommand.IsSaveParametersCommandSucceeded = saveCommandSucceeded;
                dlcommand.IsSaveParametersCommandSupported = saveCommandSucceeded;
            }
        }


        private bool IsNackOccurred(ProtocolResponseFrame responseFrame)
        {
            // String.Compare is case-sensitive here, so "nack" or "NACK " would not be treated as
            // a NACK.
            if (ErrorOccurred(responseFrame) &&
                String.Compare(responseFrame.Error, "NACK") == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion Helper

        #region Events

        /// <summary>
        /// Sets the progress-bar maximum from the parameter count, one extra request for a reset
        /// and one for a supported save. For example, 4 parameters with reset and save give 6.
        /// </summary>
        protected override int CalculateIORequestsForProgressbarMax(Command highLevelCommand, int numberOfParameters)
        {
            var iOrequests = numberOfParameters;
            if (highLevelCommand.ResetAfterExecution)
            {
                iOrequests += 1;
            }
            var dlcommand = highLevelCommand as DownloadBase;
            if (dlcommand != null && dlcommand.IsSaveParametersCommandSupported)
            {
                iOrequests += 1;
            }
            return iOrequests;
        }
        void IDisposable.Dispose()
        {

        }
        #endregion Events

        #region Create Methods

        /// <summary>
        /// When the loader knows the register, its InternalId and data type win and the
        /// parameterDataType argument is ignored. Otherwise the fallback branch below is used. Name
        /// is always the enum member's name.
        /// </summary>
        protected Parameter CreateParameter(int deviceAddress, StandardRegisters register, string value = null, ParameterDataType? parameterDataType = null)
        {
            var parameterAdressInfo = this.DeviceConfigLoader.GetParameterAdressInformation(register);
            var parameter = new Parameter();
            if (parameterAdressInfo.AddressAvailable)
            {
                parameter.InternalId = parameterAdressInfo.InternalId;
                parameter.ParameterDataType = parameterAdressInfo.ParameterDataType;
            }
            else
            {
                // The fallback uses the register's numeric enum value as the address, and the data
                // type stays at the Parameter default unless parameterDataType was supplied.
                parameter.InternalId = (uint)register;
                if (parameterDataType.HasValue)
                {
                    parameter.ParameterDataType = parameterDataType.Value;
                }
            }
            parameter.Name = Enum.GetName(typeof(StandardRegisters), register);
            parameter.Value = value;
            parameter.DeviceAddress = deviceAddress;
            return parameter;
        }

        /// <summary>
        /// Unlike CreateParameter, there is no fallback: the loader's InternalId is used even when
        /// AddressAvailable is false, and DeviceConfigLoader must be set.
        /// </summary>
        protected Function CreateFunction(string functionName,
                                        int deviceAddress,
                                        StandardRegisters functionRegister,
                                        bool isFunctionStageExecutionEnabled,
                                        int currentStage,
                                        int totalNumberOfStages,
                                        bool showProgress, bool showProgressWindow, bool isSaveParametersRequired)
        {
            var foc = new Function
            {
                IsFunctionStageExecutionEnabled = isFunctionStageExecutionEnabled,
                TotalNumberOfStages = totalNumberOfStages,
                CurrentStage = currentStage
            };

            foc.Name = functionName;
            foc.DeviceAddress = deviceAddress;
            var parameterAdressInfo = this.DeviceConfigLoader.GetParameterAdressInformation(functionRegister);
            foc.Func = new Parameter();
            foc.Func.InternalId = parameterAdressInfo.InternalId;
            foc.Func.Name = Enum.GetName(typeof(StandardRegisters), functionRegister);
            foc.Func.DeviceAddress = deviceAddress;

            foc.ShowProgressWindow = showProgressWindow;
            foc.ShowProgress = showProgress;
            // When the resulting command is a DownloadBase, this flag decides whether a save is
            // counted in the progress maximum and sent by TryToExecuteSaveParameters.
            foc.IsSaveParametersCommandSupported = isSaveParametersRequired;
            return foc;
        }
        #endregion Create Methods

    }
}
