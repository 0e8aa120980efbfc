/*
 * Builds one branch of the parameter tree from a menu group description, eagerly and recursively.
 * The constructor walks the group's items and skips any whose read level the device's visibility
 * manager rejects. For each remaining item it nests a new instance of itself for a sub group, or
 * adds a view node or parameter view model as a child. Parameter view models are chosen by
 * descriptor type and initialized before they are added. ParameterViewModels gathers the parameter
 * view models below this node into a cached list, which Update refreshes and which the search and
 * undo handling of the tree view model reads.
 */
using System.Collections.Generic;
using System.Linq;

using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;

using Ixmetia.Common.Dispatching;
using Ixmetia.Common.ExtensionMethods;
using Ixmetia.DTMKit.Engine;
using Ixmetia.GUILib.Menu;

namespace DRASATOR.BusinessModel.ViewModels
{
  /// <summary>
  /// defines the root of one category item in the TreeView
  /// </summary>
  public class ParameterListViewModel : ParameterUIItemViewModel
  {
    private readonly IMenuManager mMenuManager;
    /// <summary>
    /// Cache filled on the first read of ParameterViewModels and never reset. It reflects Children
    /// as they were at that moment, which is complete because the constructor builds all children.
    /// </summary>
    private IEnumerable<ParameterViewModel> mParameterViewModels;

    private MenuGroupDescriptor MenuGroupDescriptor { get; set; }

    public bool DtmIsRemoteControlled { get; private set; }

    public List<ParameterUIItemViewModel> Children { get; private set; }

    /// <summary>
    /// returns editable parameters and enumeration items
    /// </summary>
    public IEnumerable<ParameterViewModel> ParameterViewModels
    {
      get
      {
        return mParameterViewModels ?? (mParameterViewModels = GetParameterViewModelsFromChildren());
      }
    }

    private IEnumerable<ParameterViewModel> GetParameterViewModelsFromChildren()
    {
      // Flatten receives a selector that yields the Children of nested ParameterListViewModel
      // items and null for any other item. The sequence is then narrowed to ParameterViewModel
      // instances, dropping list nodes and any other items, and copied into a list.
      return Children.Flatten(child => (child as ParameterListViewModel)?.Children)
        .Select(item => item as ParameterViewModel)
        .Where(item => item != null).ToList();
    }

    /// <summary>
    /// default constructor for editable and readonly parameter menu groups
    /// </summary>
    /// <param name="editDataSet">edit data set to set and get editable parameter values to and from</param>
    /// <param name="kernel">handle for modifying connection state</param>
    /// <param name="onlineManager">manager of online communication</param>
    /// <param name="parameterManager">manager of all parameters</param>
    /// <param name="menuGroupDescriptor">menu descriptor from DeviceDescription.xml</param>
    /// <param name="guiDispatcher">dispatcher used for invoking the UI</param>
    /// <param name="menuManager">manager of the menus</param>
    /// <param name="showInternalId">show the internal id if true</param>
    public ParameterListViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager,
      IParameterManager parameterManager, MenuGroupDescriptor menuGroupDescriptor, IDispatcher guiDispatcher, IMenuManager menuManager = null, bool showInternalId = true)
          : base(editDataSet, kernel, onlineManager, parameterManager, menuGroupDescriptor, guiDispatcher)
    {
      Children = new List<ParameterUIItemViewModel>();
      MenuGroupDescriptor = menuGroupDescriptor;
      // Read once at construction; later changes of the kernel's remote control state are not
      // reflected here.
      DtmIsRemoteControlled = kernel.IsDtmRemoteControlled;
      // Passed on to every nested list and parameter view model, so the whole branch shows or
      // hides internal ids alike.
      ShowInternalId = showInternalId;
      mMenuManager = menuManager;

      // Must run after Children, the menu manager and ShowInternalId are assigned, since parsing
      // adds children and hands these values to them.
      ParseListViewDescription(MenuGroupDescriptor);
    }

