/*
 * Immutable carrier for one command log entry, made of a message and an optional exception;
 * LogIOResult writes it as Error when the exception is set and as Info otherwise.
 */
using System;

namespace DRASATOR.LevelControlLib.Communication
{
  public class LoggingCommandEventArgs
  {
    private Exception mException;
    private String mLogMessage = "";

    public LoggingCommandEventArgs(String logMessage, Exception exception)
    {
      mLogMessage = logMessage;
      mException = exception;
    }

    public String LogMessage
    {
      get { return mLogMessage; }
    }

    public Exception Exception
    {
      get { return mException; }
    }
  }
}
