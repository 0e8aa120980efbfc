/*
 * Creator found by the factory through its attribute for HMISimulator commands. It returns a new
 * command carrying only a fixed name and built from constants alone. The factory then sets the
 * address, and the direction if the command is directed.
 */
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Engine;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(Ixmetia.ProtocolContract.HMISimulator))]
  public class HmiSimulatorHighLevelCommandCreator : HighLevelCommandCreatorBase<Ixmetia.ProtocolContract.HMISimulator>
  {
    public override HMISimulator CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, Engine.Kernel kernel)
    {
      var command = new Ixmetia.ProtocolContract.HMISimulator();
      command.Name = "hmi simulator";

      return command;
    }
  }
}
