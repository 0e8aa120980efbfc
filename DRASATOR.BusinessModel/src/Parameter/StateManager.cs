/*
 * Holds the tree of UI states built from menu group descriptors and finds the state that belongs
 * to a given descriptor. The constructor creates one GroupState per root descriptor plus a
 * separate remote menu descriptor, then passes itself to the visibility and write-dependency
 * managers. Lookups walk the tree depth first through groups, function parameters and function
 * stages, returning the first match or null. Parameters added through AddParameter go into the
 * remote menu descriptor. Its state is created anew on each lookup rather than taken from the
 * tree.
 */
namespace DRASATOR.BusinessModel.Parameter
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Ixmetia.Common;
  using Ixmetia.Common.Localization;
  using Ixmetia.Common.Remoting;
  using Ixmetia.DTMKit.Engine;

  using DRASATOR.BusinessModel.Parameter.States;
  using DRASATOR.DeviceDescription;
  using DRASATOR.DeviceDescription.ParameterDescriptors;

  public class StateManager : RemotingObject, IStateManager, IStateManagerRemote
  {
    private MenuGroupDescriptor mRemoteMenuGroupDescriptor;

    private const string MENU_CONTROL_NAME = "Remote Parameter Menu";

    private readonly IKernel mKernel;

    /// <summary>
    /// Instantiate a new instance.
    /// </summary>
    /// <param name="parameterDataSet">A parameter instance.</param>
    /// <param name="kernel">The DTM kernel.</param>
    /// <param name="menuGroupDescriptors">Required.</param>
    public StateManager(
      IParameterDataSet parameterDataSet,
      IKernel kernel,
      IEnumerable<MenuGroupDescriptor> menuGroupDescriptors)
    {
      if (parameterDataSet == null)
      {
        throw new ArgumentNullException("parameterDataSet");
      }

      // mKernel must be set before CreateRootGroupStates runs, because that reads
      // mKernel.Localization to label the remote menu. parameterDataSet is only checked here and
      // handed to the managers.
      this.mKernel = kernel ?? throw new ArgumentNullException("kernel");
      if (menuGroupDescriptors == null)
      {
        throw new ArgumentNullException("menuGroupDescriptors");
      }

      // The root states exist before the managers are created, since both managers receive this
      // instance.
      this.RootGroupStates = new List<GroupState>();
      this.CreateRootGroupStates(menuGroupDescriptors);

      this.VisibilityManager = new VisibilityManager(this, parameterDataSet, kernel);
      this.WriteDependencyManager = new WriteDependencyManager(this, parameterDataSet, kernel);
    }

    private void CreateRootGroupStates(IEnumerable<MenuGroupDescriptor> menuGroupDescriptors)
    {
      foreach (MenuGroupDescriptor menuGroupDescriptor in menuGroupDescriptors)
      {
        this.RootGroupStates.Add(new GroupState(menuGroupDescriptor));
      }

      // Created once per manager. GetState recognizes it by comparing descriptors with ==, so
      // callers must pass this same instance, as returned by RemoteMenuGroupDescriptor.
      this.mRemoteMenuGroupDescriptor = this.CreateRemoteMenuGroupDescriptor();
    }

    private MenuGroupDescriptor CreateRemoteMenuGroupDescriptor()
    {
      var result = new MenuGroupDescriptor();

      result.MenuNumber = "1";
      result.Id = "Menu.1.1"; 
      result.InternalId = 1;
      result.Label = new Label(this.mKernel.Localization, MENU_CONTROL_NAME, "Help text of remote menu control.");

      return result;
    }

    private State GetState(IEnumerable<State> states, MenuDescriptor menuDescriptor)
    {
      // Each lookup of the remote menu returns a new GroupState forced visible and enabled.
      // Settings made on a returned instance are therefore not seen by the next lookup.
      if (menuDescriptor == this.mRemoteMenuGroupDescriptor)
      {
        return new GroupState(this.mRemoteMenuGroupDescriptor)
          {
            Visible = true,
            Enabled = true,
          };
      }
      else
      {
        State result = null;

        // Depth-first search in list order: a direct match wins; otherwise the current state's
        // children are searched before its later siblings. Example: with roots A and B, where a
        // child of A matches, that child is returned without looking at B.
        foreach (State state in states)
        {
          if (state.MenuDescriptor == menuDescriptor)
          {
            return state;
          }

          if (state is GroupState groupState)
          {
            if (groupState.Children.Any())
            {
              result = this.GetState(groupState.Children, menuDescriptor);
            }
          }
          else if (state is FunctionParameterState functionParameterState)
          {
            if (functionParameterState.FunctionStageStates.Any())
            {
              result = this.GetState(functionParameterState.FunctionStageStates, menuDescriptor);
            }
          }
          else if (state is FunctionStageState functionStageState)
          {
            // Within a function stage, in/out parameter states are searched first. Sub-stages are
            // searched only when nothing matched there.
            if (functionStageState.InAndOutParameterStates.Any())
            {
              result = this.GetState(functionStageState.InAndOutParameterStates, menuDescriptor);
            }

            if (result == null && functionStageState.SubFunctionStageStates.Any())
            {
              result = this.GetState(functionStageState.SubFunctionStageStates, menuDescriptor);
            }
          }

          if (result != null)
          {
            return result;
          }
        }

        // Null means no state in the searched tree holds this descriptor.
        return result;
      }
    }

    /// <summary>
    /// Same depth-first order as GetState, but only FunctionStageState entries can match, with
    /// descriptors compared by ==.
    /// </summary>
    private static FunctionStageState GetFunctionStageState(IEnumerable<State> states, FunctionStageDescriptor functionStageDescriptor)
    {
      FunctionStageState result = null;

      foreach (State state in states)
      {
        if (state is FunctionStageState functionStageState)
        {
          if (functionStageState.FunctionStageDescriptor == functionStageDescriptor)
          {
            return functionStageState;
          }

          if (functionStageState.SubFunctionStageStates.Any())
          {
            result = GetFunctionStageState(functionStageState.SubFunctionStageStates, functionStageDescriptor);
          }
        }
        else if (state is GroupState groupState)
        {
          if (groupState.Children.Any())
          {
            result = GetFunctionStageState(groupState.Children, functionStageDescriptor);
          }
        }
        else if (state is FunctionParameterState functionParameterState)
        {
          if (functionParameterState.FunctionStageStates.Any())
          {
            result = GetFunctionStageState(functionParameterState.FunctionStageStates, functionStageDescriptor);
          }
        }

        if (result != null)
        {
          return result;
        }
      }

      return result;
    }

    private EnumerationItemState GetEnumerationItemState(IEnumerable<State> states, EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef)
    {
      // The as cast yields null when the descriptor is not found or its state is not an
      // EnumParameterState; null is then returned.
      var resultState = this.GetState(states, enumParameterDescriptor) as EnumParameterState;
      if (resultState != null)
      {
        // Ordinal refs are compared with string ==, which is case-sensitive, and the first
        // matching item wins.
        return
          resultState.EnumerationItemStates.FirstOrDefault(
            enumerationItemState => enumerationItemState.EnumerationItemOrdinalRef == enumerationItemOrdinalRef);
      }

      return null;
    }

    #region States

    /// <summary>
    /// Groups in device description with const content.
    /// </summary>
    public List<GroupState> RootGroupStates { get; private set; }
    #endregion States

    #region Managers
    /// <summary>
    /// Manages visibility of parameters.
    /// </summary>
    public IVisibilityManager VisibilityManager { get; private set; }

    /// <summary>
    /// Manages write dependencies of parameters. 
    /// </summary>
    public IWriteDependencyManager WriteDependencyManager { get; private set; }
    #endregion Managers

    #region IStateManager Members

    public State GetState(MenuDescriptor menuDescriptor)
    {
      // Searches from the root group states; a descriptor not in the tree gives null.
      return this.GetState(this.RootGroupStates, menuDescriptor);
    }

    public FunctionStageState GetFunctionStageState(FunctionStageDescriptor functionStageDescriptor)
    {
      return GetFunctionStageState(this.RootGroupStates, functionStageDescriptor);
    }

    public EnumerationItemState GetEnumerationItemState(EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef)
    {
      return GetEnumerationItemState(this.RootGroupStates, enumParameterDescriptor, enumerationItemOrdinalRef);
    }

    public MenuGroupDescriptor RemoteMenuGroupDescriptor
    {
      get
      {
        return this.mRemoteMenuGroupDescriptor;
      }
    }

    /// <summary>
    /// Appends to the remote menu descriptor's Items; RootGroupStates is not changed.
    /// </summary>
    public void AddParameter(ParameterDescriptor parameter)
    {
      this.mRemoteMenuGroupDescriptor.Items.Add(parameter);
    }

    #endregion
  }
}
