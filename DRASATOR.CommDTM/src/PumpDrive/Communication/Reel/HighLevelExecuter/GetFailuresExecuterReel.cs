/*
 * Reads a device's alarm state words and turns their set bits into Failure entries on a
 * GetFailures command. ExecuteInternal uploads the active alarm word through
 * UploadAlarmOrWarningParameter and, only for device address 247, the saved alarm word as well.
 * CreateFailures maps each set bit to a Failure whose Id is its bit position. A failed upload
 * returns null and leaves the matching list unchanged.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Configuration;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel.HighLevelExecuter
{
    public class GetFailuresExecuterReel : UploadExecuterReel
    {

        public GetFailuresExecuterReel(DeviceIOHandlerReel deviceIOHandlerReel, DeviceTable deviceTable, Kernel kernel, SerialDriverSettings driverAndIoSettings)
            : base(deviceIOHandlerReel, deviceTable, kernel, driverAndIoSettings)
        {

        }

        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            GetFailures getFailures = highLevelCommand as GetFailures;
            if (getFailures != null)
            {
                int offset = 0;
                uint? activeAlarmWords = UploadAlarmOrWarningParameter(highLevelCommand, protocolSettings, 17474);//Active alarm state
                if (activeAlarmWords != null)
                {
                    // The offset starts at 0, so active failures get Ids 0 to 31.
                    List<Failure> failures = CreateFailures(activeAlarmWords.Value, ref offset);
                    getFailures.ActiveFailures.AddRange(failures);
                }

                if (highLevelCommand.DeviceAddress == 247)
                {
                    uint? savedAlarmWords = UploadAlarmOrWarningParameter(highLevelCommand, protocolSettings, 17458);//Saved alarm state
                    if (savedAlarmWords != null)
                    {
                        // A separate counter starting at 0 gives saved failures the same Id range
                        // as active ones.
                        int dummy = 0;
                        List<Failure> failures = CreateFailures(savedAlarmWords.Value, ref dummy);
                        getFailures.SavedFailures.AddRange(failures);
                    }
                }
            }
            else
            {
                // Any other command type adds no failures and is only logged.
                string message = "Error on casting Command as GetFailures command.";
                mKernel.ErrorLogger.Error(message);
            }
        }

       
        private List<Failure> CreateFailures(uint alarmWord, ref int offsetIds)
        {
            List<Failure> failures = new List<Failure>();
            // Padding to 32 digits puts bit 0 at index 31, so walking i down from 31 visits bits 0
            // to 31 in order.
            string alarmWordBinaryRepresentation = Convert.ToString(alarmWord, 2).PadLeft(32, '0');
            for (int i = 31; i > -1; i--)
            {
                if (alarmWordBinaryRepresentation[i] == '1')
                {
                    Failure failure = new Failure();
                    failure.Id = offsetIds;
                    failures.Add(failure);
                }
                // The counter advances on every bit, set or not; for example, alarmWord 5 (binary
                // 101) from offset 0 yields Ids 0 and 2 and leaves the offset at 32.
                offsetIds += 1;
            }
            return failures;
        }

        protected uint? UploadAlarmOrWarningParameter(Command highLevelCommand, ProtocolSettings protocolSettings, uint internalId)
        {
            Parameter parameter = new Parameter();
            parameter.DeviceAddress = highLevelCommand.DeviceAddress;
            parameter.ParameterTypeUsedInProtocol = ParameterTypeUsedInProtocol.Parameter;
            parameter.InternalId = internalId;
            ReelResponseFrame responseFrame = UploadParameter(highLevelCommand, parameter, protocolSettings);
            // Returning null on an error reply lets the caller skip that alarm word.
            if (responseFrame.IsError)
            {
                return null;
            }
            return IOFrame.GetValue(responseFrame.ReplyBytes, 0);
        }
    }
}
