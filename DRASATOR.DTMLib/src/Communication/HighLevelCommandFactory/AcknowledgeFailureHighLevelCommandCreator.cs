/*
 * Creator that the factory selects through its HighLevelCommandFactoryInfo attribute naming
 * AcknowledgeFailure. It builds the command with a name localized under Config.DefaultResource,
 * turns on progress display and leaves the device address to the factory.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(AcknowledgeFailure))]
    public class AcknowledgeFailureHighLevelCommandCreator : HighLevelCommandCreatorBase<AcknowledgeFailure>
    {
        public override AcknowledgeFailure CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet globalDataSet, Kernel kernel)
        {
            var commandName = kernel.Localization.GetResString(Config.DefaultResource + "LBL_COMMAND_ACKNOWLEDGE_FAILURE");
            return new AcknowledgeFailure { Name = commandName, ShowProgress = true };
        }
    }
}
