/*
 * Runs a device function over the DRASATOR Service M protocol as one high-level step. It writes
 * the function's input parameters and sends the execute request. It then polls the function's own
 * parameter once a second until it reads 0, a read fails or the poll limit is hit, and finally
 * reads back the output and extra upload parameters. Parameter reads and writes go through the
 * single-parameter commands inherited from HighLevelExecuter, while the execute request uses a
 * command object held here. Errors are collected on the Function command rather than thrown, and a
 * requested progress window is closed in a finally block however the method leaves.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    public class FunctionExecuterDrasatorServiceM : HighLevelExecuter
    {
        /// <summary>
        /// Pause between two polls of the function's value, in milliseconds; together with
        /// CMAXPOLLING this bounds polling at roughly 1000 seconds plus the time of the reads.
        /// </summary>
        private const int CSLEEPPOLLING = 1000;
        /// <summary>
        /// Polling stops with an error once count exceeds this value, that is after the 1001st read
        /// that still returns a non-zero value.
        /// </summary>
        private const int CMAXPOLLING = 1000;
        private readonly ExecuteFunctionDrasatorServiceMCommand mExecuteFunctionCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionExecuterDrasatorServiceM"/> class.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="ioResultLogger">The io result logger.</param>
        /// <param name="encryptionActivated">if set to <c>true</c> [encryption activated].</param>
        /// <param name="logMethodDelegate">A delegate to log a command direction to the given logger</param>
        public FunctionExecuterDrasatorServiceM(IDriver driver, Kernel kernel, KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate) : base(driver, kernel, ioResultLogger, encryptionActivated, logMethodDelegate)
        {
            // The execute command starts with encryption off and only follows the flag once the
            // EncryptionActivated property is set, which calls OnEncryptionActivated.
            mExecuteFunctionCommand = new ExecuteFunctionDrasatorServiceMCommand(driver, false);
            mExecuteFunctionCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        /// <summary>
        /// The base single-parameter read and write commands, used for the input, polling and
        /// output parameters, are updated as well.
        /// </summary>
        protected override void OnEncryptionActivated(bool encryptionActivated)
        {
            base.OnEncryptionActivated(encryptionActivated);
            mExecuteFunctionCommand.EncryptionActivated = encryptionActivated;
        }

        /// <summary>
        /// Executes the specified high level command.
        /// </summary>
        /// <param name="highLevelCommand">The high level command.</param>
        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // A command of any other type is ignored without adding an error.
            var functionCommand = highLevelCommand as Function;

            if (functionCommand != null)
            {
                try
                {
                    if (highLevelCommand.ShowProgressWindow)
                        OpenProgressWindow("Execute function");

                    // DownloadParameter records a failed write as an error on the command without
                    // setting responseCode, so the execute request below is still sent.
                    if (functionCommand.InParameters.Count > 0)
                        DownloadParameters(highLevelCommand, functionCommand.InParameters, protocolSettings, progressValue => UpdateProgress(highLevelCommand, progressValue, functionCommand.InParameters.Count, "Downloading Input Parameters"));

                    // MapDeviceAddress turns address 247 into 0 and passes every other address
                    // through unchanged.
                    int deviceNumber = MapDeviceAddress(functionCommand.DeviceAddress);
                    // A NoBytesReceivedException from the execute request is swallowed, so the
                    // method goes on to poll the function's value anyway.
                    try
                    {
                        // The function id is narrowed to ushort and the stage to byte, so larger
                        // values wrap; for example, a stage of 256 is sent as 0.
                        CommandResultDrasatorServiceM resultExecFunction = mExecuteFunctionCommand.ExecuteFunction(deviceNumber, (ushort)functionCommand.Func.InternalId, (byte)functionCommand.CurrentStage, protocolSettings);

                        if (!resultExecFunction.Succeeded)
                            functionCommand.Errors.Add(new Error
                            {
                                ErrorMessage = resultExecFunction.NACKErrorCode.ToString()
                            });
                    }
                    catch (NoBytesReceivedException)
                    { }

                    // Progress runs over 1001 steps. Step 1 is the execute request, and each poll
                    // then reports count + 1, so the third poll shows 4 of 1001. The id is shown
                    // in hex, so 300 appears as 0x12C.
                    UpdateProgress(highLevelCommand, 1, 1001, string.Format("Execute function 0x{0:X}", functionCommand.Func.InternalId));

                    int count = 0;
                    var responseCode = DRASATOR.DTMLib.Communication.IOResponse.IOResponseCode.NoError;
                    while (true)
                    {
                        // Reset on every round because UploadParameter only ever sets the code to
                        // Error and never back to NoError.
                        responseCode = DRASATOR.DTMLib.Communication.IOResponse.IOResponseCode.NoError;
                        // The function's own parameter is read back as UInt32, and its value
                        // decides whether polling goes on.
                        functionCommand.Func.ParameterDataType = ParameterDataType.UInt32;
                        UploadParameter(functionCommand, functionCommand.Func, protocolSettings, ref responseCode);
                        count++;
                        UpdateProgress(highLevelCommand, count + 1, 1001, "Execute function polling");
                        if (responseCode != DRASATOR.DTMLib.Communication.IOResponse.IOResponseCode.NoError)
                            break;

                        // A value of 0 ends polling. A value that does not parse as int, such as
                        // one above int.MaxValue, keeps the loop running.
                        if (int.TryParse(functionCommand.Func.Value, out var value) && value == 0)
                            break;

                        if (count > CMAXPOLLING)
                        {
                            functionCommand.Errors.Add(new Error { ErrorMessage = string.Format("({0}) {1} - Too many iterations ({2}) by polling.", (ushort)functionCommand.Func.InternalId, functionCommand.Func.Name, CMAXPOLLING) });
                            // Returns without uploading anything; the finally block still closes
                            // the progress window.
                            return;
                        }

                        Thread.Sleep(CSLEEPPOLLING);
                    }

                    // Reached only when the loop broke on a failed read. UploadParameter has
                    // already added its own error, and this adds a second one naming the function.
                    if (responseCode != DRASATOR.DTMLib.Communication.IOResponse.IOResponseCode.NoError)
                    {
                        functionCommand.Errors.Add(new Error { ErrorMessage = string.Format("({0}) {1} - Error while uploading parameter.", (ushort)functionCommand.Func.InternalId, functionCommand.Func.Name) });
                        return;
                    }

                    // Output parameters come first, then each upload parameter whose InternalId is
                    // not yet listed, so an id that appears in both lists is read once.
                    var uploadParameters = new List<Parameter>(functionCommand.OutParameters);
                    string displayText;
                    if (functionCommand.UploadParameters.Any())
                    {
                        displayText = "Uploading Parameters";
                        foreach (Parameter uploadParameter in functionCommand.UploadParameters)
                        {
                            if (!uploadParameters.Exists(x => x.InternalId == uploadParameter.InternalId))
                                uploadParameters.Add(uploadParameter);
                        }
                    }
                    else
                    {
                        displayText = "Uploading Output Parameters";
                    }

                    // Waits as configured on the command before reading, using the larger of
                    // WaitingTimeBeforeUpload and WaitAfterReset.
                    ShowAppropriateWaitForm(functionCommand);

                    if (uploadParameters.Any())
                        UploadParameters(functionCommand, uploadParameters, protocolSettings,
                            progressValue => UpdateProgress(functionCommand, progressValue, uploadParameters.Count, displayText));
                }
                finally
                {
                    if (highLevelCommand.ShowProgressWindow)
                        EndProgress(highLevelCommand);
                }
            }
        }
    }
}
