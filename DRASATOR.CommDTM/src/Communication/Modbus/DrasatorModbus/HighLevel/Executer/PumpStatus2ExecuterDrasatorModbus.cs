/*
 * Reads pump status from a device over Modbus file records and fills a PumpStatus2 command in
 * place. Record 0 of the pump status file holds a header with the pump count and a 32-bit digital
 * input word, and records 1 to N hold one entry per pump. ExecuteCore reads the header first,
 * expands its inputs into flags and then reads each pump record, all through one shared read
 * command. A failed pump read is added to the command's errors and the loop goes on; a failed
 * header read becomes a single logged error.
 */
using System;
using System.Linq;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.Common.Helper;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Configuration;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
    public class PumpStatus2ExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
    {

        /// <summary>
        /// Layout of one pump record; its byte count sets both the requested record length and the
        /// expected reply size.
        /// </summary>
        private struct PumpStatusEntryStruct
        {
            public UInt16 Load;
            public UInt32 PumpOperationSec;
            public UInt32 PumpOperationSecAfterSrv;
            public UInt32 PumpStarts;
            public UInt32 NumberOfPumpFailures;
            public UInt16 PumpState;
        }

        /// <summary>
        /// Layout of record 0; NumberOfPumps decides how many pump records are read after it.
        /// </summary>
        private struct PumpStatusHeaderStruct
        {
            public UInt16 NumberOfPumps;
            public UInt16 RunningPumps;
            public UInt32 DigitalInputs;
            public UInt16 SystemPressure;
            public UInt16 InletPressure;
            public UInt16 UsedSetPoint;
        }


        /// <summary>
        /// Created once in the constructor with this executer's logging delegate and reused for
        /// every record read.
        /// </summary>
        private ReadFileRecordGenericModbusCommand mReadFileRecordCommand;

        /// <summary>
        /// Gets the driver.
        /// </summary>
        /// <value>The driver.</value>
        private IDriver Driver { get; set; }

        /// <summary>
        /// Gets the iologger.
        /// </summary>
        /// <value>The iologger.</value>
        private KitLogger Iologger { get; set; }

        public PumpStatus2ExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper,SerialDriverSettings ioAndDriverSettings, DRASATOR.DTMLib.Engine.Kernel kernel, IDriver driver, KitLogger iologger)
            : base(lowLevelIOWrapper,  kernel)
        {
            Driver = driver;
            Iologger = iologger;
            mReadFileRecordCommand = new ReadFileRecordGenericModbusCommand(Driver);
            mReadFileRecordCommand.AssignLoggingDelegate(OnLogging);
        }

        private void OnLogging(LoggingCommandEventArgs e)
        {
            LevelControlLib.Communication.IOTransportHandler.LogIOResult(Iologger, e);
        }

        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // Only PumpStatus2 commands are handled; any other command returns with no effect.
            if (highLevelCommand is PumpStatus2)
            {
                var pumpStatus2Command = highLevelCommand as PumpStatus2;
                try
                {
                    var successfull = false;
                    var RecordNumber = (UInt16)0;
                    var pumpStatusHeader = ReadDataStructFromFileRecord<PumpStatusHeaderStruct>(FileRecordType.PumpStatusFile, RecordNumber, protocolSettings, out successfull);

                    if (successfull)
                    {
                        AddDigitalInputs(pumpStatus2Command, pumpStatusHeader.DigitalInputs);

                        var numberOfPumps = pumpStatusHeader.NumberOfPumps;
                        if (numberOfPumps > 0)
                        {
                            // Counting starts at 1 because record 0 is the header, so a count of 3
                            // reads records 1, 2 and 3.
                            for (UInt16 pumpIndex = 1; pumpIndex <= numberOfPumps; pumpIndex++)
                            {
                                try
                                {
                                    AddPumpEntry(pumpStatus2Command, protocolSettings, pumpIndex);
                                }
                                catch (Exception ex)
                                {
                                    // Caught per pump, so one unreadable record only adds an error
                                    // and the remaining pumps are still read.
                                    pumpStatus2Command.Errors.Add(new Error() { ErrorMessage = ex.Message });
                                    //Add slice: do not return. Does not need to stop execution
                                }
                            }
                        }
                    }
                    else
                    {
                        // Thrown so the catch below logs it and records it on the command,
                        // skipping the pump loop.
                        throw new Exception("Can't read pump status header information from device.");
                    }
                }
                catch (Exception exception)
                {
                    var message = string.Format("Error on execute PumpStatus2 command.{0}", exception.Message);
                    mKernel.ErrorLogger.Error(message);
                    var error = new Error { ErrorMessage = exception.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
        }

        private void AddPumpEntry(PumpStatus2 pumpStatus2, ProtocolSettings protocolSettings, ushort currentPumpNumber)
        {
            ushort idx = currentPumpNumber;
            bool successfull;
            var pumpStatusEntry = ReadDataStructFromFileRecord<PumpStatusEntryStruct>(FileRecordType.PumpStatusFile, idx, protocolSettings, out successfull);
            if (successfull)
            {
                // Copies the read fields into the command's entry, casting the unsigned counters
                // to int.
                var pumpStateEntry = new PumpStateEntry { Failures = (int)pumpStatusEntry.NumberOfPumpFailures, Load = pumpStatusEntry.Load, OperationSeconds = (int)pumpStatusEntry.PumpOperationSec, Starts = (int)pumpStatusEntry.PumpStarts, State = pumpStatusEntry.PumpState };
                pumpStatus2.PumpEntries.Add(pumpStateEntry);
            }
            else
            {
                throw new Exception(string.Format("Can't read pump status information for pump {0} from device.",currentPumpNumber));
            }
        }

        private void AddDigitalInputs(PumpStatus2 pumpStatus2, UInt32 digitalInputs)
        {
            // The binary string puts the most significant bit first, so bit i sits at index 31 -
            // i; for 5, keys 0 and 2 get true and the rest false.
            string converted = Convert.ToString(digitalInputs, 2).PadLeft(32, '0');

            for (int i = 0; i <= 31; i++)
            {
                var intIndex = 31 - i;
                bool value = (converted[intIndex] == '1');
                pumpStatus2.DigitalInputs.Add(i, value);
            }
        }

        private TypeStruct ReadDataStructFromFileRecord<TypeStruct>(FileRecordType fileRecordType, ushort recordNumber, ProtocolSettings protocolSettings, out bool successfull)
        {
            successfull = false;
            // The reply carries one extra byte ahead of the struct data, which is skipped as the
            // offset when the struct is built.
            var recordDepthByte = 1;
            var numOfBytes = StructHelper.GetNumberOfBytesOfFields(typeof(TypeStruct));
            // Length is counted in 16-bit registers, so a 14-byte struct asks for 7 registers and
            // expects 15 bytes back.
            var recordLength = (ushort)(numOfBytes / 2);
            var expectedByteCount = numOfBytes + recordDepthByte;

            var data = mReadFileRecordCommand.ReadFileRecord(fileRecordType, protocolSettings, true,LowLevelIOWrapper.GetCrcCalcMode(), recordNumber, recordLength, expectedByteCount);

            // Any other reply length leaves successfull false; callers must check the flag, since
            // a value is returned in both cases.
            if (data.Length == expectedByteCount)
            {
                successfull = true;
                return StructHelper.CreateStructObject<TypeStruct>(data, recordDepthByte);
            }
            // The fallback is a default struct with every field zero.
            return (TypeStruct)Activator.CreateInstance(typeof(TypeStruct));
        }

    }
}
