/*
 * Handles DownloadParameter commands by writing each parameter to the device in turn and reporting
 * progress along the way. Function parameters are handed to a new FunctionExecuterReel as coil
 * writes. All other parameters are encoded here as a write-multiple-registers frame and sent
 * through the base class's ExecuteReelRequest, and each result is passed to the response manager
 * that the constructor initialises with the serial settings.
 */
using DRASATOR.DTMLib.Configuration;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel.HighLevelExecuter
{
    /// <summary>
    /// Writes parameters one at a time as two-register writes.
    /// </summary>
    public class DownloadExecuterReel : HighLevelCommandExecuterReel
    {
        /// <summary>
        /// Kept so that each coil write can build its FunctionExecuterReel with the same settings
        /// this executer received.
        /// </summary>
        private readonly SerialDriverSettings mSerialDriverSettings;

        public DownloadExecuterReel(DeviceIOHandlerReel deviceIOHandlerReel, DeviceTable deviceTable, Kernel kernel, SerialDriverSettings ioAndDriverSettings)
            : base(deviceIOHandlerReel, (int)FunctionCodes.WriteMultipleRegisters, deviceTable, kernel)
        {
            mSerialDriverSettings = ioAndDriverSettings;
            // The response manager is initialised once here, before any download hands it a
            // response.
            mIOResponseManager.Init(ioAndDriverSettings);
        }

        /// <summary>
        /// Functions are written as coils, other parameters through the response manager. An
        /// IOResponseException from it stops the rest of the download, and progress is always
        /// ended.
        /// </summary>
        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            var dlParameterCmd = highLevelCommand as DownloadParameter;
            if (dlParameterCmd != null)
            {
                // The returned count is passed back to UpdateProgress on every step.
                int progressCount = StartProgress(highLevelCommand, dlParameterCmd.DownloadParameters.Count,
                    TransferAction.Download);
                try
                {
                    // numParam counts from 1, so after the third parameter progress is reported as
                    // 3 of the total.
                    int numParam = 0;
                    foreach (Parameter highLevelParameter in dlParameterCmd.DownloadParameters)
                    {
                        numParam++;
                        IOResponseCode ioResponseCode = IOResponseCode.NoError;
                        // Function parameters bypass the response manager, so their outcome never
                        // feeds HandleResponse.
                        if (highLevelParameter.IsFunction)
                        {
                            ExecuteWriteSingleCoil(highLevelParameter, protocolSettings);
                        }
                        else
                        {
                            ReelRequestFrame reelRequestFrameCommand = BuildReelRequestFrame(highLevelParameter);
                            ReelResponseFrame reelResponseFrameCommand = ExecuteReelRequest(reelRequestFrameCommand,
                                highLevelParameter,
                                highLevelCommand, protocolSettings);

                            // Only the response's error string decides the code; the reply bytes
                            // are not examined.
                            if (reelResponseFrameCommand.IsError)
                            {
                                ioResponseCode = IOResponseCode.Error;
                            }
                            mIOResponseManager.HandleResponse(ioResponseCode);
                        }
                        UpdateProgress(highLevelCommand, numParam, progressCount, highLevelParameter);
                    }
                }
                catch (IOResponseException ex)
                {
                    // Parameters after the one that raised the exception get no progress update.
                    HandleNoResponseException(highLevelCommand, ex);
                }
                EndProgress(highLevelCommand);
            }
        }

        private void ExecuteWriteSingleCoil(Parameter highLevelParameter, ProtocolSettings protocolSettings)
        {
            // A new executer is created for every coil write, reusing this executer's IO handler,
            // device table and kernel.
            var functionExecuterReel = new FunctionExecuterReel(mDeviceIOHandler, mDeviceTable, mKernel, mSerialDriverSettings);
            var function = new Function();
            function.Func = highLevelParameter;
            // 0xff00 is written as the hex text "ff00".
            function.Func.Value = 0xff00.ToString("x");
            functionExecuterReel.Execute(function, protocolSettings);

        }

        /// <summary>
        /// The data is the start register, a count of 2 registers and a byte count of 4, then a
        /// 32-bit value. Value must convert to UInt32 or this throws.
        /// </summary>
        protected override ReelRequestFrame BuildReelRequestFrame(Parameter highLevelParameter)
        {
            int i = 0;
            // Only the low 16 bits of InternalId become the start register.
            ushort idMb240 = (ushort)(highLevelParameter.InternalId & 0xFFFF);

            // Sized for a 2-byte start register, a 2-byte register count, 1 byte count and a
            // 4-byte value.
            byte[] frame = new byte[9];
            IOFrame.Add(frame, ref i, idMb240);
            IOFrame.Add(frame, ref i, 2);
            frame[i++] = 4;
            // Convert.ToUInt32 parses a string as decimal text, so "10" gives 10, while "0xff00"
            // throws FormatException and "-1" throws OverflowException.
            IOFrame.AddValue(frame, ref i, System.Convert.ToUInt32(highLevelParameter.Value));

            return new ReelRequestFrame(highLevelParameter.DeviceAddress, this.mFunctionCode, frame);
        }
    }
}
