/*
 * Executes upload-parameter commands over Modbus: the constructor configures the inherited
 * response manager from the serial driver settings, and ExecuteCore passes the command's parameter
 * list to the inherited UploadParameters routine.
 */
namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
    public class UploadExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
    {
        public UploadExecuterDrasatorModbus(LowLevelIOWrapper lowLevelIOWrapper,
            DRASATOR.DTMLib.Configuration.SerialDriverSettings ioAndDriverSettings,
            DRASATOR.DTMLib.Engine.Kernel kernel) :
            base(lowLevelIOWrapper, kernel)
        {
            // The response manager is set up from ioAndDriverSettings here, so it is ready before
            // ExecuteCore can run.
            this.mIOResponseManager.Init(ioAndDriverSettings);
        }

        protected override void ExecuteCore(Ixmetia.ProtocolContract.Command highLevelCommand, DRASATOR.DTMLib.Communication.ProtocolSettings protocolSettings)
        {
            Ixmetia.ProtocolContract.UploadParameter cmd = highLevelCommand as Ixmetia.ProtocolContract.UploadParameter;
            // Any other command type fails the cast and is skipped without an error.
            if (cmd != null)
            {
                this.UploadParameters(highLevelCommand, cmd.UploadParameters, protocolSettings, null);
            }

            return;
        }
    }
}
