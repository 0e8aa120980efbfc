/*
 * Top of the parameter tree UI. For each device instance known to the parameter manager, it builds
 * one ParameterListViewModel per root menu group whose read level is fulfilled, bound to that
 * device's data set taken from the global data set. The selected tree node drives the rest:
 * selecting it refreshes its editable parameters, the global data set's undo notification resets
 * its enum parameters, and the search commands look for matches among its parameter view models.
 * The search focus flag is then moved through those matches. Disposal detaches the undo handler
 * and disposes every root list.
 */
using DRASATOR.BusinessModel.Parameter;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using DRASATOR.DeviceDescription;
using Ixmetia.Common.Collections;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;
using Ixmetia.GUILib.Menu;

namespace DRASATOR.BusinessModel.ViewModels
{
  public class ParameterUIViewModel : ViewModelBase
  {
    /// <summary>
    /// Keyed by device instance. Every device instance gets an entry, which is an empty list when
    /// no root group passes the read level check.
    /// </summary>
    public ReadOnlyDictionary<DeviceInstance, List<ParameterListViewModel>> RootViewModelsByDeviceInstance { get; private set; }

    private ParameterListViewModel mSelectedTreeViewNode;
    public ParameterListViewModel SelectedTreeViewNode
    {
      get
      {
        return mSelectedTreeViewNode;
      }
      set
      {
        // Re-selecting the current node does nothing; a new non-null node has its editable
        // parameters updated right after PropertyChanged is raised.
        if (mSelectedTreeViewNode != value)
        {
          mSelectedTreeViewNode = value;
          OnPropertyChanged(nameof(SelectedTreeViewNode));

          if (mSelectedTreeViewNode != null)
          {
            UpdateParameterViewModels(mSelectedTreeViewNode);
          }
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ParameterUIViewModel"/> class.
    /// </summary>
    /// <param name="globalParameterDataSet">Data set for all online and offline parameter values of all devices</param>
    public ParameterUIViewModel(IGlobalParameterDataSet globalParameterDataSet, IKernel kernel,
      IParameterManager parameterManager, IOnlineManager onlineManager, IDispatcher dispatcher, IMenuManager menuManager = null)
      : base(dispatcher)
    {
      if (parameterManager == null)
      {
        throw new ArgumentNullException(nameof(parameterManager));
      }

      // Uses all root menus of the device description and always shows internal ids.
      InitInternal(globalParameterDataSet, kernel, onlineManager, parameterManager, parameterManager.DeviceDescription.RootMenus, dispatcher, true, menuManager);
    }

    public ParameterUIViewModel(IGlobalParameterDataSet globalParameterDataSet, IKernel kernel, IOnlineManager onlineManager,
      IParameterManager parameterManager, List<MenuGroupDescriptor> menuGroupDescriptors, IDispatcher dispatcher, bool showInternalId) : base(dispatcher)
    {
      // Lets the caller choose the root menu groups and the id display; no menu manager is passed
      // on to the created view models.
      InitInternal(globalParameterDataSet, kernel, onlineManager, parameterManager, menuGroupDescriptors, dispatcher, showInternalId, null);
    }

    private void InitInternal(IGlobalParameterDataSet globalParameterDataSet, IKernel kernel, IOnlineManager onlineManager,
      IParameterManager parameterManager, List<MenuGroupDescriptor> menuGroupDescriptors, IDispatcher dispatcher, bool showInternalId, IMenuManager menuManager)
    {
      if (globalParameterDataSet == null)
      {
        throw new ArgumentNullException(nameof(globalParameterDataSet));
      }

      if (kernel == null)
      {
        throw new ArgumentNullException(nameof(kernel));
      }

      if (onlineManager == null)
      {
        throw new ArgumentNullException(nameof(onlineManager));
      }

      mGlobalParameterDataSet = globalParameterDataSet;

      var rootViewModelsDict = new Dictionary<DeviceInstance, List<ParameterListViewModel>>();
      foreach (var deviceInstance in parameterManager.DeviceInstances)
      {
        var rootViewModels = new List<ParameterListViewModel>();
        foreach (var menuGroupDescriptor in menuGroupDescriptors)
        {
          // The read level is checked per device, so the same menu group can appear for one device
          // instance and be missing for another.
          if (parameterManager.StateManagerByDeviceInstance[deviceInstance].VisibilityManager.IsReadLevelFulfilled(menuGroupDescriptor))
          {
            // Each root list builds its whole subtree in its constructor, so the complete tree
            // exists once this loop ends.
            var rootViewModel = new ParameterListViewModel(globalParameterDataSet.GetDeviceDataSet(deviceInstance), kernel,
              onlineManager, parameterManager, menuGroupDescriptor, dispatcher, menuManager, showInternalId);

            rootViewModels.Add(rootViewModel);
          }
        }
        rootViewModelsDict.Add(deviceInstance, rootViewModels);
      }

      RootViewModelsByDeviceInstance = new ReadOnlyDictionary<DeviceInstance, List<ParameterListViewModel>>(rootViewModelsDict);

      // This handler stays subscribed until OnDispose detaches it.
      mGlobalParameterDataSet.BeforeModifiedParametersWereUndone += BeforeModifiedParametersWereUndoneEventHandler;
    }

    private void BeforeModifiedParametersWereUndoneEventHandler(object sender, EventArgs eventArgs)
    {
      // Only the selected node is affected; enum view models in other nodes get no reset notice.
      if (SelectedTreeViewNode == null)
      {
        return;
      }

      foreach (var parameterViewModel in SelectedTreeViewNode.ParameterViewModels)
      {
        var enumParameterViewModel = parameterViewModel as EnumParameterViewModel;
        // Non-enum parameter view models yield null from the cast and are skipped.
        enumParameterViewModel?.FireResetEnumerationItemsToDefaultEvent();
      }
    }

    private static void UpdateParameterViewModels(ParameterListViewModel parameterListViewModel)
    {
      foreach (var parameterViewModel in parameterListViewModel.ParameterViewModels)
      {
        // Parameter view models that are not editable are not refreshed on selection.
        if (parameterViewModel is EditableParameterViewModel)
        {
          parameterViewModel.Update();
        }
      }
    }

    #region Search

    /// <summary>
    /// Holds the matches of the last successful search. A search with no match leaves it unchanged
    /// but clears the current node, which disables both move commands.
    /// </summary>
    private LinkedList<ParameterViewModel> mSearchResultItems = new LinkedList<ParameterViewModel>();

    public string SearchText { get; set; }

    private DelegateCommandWithResult<bool> mSearchCommand;

    public DelegateCommandWithResult<bool> SearchCommand
    {
      get
      {
        return mSearchCommand ?? (mSearchCommand = new DelegateCommandWithResult<bool>(ExecuteSearchCommand, x => CanExecuteSearchCommand()));
      }
    }

    private bool CanExecuteSearchCommand()
    {
      // ExecuteSearchCommand reads SelectedTreeViewNode.ParameterViewModels, so a node must be
      // selected, and an empty text would match nothing useful.
      return SelectedTreeViewNode != null && !string.IsNullOrEmpty(SearchText);
    }

    private void ExecuteSearchCommand(object parameter)
    {
      // Clears the previous result's focus first, so that at most one item carries the search
      // focus.
      if (mCurrentListNode != null)
      {
        mCurrentListNode.Value.HasSearchFocus = false;
        mCurrentListNode = null;
      }

      // Matches keep the order of ParameterViewModels. Items that are not editable parameter view
      // models become null in the cast and never match.
      var searchResult = SelectedTreeViewNode.ParameterViewModels.Where(
        parameterViewModel => IsParameterFulfilledSearchesCriteria(
          parameterViewModel as EditableParameterViewModel)).ToList();

      if (!searchResult.Any())
      {
        return;
      }

      // The first match receives the focus and the command's Result is set to true; Result is left
      // untouched when nothing matches.
      mSearchResultItems = new LinkedList<ParameterViewModel>(searchResult);
      mCurrentListNode = mSearchResultItems.First;
      mCurrentListNode.Value.HasSearchFocus = true;

      mSearchCommand.Result = true;
    }

    private bool IsParameterFulfilledSearchesCriteria(EditableParameterViewModel editableParameterViewModel)
    {
      if (editableParameterViewModel == null)
      {
        return false;
      }

      // Each test is a case-insensitive substring search; for example SearchText "temp" matches
      // the name "Max Temperature" because IndexOf returns 4, not -1. Name is tried first, then
      // DisplayValue, then the active unit's label, which is checked only for number parameters.
      if (!string.IsNullOrEmpty(editableParameterViewModel.Name) && (editableParameterViewModel.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) != -1))
      {
        return true;
      }

      if (!string.IsNullOrEmpty(editableParameterViewModel.DisplayValue) && (editableParameterViewModel.DisplayValue.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) != -1))
      {
        return true;
      }

      var numberParameterViewModel = editableParameterViewModel as NumberParameterViewModel;
      if ((numberParameterViewModel != null) && (numberParameterViewModel.CurrentActiveUnit != null) && (numberParameterViewModel.CurrentActiveUnit.Label != null) &&
        (numberParameterViewModel.CurrentActiveUnit.Label.Text != null) &&
        (!string.IsNullOrEmpty(numberParameterViewModel.CurrentActiveUnit.Label.Text.Value)) &&
        (numberParameterViewModel.CurrentActiveUnit.Label.Text.Value.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) != -1))
      {
        return true;
      }

      return false;
    }