    private void ParseListViewDescription(MenuGroupDescriptor menuGroupDescriptor)
    {
      foreach (var menuDescriptor in menuGroupDescriptor.Items)
      {
        // Items failing the read level check are never created, unlike visibility, which each
        // created item tracks at run time through its Visible property.
        if (ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].VisibilityManager.IsReadLevelFulfilled(menuDescriptor))
        {
          // The casts are tried in turn and the first that fits decides; an item matching none of
          // the three descriptor types adds no child.
          var subMenuGroupDescriptor = menuDescriptor as MenuGroupDescriptor;
          if (subMenuGroupDescriptor != null)
          {
            // The nested constructor parses its own group, so the whole subtree below is built
            // before this call returns.
            Children.Add(new ParameterListViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
              subMenuGroupDescriptor, GuiDispatcher, mMenuManager, ShowInternalId));
            continue;
          }

          var parameterDescriptor = menuDescriptor as ParameterDescriptor;
          if (parameterDescriptor != null)
          {
            CreateParameterViewModel(parameterDescriptor);
            continue;
          }

          var viewNodeDescriptor = menuDescriptor as ViewNodeDescriptor;
          if (viewNodeDescriptor != null)
          {
            CreateViewNodeViewModel(viewNodeDescriptor);
          }
        }
      }
    }

    private void CreateViewNodeViewModel(ViewNodeDescriptor viewNodeDescriptor)
    {
      var viewModel = new ViewNodeViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
        viewNodeDescriptor, GuiDispatcher, mMenuManager);

      Children.Add(viewModel);
    }

    private void CreateParameterViewModel(ParameterDescriptor parameterDescriptor)
    {
      ParameterViewModel viewModel = null;

      // Float, int and uint descriptors all share FloatParameterViewModel.
      if (parameterDescriptor is FloatParameterDescriptor || parameterDescriptor is IntParameterDescriptor || parameterDescriptor is UIntParameterDescriptor)
      {
        viewModel = new FloatParameterViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
          parameterDescriptor, GuiDispatcher, ShowInternalId);
      }
      else if (parameterDescriptor is EnumParameterDescriptor enumDescriptor)
      {
        viewModel = new EnumParameterViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
          enumDescriptor, GuiDispatcher, ShowInternalId);
      }
      else if (parameterDescriptor is StringParameterDescriptor)
      {
        viewModel = new StringParameterViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
          parameterDescriptor as StringParameterDescriptor, GuiDispatcher, ShowInternalId);
      }
      else if (parameterDescriptor is BoolParameterDescriptor)
      {
        viewModel = new BoolParameterViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
          parameterDescriptor as BoolParameterDescriptor, GuiDispatcher, ShowInternalId);
      }
      else if (parameterDescriptor is FunctionParameterDescriptor)
      {
        viewModel = new FunctionParameterViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
          parameterDescriptor as FunctionParameterDescriptor, GuiDispatcher, ShowInternalId, mMenuManager);
      }
      else if (parameterDescriptor is MultipleListViewNodeDescriptor)
      {
        viewModel = new MultipleListViewNodeViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
          parameterDescriptor as MultipleListViewNodeDescriptor, GuiDispatcher, ShowInternalId, mMenuManager);
      }
      else if (parameterDescriptor is BitMaskParameterDescriptor)
      {
        viewModel = new BitMaskParameterViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
          parameterDescriptor as BitMaskParameterDescriptor, GuiDispatcher, ShowInternalId);
      }
      else if (parameterDescriptor is UIntArrayParameterDescriptor)
      {
        viewModel = new UIntArrayParameterViewModel(EditDataSet, Kernel, OnlineManager, ParameterManager,
          parameterDescriptor as UIntArrayParameterDescriptor, GuiDispatcher, ShowInternalId);
      }

      // Stays null for descriptor types not listed above, so such parameters produce no child.
      // Init runs OnInit after the subclass constructor has finished, and before the item becomes
      // reachable through Children.
      if (viewModel != null)
      {
        viewModel.Init();
        Children.Add(viewModel);
      }
    }

    #region IViewModel

    protected override void OnDispose()
    {
      ParameterViewModels.ToList().Clear();

      // Each child releases its own subscriptions, and nested lists dispose their subtrees in
      // turn. Then the list is emptied, and the base class detaches this node's handlers.
      Children.ForEach(childViewModel => childViewModel.Dispose());
      Children.Clear();
      base.OnDispose();
    }

    #endregion

    /// <summary>
    /// Children of a ParameterList are updated recursively.
    /// </summary>
    public override void Update()
    {
      // ParameterViewModels already holds the parameter view models gathered through nested lists,
      // so these are updated directly and nested list nodes are not asked to update themselves.
      // The base Update does nothing here.
      foreach (var child in ParameterViewModels)
      {
        child.Update();
      }

      base.Update();
    }
  }
}
