using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    /// <summary>
    /// Firmware job manager interface.
    /// </summary>
    public interface IFirmwareJobManagerServiceM
    {
        /// <summary>
        /// Updates binary file on device.
        /// </summary>
        /// <param name="firmwareJobs">Firmware jobs serviceM</param>
        /// <returns>Return boolean value</returns>
        bool UpdateFileOnDevice(FirmwareJobServiceM[] firmwareJobs);

        /// <summary>
        /// Event for notifying we finished sending local firmware file to device.
        /// </summary>
        event DRASATOR.CommDTM.Firmware.JobManager.FirmwareDownloadFinishedDelegate FirmwareDownloadFinishedEvent;
    }
}
