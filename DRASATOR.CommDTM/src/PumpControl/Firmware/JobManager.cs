/*
 * Handles each finished pump control job. A job without a reply gets the error "no response", and
 * the next job is always requested.
 */
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.ServiceM.Firmware;
using DRASATOR.DTMLib.Firmware;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    public class JobManager : CommDTM.Firmware.JobManager
    {
        public JobManager(IChannelCommDtm channel, IKernel kernel) : base(channel, kernel) { }

        protected override bool OnJobDone(FirmwareJob jobReturned, ref bool stopAll)
        {
            // prepare...
            var job = jobReturned as LevelControlLib.Firmware.FirmwareJob;
            // Nothing here sets sendNext to false or changes stopAll, so failed jobs do not halt
            // the sequence.
            bool sendNext = true;

            // handle errors
            if (job.Reply == null)
            {
                job.Error = "no response";
            }

            return sendNext;
        }
    }
}
