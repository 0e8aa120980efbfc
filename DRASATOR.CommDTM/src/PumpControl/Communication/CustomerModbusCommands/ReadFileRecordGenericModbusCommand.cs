/*
 * Reads a file record through a FileRecordModbusSubCommand that shares the base command's log
 * buffer, and sends logging delegates assigned through the base class on to that sub command.
 */
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;

namespace DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands
{
  using DTMLib.Communication;
  using DTMLib.Drivers;
  using LevelControlLib.Communication;

  public class ReadFileRecordGenericModbusCommand : ReadFileRecordModbusCommand
  {
    private FileRecordModbusSubCommand mFileRecordModbusSubCommand;
    public ReadFileRecordGenericModbusCommand(IDriver driver) : base(driver)
    {
      // The driver must also implement IDriverTransaction, or this cast throws
      // InvalidCastException.
      this.mFileRecordModbusSubCommand = new FileRecordModbusSubCommand((IDriverTransaction)driver, this.mLogMessage);
    }
  
    public byte[] ReadFileRecord(FileRecordType fileRecordType, ProtocolSettings protocolSettings, bool expectResponse, CRCEnum crcCalcMode, ushort recordNumber, ushort recordLength, int numberOfBytesExpected)
    {
      byte[] actualFileData = this.mFileRecordModbusSubCommand.ReadFileRecord(protocolSettings, new RequestSettings(expectResponse, crcCalcMode), fileRecordType, recordNumber, recordLength);
      // A length mismatch is only logged; the data is still returned, so callers must check its
      // length themselves.
      if (actualFileData.Length != numberOfBytesExpected)
      {
        FileRecordModbusSubCommand.LogErrorBadResponseLength(this.mLogMessage, recordNumber, fileRecordType, actualFileData.Length, numberOfBytesExpected);
      }
      return actualFileData;
    }

    /// <summary>
    /// Called by the base class when a logging delegate is assigned, so the sub command logs
    /// through the same delegate.
    /// </summary>
    protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
    {
      this.mFileRecordModbusSubCommand.AssignLoggingDelegate(logMethodDelegate);
    }
  }
}
