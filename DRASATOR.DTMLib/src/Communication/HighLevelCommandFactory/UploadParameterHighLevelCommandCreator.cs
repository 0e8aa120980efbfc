/*
 * Builds the UploadParameter command with a fixed name, shown progress, no wait and the kernel's
 * language id. Direction, the parameter manager and the data set are not read.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    /// <summary>
    /// Unlike download, no WaitAfterReset and no save parameters flag are set.
    /// </summary>
    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(UploadParameter))]
    public class UploadParameterHighLevelCommandCreator : HighLevelCommandCreatorBase<UploadParameter>
    {
        public override UploadParameter CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet globalDataSet, Kernel kernel)
        {
            var command = new UploadParameter();
            command.Name = "Upload";
            // The factory sets this same address again after creation.
            command.DeviceAddress = deviceAddress;
            command.WaitAfter = 0;
            command.ShowProgress = true;
            command.CurrentCultureLanguageId = kernel.LanguageId;
            return command;
        }
    }
}