    private LinkedListNode<ParameterViewModel> mCurrentListNode;
    private IGlobalParameterDataSet mGlobalParameterDataSet;
    private DelegateCommandWithResult<bool> mSearchMoveNextCommand;

    public ICommand SearchMoveNextCommand
    {
      get
      {
        // Enabled only when a current result exists and has a successor, so navigation stops at
        // the last match instead of wrapping around.
        return mSearchMoveNextCommand ?? (mSearchMoveNextCommand = new DelegateCommandWithResult<bool>(ExecuteSearchMoveNextCommand, x => mCurrentListNode != null
          && mCurrentListNode.Next != null));
      }
    }

    private void ExecuteSearchMoveNextCommand(object obj)
    {
      // Relies on the can-execute check that the current node and its Next are non-null.
      mCurrentListNode.Value.HasSearchFocus = false;
      mCurrentListNode = mCurrentListNode.Next;
      mCurrentListNode.Value.HasSearchFocus = true;
    }

    private DelegateCommandWithResult<bool> mSearchMovePreviouMovePreviosCommand;

    public ICommand SearchMovePreviousCommand
    {
      get
      {
        // Enabled only when a current result has a predecessor, so navigation stops at the first
        // match.
        return mSearchMovePreviouMovePreviosCommand ?? (mSearchMovePreviouMovePreviosCommand = new DelegateCommandWithResult<bool>(ExecuteSearchMovePreviousCommand, x => mCurrentListNode != null
          && mCurrentListNode.Previous != null));
      }
    }

    private void ExecuteSearchMovePreviousCommand(object obj)
    {
      // Relies on the can-execute check that the current node and its Previous are non-null; the
      // focus moves back by one result.
      mCurrentListNode.Value.HasSearchFocus = false;
      mCurrentListNode = mCurrentListNode.Previous;
      mCurrentListNode.Value.HasSearchFocus = true;
    }

    #endregion Search

    #region IViewModel

    protected override void OnDispose()
    {
      // Detaches the handler added in InitInternal, so the global data set no longer calls into
      // this disposed view model.
      mGlobalParameterDataSet.BeforeModifiedParametersWereUndone -= BeforeModifiedParametersWereUndoneEventHandler;

      foreach (var childViewModels in RootViewModelsByDeviceInstance.Values)
      {
        foreach (var childViewModel in childViewModels)
        {
          // Each root list disposes its whole subtree in turn.
          childViewModel.Dispose();
        }
      }

      RootViewModelsByDeviceInstance = null;

      base.OnDispose();
    }

    #endregion
  }
}
