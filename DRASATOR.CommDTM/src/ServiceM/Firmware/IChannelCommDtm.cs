using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    /// <summary>
    /// Interface covers property/method Channel of the DRASATORFirmwareManager
    /// </summary>
    public interface IChannelCommDtm : DTMLib.IChannel
    {
        /// <summary>
        /// Configuration manager of the channel.
        /// </summary>
        IConfigurationManager ConfigurationManager { get; }
        /// <summary>
        /// Returns the firmware manager as an object, so callers must cast it.
        /// </summary>
        object GetFirmwareManager();
        IFirmwareManagerServiceM GetFirmwareManagerServiceM();
    }
}
