/*
 * Runs a DownloadParameter command by handing its DownloadParameters list to the inherited
 * DownloadParameters. The per-parameter write is the DownloadParameter override in the Modbus base
 * executer, which records each failed frame as an Error on the command.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Parameter;

using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;
using Error = Ixmetia.ProtocolContract.Error;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
    public class DownloadExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
    {
        public DownloadExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, DRASATOR.DTMLib.Engine.Kernel kernel) : base(lowLevelIOWrapper, kernel)
        {
            // Unlike the acknowledge and live-data executers, this constructor initialises the
            // inherited response manager with the serial driver settings.
            mIOResponseManager.Init(ioAndDriverSettings);
        }

        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            var downloadParameterCommand = highLevelCommand as DownloadParameter;
            // Any other command type falls through: nothing is logged and no Error is added.
            if (downloadParameterCommand != null)
            {
                DownloadParameters(highLevelCommand, downloadParameterCommand.DownloadParameters, protocolSettings);
            }
        }
    }
}
