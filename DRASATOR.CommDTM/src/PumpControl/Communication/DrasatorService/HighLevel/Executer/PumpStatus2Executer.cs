/*
 * Reads pump status data from a device and fills a PumpStatus2 command with one entry per pump
 * plus 32 digital-input flags. ExecuteCore first fetches four semicolon-separated data blocks
 * through ExecuteFunction, then the pump count through Upload, falling back to a second register
 * if the first fails. For each pump it parses load, seconds, starts and failures from those blocks
 * and uploads a per-pump state register found by enum name. Low-level errors are added to the
 * command's Errors list, and parse exceptions are caught, logged and added there too.
 */
using System;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    public class PumpStatus2Executer : DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer.HighLevelCommandExecuterDrasatorModbus
    {
        /// <summary>
        /// If the starts block splits into exactly 7 fields, each pump's failure count sits 3
        /// fields after its start count; for any other field count the distance is 16.
        /// </summary>
        private const int NUMBER_OF_FIELDS_START_ARR_BCB = 7;
        private const int OFFSET_FAILURES_BCB = 3;
        private const int OFFSET_FAILURES_BCA = 16;

        public PumpStatus2Executer(DRASATOR.CommDTM.Communication.LowLevelIOWrapper lowLevelIOWrapper,
            DTMLib.Engine.Kernel kernel) : base(lowLevelIOWrapper, kernel)
        {

        }

        protected override void ExecuteCore(Ixmetia.ProtocolContract.Command highLevelCommand,
            ProtocolSettings protocolSettings)
        {
            PumpStatus2 pumpStatus2 = highLevelCommand as PumpStatus2;
            if (pumpStatus2 != null)
            {
                try
                {
                    // On a low-level error each call returns an empty string. "".Split(';') yields
                    // one empty field, so indexing field 1 later throws and ends in the catch
                    // block.
                    string loadsStrArr = ExecuteFunction(highLevelCommand,
                        StandardRegisters.PumpStatusLoad, protocolSettings);
                    string useSecsStrArr = ExecuteFunction(highLevelCommand,
                        StandardRegisters.PumpStatusRunningHours, protocolSettings);
                    string startsStrArr = ExecuteFunction(highLevelCommand,
                        StandardRegisters.PumpStatusNumberOfPumpStarts, protocolSettings);
                    string digitalInputs = ExecuteFunction(highLevelCommand,
                        StandardRegisters.PumpStatusDigitalInputs, protocolSettings);

                    // If the first count register gives a non-NoError response, Upload returns null and
                    // the second register is tried.
                    Parameter numberOfPumps = Upload(highLevelCommand, StandardRegisters.TotalNumberOfPumps,
                        protocolSettings, ParameterDataType.Int16);

                    if (numberOfPumps == null)
                    {
                        numberOfPumps = Upload(highLevelCommand, StandardRegisters.NumberOfPumps,
                            protocolSettings, ParameterDataType.Int16);
                    }
                    if (numberOfPumps != null)
                    {
                        // Index 0 of each array is never read here; pump numbers start at 1 and
                        // index the fields directly.
                        var loadArr = loadsStrArr.Split(';');
                        var useSecArr = useSecsStrArr.Split(';');
                        var startsArr = startsStrArr.Split(';');
                        var digInputArr = digitalInputs.Split(';');

                        // The count is parsed again on every pass. A count of 0 adds no entries,
                        // but the digital inputs are still parsed.
                        for (int i = 1; i <= int.Parse(numberOfPumps.Value); i++)
                        {
                            var pumpStateEntry = new PumpStateEntry();
                            pumpStateEntry.Load = int.Parse(loadArr[i]);
                            pumpStateEntry.OperationSeconds = int.Parse(useSecArr[i]);
                            pumpStateEntry.Starts = int.Parse(startsArr[i]);
                            // Example: with 7 start fields, pump 2 reads its starts from index 2
                            // and its failures from index 5. The offset depends only on the array
                            // length, so it is the same for every pump.
                            int offsetFailures = GetOffsetFailures(startsArr);
                            pumpStateEntry.Failures = int.Parse(startsArr[i + offsetFailures]);
                            // Builds names such as "PumpStatus1" and "PumpStatus2". If no member
                            // of that name exists, State keeps its default value.
                            StandardRegisters? pumpStateEnum
                                = GetPumpStateRegister("PumpStatus" + i);

                            if (pumpStateEnum != null)
                            {
                                Parameter pumpState = Upload(highLevelCommand, pumpStateEnum.Value,
                                    protocolSettings, ParameterDataType.UInt16);

                                if (pumpState != null)
                                {
                                    pumpStateEntry.State = int.Parse(pumpState.Value);
                                }
                            }
                            pumpStatus2.PumpEntries.Add(pumpStateEntry);
                        }

                        // Only field 1 of the digital-input block is used, parsed as an unsigned
                        // 32-bit mask.
                        AddDigitalInputs(pumpStatus2, uint.Parse(digInputArr[1]));           
                    }
                    else
                    {
                        string errorText = string.Format("Error on execute PumpStatus2 command. " +
                            "Unable to get NumberOfPumps (0x1220 or 0x1079)");

                        mKernel.ErrorLogger.Error(errorText);

                        Error error = new Error() { ErrorMessage = errorText };
                        highLevelCommand.Errors.Add(error);
                    }
                }
                catch (Exception exc)
                {
                    string errorText = string.Format("Error on execute PumpStatus2 command.{0}",
                        exc.Message);

                    mKernel.ErrorLogger.Error(errorText);

                    // The command's error records only the exception message, while the log line
                    // also carries the command prefix.
                    Error error = new Error() { ErrorMessage = exc.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                // A wrong command type is only logged; no Error is added, because the command
                // could not be used as PumpStatus2.
                var errorText = $"Error on casting the highlevel Command as PumpStatus2 command";
                mKernel.ErrorLogger.Error(errorText);
            }
        }

        /// <summary>
        /// The result is added to a pump's index in the starts array to locate that pump's failure
        /// count.
        /// </summary>
        private int GetOffsetFailures(string[] startsArr)
        {
            if (startsArr.Length == NUMBER_OF_FIELDS_START_ARR_BCB)
            {
                return OFFSET_FAILURES_BCB;
            }

            return OFFSET_FAILURES_BCA;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws for unknown names. The exception is swallowed,
        /// so any name that is not a member returns null.
        /// </summary>
        private static StandardRegisters? GetPumpStateRegister(string enumEntryName)
        {
            try
            {
                return (StandardRegisters)Enum.Parse(
                    typeof(StandardRegisters), enumEntryName);
            }
            catch (Exception)
            {
            }

            return null;
        }

        private string ExecuteFunction(Ixmetia.ProtocolContract.Command highLevelCommand,
            StandardRegisters internalId, ProtocolSettings protocolSettings)
        {
            // The request carries the register's numeric value followed by a semicolon; a member
            // with value 4660 gives "4660;".
            var registerId = $"{(uint)internalId};";

            ProtocolResponseFrame response = LowLevelIOWrapper.ExecuteCommand(
                DRASATOR.LevelControlLib.FunctionCodes.MAIN_PROCESS_DATA, registerId, protocolSettings,
                highLevelCommand.DeviceAddress);

            // The error is recorded on the command instead of thrown, so ExecuteCore goes on to
            // read the remaining blocks.
            if (ErrorOccurred(response))
            {
                highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, response));

                return "";
            }

            return response.Data;
        }

        private void AddDigitalInputs(PumpStatus2 pumpStatus2, uint digitalInputs)
        {
            // Example: 5 becomes "101" padded to 32 characters. Bit 0 reads the last character
            // ('1'), bit 1 the one before it ('0'), and bit 2 the next one ('1'). Keys run from 0
            // to 31 with the least significant bit first.
            var binary = Convert.ToString(digitalInputs, 2).PadLeft(32, '0');

            for (int bit = 0; bit < 32; bit++)
            {
                int realBitPosition = binary.Length - 1 - bit;
                bool inputActive = binary[realBitPosition] == '1';

                pumpStatus2.DigitalInputs.Add(bit, inputActive);
            }
        }

        private Parameter Upload(Ixmetia.ProtocolContract.Command highLevelCommand,
            StandardRegisters register, ProtocolSettings protocolSettings, 
            ParameterDataType? parameterDataType = null)
        {
            // Starts as NoError so that the parameter is returned if UploadParameter does not
            // change the code.
            IOResponseCode ioResponseCode = IOResponseCode.NoError;

            var parameter = CreateParameter(highLevelCommand.DeviceAddress, register,
                parameterDataType: parameterDataType);

            parameter.IsFunction = false;

            UploadParameter(highLevelCommand, parameter, protocolSettings, ref ioResponseCode);

            // Any response code other than NoError is reported to callers as null.
            if (ioResponseCode == IOResponseCode.NoError)
            {
                return parameter;
            }

            return null;
        }
    }
}
