/*
 * Judges each finished PumpDrive firmware job by its reply and decides on retries. Start, data and
 * stop download jobs that expect a reply fail when the reply is missing, shorter than three bytes
 * or has a nonzero third byte, and the reason is stored in Error. A failed start job is restarted
 * while its retry count, raised on each failure, stays below 3, and after that every job is
 * stopped. A failed stop job counts as success.
 */
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Engine.Channel;

using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Firmware;

using DRASATOR.CommDTM.ServiceM.Firmware;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    /// <summary>
    /// Job manager for firmware update of PumpDrive
    /// </summary>
    public class JobManager : DRASATOR.CommDTM.Firmware.JobManager
    {
        public JobManager(IChannelCommDtm channel, IKernel kernel)
            : base(channel, kernel)
        {
        }

        protected override bool OnJobDone(DRASATOR.DTMLib.Firmware.FirmwareJob jobReturned, ref bool stopAll)
        {
            var fwjob = jobReturned as FirmwareJob;
            var succ = true;

            // Other function codes, such as register reads and coil writes, pass without any reply
            // check.
            switch (fwjob.FunctionCode)
            {
                case FunctionCodes.StartDownloadFile:
                case FunctionCodes.DownloadFile:
                case FunctionCodes.EndDownloadFile:
                    // Reply[2] is treated as the status byte, where 0 means success.
                    if ((fwjob.Noresponse == false) && ((fwjob.Reply == null) || (fwjob.Reply.Length < 3) || (fwjob.Reply[2] != 0)))
                    {
                        if (fwjob.Reply == null)
                        {
                            fwjob.Error = "no response";
                        }
                        else if (fwjob.Reply.Length < 3)
                        {
                            fwjob.Error = "bad responselength=" + fwjob.Reply.Length;
                        }
                        else
                        {
                            fwjob.Error = "Response Error=" + fwjob.Reply[2];
                        }
                        succ = false;
                    }
                    break;
            }

            if (!succ)
            {
                switch (fwjob.FunctionCode)
                {
                    // A failed DownloadFile job gets no retry and is returned as a failure.
                    case FunctionCodes.StartDownloadFile:
                    {
                        fwjob.Retries++;
                        if (fwjob.Retries < 3)
                        {
                            Start(fwjob, false);
                        }
                        else
                        {
                            stopAll = true;
                        }
                        break;
                    }
                    case FunctionCodes.EndDownloadFile: //ignore break command error, SPLPD responss with error if success
                    {
                        succ = true;
                        break;
                    }
                }
            }

            return (succ);
        }
    }
}
