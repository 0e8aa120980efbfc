namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.ParameterView
{
  using DRASATOR.DTMLib;
  using DRASATOR.DTMLib.DeviceTypes;
  using DRASATOR.DTMLib.Engine;
  using DRASATOR.IDTMLib.GUI2ParameterView;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using Ixmetia.DTMKit;
  using Ixmetia.DTMKit.Controls;
  using Ixmetia.DTMKit.Controls.Parameter;
  using Ixmetia.DTMKit.DeviceDescription;
  using Ixmetia.GUILib;
  using ListControl = Ixmetia.DTMKit.Controls.Parameter.ListControl;
  using Config = DRASATOR.DTMLib.Config;

  /// <summary>
  /// This class represents the list of all parameters within a device container.
  /// </summary>
  public class ParameterListControl : UserControl, IDtm2Component, IKSBGUI2ParameterView, IGUIView
  {
    #region Members

    /// <summary>
    /// The panel holding the list control.
    /// </summary>
    private System.Windows.Forms.Panel panelParameter;

    /// <summary>
    /// A reference to the edit data set of this list control.
    /// </summary>
    private ParameterDataSet mEditDataSet;

    /// <summary>
    /// A reference to the kernel.
    /// </summary>
    private Kernel mKernel = null;

    /// <summary>
    /// Contains the parameter search dialog if real one is opened.
    /// </summary>
    private ParameterSearchDialog mParameterSearchDialog = null;

    /// <summary>
    /// Represents the list control of this parameter list.
    /// </summary>
    private ListControl mListControl = null;

    /// <summary>
    /// A reference to the current device container's parameter view.
    /// </summary>
    private Ixmetia.DTMKit.DeviceDescription.ParameterView mCurrentDeviceContainerView;

    /// <summary>
    /// A collection of all groups available within the selected parameter view.
    /// </summary>
    private Hashtable mDeviceContainerAllGroups;

    /// <summary>
    /// The ID of the currently selected device container.
    /// </summary>
    private int mCurrentDeviceContainerID = int.MinValue;

    /// <summary>
    /// A collection of all parameter views assigned to their device containers ordered by IDs of the device container.
    /// </summary>
    private Hashtable mDeviceContainerParamView = new Hashtable();

    private IGUI mIGui;

    #endregion Members

    #region Events and delegates

    /// <summary>
    /// Redraw the tool view.
    /// </summary>
    public RedrawTreeViewDelegate RedrawTreeViewEvent;

    /// <summary>
    /// Delegate for the UnequalDataSetsOnClosing.
    /// </summary>
    /// <param name="editDataSet">The edit data set.</param>
    public delegate void UnequalDataSetsOnClosing(ParameterDataSet editDataSet);

    /// <summary>
    /// Unequal datasets on closing.
    /// </summary>
    public event UnequalDataSetsOnClosing UnequalDataSetsOnClosingEvent;
    #endregion Events and delegates

    #region Properties

    /// <summary>
    /// The currently edited parameter set.
    /// </summary>
    public ParameterDataSet EditDataSet
    {
      get { return mEditDataSet; }
    }

    #endregion Properties

    #region Constructor

    /// <summary>
    /// Constructor of the parameter list control.
    /// </summary>
    public ParameterListControl()
    {
      InitializeComponent();
      // Created after InitializeComponent; stays empty until a group is selected.
      Childs = new List<IDtm2Component>();
    }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// Control clean-up.
    /// </summary>
    private void DisposeListControl()
    {
      if (mListControl != null)
      {
        //Unsubscribe at events
        mListControl.OnAcceptChangedParameter -= OnAcceptChangedParameter_Received;
        mListControl.RedrawTreeViewEvent -= OnRedrawToolView_Received;

        // The panel is cleared only when a list control existed; the released control is then
        // disposed.
        mListControl.PrepareToRelease();
        panelParameter.Controls.Clear();
        mListControl.Dispose();
        mListControl = null;
      }
    }

    /// <summary>
    /// Get the parameter view of the device container identified by "mCurrentDeviceContainerId".
    /// </summary>
    /// <returns>The parameter view of the selected device container.</returns>
    private Ixmetia.DTMKit.DeviceDescription.ParameterView GetDeviceContainerView()
    {
      // Returns null for an unknown ID, including the initial int.MinValue.
      if (mDeviceContainerParamView.ContainsKey(mCurrentDeviceContainerID))
      {
        return mDeviceContainerParamView[mCurrentDeviceContainerID] as Ixmetia.DTMKit.DeviceDescription.ParameterView;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Create all GUIGroups for the selected parameter view and afterwards update the dataset.
    /// </summary>
    /// <param name="group">Group.</param>
    /// <param name="parentGUIGroup">The GUI parent group.</param>
    private void LoadDeviceContainerAllGroups(ParameterGroup group, GUIGroup parentGUIGroup)
    {
      // The parent GUIGroup is null for the root group passed by SelectGroup.
      GUIGroup guiGroup = new GUIGroup(group, mEditDataSet, parentGUIGroup);

      // Hashtable.Add throws on a duplicate key, so each ParameterGroup may appear only once in
      // the tree.
      mDeviceContainerAllGroups.Add(group, guiGroup);

      foreach (ParameterGroup subGroup in group.Groups)
      {
        LoadDeviceContainerAllGroups(subGroup, guiGroup);
      }
    }

    /// <summary>
    /// Downloads values.
    /// </summary>
    private void Download()
    {
      // Skipped when no container view is selected or the view has no parameters; each download
      // gets a new GUID as its identifier.
      if ((mCurrentDeviceContainerView != null) && (mCurrentDeviceContainerView.AllParameters.Count > 0))
      {
        (mKernel.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).OnlineManager.Download(Guid.NewGuid().ToString(), mCurrentDeviceContainerView.AllParameters, mEditDataSet, true, true, true, false);
      }
    }

    #endregion Methods

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.panelParameter = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      //
      // panelParameter
      //
      this.panelParameter.BackColor = System.Drawing.SystemColors.Control;
      this.panelParameter.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelParameter.Location = new System.Drawing.Point(0, 0);
      this.panelParameter.Name = "panelParameter";
      this.panelParameter.Size = new System.Drawing.Size(219, 215);
      this.panelParameter.TabIndex = 0;
      //
      // ParameterListControl
      //
      this.Controls.Add(this.panelParameter);
      this.Name = "ParameterListControl";
      this.Size = new System.Drawing.Size(219, 215);
      this.ResumeLayout(false);
    }

    #endregion Component Designer generated code

    #region Interface Implementation

    #region IKSBGUI2ParameterView

    /// <summary>
    /// Selects a given group.
    /// </summary>
    /// <param name="selectedDeviceContainerId">Selected device container identifier.</param>
    /// <param name="selectedGroupIndex">Index of the selected group.</param>
    void IKSBGUI2ParameterView.SelectGroup(int selectedDeviceContainerId, string selectedGroupIndex)
    {
      try
      {
        // The previous list control is unsubscribed and removed from the panel first, so only one
        // list control ever receives accepted-parameter and redraw events.
        DisposeListControl();

        // The group tree is rebuilt only when the device container changes; selecting another
        // group in the same container reuses mDeviceContainerAllGroups and
        // mCurrentDeviceContainerView.
        if (selectedDeviceContainerId != mCurrentDeviceContainerID)
        {
          mCurrentDeviceContainerID = selectedDeviceContainerId;
          mCurrentDeviceContainerView = GetDeviceContainerView();

          // Reload all Groups if new group is selected
          mDeviceContainerAllGroups = new Hashtable();
          // Throws if the ID has no entry in mDeviceContainerParamView, because
          // GetDeviceContainerView then returns null; the catch below only logs it and no list
          // control is shown.
          LoadDeviceContainerAllGroups(mCurrentDeviceContainerView.Group, null);
        }

        // Prepare control factory
        ParameterControlFactory parameterControlFactory = new ParameterControlFactory();

        // Resolved from the current container's view, so the index must belong to that container.
        ParameterGroup group = mCurrentDeviceContainerView.GroupByID(selectedGroupIndex);

        Ixmetia.DTMKit.DeviceDescription.Parameters parameters = mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;
        // If the configuration parameters are not of this type, nothing is built and the panel
        // stays empty after the release above.
        if (parameters != null)
        {
          Manager manager = parameters.Manager;
          // The online flag of the edit data set is passed twice, for both of the first two
          // constructor arguments.
          mListControl = new ListControl(mEditDataSet.IsOnlineData, mEditDataSet.IsOnlineData, group, mKernel, manager, mEditDataSet, parameterControlFactory, mDeviceContainerAllGroups);
          mListControl.AccessRights = mKernel.UserInformation.Rights;
          mListControl.ShowGroupIdentifier = true;
          mListControl.ShowInternalID = mKernel.ShowInternalIdInGui;
          mListControl.CheckAccessRights = true;

          // Set layout of list control
          mListControl.GroupColor = Config.DRASATORBlue;
          mListControl.GroupFontColor = Config.DRASATORWhite;
          mListControl.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
          mListControl.BackColor = Config.DRASATORWhite;

          mListControl.DeviceContainerId = mCurrentDeviceContainerID;
          // The device container ID is set before Build so the built controls see the current
          // container.
          mListControl.Build(true);

          // Fill the whole parameter list view
          mListControl.Dock = DockStyle.Fill;

          // Subscribe at events
          mListControl.OnAcceptChangedParameter += OnAcceptChangedParameter_Received;
          mListControl.RedrawTreeViewEvent += OnRedrawToolView_Received;

          // Add list control to parameter list view
          panelParameter.Controls.Add(mListControl);
          // Width and sub-control positions are adjusted only after the control is in the panel
          // and docked, when its final size is known.
          mListControl.AdjustWidthOfParameterControls();
          mListControl.AdjustSubControlsPositionInsideTheParameterControl();

          // Childs always holds at most the current list control.
          Childs.Clear();
          Childs.Add(mListControl);

          // Done last, because ListControl.ParameterControls is filled by Build; an empty list
          // leaves nothing to initialize.
          AssignGuiViewToParameterControls();
        }
      }
      catch (Exception ex)
      {
        mKernel.ErrorLogger.Error(ex.Message, ex);
      }
    }

    /// <summary>
    /// Assigns all parameter controls the GUI view. This is needed to provide the view for downloading values inside the parameter control
    /// </summary>
    private void AssignGuiViewToParameterControls()
    {
      foreach (ParameterControl parameterControl in mListControl.ParameterControls)
      {
        parameterControl.Init(this.mIGui);
      }
    }

    /// <summary>
    /// Handles the occured event if a parameter is commited.
    /// </summary>
    /// <param name="pctrl">ParameterControl.</param>
    private void OnAcceptChangedParameter_Received(ParameterControl pctrl)
    {
      // Reading OnAcceptChangedParameter on mListControl requires it to be a field or delegate
      // there; the edit is handled only while at least one handler is attached.
      if (mListControl.OnAcceptChangedParameter != null)
      {
        // Online, the data set is checked and downloaded to the device; offline, it is saved into
        // its parent without a download.
        if (mEditDataSet.IsOnlineData)
        {
          mEditDataSet.Check();
          Download();
        }
        else
        {
          mEditDataSet.Save(mEditDataSet.Parent, false);
        }
      }
    }

    /// <summary>
    /// Handles an occured event that the tool view must be redrawn.
    /// </summary>
    /// <param name="lastSelectedDeviceContainerId">The last selected device container ID.</param>
    private void OnRedrawToolView_Received(int lastSelectedDeviceContainerId)
    {
      // Relay event
      if (RedrawTreeViewEvent != null)
      {
        RedrawTreeViewEvent(lastSelectedDeviceContainerId);
      }
    }

    #endregion IKSBGUI2ParameterView

    #region ControlOverrides

    /// <summary>
    /// Overriden ProcessCmdKey method to handle keystrokes.
    /// </summary>
    /// <param name="msg">The windows message.</param>
    /// <param name="keyData">The key data.</param>
    /// <returns>Returns true if the key is processed.</returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      try
      {
        if (mListControl != null)
        {
          ParameterSearch search = mListControl.ParameterSearch;

          // A key consumed by the parameter search returns true so it is not passed on to base
          // processing.
          if (ParameterSearch.ProcessPressedParameterSearchKeys(mKernel.Localization, keyData, search, ref mParameterSearchDialog))
          {
            return true;
          }
        }
      }
      catch (Exception ex)
      {
        // Exceptions from the search are logged and the key still goes to the base handler.
        mKernel.ErrorLogger.Error(ex.Message, ex);
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    #endregion ControlOverrides

    #region IDTM2Component

    /// <summary>
    /// Initializes the DTM2 component.
    /// </summary>
    /// <param name="dataSet">Data set to be shown inside component.</param>
    /// <param name="bo">Plug-In business object.</param>
    void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
    private void InitDTM2(ParameterDataSet dataSet, DTMBObase bo)
    {
      mEditDataSet = dataSet;
      mKernel = bo.Kernel as Kernel;

      // If the business object's kernel is not a Kernel, the map stays empty and any later
      // SelectGroup fails inside its try block.
      if (mKernel != null)
      {
        foreach (DeviceContainer container in mKernel.DeviceContainers)
        {
          // Hashtable.Add throws if two device containers share an ID, which stops the rest of the
          // initialization, including the ClientSizeChanged subscription.
          mDeviceContainerParamView.Add(container.Id, container.CombinedViewOnSubDevices);
        }
      }

      // Removed again in PrepareToReleaseDTM2.
      this.ClientSizeChanged += new System.EventHandler(ParameterListControl_ClientSizeChanged);
    }

    /// <summary>
    /// Handles the ClientSizeChanged event of the ListControl.
    /// </summary>
    /// <param name="sender">The sender object.</param>
    /// <param name="e">The event args.</param>
    private void ParameterListControl_ClientSizeChanged(object sender, EventArgs e)
    {
      // Correct the scroll bar display if it seems erroneous
      HackToCorrectScrollBarDisplayError(this);
    }

    /// <summary>
    /// Walks the whole control tree recursively; ParameterControl instances are skipped but their
    /// children are still visited.
    /// </summary>
    private void HackToCorrectScrollBarDisplayError(Control control)
    {
      // Correct the scroll bar display if it seems erroneous
      if (control is ScrollableControl && !(control is ParameterControl))
      {
        // No other way but to reset the property
        // The execution of the if statements makes the value correct / displays the scrollbar correctly.
        (control as ScrollableControl).AutoScroll = !(control as ScrollableControl).AutoScroll;
        (control as ScrollableControl).AutoScroll = !(control as ScrollableControl).AutoScroll;
      }

      // Recursive handling of all sub controls
      foreach (Control subControl in control.Controls)
      {
        HackToCorrectScrollBarDisplayError(subControl);
      }
    }

    /// <summary>
    /// Called upon changed online state.
    /// </summary>
    /// <param name="isOnline">True if online.</param>
    void IDtm2Component.OnlineStateChanged(bool isOnline)
    {
    }

    /// <summary>
    /// Called upon release.
    /// </summary>
    void IDtm2Component.PrepareToReleaseDTM2()
    {
      // Cleared before the list control is released so the parameter controls no longer reach the
      // GUI view once the component is going away.
      mIGui = null;
      DisposeListControl();

      // Raised after the list control is released, so subscribers see the data set with every
      // accepted edit already applied; only raised while unsaved parameters exist.
      if (mEditDataSet.ExistsUnsavedParameters)
      {
        if (UnequalDataSetsOnClosingEvent != null)
        {
          UnequalDataSetsOnClosingEvent(EditDataSet);
        }
      }

      // A new delegate over the same method and target compares equal, so this removes the handler
      // added in InitDTM2.
      this.ClientSizeChanged -= new System.EventHandler(ParameterListControl_ClientSizeChanged);
    }

    #endregion IDTM2Component

    #endregion Interface Implementation

    #region IGuiView

    /// <summary>
    /// Initializes the GUI view.
    /// </summary>
    /// <param name="iGui">The GUI.</param>
    public void Init(IGUI iGui)
    {
      mIGui = iGui;
    }

    #endregion

    /// <summary>
    /// The child components.
    /// </summary>
    public List<IDtm2Component> Childs { get; private set; }
  }
}
