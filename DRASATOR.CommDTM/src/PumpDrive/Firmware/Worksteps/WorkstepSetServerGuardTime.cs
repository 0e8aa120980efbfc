using System;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using System.Windows.Forms;

namespace DRASATOR.CommDTM.PumpDrive.Firmware.Worksteps
{
    /// <summary>
    /// SetServerGuardTime
    /// </summary>
    public class WorkstepSetServerGuardTime : WorkstepUpdate
    {
        /// <summary>
        /// Stored as given; the range and unit are checked, if at all, by the download call, not
        /// here.
        /// </summary>
        private double mServerGuardTime;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="localization">The localization manager of the workflow</param>
        /// <param name="invokeControl">The control which invokes the gui update</param>
        /// <param name="label">The worksteplabel</param>
        /// <param name="workstepID">The workstepID</param>
        /// <param name="workflow">The firmwareworkflow</param>
        /// <param name="channel">The channel</param>
        /// <param name="description">The device description</param>
        public WorkstepSetServerGuardTime(ILocalizationManager localization, Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, Channel channel, SerialNumber serialNumber, int busId, string description, double serverGuardTime)
            : base(localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description)
        {
            mServerGuardTime = serverGuardTime;
            // The success text embeds the guard time, so it is built once here from the
            // constructor value.
            SuccessMessage = localization.GetResString(DTMLib.Config.DefaultResource + "MSG_WORKSTEP_SERVERGUARDTIME_SUCCEEDED", serverGuardTime); ;
            // Active is set explicitly so the step is always part of the run, unlike the other
            // hidden steps that keep the base default.
            Active = true;
            Visible = false;
        }

        /// <summary>
        /// Download the server guard time to the device
        /// </summary>
        protected override bool OnExecute()
        {
            // Exceptions become a false result plus a user message, so a failed download stops the
            // step cleanly.
            try
            {
                // The cast requires the pump drive manager; with any other manager it throws and
                // is handled below.
                return ((FirmwareManagerPumpDrive)FirmwareManager).DownloadServerGuardTime(BusId, SerialNumber, Description, mServerGuardTime);
            }

            catch (Exception ex)
            {
                // The log text mentions reset although this step downloads the guard time; search
                // the logs for that text.
                KitLogger.GetErrorLogger().Error("Unknown error on executing reset workstep!", ex);
                mWorkflow.OnInformation(ex.Message, true);

                return false;
            }
        }
    }
}
