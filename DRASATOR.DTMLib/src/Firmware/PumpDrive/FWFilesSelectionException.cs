/*
 * Exception for pump drive firmware file selection; its three constructors pass the message and
 * inner exception unchanged to Exception.
 */
using System;

namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
  public class FWFilesSelectionException : Exception
  {
    #region Construction

    public FWFilesSelectionException()
      : base()
    {
    }

    public FWFilesSelectionException(string message)
      : base(message)
    {
    }

    public FWFilesSelectionException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    #endregion
  }
}
