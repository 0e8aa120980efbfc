/*
 * Picks the job factory for a firmware update protocol. The ServiceM file protocol gets the
 * ServiceM factory, and the Modbus-tunnelled motion-control protocol gets the pump-drive tunnel
 * factory. Each new factory receives the kernel given to the constructor, which rejects null.
 */
using SJobFactories = DRASATOR.CommDTM.ServiceM.Firmware.JobFactory;
using IDTMLibFirmware = DRASATOR.IDTMLib.Firmware;
using System;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    public class FirmwareJobFactoryMapperServiceM : IFirmwareJobFactoryMapperServiceM
    {
        readonly Ixmetia.DTMKit.Engine.IKernel mKernel;

        public FirmwareJobFactoryMapperServiceM(Ixmetia.DTMKit.Engine.IKernel kernel)
        {
            if (kernel == null) throw new ArgumentNullException("kernel");

            mKernel = kernel;
        }

        public SJobFactories.IFirmwareJobFactoryServiceM CreateFirmwareJobFactory(IDTMLibFirmware.FirmwareUpdateProtocol firmwareUpdateProtocol)
        {
            switch (firmwareUpdateProtocol)
            {
                case IDTMLibFirmware.FirmwareUpdateProtocol.ServiceM_File:
                    return new SJobFactories.FirmwareJobFactoryServiceM(mKernel);

                case IDTMLibFirmware.FirmwareUpdateProtocol.Tunnel_ReelModbus_MotionControl:
                    return new SJobFactories.FirmwareJobFactoryPumpDriveTunnel(mKernel);

                // Any protocol other than ServiceM_File or Tunnel_ReelModbus_MotionControl returns null, not an
                // exception, so callers must check for it.
                default:
                    return null;
            }
        }
    }
}
