/*
 * Registered as the creator for Function commands. It takes the wait after a device reset from the
 * kernel's ResetAfterChangeVal parameter setting and leaves the rest of command construction to
 * the base class.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.Communication.HighLevelCommandFactory
{
  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(Function))]
  public class FunctionHighLevelCommandCreatorStandard : FunctionHighLevelCommandCreatorBase {
    protected override int GetWaitAfterReset(Kernel kernel) {
      return kernel.ParameterSettings.ResetAfterChangeVal;
    }
  }
}
