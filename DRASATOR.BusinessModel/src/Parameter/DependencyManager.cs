/*
 * Decides whether menus, function stages and enumeration items have their dependency conditions
 * met, and tracks which data objects those conditions read. The constructor walks the state tree
 * under the state manager's root groups and collects each distinct data object named in a
 * dependency condition. It then registers with the parameter data set so that changes to those
 * objects reach the abstract DependencyChangedCallback. Derived classes supply the dependency
 * descriptors and the state refresh. The Is...DependencyTrue checks honour the online or offline
 * compare flag, and changing either flag calls UpdateStates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using DRASATOR.BusinessModel.Parameter.States;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.IDTMKitRemote;
using AccessRights = Ixmetia.IDTMKitRemote.AccessRights;

namespace DRASATOR.BusinessModel.Parameter
{
  public abstract class DependencyManager : RemotingObject, IDependencyManager
  {
    protected readonly IStateManager StateManager;

    protected readonly IParameterDataSet ParameterDataSet;

    protected readonly IKernel Kernel;

    /// <summary>
    /// Starts as the kernel's initial rights and is replaced on each UserRightsChanged event
    /// through UserRightsChangedEventhandler.
    /// </summary>
    protected AccessRights UserAccessRights;

    /// <summary>
    /// Read from Kernel.State once in the constructor; AreDependenciesEnabled reads this field on
    /// every check, so a derived class that wants checks to follow later online/offline switches
    /// has to assign it.
    /// </summary>
    protected DTMState DTMState;

    /// <summary>
    /// Distinct list built once in the constructor and never rebuilt, so the change filter reflects
    /// the state tree as it stood at construction.
    /// </summary>
    private readonly IEnumerable<DataObjectDescriptor> mDependentOnDataObjects;

    /// <summary>
    /// Backing fields for DoCompareDependenciesOffline/Online, seeded from the kernel's parameter
    /// settings without triggering UpdateStates.
    /// </summary>
    private bool mDoCompareDependenciesOffline;

    private bool mDoCompareDependenciesOnline;

    protected DependencyManager([NotNull] IStateManager stateManager, [NotNull] IParameterDataSet parameterDataSet, [NotNull] IKernel kernel)
    {
      if (stateManager == null)
      {
        throw new ArgumentNullException("stateManager");
      }
      if (parameterDataSet == null)
      {
        throw new ArgumentNullException("parameterDataSet");
      }
      if (kernel == null)
      {
        throw new ArgumentNullException("kernel");
      }
      this.StateManager = stateManager;
      this.ParameterDataSet = parameterDataSet;
      Kernel = kernel;
      UserAccessRights = Kernel.InitialUserAccessRights;
      DTMState = Kernel.State;
      mDoCompareDependenciesOffline = Kernel.ParameterSettings.DoCompareDependenciesOffline;
      mDoCompareDependenciesOnline = Kernel.ParameterSettings.DoCompareDependenciesOnline;
      // Subscribed before anything else can raise events, so UserAccessRights tracks later changes
      // from the start.
      Kernel.UserRightsChanged += UserRightsChangedEventhandler;
      // This calls the abstract GetDependencies overloads from the base constructor, so derived
      // overrides run before the derived constructor body and may only use state that exists at
      // that point.
      mDependentOnDataObjects = GetDependentOnDataObjects(StateManager.RootGroupStates.Cast<State>());
      // Must follow the line above, because the predicate reads mDependentOnDataObjects; the data
      // set then calls DependencyChangedCallback only for descriptors the predicate accepts.
      ParameterDataSet.RegisterForChange(this, DependencyChangedPredicate, DependencyChangedCallback);
    }

    /// <summary>
    /// Linear Contains over the collected list, using the descriptors' own equality.
    /// </summary>
    private bool DependencyChangedPredicate(DataObjectDescriptor dataObjectDescriptor)
    {
      return mDependentOnDataObjects.Contains(dataObjectDescriptor);
    }

    protected abstract void DependencyChangedCallback(DataObjectDescriptor dataObjectDescriptor);

    /// <summary>
    /// Returns the distinct non-null DependentOnDataObject values of all conditions in the
    /// descriptor, in order of first appearance.
    /// </summary>
    [NotNull]
    private static IEnumerable<DataObjectDescriptor> GetDependentOnDataObjects([NotNull] DependenciesDescriptor dependenciesDescriptor)
    {
      var dependentOnDataObjects = new List<DataObjectDescriptor>();
      AddNotContainedDependentOnDataObjects(dependentOnDataObjects, dependenciesDescriptor.Dependencies);
      return dependentOnDataObjects;
    }

    /// <summary>
    /// Skips conditions without a DependentOnDataObject and anything already present; for example,
    /// conditions on A, B, A and null add only A then B.
    /// </summary>
    private static void AddNotContainedDependentOnDataObjects([NotNull] ICollection<DataObjectDescriptor> dependentOnDataObjects, [NotNull] IEnumerable<DependencyDescriptor> dependencies)
    {
      foreach (var dependencyDescriptor in dependencies)
      {
        foreach (var dependencyConditionDescriptor in dependencyDescriptor.Conditions)
        {
          if (dependencyConditionDescriptor.DependentOnDataObject != null && !dependentOnDataObjects.Contains(dependencyConditionDescriptor.DependentOnDataObject))
          {
            dependentOnDataObjects.Add(dependencyConditionDescriptor.DependentOnDataObject);
          }
        }
      }
    }

    /// <summary>
    /// Depth-first walk: each state's own dependencies are added first, then those of its children,
    /// enumeration items, function stages, stage parameters or sub-stages, merged without
    /// duplicates.
    /// </summary>
    [NotNull]
    private IEnumerable<DataObjectDescriptor> GetDependentOnDataObjects([NotNull] IEnumerable<State> states)
    {
      var dependentOnDataObjects = new List<DataObjectDescriptor>();
      foreach (var state in states)
      {
        AddNotContainedDependentOnDataObjects(dependentOnDataObjects, GetDependencies(state));
        if (state is GroupState)
        {
          AddNotContainedDataObjects(dependentOnDataObjects, GetDependentOnDataObjects((state as GroupState).Children));
        }
        else if (state is EnumParameterState)
        {
          var enumParameterState = state as EnumParameterState;
          // Each enumeration item can carry its own conditions, so every item is queried alongside
          // the parameter's.
          foreach (var enumerationItemState in enumParameterState.EnumerationItemStates)
          {
            AddNotContainedDependentOnDataObjects(dependentOnDataObjects, GetDependencies(enumParameterState, enumerationItemState));
          }
        }
        else if (state is FunctionParameterState)
        {
          AddNotContainedDataObjects(dependentOnDataObjects, GetDependentOnDataObjects((state as FunctionParameterState).FunctionStageStates.Cast<State>()));
        }
        else if (state is FunctionStageState)
        {
          var fs = state as FunctionStageState;
          AddNotContainedDataObjects(dependentOnDataObjects, GetDependentOnDataObjects(fs.InAndOutParameterStates.Cast<State>()));
          AddNotContainedDataObjects(dependentOnDataObjects, GetDependentOnDataObjects(fs.SubFunctionStageStates.Cast<State>()));
        }
      }
      return dependentOnDataObjects;
    }

    /// <summary>
    /// Appends only entries not yet present, keeping the existing order.
    /// </summary>
    private static void AddNotContainedDataObjects([NotNull] ICollection<DataObjectDescriptor> dataObjects, [NotNull] IEnumerable<DataObjectDescriptor> dataObjectsToAdd)
    {
      foreach (var dataObjectToAdd in dataObjectsToAdd)
      {
        if (!dataObjects.Contains(dataObjectToAdd))
        {
          dataObjects.Add(dataObjectToAdd);
        }
      }
    }

    [NotNull]
    protected abstract IEnumerable<DependencyDescriptor> GetDependencies([NotNull] State state);

    [NotNull]
    protected abstract IEnumerable<DependencyDescriptor> GetDependencies([NotNull] EnumParameterState enumParameterState, [NotNull] EnumerationItemState enumerationItemState);

    /// <summary>
    /// Online uses the online flag, and any other DTM state uses the offline flag; for example,
    /// Offline with DoCompareDependenciesOffline false yields false, so every dependency check
    /// passes.
    /// </summary>
    private bool AreDependenciesEnabled()
    {
      if (DTMState == DTMState.Online)
      {
        if (DoCompareDependenciesOnline)
        {
          return true;
        }
      }
      else if (DoCompareDependenciesOffline)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Overrides should call the base method, otherwise UserAccessRights stops following the
    /// kernel.
    /// </summary>
    protected virtual void UserRightsChangedEventhandler([NotNull] object sender, [NotNull] UserRightsChangedEventArgs userRightsChangedEventArgs)
    {
      UserAccessRights = userRightsChangedEventArgs.UserRights;
    }

    /// <summary>
    /// Returns true when comparison is disabled or the menu has no dependencies; only otherwise
    /// does the data set evaluate the conditions against current values.
    /// </summary>
    protected bool IsMenuDescriptorDependencyTrue([NotNull] IParameterDataSet parameterDataSet, [NotNull] MenuDescriptor menuDescriptor)
    {
      if (AreDependenciesEnabled())
      {
        var dependenciesDescriptor = GetDependenciesDescriptor(menuDescriptor);
        if (dependenciesDescriptor == null)
        {
          return true;
        }
        return parameterDataSet.AreDependenciesFulfilled(dependenciesDescriptor);
      }
      return true;
    }

    [CanBeNull]
    protected abstract DependenciesDescriptor GetDependenciesDescriptor([NotNull] MenuDescriptor menuDescriptor);

    /// <summary>
    /// Same rule as IsMenuDescriptorDependencyTrue, applied to a function stage.
    /// </summary>
    protected bool IsFunctionStageDescriptorDependencyTrue([NotNull] IParameterDataSet parameterDataSet, [NotNull] FunctionStageDescriptor functionStageDescriptor)
    {
      if (AreDependenciesEnabled())
      {
        var dependenciesDescriptor = GetDependenciesDescriptor(functionStageDescriptor);
        if (dependenciesDescriptor == null)
        {
          return true;
        }
        return parameterDataSet.AreDependenciesFulfilled(dependenciesDescriptor);
      }
      return true;
    }

    [CanBeNull]
    protected abstract DependenciesDescriptor GetDependenciesDescriptor([NotNull] FunctionStageDescriptor functionStageDescriptor);

    /// <summary>
    /// Same rule, applied to one enumeration item identified by its ordinal reference.
    /// </summary>
    protected bool IsEnumerationItemDependencyTrue([NotNull] IParameterDataSet parameterDataSet, [NotNull] EnumParameterDescriptor enumParameterDescriptor, [NotNull] string enumerationItemOrdinalRef)
    {
      if (AreDependenciesEnabled())
      {
        var dependenciesDescriptor = GetDependenciesDescriptor(enumParameterDescriptor, enumerationItemOrdinalRef);
        if (dependenciesDescriptor == null)
        {
          return true;
        }
        return parameterDataSet.AreDependenciesFulfilled(dependenciesDescriptor);
      }
      return true;
    }

    [CanBeNull]
    protected abstract DependenciesDescriptor GetDependenciesDescriptor([NotNull] EnumParameterDescriptor enumParameterDescriptor, [NotNull] string enumerationItemOrdinalRef);

    /// <summary>
    /// Called by the compare-flag setters whenever a flag actually changes.
    /// </summary>
    protected abstract void UpdateStates();

    /// <summary>
    /// Returns parameter and function-parameter states bound to the given data object; groups and
    /// function stages are only descended into, enumeration items are not visited, and the result
    /// is not deduplicated.
    /// </summary>
    [NotNull]
    protected static IEnumerable<State> GetAllDependingStates([NotNull] IEnumerable<State> passedBaseStates, [NotNull] DataObjectDescriptor dataObjectDescriptor)
    {
      var result = new List<State>();

      foreach (var state in passedBaseStates)
      {
        if (state is GroupState)
        {
          var groupState = state as GroupState;

          if (groupState.Children.Any())
          {
            result.AddRange(GetAllDependingStates(groupState.Children, dataObjectDescriptor));
          }
        }
        else if (state is FunctionParameterState)
        {
          var functionParameterState = state as FunctionParameterState;
          // Casts the menu descriptor, so a function parameter state whose descriptor is not a
          // FunctionParameterDescriptor throws InvalidCastException.
          if (((FunctionParameterDescriptor)functionParameterState.MenuDescriptor).DataObject.Equals(dataObjectDescriptor))
          {
            result.Add(functionParameterState);
          }

          // A function parameter both can match itself and contributes matching states from its
          // stages.
          if (functionParameterState.FunctionStageStates.Any())
          {
            result.AddRange(GetAllDependingStates(functionParameterState.FunctionStageStates.Cast<State>(), dataObjectDescriptor));
          }
        }
        else if (state is FunctionStageState)
        {
          var functionStageState = state as FunctionStageState;
          if (functionStageState.InAndOutParameterStates.Any())
          {
            result.AddRange(GetAllDependingStates(functionStageState.InAndOutParameterStates.Cast<State>(), dataObjectDescriptor));
          }
        }
        else if (state is ParameterState)
        {
          var pState = state as ParameterState;
          if (((ParameterDescriptor)pState.MenuDescriptor).DataObject.Equals(dataObjectDescriptor))
          {
            result.Add(pState);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// For each data object to download, finds the states bound to it and gathers what their
    /// dependencies read, so those values can be handled together with the download.
    /// </summary>
    [NotNull]
    public IEnumerable<DataObjectDescriptor> GetDataObjectsReferencedByDependencies([NotNull] IEnumerable<DataObjectDescriptor> downloadDataObjects)
    {
      var dataObjects = new List<DataObjectDescriptor>();

      foreach (var downloadDataObject in downloadDataObjects)
      {
        foreach (var state in GetAllDependingStates(StateManager.RootGroupStates.Cast<State>(), downloadDataObject))
        {
          ParameterDescriptor parameterDescriptor = (ParameterDescriptor)state.MenuDescriptor;
          // GetDependenciesDescriptor resolves to the MenuDescriptor overload, since a
          // ParameterDescriptor is passed; a null result from that overload means no dependencies,
          // as in IsMenuDescriptorDependencyTrue.
          var dependenciesDescriptor = GetDependenciesDescriptor(parameterDescriptor);
          // States without a descriptor or with an empty dependency list add nothing.
          if (dependenciesDescriptor != null && dependenciesDescriptor.Dependencies.Any())
          {
            if (parameterDescriptor.DataObject.Equals(downloadDataObject))
            {
              AddNotContainedDependentOnDataObjects(dataObjects, dependenciesDescriptor.Dependencies);
            }
          }
        }
      }
      return dataObjects;
    }

    /// <summary>
    /// Unlike the overload above, no state lookup is done; each parameter's own dependency
    /// descriptor is read directly and the results are merged without duplicates.
    /// </summary>
    [NotNull]
    public IEnumerable<DataObjectDescriptor> GetDataObjectsReferencedByDependencies([NotNull] IEnumerable<ParameterDescriptor> inputParameters)
    {
      var dataObjects = new List<DataObjectDescriptor>();

      foreach (var parameterDescriptor in inputParameters)
      {
        var dependenciesDescriptor = GetDependenciesDescriptor(parameterDescriptor);

        if (dependenciesDescriptor != null && dependenciesDescriptor.Dependencies.Any())
        {
          AddNotContainedDependentOnDataObjects(dataObjects, dependenciesDescriptor.Dependencies);
        }
      }
      return dataObjects;
    }

    /// <summary>
    /// Delegates to the static collector; the kernel state and compare flags play no part.
    /// </summary>
    [NotNull]
    public IEnumerable<DataObjectDescriptor> GetDataObjectsReferencedByDependencies([NotNull] DependenciesDescriptor dependenciesDescriptor)
    {
      return GetDependentOnDataObjects(dependenciesDescriptor);
    }

    /// <summary>
    /// Setting the current value again does nothing; only a real change stores it and calls
    /// UpdateStates so derived classes can re-evaluate their states.
    /// </summary>
    public bool DoCompareDependenciesOffline
    {
      get
      {
        return mDoCompareDependenciesOffline;
      }
      set
      {
        if (value != mDoCompareDependenciesOffline)
        {
          mDoCompareDependenciesOffline = value;
          UpdateStates();
        }
      }
    }

    /// <summary>
    /// Same change-only behaviour as DoCompareDependenciesOffline, for the online case.
    /// </summary>
    public bool DoCompareDependenciesOnline
    {
      get
      {
        return mDoCompareDependenciesOnline;
      }  
      set
      {
        if (value != mDoCompareDependenciesOnline)
        {
          mDoCompareDependenciesOnline = value;
          UpdateStates();
        }
      }
    }
  }
}
