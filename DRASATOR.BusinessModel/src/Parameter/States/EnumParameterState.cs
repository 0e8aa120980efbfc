/*
 * Builds the state of an enumeration parameter. Besides the parameter's own state, it holds one
 * EnumerationItemState per item label key of the descriptor, so that VisibilityManager can show or
 * hide single items by their ordinal refs.
 */
namespace DRASATOR.BusinessModel.Parameter.States
{
  using System;
  using System.Collections.Generic;
  using DRASATOR.DeviceDescription.ParameterDescriptors;

  [Serializable]
  public class EnumParameterState : ParameterState
  {
    public EnumParameterState(EnumParameterDescriptor enumParameterDescriptor)
      : base(enumParameterDescriptor)
    {
      if (enumParameterDescriptor == null)
      {
        throw new ArgumentNullException("enumParameterDescriptor");
      }

      EnumerationItemStates = new List<EnumerationItemState>();
      // Must run after the list is created, because the item states are appended to it in the
      // order of the descriptor's labels.
      CreateEnumerationItemStates(enumParameterDescriptor);
    }

    
    private void CreateEnumerationItemStates(EnumParameterDescriptor enumParameterDescriptor)
    {
      foreach (var enumerationItemLabel in enumParameterDescriptor.EnumerationItemLabels)
      {
        EnumerationItemStates.Add(new EnumerationItemState(enumerationItemLabel.Key));
      }
    }

    public List<EnumerationItemState> EnumerationItemStates
    {
      get;
      private set;
    }
  }
}
