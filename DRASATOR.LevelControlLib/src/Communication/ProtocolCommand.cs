/*
 * Base class for service-protocol commands: each subclass implements Execute to turn a request
 * frame into a response frame, usually through a driver that supports transactions.
 * SetFunctionCodeServiceProtocol and AssignLoggingDelegate configure a command, and the transport
 * handler subscribes to AfterIOExecuted around each Execute call. Commands report back through Log
 * and RaiseIOExecutedEvent. A failing command can throw ProtocolCommandException, which carries
 * the command so that the handler can name its function code in the error response.
 */
using System;
using System.Text;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Firmware;

namespace DRASATOR.LevelControlLib.Communication
{
  public abstract class ProtocolCommand
  {
    /// <summary>
    /// Null when the driver passed in is null or does not implement IDriverTransaction.
    /// </summary>
    protected readonly IDriverTransaction Driver;
    protected FunctionCodes mFunctionCodeServiceProtocol;
    protected readonly StringBuilder mLogMessage = new StringBuilder();
    protected LogMethodDelegate mLogMethodDelegate;
    protected Exception mLogException;
    public abstract ProtocolResponseFrame Execute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings);

    public event AfterIOExecutedDelegate AfterIOExecuted;

    protected ProtocolCommand(IDriver driver) {
      this.Driver = driver as IDriverTransaction;
    }

    #region public

    private LogMethodDelegate LogMethodDelegate
    {
      get
      {
        return mLogMethodDelegate;
      }
    }

    /// <summary>
    /// The hook runs after the field is set, so overrides already see the new function code.
    /// </summary>
    public void SetFunctionCodeServiceProtocol(int functionCode) {
      mFunctionCodeServiceProtocol = (FunctionCodes)functionCode;
      OnSettingFunctionCodeServiceProtocol(functionCode);
    }

    public FunctionCodes FunctionCodeServiceProtocol {
      get {
        return mFunctionCodeServiceProtocol;
      }
    }
    #endregion public

    #region protected
    protected virtual void OnSettingFunctionCodeServiceProtocol(int functionCode) {
    }

    public void AssignLoggingDelegate
      (LogMethodDelegate logMethodDelegate) {
      mLogMethodDelegate = logMethodDelegate;
      OnAssigningLoggingDelegate(logMethodDelegate);
    }

    protected virtual void OnAssigningLoggingDelegate
      (LogMethodDelegate logMethodDelegate) {
    }

    protected void Log(string logMessage) {
      Log(logMessage, null);
    }

    /// <summary>
    /// Messages are dropped without notice when no logging delegate is assigned.
    /// </summary>
    protected void Log(string logMessage, Exception exception) {
      if (LogMethodDelegate != null) {
        this.LogMethodDelegate(new LoggingCommandEventArgs(logMessage, exception));
      }
    }

    #endregion protected

    /// <summary>
    /// Builds the failure frame for a missing device, echoing the request's address and function
    /// code.
    /// </summary>
    public static ProtocolResponseFrame CreateNoDeviceConnectedResponse(ProtocolRequestFrame protocolRequestFrame, bool areNotAllBytesReceived) {
      return new ProtocolResponseFrame() {
        AreNotAllBytesReceived = areNotAllBytesReceived,
        NoDeviceConnected = true,
        Address = protocolRequestFrame.Address,
        FunctionCode = protocolRequestFrame.FunctionCode,
        Error = "No device connected."
      };
    }

    protected void RaiseIOExecutedEvent(AfterIOExecutedEventArgs e) {
      if (AfterIOExecuted != null) {
        AfterIOExecuted(this, e);
      }
    }
  }

  /// <summary>
  /// Carries the command that failed; TransmitJobToDevice reads its function code to build the
  /// logged and returned error text.
  /// </summary>
  public class ProtocolCommandException : Exception {
    private ProtocolCommand mProtocolCommand;

    public ProtocolCommandException(string message, ProtocolCommand protocolCommand)
      : this(message, protocolCommand, null) {
    }
    public ProtocolCommandException(string message, ProtocolCommand protocolCommand, Exception innerException)
      : base(message, innerException) {
      this.mProtocolCommand = protocolCommand;
    }

    public ProtocolCommand ProtocolCommand {
      get { return mProtocolCommand; }
    }
  }
}
