/*
 * Builds the tree of states that mirrors a menu group descriptor. Each item of the group becomes a
 * child state, in item order. Nested groups recurse into further GroupStates, parameter
 * descriptors get the state class matching their kind, view nodes get a ViewNodeState, and any
 * other item is skipped.
 */
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;

using System;
using System.Collections.Generic;

namespace DRASATOR.BusinessModel.Parameter.States
{
  [Serializable]
  public class GroupState : State
  {
    public GroupState(MenuGroupDescriptor menuGroupDescriptor) : base(menuGroupDescriptor)
    {
      if (menuGroupDescriptor == null)
      {
        throw new ArgumentNullException(nameof(menuGroupDescriptor));
      }

      // Children must exist before CreateStates adds to it.
      Children = new List<State>();
      CreateStates(menuGroupDescriptor);
    }

    public List<State> Children { get; private set; }

    private void CreateStates(MenuGroupDescriptor menuGroupDescriptor)
    {
      foreach (MenuDescriptor menu in menuGroupDescriptor.Items)
      {
        if (menu is MenuGroupDescriptor)
        {
          this.Children.Add(new GroupState(menu as MenuGroupDescriptor));
          continue;
        }

        if (menu is ParameterDescriptor)
        {
          // The specific parameter kinds are tested before the fallback. Only parameter
          // descriptors of none of these kinds get a plain ParameterState.
          if (menu is EnumParameterDescriptor)
          {
            this.Children.Add(new EnumParameterState(menu as EnumParameterDescriptor));
          }
          else if (menu is FunctionParameterDescriptor)
          {
            this.Children.Add(new FunctionParameterState(menu as FunctionParameterDescriptor));
          }
          else if (menu is MultipleListViewNodeDescriptor)
          {
            this.Children.Add(new MultipleListViewNodeState(menu as MultipleListViewNodeDescriptor));
          }
          else
          {
            this.Children.Add(new ParameterState(menu as ParameterDescriptor));
          }
          continue;
        }

        if (menu is ViewNodeDescriptor)
        {
          this.Children.Add(new ViewNodeState(menu as ViewNodeDescriptor));
        }
      }
    }
  }
}
