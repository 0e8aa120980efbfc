using System.Windows.Forms;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Firmware.Worksteps
{
    /// <summary>
    /// Login step of the Pump Control firmware workflow; it is hidden and does no update of its own.
    /// </summary>
    public class WorkstepLogin : WorkstepUpdate
    {
        #region Construction/Destruction

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="invokeControl">Control used to invoke agent-calls in UI thread</param>
        /// <param name="label">Label shown when running</param>
        /// <param name="workstepID">Identification in firmware workflow</param>
        /// <param name="workflow">Firmware workflow the workstep belongs to</param>
        /// <param name="channel">Communication device for all the functionality</param>
        /// <param name="serialNumber">Number of WetBridge to be updated</param>
        /// <param name="busId">BusId to be updated</param>
        /// <param name="description">Description of the workstep</param>
        public WorkstepLogin(Ixmetia.Common.Localization.ILocalizationManager localization, Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, 
                             Channel channel, SerialNumber serialNumber, int busId, string description) 
            : base(localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description)
        {
            // WorkstepLogin is not supposed to be displayed in the UI.
            Visible = false;
        }

        #endregion
        #region Overrides of Workstep

        /// <summary>
        /// Executes the workstep.
        /// </summary>
        /// <returns>Always false.</returns>
        protected override bool OnExecute()
        {
            // The base update is replaced here, so this step sends nothing over the channel and
            // ignores the serial number and bus id it was given. It always reports false, whatever
            // the device state. Any step that follows it in the workflow gets this failed result,
            // and the hidden flag set in the constructor keeps it off the screen.
            return false;
        }
        #endregion
    }
}
