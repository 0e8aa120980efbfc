/*
 * Event data telling whether buttons are enabled. The flag can also be changed later.
 */
using System;

namespace DRASATOR.LevelControlLib.OCX
{
  public class ButtonsEnabledEventArgs : EventArgs
  {
    public ButtonsEnabledEventArgs(bool areEnabled)
    {
      AreEnabled = areEnabled;
    }

    public bool AreEnabled { get; set; }
  }

}
