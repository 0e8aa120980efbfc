using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.ServiceM;

namespace DRASATOR.CommDTM.ServiceM.Firmware.JobFactory
{
    /// <summary>
    /// Firmware serviceM job factory interface.
    /// </summary>
    public interface IFirmwareJobFactoryServiceM
    {
        /// <summary>
        /// Create start firmware jobs serviceM.
        /// </summary>
        /// <param name="deviceFileInfo">Device file information</param>
        /// <param name="firmwareTimings">Firmware timings</param>
        /// <param name="protocolTimings">Protocol timings</param>
        /// <param name="dtmFirmwareStandard">Firmware standard</param>
        /// <returns>Firmware serviceM jobs</returns>
        FirmwareJobServiceM[] CreateStartFirmwareJobs(DeviceFileInfo deviceFileInfo, FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings, DTMFirmwareStandard dtmFirmwareStandard);        

        /// <summary>
        /// Create data firmware jobs serviceM.
        /// </summary>
        /// <param name="deviceFileInfo">Device file information</param>
        /// <param name="firmwareTimings">Firmware timings</param>
        /// <param name="protocolTimings">Protocol timings</param>
        /// <param name="dtmFirmwareStandard">Firmware standard</param>
        /// <returns>Firmware serviceM jobs</returns>
        FirmwareJobServiceM[] CreateDataFirmwareJobs(DeviceFileInfo deviceFileInfo, FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings, DTMFirmwareStandard dtmFirmwareStandard);        

        /// <summary>
        /// Create stop firmware jobs serviceM.
        /// </summary>
        /// <param name="deviceFileInfo">Device file information</param>
        /// <param name="firmwareTimings">Firmware timings</param>
        /// <param name="protocolTimings">Protocol timings</param>
        /// <param name="dtmFirmwareStandard">Firmware standard</param>
        /// <returns>Firmware serviceM jobs</returns>
        FirmwareJobServiceM[] CreateStopFirmwareJobs(DeviceFileInfo deviceFileInfo, FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings, DTMFirmwareStandard dtmFirmwareStandard);
    }
}
