/*
 * Creator that the factory selects through its attribute naming ClearHistory. It builds the
 * command with a localized failure-history label looked up under Config.DefaultResource and with
 * progress display on, and ignores the address, direction and data set.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(ClearHistory))]
    public class ClearHistoryHighLevelCommandCreator : HighLevelCommandCreatorBase<ClearHistory>
    {
        public override ClearHistory CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, Kernel kernel)
        {
            var commandName = kernel.Localization.GetResString(Config.DefaultResource + "LBL_COMMAND_CLEAR_FAILURE_HISTORY");
            return new ClearHistory { Name = commandName, ShowProgress = true };
        }
    }
}
