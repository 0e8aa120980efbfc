/*
 * Creator found by the factory through its attribute for Histogramm commands. It returns a new
 * command with a fixed name and progress display turned on, built from constants alone. The
 * factory then sets the address, and the direction if the command is directed.
 */
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(Ixmetia.ProtocolContract.Histogramm))]
  public class HistogramHighLevelCommandCreator : HighLevelCommandCreatorBase<Ixmetia.ProtocolContract.Histogramm>
  {
    public override Histogramm CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet dataset, Engine.Kernel kernel)
    {
        var command = new Ixmetia.ProtocolContract.Histogramm();
        command.Name = "Reading Histogram Data";
        command.ShowProgress = true;

      return command;
    }
  }
}
