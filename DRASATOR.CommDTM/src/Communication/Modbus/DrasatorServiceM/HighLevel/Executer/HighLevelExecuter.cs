using DRASATOR.BusinessModel;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using System.Linq;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    /// <summary>
    /// The content of a high level command will execute by the high level commands's executer
    /// </summary>
    public abstract class HighLevelExecuter : HighLevelCommandExecuter
    {
        /// <summary>
        /// Base class for the service protocol executers. It holds the shared single-parameter read
        /// and write commands and the encryption flag that is passed on to them.
        /// </summary>
        private bool mEncryptionActivated;
        private readonly ReadSingleParameterDrasatorServiceMCommand mReadSingleParameterCommand;
        private readonly WriteSingleParameterDrasatorServiceMCommand mWriteSingleParameterCommand;

        public bool EncryptionActivated
        {
            get
            {
                return mEncryptionActivated;
            }
            set
            {
                mEncryptionActivated = value;
                // Setting the flag passes it on at once to every command the subclass owns.
                OnEncryptionActivated(mEncryptionActivated);
            }
        }

        /// <summary>
        /// Subclasses that override this method must set encryption on their own commands. The base
        /// read and write commands are only updated here.
        /// </summary>
        protected virtual void OnEncryptionActivated(bool encryptionActivated)
        {
            mReadSingleParameterCommand.EncryptionActivated = encryptionActivated;
            mWriteSingleParameterCommand.EncryptionActivated = encryptionActivated;
        }

        private KitLogger IOResultLogger { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HighLevelExecuter"/> class.
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="kernel"></param>
        /// <param name="ioResultLogger"></param>
        /// <param name="encryptionActivated"></param>
        /// <param name="logMethodDelegate">A delegate to log a command direction to the given logger</param>
        protected HighLevelExecuter(IDriver driver, Kernel kernel, KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate)
          : base(kernel)
        {
            IOResultLogger = ioResultLogger;
            mEncryptionActivated = encryptionActivated;
            mReadSingleParameterCommand = new ReadSingleParameterDrasatorServiceMCommand(driver, encryptionActivated);
            mReadSingleParameterCommand.AssignLoggingDelegate(logMethodDelegate);
            mWriteSingleParameterCommand = new WriteSingleParameterDrasatorServiceMCommand(driver, encryptionActivated);
            mWriteSingleParameterCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        /// <summary>
        /// Upload the parameter values for the given parameters
        /// </summary>
        /// <param name="highLevelCommand">The high level command that holds the parameters that shoud be uploaded.</param>
        /// <param name="highLevelParameter">The parameter to upload.</param>
        /// <param name="protocolSettings">The protocolsettings.</param>
        /// <param name="responseCode">Set to an error code if the upload fails.</param>
        protected override void UploadParameter(Command highLevelCommand, Parameter highLevelParameter, ProtocolSettings protocolSettings, ref IOResponseCode responseCode)
        {
            // Each parameter carries its own device address, so one command can address several
            // devices.
            int deviceNumber = MapDeviceAddress(highLevelParameter.DeviceAddress);
            CommandResultDrasatorServiceM getDataResult = mReadSingleParameterCommand.ReadParameter(deviceNumber, (ushort)highLevelParameter.InternalId, highLevelParameter.ParameterDataType, protocolSettings);

            if (getDataResult.Succeeded)
            {
                highLevelParameter.Value = getDataResult.Value;
            }
            else
            {
                // Only a failure changes responseCode. A success leaves the caller's value
                // unchanged, so callers must reset it before each call.
                responseCode = IOResponseCode.Error;
                highLevelCommand.Errors.Add(new Error
                {
                    ErrorMessage = string.Format("({0}) {1} - {2}",
                        highLevelParameter.InternalId,
                        highLevelParameter.Name,
                        getDataResult.NACKErrorCode)
                });
            }
        }

        /// <summary>
        /// Download the parameter values for the given parameters
        /// </summary>
        /// <param name="highLevelCommand"></param>
        /// <param name="highLevelParameter">maps the value of the parameter in the command</param>
        /// <param name="protocolSettings">The protocolsettings.</param>
        /// <param name="responseCode">not used in function</param>
        protected override void DownloadParameter(Command highLevelCommand, Parameter highLevelParameter, ProtocolSettings protocolSettings, ref IOResponseCode responseCode)
        {
            // The responseCode argument is never changed here; write failures appear only in
            // highLevelCommand.Errors.
            int deviceNumber = MapDeviceAddress(highLevelParameter.DeviceAddress);
            CommandResultDrasatorServiceM writeResult = mWriteSingleParameterCommand.WriteParameter(deviceNumber, (ushort)highLevelParameter.InternalId, highLevelParameter.Value, highLevelParameter.ParameterDataType, protocolSettings);

            if (!writeResult.Succeeded)
                highLevelCommand.Errors.Add(new Error { ErrorMessage = string.Format("({0}) {1} - {2}",
                        highLevelParameter.InternalId, highLevelParameter.Name, writeResult.NACKErrorCode) });
        }

        /// <summary>
        /// Handles any errors that occur during communication using the DRASATOR Service M protocol.
        /// </summary>
        /// <param name="highLevelCommand">The high level command.</param>
        /// <param name="errorMessage">The error message.</param>
        protected void HandleHighLevelCommandError(Command highLevelCommand, string errorMessage)
        {
            // A null command is allowed; the error is then only logged.
            if (highLevelCommand != null)
                highLevelCommand.Errors.Add(CreateError(errorMessage));

            if (IOResultLogger != null)
                IOResultLogger.Error(errorMessage);
        }

        /// <summary>
        /// Maps the device address to a device number with is used in the DRASATOR service M protocol.
        /// Mapping: to project the value 247 (in HMI only possible) to the address 0
        /// </summary>
        /// <param name="deviceAddress">The address of the device.</param>
        /// <returns>The device number.</returns>
        protected static int MapDeviceAddress(int deviceAddress)
        {
            // Example: 247 becomes 0, and 5 stays 5.
            return deviceAddress == 247 ? 0 : deviceAddress;
        }

        protected void ShowAppropriateWaitForm(Command command)
        {
            // The longer of the two waits is used. For example, if WaitingTimeBeforeUpload is 3
            // and WaitAfterReset is 10, the wait is 10.
            int waitingTime = command.WaitingTimeBeforeUpload > command.WaitAfterReset ? command.WaitingTimeBeforeUpload : command.WaitAfterReset;
            // A before-upload wait takes priority. When it is set but there is nothing to upload,
            // no form is shown at all, even if a reset wait is also configured.
            if (command.WaitingTimeBeforeUpload > 0)
            {
                if (command.UploadParameters.Any())
                    FunctionExecuter.ShowWaitFormBeforeUpload(mKernel.Localization, mKernel.LanguageId, waitingTime);      
            }
            else if (command.DoWaitAfterReset && command.WaitAfterReset > 0)
            {
                FunctionExecuter.ShowWaitFormAfterReset(mKernel.Localization, mKernel.LanguageId, waitingTime);              
            }
        }
    }
}
