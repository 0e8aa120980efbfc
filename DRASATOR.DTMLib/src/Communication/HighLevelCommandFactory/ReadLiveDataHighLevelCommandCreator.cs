/*
 * Creator registered for ReadLiveData that sets only a fixed name and ignores its arguments; the
 * factory sets the device address after this returns.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(ReadLiveData))]
    public class ReadLiveDataHighLevelCommandCreator : HighLevelCommandCreatorBase<ReadLiveData>
    {
        public override ReadLiveData CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, Kernel kernel)
        {
            return new ReadLiveData { Name = "read live data" };
        }
    }
}
