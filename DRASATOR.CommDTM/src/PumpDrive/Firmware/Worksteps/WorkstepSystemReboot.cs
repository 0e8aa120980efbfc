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
    /// Set reboot
    /// </summary>
    public class WorkstepSystemReboot : WorkstepUpdate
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
        public WorkstepSystemReboot(ILocalizationManager localization, Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, Channel channel, SerialNumber serialNumber, int busId, string description)
            : base(localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description)
        {
            // Hidden from the user; the reboot is only a follow-up within the update sequence.
            Visible = false;
        }

        /// <summary>
        /// Request a system reboot of the device
        /// </summary>
        protected override bool OnExecute()
        {
            try
            {
                // Unlike the other steps, the reboot call does not take the device description.
                return ((FirmwareManagerPumpDrive)FirmwareManager).StartSystemReboot(BusId, SerialNumber);
            }

            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error("Unknown error on executing reset workstep!", ex);
                // The exception message is shown as an error, and the step then reports failure.
                mWorkflow.OnInformation(ex.Message, true);

                return false;
            }
        }
    }
}
