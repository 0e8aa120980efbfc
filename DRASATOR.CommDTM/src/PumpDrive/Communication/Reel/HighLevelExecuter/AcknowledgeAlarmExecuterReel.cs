/*
 * Turns an AcknowledgeFailure command into Reel write-single-coil requests. Depending on the
 * command, it sends either one request covering every failure or one request per listed failure.
 * Each request's Parameter is built here, encoded by the base class's BuildReelRequestFrame and
 * sent through its ExecuteReelRequest.
 */
using DRASATOR.DTMLib.Configuration;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel.HighLevelExecuter
{
    /// <summary>
    /// Acknowledges alarms with write-single-coil requests.
    /// </summary>
    public class AcknowledgeAlarmExecuterReel : HighLevelCommandExecuterReel
    {
        public AcknowledgeAlarmExecuterReel(DeviceIOHandlerReel deviceIOHandlerReel, DeviceTable deviceTable, Kernel kernel, SerialDriverSettings ioAndDriverSettings)
            : base(deviceIOHandlerReel, (int)FunctionCodes.WriteSingleCoil, deviceTable, kernel)
        {
        }

        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // A command of any other type gives null here, and nothing is sent.
            var ackCmd = highLevelCommand as AcknowledgeFailure;
            if (null != ackCmd)
            {
                // A single request with internal id 7 acknowledges all failures at once.
                if (ackCmd.AllFailures)
                {
                    // Unlike the per-failure parameters below, this one sets no Value.
                    var highLevelParameter = new Parameter
                    {
                        DeviceAddress = highLevelCommand.DeviceAddress,
                        InternalId = 7,
                        Name = "Acknowledge all failures",
                    };
                    var reelRequestFrameAll = BuildReelRequestFrame(highLevelParameter);
                    ExecuteReelRequest(reelRequestFrameAll, highLevelParameter, highLevelCommand, protocolSettings);
                }
                else
                {
                    // One request per failure, each with value 0xff00, the Modbus value that
                    // switches a coil on.
                    foreach (var f in ackCmd.Failures)
                    {
                        // The failure id is cast to ushort, so in the default unchecked context
                        // only its low 16 bits reach the request; id 70000 would become 4464.
                        var highLevelParameter = new Parameter
                        {
                            DeviceAddress = highLevelCommand.DeviceAddress,
                            InternalId = (ushort)f.Id,
                            Value = "0xff00",
                            Name = "Acknowledge failure with ID: " + f.Id,
                        };
                        var reelRequestFrame = BuildReelRequestFrame(highLevelParameter);
                        // Each failure is its own exchange, sent in the order the Failures
                        // collection yields them.
                        ExecuteReelRequest(reelRequestFrame, highLevelParameter, highLevelCommand, protocolSettings);
                    }
                }
            }
        }
    }
}
