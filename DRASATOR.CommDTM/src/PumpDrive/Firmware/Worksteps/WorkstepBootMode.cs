using System;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.DTMLib.Communication;
using System.Windows.Forms;

namespace DRASATOR.CommDTM.PumpDrive.Firmware.Worksteps
{
    /// <summary>
    /// Set bootmode
    /// </summary>
    public class WorkstepBootMode : WorkstepUpdate
    {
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
        public WorkstepBootMode(ILocalizationManager localization, Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, Channel channel, SerialNumber serialNumber, int busId, string description)
            : base(localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description)
        {
            // The step runs in the workflow but is hidden from the user; only its outcome matters.
            Visible = false;
        }

        /// <summary>
        /// Request a Bootmode of the device
        /// </summary>
        protected override bool OnExecute()
        {
            // Any exception is turned into a false result, so the workflow sees a failed step
            // instead of an unhandled error.
            try
            {
                // The cast assumes the workflow's manager is the pump drive manager; any other
                // type throws here and ends up in the catch below.
                return ((FirmwareManagerPumpDrive)FirmwareManager).StartBootMode(BusId, SerialNumber, Description);
            }

            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error("Unknown error on executing reset workstep!", ex);
                // The true flag marks the message as an error; the user sees the raw exception
                // text.
                mWorkflow.OnInformation(ex.Message, true);

                return false;
            }
        }
    }
}
