/*
 * Builds the command that reads the device's failure list, with a localized display name and its
 * progress display turned on, so each call returns a new GetFailures object.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Engine;
using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.Communication.HighLevelCommandFactory
{
  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(GetFailures))]
  public class GetFailuresHighLevelCommandCreatorStandard : HighLevelCommandCreatorBase<GetFailures> {

    #region HighLevelCommandCreatorBase<GetFailures> Member
    /// <summary>
    /// Only the localized name and progress flag are set; the address, direction, parameter manager
    /// and dataset are not used.
    /// </summary>
    public override GetFailures CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, DRASATOR.DTMLib.Engine.Kernel kernel) {
      GetFailures getFailures = new GetFailures();
      // The resource key is the library's default resource prefix joined with the label key, so
      // the name follows the kernel's localization rather than a fixed string like Reset's.
      getFailures.Name = kernel.Localization.GetResString(Config.DefaultResource + "LBL_COMMAND_GET_FAILURES_READ");
      getFailures.ShowProgress = true;
      return getFailures;
    }
    #endregion HighLevelCommandCreatorBase<GetFailures> Member
  }
}
