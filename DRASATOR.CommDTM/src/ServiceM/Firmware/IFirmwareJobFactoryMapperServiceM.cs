/*
 * Declares the lookup of a ServiceM firmware job factory for a firmware update protocol.
 */
using DRASATOR.CommDTM.ServiceM.Firmware.JobFactory;
using DRASATOR.IDTMLib.Firmware;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    public interface IFirmwareJobFactoryMapperServiceM
    {
        IFirmwareJobFactoryServiceM CreateFirmwareJobFactory(FirmwareUpdateProtocol firmwareUpdateProtocol);
    }
}
