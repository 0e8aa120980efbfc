/*
 * Supplies PumpDrive-specific creators for four high-level commands, each tagged through
 * HighLevelCommandFactoryInfo with the command type it builds. Download, function and reset share
 * one reset delay rule from GetWaitAfterResetTimeInSeconds: 5 seconds for the DrasatorModbus
 * protocol and 0 for any other. The download and function creators return it from their
 * GetWaitAfterReset overrides, while the reset creator writes it into the command it builds. The
 * get-failures creator only sets a localized name and turns on progress display.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Engine;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.PumpDriveLib.Communication.HighLevelCommandFactory
{
  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(DownloadParameter))]
  public class DownloadParameterHighLevelCommandCreatorPumpDrive : DownloadParameterHighLevelCommandCreatorBase
  {
    protected override int GetWaitAfterReset(Kernel kernel)
    {
      return GetWaitAfterResetTimeInSeconds(kernel);
    }

    /// <summary>
    /// gets the time after a reset is performed
    /// </summary>
    /// <param name="kernel">Kernel</param>
    /// <returns>int. the time after a reset is performed</returns>
    /// devicetypes with a delay after a reset.
    /// PumpDrive +LS: wait 5 seconds
    public static int GetWaitAfterResetTimeInSeconds(Kernel kernel)
    {
      // Zero is the default, so every protocol other than DrasatorModbus gets no delay.
      int resetWaitTime = 0;
      // Only the DRASATOR Modbus protocol (pump drive with level sensor) gets a delay after a reset.
      if (kernel.DRASATORDeviceType.DeviceProtocol == DeviceProtocolType.DrasatorModbus)
      {
        resetWaitTime = 5;
      }
      return resetWaitTime;
    }
  }

  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(Function))]
  public class FunctionHighLevelCommandCreatorPumpDrive : FunctionHighLevelCommandCreatorBase
  {
    protected override int GetWaitAfterReset(Kernel kernel)
    {
      // Reusing the static method keeps the function and download delays identical.
      return DownloadParameterHighLevelCommandCreatorPumpDrive.GetWaitAfterResetTimeInSeconds(kernel);
    }
  }


  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(GetFailures))]
  public class GetFailuresHighLevelCommandCreatorPumpDrive : HighLevelCommandCreatorBase<GetFailures>
  {
    public override GetFailures CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet globalDataSet, Kernel kernel)
    {
      GetFailures command = new GetFailures();
      // The label key is prefixed with PumpDriveConfig.DefaultResource before lookup.
      command.Name = Ixmetia.DTMKit.Localisation.Manager.GetResString(PumpDriveConfig.DefaultResource + "LBL_COMMAND_GET_FAILURES_READ");
      command.ShowProgress = true;
      return command;
    }
  }

  [HighLevelCommandFactoryInfo(HighLevelCommandType = typeof(Reset))]
  public class ResetHighLevelCommandCreatorPumpDrive : HighLevelCommandCreatorBase<Reset>
  {
    public override Reset CreateCommand(int deviceAddress, IORequest direction, IParameterManager parameterManager, IGlobalParameterDataSet globalDataSet, Kernel kernel)
    {
      Reset command = new Reset();
      // The delay is written directly onto the command, so a DrasatorModbus device gets
      // WaitAfterReset = 5.
      command.WaitAfterReset
        = DownloadParameterHighLevelCommandCreatorPumpDrive.GetWaitAfterResetTimeInSeconds(kernel);
      command.Name = "Reset";
      return command;
    }
  }
}
