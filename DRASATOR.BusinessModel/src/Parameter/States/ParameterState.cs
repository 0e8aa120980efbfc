/*
 * Leaf state for a single parameter descriptor. It adds only a null check, which throws
 * ArgumentNullException, to the base State.
 */
using System;

using DRASATOR.DeviceDescription;

namespace DRASATOR.BusinessModel.Parameter.States
{
  [Serializable]
  public class ParameterState : State
  {
    public ParameterState(ParameterDescriptor parameterDescriptor) : base(parameterDescriptor)
    {
      if (parameterDescriptor == null)
      {
        throw new ArgumentNullException(nameof(parameterDescriptor));
      }
    }
  }
}
