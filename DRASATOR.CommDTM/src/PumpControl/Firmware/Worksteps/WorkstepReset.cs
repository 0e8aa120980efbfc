/*
 * Defines a firmware-workflow step, hidden by default, that asks the pump-control firmware manager
 * to send a reset to the device selected by bus id, serial number and description.
 */
using System;

using DRASATOR.CommDTM.Firmware.Worksteps;
using Ixmetia.Common.Localization;
using System.Windows.Forms;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Communication;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.PumpControl.Firmware.Worksteps
{
    public class WorkstepReset : WorkstepUpdate
    {
        public WorkstepReset(ILocalizationManager localization, Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, Channel channel, DRASATOR.DTMLib.Communication.SerialNumber serialNumber, int busId, string description) :
            base(localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description)
        {
            this.Visible = false;   // default: reset workstep isn't visible
        }

        /// <summary>
        /// Returns the manager's result. Any exception, including a failed cast of FirmwareManager,
        /// is logged, shown through the workflow's OnInformation and turned into false.
        /// </summary>
        protected override bool OnExecute()
        {
            try
            {
                return ((FirmwareManagerPumpControl)FirmwareManager).ExecuteCommand(BusId, SerialNumber, Description, FunctionCodes.RESET);
            }
            catch (Exception ex)
            {
                Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger().Error("Unknown error on executing reset workstep!", ex);
                mWorkflow.OnInformation(ex.Message, true);
            }

            return false;
        }
    }
}
