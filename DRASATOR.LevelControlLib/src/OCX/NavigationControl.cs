/*
 * Navigation control that shows internal IDs when the LevelControl kernel enables them.
 */
using DRASATOR.DTMLib.Engine;

namespace DRASATOR.LevelControlLib.OCX
{
  public class NavigationControl : DTMLib.OCX.NavigationControl
  {
    protected override bool ShowInternalID
    {
      get
      {
        return (DTM.Kernel as Kernel).ShowInternalIdInGui;
      }
    }

  }
}
