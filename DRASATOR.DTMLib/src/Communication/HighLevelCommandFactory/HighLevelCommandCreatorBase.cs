/*
 * Base of every command creator; the factory finds the attributed subclass by reflection and calls
 * CreateCommand with its parameter manager and kernel.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    public abstract class HighLevelCommandCreatorBase<TCommand> where TCommand : Command
    {
        public abstract TCommand CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet globalDataSet, Kernel kernel);
    }
}
