/*
 * Gives a multiple list view node a parameter state of its own type, which VisibilityManager hides
 * whenever the DTM is not online.
 */
namespace DRASATOR.BusinessModel.Parameter.States
{
  using System;
  using DRASATOR.DeviceDescription.ParameterDescriptors;

  [Serializable]
  public class MultipleListViewNodeState : ParameterState
  {
    public MultipleListViewNodeState(MultipleListViewNodeDescriptor multipleListViewNodeDescriptor)
      : base(multipleListViewNodeDescriptor)
    {
      if (multipleListViewNodeDescriptor == null)
      {
        throw new ArgumentNullException("multipleListViewNodeDescriptor");
      }
    }
  }
}
