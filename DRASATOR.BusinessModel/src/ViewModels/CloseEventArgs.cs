/*
 * Event data carrying a ClosingReason; the parameterless constructor sets it to Normal, and it can
 * be changed later through the setter.
 */
using System;

namespace DRASATOR.BusinessModel.ViewModels
{
  public class CloseEventArgs : EventArgs
  {
    public CloseEventArgs()
    {
      ClosingReason = ClosingReason.Normal;
    }

    public CloseEventArgs(ClosingReason closingReason)
    {
      ClosingReason = closingReason;
    }

    public ClosingReason ClosingReason
    {
      get;
      set;
    }
  }
}
