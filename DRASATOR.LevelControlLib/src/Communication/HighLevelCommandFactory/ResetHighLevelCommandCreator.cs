/*
 * Builds a Reset command for the high-level command factory. Only the kernel's ResetAfterChangeVal
 * setting and a fixed name are used, so the device address, direction, parameter manager and
 * dataset arguments have no effect on the result.
 */
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.Communication.HighLevelCommandFactory
{
  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(Reset))]
  public class ResetHighLevelCommandCreator : HighLevelCommandCreatorBase<Reset> {
    public override Reset CreateCommand(int deviceAddress, IORequest direction,
      DRASATOR.BusinessModel.Parameter.IParameterManager parameterManager,
      DRASATOR.BusinessModel.Parameter.IGlobalParameterDataSet dataset, Kernel kernel) {
      Reset reset = new Reset();
      reset.WaitAfterReset = kernel.ParameterSettings.ResetAfterChangeVal;
      reset.Name = "Reset";
      return reset;
    }
  }
}
