/*
 * Computes the Visible flags of the states reachable from the state manager's root groups. It uses
 * the user's read level, the read dependencies evaluated against the parameter data set, and the
 * DTM state. Every recalculation goes through UpdateStates, which walks the root group states
 * recursively and brackets the walk with VisibleChanging and VisibleChanged. A recalculation runs
 * on construction, on a DTM state change to Online or CommunicationSet, on changed user rights, or
 * on a changed dependency. The IsVisible queries only read the flags stored by the last pass.
 */
namespace DRASATOR.BusinessModel.Parameter
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DRASATOR.BusinessModel.Parameter.States;
  using DRASATOR.DeviceDescription;
  using DRASATOR.DeviceDescription.Dependency;
  using DRASATOR.DeviceDescription.ParameterDescriptors;
  using Ixmetia.DTMKit.Engine;
  using Ixmetia.DTMKit.FDT;

  public class VisibilityManager : DependencyManager, IVisibilityManager
  {
    public VisibilityManager(IStateManager stateManager, IParameterDataSet parameterDataSet, IKernel kernel)
      : base(stateManager, parameterDataSet, kernel)
    {
      // Subscribes before the first pass so that later DTM state changes trigger recalculation;
      // the initial pass raises its events before any caller can have subscribed.
      Kernel.DTMStateChanged += DTMStateChangedEventHandler;

      UpdateStates();
    }

    /// <summary>
    /// Handles each state by its kind. A state can only end visible through the final assignment,
    /// which needs the read level met and the read dependency true. A group is visible only if at
    /// least one child ends visible: a group whose two children both fail their read dependency is
    /// hidden even if the group itself passes. A group with no children keeps childrenVisibility at
    /// true.
    /// </summary>
    private void CalculateVisibilities(IEnumerable<State> states)
    {
      foreach (var state in states)
      {
        var isReadLevelFulfilled = IsReadLevelFulfilled(state.MenuDescriptor);

        var isDependencyFulfilled = IsMenuDescriptorDependencyTrue(ParameterDataSet, state.MenuDescriptor);

        var childrenVisibility = true;

        if (state is GroupState)
        {
          var groupState = state as GroupState;
          if (!isReadLevelFulfilled || !isDependencyFulfilled)
          {
            groupState.Visible = false;
            // The children of a hidden group are not evaluated, so the whole subtree is cleared
            // explicitly.
            SetVisibleOfAllUnderlyingStatesToFalse(groupState);
            continue;
          }
          else
          {
            if (groupState.Children.Any())
            {
              CalculateVisibilities(groupState.Children);
              // The children must be computed before this check, because it reads their fresh
              // flags.
              childrenVisibility = groupState.Children.Any(childState => childState.Visible);
            }
          }
        }
        else if (state is EnumParameterState)
        {
          var enumParameterState = state as EnumParameterState;
          if (!isReadLevelFulfilled || !isDependencyFulfilled)
          {
            enumParameterState.Visible = false;
            continue;
          }
          else
          {
            if (enumParameterState.EnumerationItemStates.Any())
            {
              // Item visibility is evaluated only for a visible enum parameter.
              CalculateVisibilities(enumParameterState.EnumerationItemStates, enumParameterState.MenuDescriptor as EnumParameterDescriptor);
            }
          }
        }
        else if (state is FunctionParameterState)
        {
          var functionParameterState = state as FunctionParameterState;
          var setVisibleToFalse = false;

          // Function parameters also need the DTM to be online; their stages are still evaluated
          // below even when the parameter is hidden.
          if (!isReadLevelFulfilled || !isDependencyFulfilled || DTMState != DTMState.Online)
          {
            functionParameterState.Visible = false;
            setVisibleToFalse = true;
          }
          if (functionParameterState.FunctionStageStates.Any())
          {
            CalculateVisibilities(functionParameterState.FunctionStageStates);
          }

          if (setVisibleToFalse)
          {
            continue;
          }
        }
        else if (state is ViewNodeState)
        {
          var viewNodeState = state as ViewNodeState;
          // Offline view nodes are hidden; online ones fall through to the final assignment and
          // still need the read level and the dependency.
          if (DTMState != DTMState.Online)
          {
            viewNodeState.Visible = false;
            continue;
          }
        }
        else if (state is MultipleListViewNodeState)
        {
          var multipleListViewNodeState = state as MultipleListViewNodeState;
          if (DTMState != DTMState.Online)
          {
            multipleListViewNodeState.Visible = false;
            continue;
          }
        }

        // Reached by plain parameter states, groups with visible children, visible enum and
        // function parameters, and online view nodes; childrenVisibility stays true for every kind
        // except groups.
        state.Visible = isReadLevelFulfilled && isDependencyFulfilled && childrenVisibility;
      }
    }

    /// <summary>
    /// A stage is visible when its read dependency holds. A hidden stage hides its own parameters
    /// and all sub-stages below it. Otherwise the sub-stages are evaluated first, then the
    /// parameters through the general pass.
    /// </summary>
    private void CalculateVisibilities(IEnumerable<FunctionStageState> functionStageStates)
    {
      foreach (var functionStageState in functionStageStates)
      {
        functionStageState.Visible = IsFunctionStageDescriptorDependencyTrue(ParameterDataSet, functionStageState.FunctionStageDescriptor);

        if (!functionStageState.Visible)
        {
          SetVisibleOfAllMyInAndOutParameterStatesToFalse(functionStageState);
          SetVisibleOfAllUnderlyingStatesToFalse(functionStageState);
        }
        else
        {
          if (functionStageState.SubFunctionStageStates.Any())
          {
            CalculateVisibilities(functionStageState.SubFunctionStageStates);
          }

          if (functionStageState.InAndOutParameterStates.Any())
          {
            CalculateVisibilities(functionStageState.InAndOutParameterStates.Cast<State>());
          }
        }
      }
    }

    private void CalculateVisibilities(IEnumerable<EnumerationItemState> enumerationItemStates, EnumParameterDescriptor enumParameterDescriptor)
    {
      foreach (var enumerationItemState in enumerationItemStates)
      {
        // Each item is shown only when its own read dependency, looked up by ordinal ref, holds.
        enumerationItemState.Visible = IsEnumerationItemDependencyTrue(ParameterDataSet, enumParameterDescriptor, enumerationItemState.EnumerationItemOrdinalRef);
      }
    }

    /// <summary>
    /// Clears the whole subtree of a group, descending into nested groups and into the stages of
    /// function parameters.
    /// </summary>
    private static void SetVisibleOfAllUnderlyingStatesToFalse(GroupState groupState)
    {
      foreach (var state in groupState.Children)
      {
        state.Visible = false;
        if (state is FunctionParameterState)
        {
          foreach (var functionStageState in (state as FunctionParameterState).FunctionStageStates)
          {
            SetVisibleOfAllUnderlyingStatesToFalse(functionStageState);
          }
        }
        if (state is GroupState)
        {
          SetVisibleOfAllUnderlyingStatesToFalse(state as GroupState);
        }
      }
    }

    private static void SetVisibleOfAllMyEnumerationItemStatesToFalse(EnumParameterState enumParameterState)
    {
      foreach (var enumerationItemState in enumParameterState.EnumerationItemStates)
      {
        enumerationItemState.Visible = false;
      }
    }

    /// <summary>
    /// Clears only what lies below the given stage: its sub-stages, their parameters and deeper
    /// sub-stages. The given stage's own flag and parameters are left as they are.
    /// </summary>
    private static void SetVisibleOfAllUnderlyingStatesToFalse(FunctionStageState functionStageState)
    {
      foreach (var subFunctionStageState in functionStageState.SubFunctionStageStates)
      {
        subFunctionStageState.Visible = false;

        if (subFunctionStageState.InAndOutParameterStates.Any())
        {
          SetVisibleOfAllMyInAndOutParameterStatesToFalse(subFunctionStageState);
        }
        if (subFunctionStageState.SubFunctionStageStates.Any())
        {
          SetVisibleOfAllUnderlyingStatesToFalse(subFunctionStageState);
        }
      }
    }

    private static void SetVisibleOfAllMyInAndOutParameterStatesToFalse(FunctionStageState functionStageState)
    {
      foreach (var inAndOutParameterState in functionStageState.InAndOutParameterStates)
      {
        inAndOutParameterState.Visible = false;
      }
    }

    /// <summary>
    /// The new DTM state is always stored, but only Online and CommunicationSet trigger a pass;
    /// other changes take effect at the next pass.
    /// </summary>
    private void DTMStateChangedEventHandler(DTMState newState)
    {
      DTMState = newState;
      if (DTMState == DTMState.Online || DTMState == DTMState.CommunicationSet)
      {
        UpdateStates();
      }
    }

    protected override void UserRightsChangedEventhandler(object sender, UserRightsChangedEventArgs userRightsChangedEventArgs)
    {
      base.UserRightsChangedEventhandler(sender, userRightsChangedEventArgs);

      UpdateStates();
    }

    protected override void DependencyChangedCallback(DataObjectDescriptor dataObjectDescriptor)
    {
      // Any changed dependency recomputes the whole tree, not only the states that depend on the
      // changed data object.
      UpdateStates();
    }

    protected override DependenciesDescriptor GetDependenciesDescriptor(MenuDescriptor menuDescriptor)
    {
      return menuDescriptor.ReadDependenciesDescriptor;
    }

    protected override DependenciesDescriptor GetDependenciesDescriptor(FunctionStageDescriptor functionStageDescriptor)
    {
      return functionStageDescriptor.ReadDependenciesDescriptor;
    }

    protected override DependenciesDescriptor GetDependenciesDescriptor(EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef)
    {
      // An item without a read dependency entry yields the default pair, whose Value is null.
      return enumParameterDescriptor.EnumerationItemReadDependencies.FirstOrDefault(enumerationItemReadDependency => enumerationItemReadDependency.Key == enumerationItemOrdinalRef).Value;
    }

    protected override void UpdateStates()
    {
      // VisibleChanged is raised in the finally block, so listeners receive it even if the pass
      // throws after VisibleChanging.
      OnVisibleChanging();

      try
      {
        CalculateVisibilities(StateManager.RootGroupStates.Cast<State>());
      }
      finally
      {
        OnVisibleChanged();
      }
    }

    protected override IEnumerable<DependencyDescriptor> GetDependencies(State state)
    {
      // Stage states carry no menu descriptor, so their dependencies come from the stage
      // descriptor.
      if (state is FunctionStageState)
      {
        return GetDependenciesDescriptor((state as FunctionStageState).FunctionStageDescriptor).Dependencies;
      }
      return GetDependenciesDescriptor(state.MenuDescriptor).Dependencies;
    }

    protected override IEnumerable<DependencyDescriptor> GetDependencies(EnumParameterState enumParameterState, EnumerationItemState enumerationItemState)
    {
      return GetDependenciesDescriptor(enumParameterState.MenuDescriptor as EnumParameterDescriptor, enumerationItemState.EnumerationItemOrdinalRef).Dependencies;
    }

    /// <summary>
    /// Indicates whether the read level of the <paramref name="menuDescriptor"/> is fulfilled or not.
    /// If it isn't fulfilled no read access is granted on the referenced FDT-Device.
    /// </summary>
    /// <param name="menuDescriptor">
    /// The <see cref="MenuDescriptor"/> for which the <see cref="UserAccessRights"/> and its read level are compared.
    /// </param>
    /// <returns>
    /// <c>true</c> if read level of parameter or menu node is reached with the access rights of the logged on user in the engine,
    /// <c>false</c> otherwise or if no read level is specified.
    /// </returns>
    public bool IsReadLevelFulfilled(MenuDescriptor menuDescriptor)
    {
      if (menuDescriptor.ReadLevel == Ixmetia.IDTMKitRemote.AccessRights.None)
      {
        return false;
      }
      return UserAccessRights >= menuDescriptor.ReadLevel;
    }

    public bool IsVisible(MenuDescriptor menuDescriptor)
    {
      var state = StateManager.GetState(menuDescriptor);
      return state != null && state.Visible;
    }

    public bool IsVisible(FunctionStageDescriptor functionStageDescriptor)
    {
      var state = StateManager.GetFunctionStageState(functionStageDescriptor);
      return state != null && state.Visible;
    }

    public bool IsVisible(DataObjectDescriptor dataObjectDescriptor)
    {
      // If no state depends on the data object the answer is false; otherwise it is visible when
      // any depending state is visible.
      var dependingStates = GetAllDependingStates(StateManager.RootGroupStates.Cast<State>(), dataObjectDescriptor).ToList();
      if (dependingStates.Any())
      {
        return dependingStates.Any(state => state.Visible);
      }
      return false;
    }

    public bool IsVisible(EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef)
    {
      var state = StateManager.GetEnumerationItemState(enumParameterDescriptor, enumerationItemOrdinalRef);
      return state != null && state.Visible;
    }

    public event EventHandler VisibleChanging;
    public event EventHandler VisibleChanged;

    private void OnVisibleChanging()
    {
      VisibleChanging?.Invoke(this, EventArgs.Empty);
    }

    private void OnVisibleChanged()
    {
      VisibleChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
