/*
 * Writes parameters to a device for a DownloadParameter command, shows a wait form, and then, if
 * the command lists any, reads parameters back from the device while reporting upload progress
 * against the number of parameters to read.
 */
using System;
using System.Linq;
using DRASATOR.DTMLib.Communication;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Drivers;
using ProtocolContractDownloadParameter = Ixmetia.ProtocolContract.DownloadParameter;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    public class DownloadExecuterDrasatorServiceM : HighLevelExecuter
    {
        public DownloadExecuterDrasatorServiceM(IDriver driver, Kernel kernel, Ixmetia.DTMKit.Trace.KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate) : base(driver, kernel, ioResultLogger, encryptionActivated, logMethodDelegate)
        {
        }

        protected override void ExecuteInternal(Ixmetia.ProtocolContract.Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // A command of any other type is ignored with no error reported.
            var downloadCommand = highLevelCommand as ProtocolContractDownloadParameter;
            if (downloadCommand != null)
            {
                DownloadParameters(downloadCommand, downloadCommand.DownloadParameters, protocolSettings);
                // The wait form is shown after the download finishes and before any upload starts.
                ShowAppropriateWaitForm(downloadCommand);
                // The read-back runs only when UploadParameters is not empty; each progress
                // callback passes the list's Count as the total.
                if (downloadCommand.UploadParameters.Any())
                {
                    UploadParameters(downloadCommand, downloadCommand.UploadParameters, protocolSettings, 
                            progressValue =>
                            {
                                UpdateProgress(downloadCommand, progressValue, downloadCommand.UploadParameters.Count, "Uploading Parameters");
                            });
                }
            }
        }
    }
}
