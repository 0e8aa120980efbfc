/*
 * Leaf state for a view node descriptor. It adds only a null check, which throws
 * ArgumentNullException, to the base State.
 */
using System;

using DRASATOR.DeviceDescription;

namespace DRASATOR.BusinessModel.Parameter.States
{
  [Serializable]
  public class ViewNodeState : State
  {
    public ViewNodeState(ViewNodeDescriptor viewNodeDescriptor) : base(viewNodeDescriptor)
    {
      if (viewNodeDescriptor == null)
      {
        throw new ArgumentNullException(nameof(viewNodeDescriptor));
      }
    }
  }
}
