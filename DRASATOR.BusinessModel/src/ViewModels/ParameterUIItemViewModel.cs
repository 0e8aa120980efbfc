/*
 * Base for every node in the parameter tree: it ties a menu or parameter descriptor to the data
 * set of one device instance and exposes the descriptor's name, help text, menu number and id for
 * binding. Visible and Enabled come from the state manager that the parameter manager holds for
 * that device. They are computed once in the constructor and again whenever that manager's
 * visibility or write dependency events fire; OnDispose detaches both handlers. The Enter key
 * command commits edits, by downloading to the device when online or by saving to the parent data
 * set when offline.
 */
using System;
using System.Windows.Input;

using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;

using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.BusinessModel.ViewModels
{
  /// <summary>
  /// TreeViewItem representing a parameter or a menu group
  /// </summary>
  public abstract class ParameterUIItemViewModel : ViewModelBase
  {
    protected IKernel Kernel { get; private set; }

    protected IOnlineManager OnlineManager { get; private set; }

    protected IParameterDataSet EditDataSet { get; private set; }

    protected IParameterManager ParameterManager { get; private set; }

    private readonly MenuDescriptor mMenuDescriptor;

    /// <summary>
    /// decide if tree navigation number should be visible in front of the menu or parameter name
    /// </summary>
    public bool ShowGroupIdentifier { get; set; } = true;

    public bool ShowInternalId { get; protected set; } = true;

    protected ParameterUIItemViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager,
      IParameterManager parameterManager, MenuDescriptor menuOrParameterDescriptor, IDispatcher guiDispatcher)
      : base(guiDispatcher)
    {
      // The state manager lookups below depend on EditDataSet.DeviceInstance and ParameterManager,
      // so these must be assigned first.
      EditDataSet = editDataSet ?? throw new ArgumentNullException(nameof(editDataSet));
      Kernel = kernel ?? throw new ArgumentNullException(nameof(kernel));
      OnlineManager = onlineManager ?? throw new ArgumentNullException(nameof(onlineManager));
      ParameterManager = parameterManager;
      mMenuDescriptor = menuOrParameterDescriptor ?? throw new ArgumentNullException(nameof(menuOrParameterDescriptor));

      // mVisible and mEnabled start false, so these first assignments raise PropertyChanged only
      // when the item starts out visible or enabled.
      Visible = ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].VisibilityManager.IsVisible(mMenuDescriptor);
      Enabled = ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].WriteDependencyManager.IsEnabled(mMenuDescriptor);

      // Every tree item subscribes to these device-wide events and re-evaluates only its own
      // descriptor when one fires. Without the matching removal in OnDispose, the state manager
      // would keep disposed items reachable and keep calling them.
      ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].VisibilityManager.VisibleChanged += VisibleChangedEventHandler;
      ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].WriteDependencyManager.EnabledChanged += EnabledChangedEventHandler;
    }

    private bool mVisible;
    public bool Visible
    {
      get
      {
        return mVisible;
      }
      private set
      {
        // Raises PropertyChanged only on a real change, so repeated events with an unchanged
        // result do not refresh the view.
        if (value != mVisible)
        {
          mVisible = value;
          OnPropertyChanged(nameof(Visible));
        }
      }
    }

    private bool mEnabled;
    public bool Enabled
    {
      get
      {
        return mEnabled;
      }
      private set
      {
        // Same rule as Visible: PropertyChanged is raised only when the enabled state actually
        // flips.
        if (value != mEnabled)
        {
          mEnabled = value;
          OnPropertyChanged(nameof(Enabled));
        }
      }
    }

    public void VisibleChangedEventHandler(object sender, EventArgs e)
    {
      Visible = ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].VisibilityManager.IsVisible(mMenuDescriptor);
    }

    public void EnabledChangedEventHandler(object sender, EventArgs eventArgs)
    {
      Enabled = ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].WriteDependencyManager.IsEnabled(mMenuDescriptor);
    }

    /// <summary>
    /// Name of this menu or editable parameter
    /// </summary>
    public string Name
    {
      get
      {
        // Returns null when the descriptor has no label or no label text.
        if (mMenuDescriptor != null && mMenuDescriptor.Label != null && mMenuDescriptor.Label.Text != null)
        {
          return mMenuDescriptor.Label.Text.Value;
        }

        return null;
      }
    }

    /// <summary>
    /// Information about the parameter (HELP)
    /// </summary>
    public string TooltipInfo
    {
      get { return mMenuDescriptor.Label.Help.Value; }
    }

    /// <summary>
    /// Menu number definition string from the device description file
    /// </summary>
    public string MenuNumber
    {
      get { return mMenuDescriptor.MenuNumber; }
    }

    /// <summary>
    /// Id of the current menu or parameter from the device description file
    /// </summary>
    public string Id
    {
      get { return mMenuDescriptor.Id; }
    }

    private DelegateCommandWithResult<bool> mEnterKeyCommand;
    public ICommand EnterKeyCommand
    {
      get
      {
        // Created on first use and reused afterwards; no can-execute predicate is given, so the
        // command is never disabled.
        return mEnterKeyCommand ?? (mEnterKeyCommand = new DelegateCommandWithResult<bool>(
          param => ExecuteEnterCommand(), null));
      }
    }

    private void ExecuteEnterCommand()
    {
      // When online, the modified values are downloaded from the parameter manager's global edit
      // data set, not from this item's EditDataSet, with progress but no window. Otherwise the
      // modified values of this item's data set are saved into its parent data set.
      if (Kernel.State == DTMState.Online)
      {
        OnlineManager.DownloadModified(ParameterManager.GlobalEditDataSet,
          ProgressDisplay.WithProgressNoWindow);
      }
      else
      {
        EditDataSet.SaveAllModifiedTo(EditDataSet.Parent);
      }
    }

    /// <summary>
    /// In ParameterListViewModel all children are updated recursively.
    /// </summary>
    public virtual void Update()
    {
    }

    /// <summary>
    /// Looks up the state manager by the same device instance as the constructor, so the handlers
    /// subscribed there are the ones removed.
    /// </summary>
    protected override void OnDispose()
    {
      ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].VisibilityManager.VisibleChanged -= VisibleChangedEventHandler;
      ParameterManager.StateManagerByDeviceInstance[EditDataSet.DeviceInstance].WriteDependencyManager.EnabledChanged -= EnabledChangedEventHandler;

      base.OnDispose();
    }
  }
}
