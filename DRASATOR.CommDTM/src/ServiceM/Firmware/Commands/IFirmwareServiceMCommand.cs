using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.CommDTM.ServiceM.Firmware.Commands
{
    /// <summary>
    /// Interface for executing firmware commands.
    /// </summary>
    public interface IFirmwareServiceMCommand
    {
        /// <summary>
        /// Executes firmware command.
        /// </summary>
        /// <param name="frmJobServiceM">Firmware job.</param>
        /// <param name="protocolSettings">Protocol settings. If you don't use it pass null</param>
        void Execute(FirmwareJobServiceM frmJobServiceM, ProtocolSettings protocolSettings);
    }
}
