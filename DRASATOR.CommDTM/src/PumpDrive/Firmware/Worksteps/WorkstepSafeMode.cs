using System;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.DTMLib.Communication;
using System.Windows.Forms;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;

namespace DRASATOR.CommDTM.PumpDrive.Firmware.Worksteps
{
    /// <summary>
    /// Set safemode
    /// </summary>
    public class WorkstepSafeMode : WorkstepUpdate
    {
        /// <summary>
        /// Defaults to On, but the constructor always overwrites it with the value passed in.
        /// </summary>
        private RegisterOnOff mOnOff = RegisterOnOff.On;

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
        public WorkstepSafeMode(ILocalizationManager localization, Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, Channel channel, SerialNumber serialNumber, int busId, string description, RegisterOnOff onOff)
            : base(localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description)
        {
            mOnOff = onOff;
            Visible = false;
        }

        /// <summary>
        /// Request a safemode on the device
        /// </summary>
        protected override bool OnExecute()
        {
            // A channel without this DeviceTable type yields null, and the step then fails without
            // trying the switch.
            DeviceTable dt = mChannel.DeviceTable as DeviceTable;

            // Safe mode is switched only when the device is not booting. If an HMI is present, its
            // boot state decides; otherwise the device's own boot state does.
            if (dt != null)
            {
                // switch only when is not in BootMode
                if (                    
                        (dt.HmiExists && !dt.CheckIsHmiInBootmode() ||
                        !dt.HmiExists && !dt.CheckIsDeviceInBootmode()))
                    {
                        // Exceptions are logged and shown, then fall through to the false return
                        // below.
                        try
                        {
                            // The same step class turns safe mode on or off, depending on mOnOff.
                            return ((FirmwareManagerPumpDrive)FirmwareManager).StartSafeMode(BusId, SerialNumber, Description, mOnOff);
                        }

                        catch (Exception ex)
                        {
                            KitLogger.GetErrorLogger().Error("Unknown error on executing reset workstep!", ex);
                            mWorkflow.OnInformation(ex.Message, true);
                        }
                    }

                    // Reached when the device is already in boot mode or the request threw; both
                    // count as failure.
                    return false;
            }

            return false;
        }
    }
}
