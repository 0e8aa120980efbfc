/*
 * Runs a high-level Modbus function command in a fixed order: it writes the command's input
 * parameters, executes the function either whole or as one stage, records an error if the response
 * frame signals one, attempts a save-parameters step, then reads back the output parameters. Each
 * step is handed to base-class helpers or to the low-level IO wrapper, and all of them share the
 * same protocol settings and command.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Loader;
using Ixmetia.ProtocolContract;
using DRASATOR.GUILib;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
    public class FunctionExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
    {
        public FunctionExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
            : base(lowLevelIOWrapper, kernel)
        {
        }

        public FunctionExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper, Kernel kernel, IDeviceConfigLoaderCommDtm deviceConfigLoader)
            : base(lowLevelIOWrapper, kernel, deviceConfigLoader)
        {
        }

        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // Any command that is not a Function casts to null, so the method then does nothing at
            // all.
            var highLevelCmd = highLevelCommand as Ixmetia.ProtocolContract.Function;

            if (highLevelCmd != null)
            {
                // download parameter
                if (highLevelCmd.InParameters.Count > 0)
                {
                    // Inputs are written before the function runs so it works on the new values;
                    // this is skipped when there are none.
                    DownloadParameters(highLevelCommand, highLevelCmd.InParameters, protocolSettings);
                }

                // execute function
                ProtocolResponseFrame protocolResponseFrame = default(ProtocolResponseFrame);

                if (!highLevelCmd.IsFunctionStageExecutionEnabled)
                {
                    RequestSettings requestSettings = CreateReqestSettings(highLevelCmd.Func);
                    protocolResponseFrame = LowLevelIOWrapper.ExecuteFunction(highLevelCmd.Func.InternalId, highLevelCmd.Func.Value,
                        requestSettings, protocolSettings, highLevelCommand.DeviceAddress);
                }
                else
                {
                    // Stage execution sends the current stage as text in place of the function's
                    // value and request settings.
                    protocolResponseFrame = LowLevelIOWrapper.ExecuteFunctionStage(highLevelCmd.Func.InternalId, highLevelCmd.CurrentStage.ToString(),
                        protocolSettings, highLevelCommand.DeviceAddress);
                }

                if (ErrorOccurred(protocolResponseFrame))
                {
                    // A failed response only adds an error to the command, so the save and upload
                    // steps below still run.
                    highLevelCommand.Errors.Add(CreateErrorParameter(highLevelCmd.Func, protocolResponseFrame));
                }

                // in case SW requirements for function block is to execute it and save settings
                TryToExecuteSaveParameters(protocolSettings, highLevelCommand);

                // upload parameter
                if (highLevelCmd.OutParameters.Count > 0)
                {
                    // Outputs are read only after the function and save step, so they reflect the
                    // function's results.
                    UploadParameters(highLevelCommand, highLevelCmd.OutParameters, protocolSettings);
                }
            }
        }

    }
}
