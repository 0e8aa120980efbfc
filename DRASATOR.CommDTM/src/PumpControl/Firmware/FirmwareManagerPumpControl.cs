/*
 * Builds the pump control firmware manager on a pump control JobManager and a
 * FirmwareJobFactoryPumpControl that uses the kernel's localization. ExecuteCommand sends one
 * CRC-checked command job expecting a reply to a device and returns SendFirmwareJob's result.
 */
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.ServiceM.Firmware;
using DRASATOR.DTMLib.Communication;
using DRASATOR.LevelControlLib;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    public class FirmwareManagerPumpControl : FirmwareManager
    {
        public FirmwareManagerPumpControl(IChannelCommDtm channel, IKernel kernel) : base(channel, kernel, new JobManager(channel, kernel), new FirmwareJobFactoryPumpControl(kernel.Localization)) {}

        /// <summary>
        /// This cast holds because the constructor always supplies this factory type.
        /// </summary>
        private FirmwareJobFactoryPumpControl FirmwareJobFactoryPumpControl => (FirmwareJobFactoryPumpControl)FirmwareJobFactory;

        public bool ExecuteCommand(int busId, SerialNumber serialNumber, string description, FunctionCodes fc)
        {
            var job = FirmwareJobFactoryPumpControl.CreateExecuteCommandJob(description, busId, serialNumber, fc);
            return SendFirmwareJob(job);
        }
    }
}
