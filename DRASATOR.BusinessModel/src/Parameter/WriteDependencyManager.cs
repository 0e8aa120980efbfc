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

  /// <summary>
  /// Computes the Enabled flag of every state from write level and write dependencies, and raises
  /// EnabledChanged after each recalculation.
  /// </summary>
  public class WriteDependencyManager : DependencyManager, IWriteDependencyManager
  {
    public WriteDependencyManager(IStateManager stateManager, IParameterDataSet parameterDataSet, IKernel kernel)
      : base(stateManager, parameterDataSet, kernel)
    {
      Kernel.DTMStateChanged += DTMStateChangedEventHandler;
      
      // Initial pass so every state has an Enabled value before the first query.
      CalculateEnabledStates(StateManager.RootGroupStates.Cast<State>());
      OnEnabledChanged();
    }

    private void CalculateEnabledStates(IEnumerable<State> states)
    {
      foreach (var state in states)
      {
        var isWriteLevelFulfilled = IsWriteLevelFulfilled(state.MenuDescriptor);

        var isDependencyFulfilled = IsMenuDescriptorDependencyTrue(ParameterDataSet, state.MenuDescriptor);

        if (state is GroupState)
        {
          var groupState = state as GroupState;
          if (groupState.Children.Any())
          {
            // Children are processed first, but a group's own Enabled is not derived from them.
            CalculateEnabledStates(groupState.Children);
          }
        }
        else if (state is FunctionParameterState)
        {
          var functionParameterState = state as FunctionParameterState;
          if (functionParameterState.FunctionStageStates.Any())
          {
            CalculateEnabledStates(functionParameterState.FunctionStageStates);
          }
        }

        // Applies to every state kind, including groups and function parameters, independent of
        // visibility and online state.
        state.Enabled = isWriteLevelFulfilled && isDependencyFulfilled;
      }
    }

    private void CalculateEnabledStates(IEnumerable<FunctionStageState> functionStageStates)
    {
      foreach (var functionStageState in functionStageStates)
      {
        // Stages are always enabled; only their in and out parameters are checked for write level
        // and dependency.
        functionStageState.Enabled = true;
        if (functionStageState.SubFunctionStageStates.Any())
        {
          CalculateEnabledStates(functionStageState.SubFunctionStageStates);
        }
        if (functionStageState.InAndOutParameterStates.Any())
        {
          CalculateEnabledStates(functionStageState.InAndOutParameterStates.Cast<State>());
        }
      }
    }

    private void DTMStateChangedEventHandler(DTMState newState)
    {
      DTMState = newState;
      // Other DTM states only record the new value without recalculating.
      if (DTMState == DTMState.Online || DTMState == DTMState.CommunicationSet)
      {
        CalculateEnabledStates(StateManager.RootGroupStates.Cast<State>());
        OnEnabledChanged();
      }
    }

    protected override void UserRightsChangedEventhandler(object sender, UserRightsChangedEventArgs userRightsChangedEventArgs)
    {
      // The base handler runs first so the comparisons use the new user rights.
      base.UserRightsChangedEventhandler(sender, userRightsChangedEventArgs);

      CalculateEnabledStates(StateManager.RootGroupStates.Cast<State>());
      OnEnabledChanged();
    }

    protected override void DependencyChangedCallback(DataObjectDescriptor dataObjectDescriptor)
    {
      CalculateEnabledStates(StateManager.RootGroupStates.Cast<State>());
      OnEnabledChanged();
    }

    protected override DependenciesDescriptor GetDependenciesDescriptor(MenuDescriptor menuDescriptor)
    {
      var parameterDescriptor = menuDescriptor as ParameterDescriptor;
      if (parameterDescriptor != null)
      {
        return parameterDescriptor.WriteDependenciesDescriptor;
      }
      // Only parameter descriptors carry write dependencies; other menu nodes have none.
      return null;
    }

    protected override DependenciesDescriptor GetDependenciesDescriptor(FunctionStageDescriptor functionStageDescriptor)
    {
      return null;
    }

    protected override DependenciesDescriptor GetDependenciesDescriptor(EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef)
    {
      throw new NotSupportedException();
    }

    protected override void UpdateStates()
    {
      CalculateEnabledStates(StateManager.RootGroupStates.Cast<State>());
      OnEnabledChanged();
    }

    protected override IEnumerable<DependencyDescriptor> GetDependencies(State state)
    {
      // These states carry no write dependencies; the rest are cast to ParameterDescriptor and
      // throw if they are not one.
      if (state is GroupState || state is FunctionStageState || state is ViewNodeState)
        return new List<DependencyDescriptor>();

      return ((ParameterDescriptor)state.MenuDescriptor).WriteDependenciesDescriptor.Dependencies;
    }
    protected override IEnumerable<DependencyDescriptor> GetDependencies(EnumParameterState enumParameterState, EnumerationItemState enumerationItemState)
    {
      return new List<DependencyDescriptor>();
    }

    /// <summary>
    /// Indicates whether a GUI element is enabled.
    /// </summary>
    /// <param name="menuDescriptor">
    /// The <see cref="MenuDescriptor"/> which references a GUI element that should be enabled or not.
    /// </param>
    /// <returns>
    /// <c>true</c> if a GUI element referenced by <paramref name="menuDescriptor"/> should be enabled, <c>false</c> otherwise.
    /// </returns>
    public bool IsEnabled(MenuDescriptor menuDescriptor)
    {
      var state = StateManager.GetState(menuDescriptor);
      return state != null && state.Enabled;
    }

    public bool IsEnabled(DataObjectDescriptor dataObjectDescriptor)
    {
      var dependingStates = GetAllDependingStates(StateManager.RootGroupStates.Cast<State>(), dataObjectDescriptor).ToList();
      if (dependingStates.Any())
      {
        return dependingStates.Any(state => state.Enabled);
      }
      // A data object that no state depends on falls back to its own Writable flag.
      return dataObjectDescriptor.Writable;
    }

    /// <summary>
    /// Indicates whether the write level of the <paramref name="menuDescriptor"/> is fulfilled or not.
    /// If it isn't fulfilled no write access is granted on the related FDT-Device.
    /// </summary>
    /// <param name="menuDescriptor">
    /// The <see cref="MenuDescriptor"/> for which the <see cref="UserAccessRights"/> and its write level are compared.
    /// </param>
    /// <returns>
    /// <c>true</c> if no write level is specified and the <paramref name="menuDescriptor"/> references a <see cref="ILinkedDTMFunction"/>
    /// or if write level of parameter or menu node is reached with the access rights level of the logged on user in the engine,
    /// <c>false</c> otherwise.
    /// </returns>
    public bool IsWriteLevelFulfilled(MenuDescriptor menuDescriptor)
    {
      // Without a write level only an element linking to another DTM function is writable, and
      // only when that link is non-empty.
      if (menuDescriptor.WriteLevel == Ixmetia.IDTMKitRemote.AccessRights.None)
      {
        if (menuDescriptor is ILinkedDTMFunction && !string.IsNullOrEmpty((menuDescriptor as ILinkedDTMFunction).LinkedDTMFunction))
          return true;

        return false;
      }
      return UserAccessRights >= menuDescriptor.WriteLevel;
    }

    public event EventHandler EnabledChanged;

    private void OnEnabledChanged()
    {
      if (EnabledChanged != null)
      {
        EnabledChanged(this, EventArgs.Empty);
      }
    }
  }
}
