using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    /// <summary>
    /// Executer class for running all kind of upload commands on the device using the DRASATOR Service M protocol.
    /// Used for UploadParameter etc.
    /// </summary>
    public class UploadExecuterDrasatorServiceM : HighLevelExecuter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadExecuterDrasatorServiceM"/> class.
        /// </summary>
        /// <param name="driver">The driver for the communication.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="ioResultLogger">The io result logger.</param>
        /// <param name="encryptionActivated">if set to <c>true</c> [encryption activated].</param>
        /// <param name="logMethodDelegate">A delegate to log a command direction to the given logger</param>
        public UploadExecuterDrasatorServiceM(IDriver driver, Kernel kernel, KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate)
          : base(driver, kernel, ioResultLogger, encryptionActivated, logMethodDelegate)
        {
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="highLevelCommand">The high level command.</param>
        /// <param name="protocolSettings">The protocolsettings.</param>
        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // Any other command type is ignored without recording an error.
            var uploadCommand = highLevelCommand as UploadParameter;

            if (uploadCommand != null)
            {
                // No progress callback is passed, so this upload reports no progress.
                UploadParameters(highLevelCommand, uploadCommand.UploadParameters, protocolSettings, null);
            }
        }
    }
}
