/*
 * Builds a vertical list of group header labels and parameter editors for one ParameterGroup tree
 * inside a flow panel, and keeps their visibility in step with dependency checks and uploads or
 * downloads. The first Build walks the tree recursively. Headers are tagged with their
 * ParameterGroup, and each parameter control, made by the injected factory, is tagged with the
 * GUIGroup that the constructor's map holds for its group. The finished controls feed a
 * ParameterSearch. Accepted edits and non-cyclic transfers lead to RefreshDependencyControls,
 * which re-evaluates those tags on the UI thread and may request a tree-view redraw;
 * PrepareToRelease unsubscribes and disposes the controls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using System.Drawing;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls;
using Ixmetia.DTMKit.Controls.BasicControls;

namespace Ixmetia.DTMKit.Controls.Parameter
{
	/// <summary>
	/// Summary description for ListControl.
	/// </summary>
	public class ListControl : AbstractControl, IDtm2Component
	{
        /// <summary>
        /// Receives every header label and parameter control; each gets a flow break when added, so
        /// the panel shows one control per row.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel Panel;

		private const int SPACE_BETWEEN_CONTROLS = 2;
	    /// <summary>
	    /// Only the ParameterControl instances created during the first Build, in build order;
	    /// PrepareToRelease disposes them and sets this to null.
	    /// </summary>
	    private ArrayList mParameterControls = new ArrayList();
	    /// <summary>
	    /// The Parameter objects behind mParameterControls, added at the same positions; ReadOnly
	    /// and the dependency check scan this list.
	    /// </summary>
	    private ArrayList mDisplayedParameters = new ArrayList();
        /// <summary>
        /// Every control added to the panel, header labels included, in order; the last entry
        /// supplies the vertical position and tab index for the next one.
        /// </summary>
        private ArrayList mParameters = new ArrayList();
        /// <summary>
        /// Replaced in the constructor by the caller's map from ParameterGroup to GUIGroup, which
        /// other objects may also hold; GetGUIGroup reads it and PrepareToRelease empties the
        /// control lists of the GUIGroups it reaches.
        /// </summary>
        private Hashtable mAllGUIGroups = new Hashtable();

        private IParameterControlFactory mParameterControlCreator;

	    /// <summary>
	    /// Set by the first Build, so later calls skip construction and only refresh visibility.
	    /// </summary>
	    private bool mIsAlreadyBuilt = false;
        
		/// <summary>
		/// Set by Build when asked; once true it stays true, and accepted edits then trigger a
		/// visibility refresh.
		/// </summary>
		private bool mDoRedrawAfterDependencyCheck = false;
        /// <summary>
        /// Invoked with DeviceContainerId when a refresh asks for the tree view to be redrawn.
        /// </summary>
        public RedrawTreeViewDelegate RedrawTreeViewEvent;

        private Ixmetia.DTMKit.DeviceDescription.ParameterDataSet mEditDataSet;
        private Ixmetia.DTMKit.DeviceDescription.ParameterGroup mGroup;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
        private Ixmetia.DTMKit.Engine.Kernel mKernel;
        /// <summary>
        /// Running maximum of lName widths, kept across calls because the LabelNameLargestWidth
        /// setter only stores larger values.
        /// </summary>
        private int mLabelNameLargestWidth;
        /// <summary>
        /// Obtained in Build and kept so PrepareToRelease and Dispose can remove the
        /// upload/download handler.
        /// </summary>
        private Ixmetia.DTMKit.DeviceDescription.OnlineManager mOnlineManager;

		public bool IsDirectMode
		{
			get;
		} = true;

        public int DisplayedWidth
        {
            get;
            set;
        } = 520;

        public System.Drawing.Color GroupColor
        {
            get;
            set;
        } = Color.Gray;

        public System.Drawing.Color GroupFontColor
        {
            get;
            set;
        } = Color.Black;

        public System.Drawing.Font GroupFont
        {
            get;
            set;
        } = new Font("Segoe UI", 15, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));

        public bool ShowGroupIdentifier
        {
            get;
            set;
        } = true;

        private bool mShowInternalID = false;

		private ParameterSearch mParameterSearch;
	    public ParameterSearch ParameterSearch
	    {
	        get { return mParameterSearch; }
	    }

        public AcceptChangedParamDelegate OnAcceptChangedParameter;

		private bool mCheckAccessRights = false;

		/// <summary>
		/// Passed with CheckAccessRights to every visibility, group visibility and enable check in
		/// this class unless a caller replaces it.
		/// </summary>
		private Ixmetia.DTMKit.DeviceDescription.IAccessRights mAccessRights = new Ixmetia.DTMKit.FDT.AccessRights();

		public System.Windows.Forms.FlowLayoutPanel MainPanel
		{
			get
			{
				return this.Panel;
			}
		}

        public bool IsDirectDeviceAccess
        {
            get;
        }

		public System.Collections.ArrayList ParameterControls
		{
			get
			{
				return mParameterControls;
			}
		}

	    public System.Collections.ArrayList DisplayedParameters
        {
            get
            {
                return mDisplayedParameters;
            }
        }

		public bool ShowInternalID
		{
		    get
		    {
		        return mShowInternalID;
		    }
		    set
            {
                mShowInternalID = value;
            }
		}

		public bool CheckAccessRights
		{
			get
			{
				return this.mCheckAccessRights;
			}
			set
			{
				this.mCheckAccessRights = value;
			}
		}

		public Ixmetia.DTMKit.DeviceDescription.IAccessRights AccessRights
		{
			get
			{
				return this.mAccessRights;
			}
			set
			{
				this.mAccessRights = value;
			}
		}

		/// <summary>
		/// Stays -1 until a caller sets it; passed unchanged to RedrawTreeViewEvent.
		/// </summary>
		private int mDeviceContainerId = -1;

		public int DeviceContainerId
		{
			get
			{
				return this.mDeviceContainerId;
			}
			set
			{
				this.mDeviceContainerId = value;
			}
		}

        public Ixmetia.DTMKit.DeviceDescription.ParameterGroup ParameterGroup
        {
            get
            {
                return mGroup;
            }
        }

        public bool ReadOnly
        {
            get
            {
                // True only when no displayed parameter is editable with the current user's
                // rights; an empty list yields true.
                foreach (Ixmetia.DTMKit.DeviceDescription.Parameter displayedParameter in DisplayedParameters)
                {
                    if (displayedParameter.IsEditEnabled(mEditDataSet, mKernel.UserInformation.Rights))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        private OurToolTip mToolTip;

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// Call method Build <b>after executing :Hide()</b> in order to
        /// prevent long GUI built times for complex parameter lists
        /// </summary>
        public ListControl(  bool directMode, bool directDeviceAccess,                             ParameterGroup grp, Kernel kernel, Manager manager, ParameterDataSet editDataSet, IParameterControlFactory parameterControlFactory, Hashtable allGUIGroups)
        {
            Childs = new List<IDtm2Component>();
			IsDirectMode = directMode;
            IsDirectDeviceAccess = directDeviceAccess;
            mParameterControlCreator = parameterControlFactory;
            // mKernel must be assigned before InitializeComponent, which reads
            // mKernel.Localization to build its resource manager.
            mKernel = kernel;
            mEditDataSet = editDataSet;
            mGroup = grp;
            mAllGUIGroups = allGUIGroups;
            // One tooltip instance serves all group header labels of this list.
            mToolTip = new OurToolTip();
            InitializeComponent();
            // Clicking empty panel space moves keyboard focus to the panel itself.
            this.Panel.Click += new EventHandler(Panel_Click);
        }

        #endregion Constructor

        protected override void Dispose(bool disposing)
        {
            // Runs on both the disposing and finalizer paths; a new delegate instance removes the
            // earlier one because delegates compare equal by target and method.
            if (mOnlineManager != null)
            {
                mOnlineManager.UpDownloadFinishedEvent -= new OnlineManager.UpDownloadFinishedDelegate(UploadDownloadFinishedEventhandler);
            }
            if (disposing)
            {
                if (components != null) 
				{
					components.Dispose();
				}
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
		private System.ComponentModel.IContainer components;


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListControl));
            this.Panel = new System.Windows.Forms.FlowLayoutPanel();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
			System.ComponentModel.ComponentResourceManager rm = new LocalizationManagerResourceManager(this.mKernel.Localization, typeof(ListControl));
            this.SuspendLayout();
            // 
            // Panel
            // 
            rm.ApplyResources(this.Panel, "Panel");
            this.Panel.Name = "Panel";
            // 
            // resourceManagerSetter1
            // 
            this.resourceManagerSetter1.LocalizationManager = "mKernel.Localization";
            // 
            // ListControl
            // 
            this.Controls.Add(this.Panel);
            this.Name = "ListControl";
            rm.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

        #region Event Handlers

        private void OnAcceptChangedParameter_Received(ParameterControl pctrl)
        {
            // With no external handler attached, an accepted edit is ignored entirely, including
            // the visibility refresh.
            if (OnAcceptChangedParameter != null)
            {
                // Captured before the external handler runs, so it reflects the modification state
                // at the moment the edit arrives; it later decides whether the tree view is
                // redrawn.
                var dependencyParameterHasModified = HaveDependencyParameterModified();
                OnAcceptChangedParameter(pctrl);
                if (mDoRedrawAfterDependencyCheck)
                {
                    RefreshDependencyControls(dependencyParameterHasModified);
                }
            }
        }

	    private bool HaveDependencyParameterModified()
	    {
	        // True as soon as any displayed dependency parameter reads as modified in the edit
	        // data set; false for an empty list.
	        foreach (Ixmetia.DTMKit.DeviceDescription.Parameter displayedParameter in DisplayedParameters)
	        {
	            if (displayedParameter.IsDependencyParameter)
	            {
	                if (mEditDataSet.Read(displayedParameter).Modified)
	                {
	                    return true;
	                }
	            }
	        }
	        return false;
	    }

        /// <summary>
        /// called after doing upload and download
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UploadDownloadFinishedEventhandler(object sender, UpDownloadFinishedEventArgs e)
        {
            // Cyclic transfers are skipped; any other one refreshes visibility and redraws the
            // tree view, with RefreshDependencyControls moving the work to the UI thread if the
            // event arrives elsewhere.
            if (!e.IsCyclic)
                RefreshDependencyControls(true);
        }

		private void Panel_Click(object sender, System.EventArgs e)
		{
			Panel.Focus();
		}

		#endregion Event Handlers

		#region Private Methods

	    private void RefreshTreeView()
	    {
	        // Nothing happens when no handler is attached.
	        if (RedrawTreeViewEvent != null)
	        {
	            RedrawTreeViewEvent(this.DeviceContainerId);
	        }
	    }

        #endregion PrivateMethods

        #region Public Methods

        public override void PrepareToRelease()
        {
            // Each step undoes something the constructor or Build set up; an exception is logged
            // and the remaining steps are skipped.
            try
            {
                if (mOnlineManager != null)
                {
                    mOnlineManager.UpDownloadFinishedEvent -= new OnlineManager.UpDownloadFinishedDelegate(UploadDownloadFinishedEventhandler);
                }
                this.Panel.Click -= new EventHandler(Panel_Click);
                // Controls leave the panel before they are disposed below.
                Panel.Controls.Clear();
                if (mParameterControls != null)
                {
                    // Empties the control lists of this group's GUIGroup and all its descendants,
                    // so the shared GUIGroups no longer refer to controls about to be disposed.
                    ClearGUIGroupParameterList(GetGUIGroup(mGroup));
                    foreach (ParameterControl pc in mParameterControls)
                    {
                        pc.PrepareToRelease();
                        pc.Dispose();
                    }
                    mParameterControls.Clear();
                    // Nulled so a repeated call skips this block.
                    mParameterControls = null;
                }

                mParameterSearch = null;

                if (mParameters != null)
                {
                    mParameters.Clear();
                    mParameters = null;
                }
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("Error in PrepareToRelease of ListControl", ex);
            }
        }

        /// <summary>
        /// Recursive over the GUIGroup tree; a null GUIGroup, as for a group missing from the map,
        /// ends the walk.
        /// </summary>
        private void ClearGUIGroupParameterList(GUIGroup _guiGroup)
        {
            if (_guiGroup == null)
            {
                return;
            }
            if (_guiGroup.ParameterControls != null && _guiGroup.ParameterControls.Count > 0)
            {
                _guiGroup.ParameterControls.Clear();
            }
            foreach (GUIGroup childGUIGroup in _guiGroup.GUIGroups)
            {
                ClearGUIGroupParameterList(childGUIGroup);
            }
        }

        /// <summary>
        /// Builds the parameter controls on the first call.
        /// </summary>
        /// <param name="doRedrawAfterDependencyCheck">
        /// Set this argument to true, if the visibility of the controls shall be
        /// refreshed after dependency checks and uploads/downloads.
        /// </param>
        /// <returns>true, if building was successful</returns>
        public bool Build(bool doRedrawAfterDependencyCheck)
        {
            // Add returns true on every path, so this stays true.
            bool result = true;

            // The first time it has to be build
            if (!mIsAlreadyBuilt)
            {
                // Hidden around the recursive build so intermediate states are not displayed.
                this.Hide();
                result = Add(mGroup, 0);

                mIsAlreadyBuilt = true;
                this.Show();

                // ParameterSearch receives a fixed array, so it covers exactly the controls
                // created by this first build.
                ParameterControl[] parameterControls = (ParameterControl [])mParameterControls.ToArray(typeof(ParameterControl));
                mParameterSearch = new ParameterSearch(parameterControls);

                // The cast requires Configuration.Parameters to be the DeviceDescription
                // Parameters type; any other type throws InvalidCastException.
                mOnlineManager = ((Ixmetia.DTMKit.DeviceDescription.Parameters)mKernel.Configuration.Parameters).OnlineManager;

                // Subscription happens only inside the first-build branch, so it depends on the
                // flag passed to that first call.
                if ((mOnlineManager != null) && doRedrawAfterDependencyCheck)
                {
                    // Removing before adding keeps a single subscription even if this handler was
                    // attached earlier.
                    mOnlineManager.UpDownloadFinishedEvent -= new OnlineManager.UpDownloadFinishedDelegate(UploadDownloadFinishedEventhandler);
                    mOnlineManager.UpDownloadFinishedEvent += new OnlineManager.UpDownloadFinishedDelegate(UploadDownloadFinishedEventhandler);
                }
            }

            if (doRedrawAfterDependencyCheck)
            {
                mDoRedrawAfterDependencyCheck = true;
                // Refreshes visibility without a tree-view redraw; this runs on every call with
                // true, not only the first.
                RefreshDependencyControls(false);
            }
            return result;
        }

        /// <summary>
        /// Add a ParameterGroup
        /// </summary>
        private bool Add(ParameterGroup _grp, int _level)
        {
            // Check whether at least one of the sub-parameters is visible,
            // if not we need not display and return
            if (!CheckContent(_grp))
            {
                // A branch with no visible parameter at any depth adds nothing and still counts as
                // success.
                return true;
            }

            // we won't show ParameterGroups without header identifier
            if ((_grp.Label != null) || (_grp.Identifier != null))
            {
                Label ctrl = new Label();

                // Example: identifier "G1" and label "Inputs" give "G1 Inputs"; with
                // ShowGroupIdentifier false the text is " Inputs" with its leading space, and a
                // group with only an identifier then gets an empty header that is still added.
                if (ShowGroupIdentifier && _grp.Identifier != null)
                {
                    ctrl.Text = _grp.Identifier.Text.Value;    // set the name
                }
                if (_grp.Label != null)
                {
                    ctrl.Text += " " + _grp.Label.Text.Value;  // append the label
                }
                ctrl.BackColor = GroupColor;
                ctrl.ForeColor = GroupFontColor;
                ctrl.Font = GroupFont;
                // A refresh uses this ParameterGroup tag to find the header's GUIGroup.
                ctrl.Tag = _grp;    // set the tag (remember which ParameterGroup it is)
                if (_grp.Label != null)
                {
                    // The tooltip shows the label's help text; headers built from an identifier
                    // alone get no tooltip.
                    mToolTip.SetToolTip(ctrl, _grp.Label.Help.Value);
                }
                Add (ctrl, _level); // add the printable parameter group
            }

            // now run through all parameters
			foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in _grp.Parameters)
            {
                // and check the visibility and access restriction
                if (CheckVisibility(p))
                {
                    // A group's own parameters are added before its sub-groups, so they appear
                    // above the child groups, which are indented one level further.
                    Add (p, _level, _grp);
                }
            }

            // and run through the sub groups
			foreach (ParameterGroup grp in _grp.Groups)
            {
                // try to add these sub groups as well
                Add(grp, _level + 1);
            }

            return true;
        }

		private void RefreshDependencyControls(bool updateTreeView)
		{
			// The upload/download event may arrive on another thread; BeginInvoke queues the same
			// call on the UI thread and returns without waiting.
			if (InvokeRequired)
			{
				BeginInvoke(RefreshDependencyControls, updateTreeView);
				return;
			}
			// Layout is suspended on both this control and the panel, so toggling many Visible
			// flags leads to one relayout when layout resumes.
			SuspendLayout();
            Panel.SuspendLayout();

            // Only direct children of the panel are visited, that is the header labels and
            // parameter controls added during the build.
            foreach (Control control in Panel.Controls)
            {
                UpdateVisibilityOfControlIfNeeded(control);
            }

		    Panel.ResumeLayout(true);
			ResumeLayout(true);
			if (updateTreeView)
			{
				RefreshTreeView();
			}
		}

        /// <summary>
        /// only updates parameter controls and group labels
        /// </summary>
        /// <param name="control"></param>
        private void UpdateVisibilityOfControlIfNeeded(Control control)
        {
            // Controls that are neither a ParameterControl nor exactly a Label keep their
            // visibility.
            ParameterControl myControl = control as ParameterControl;
            if (myControl != null)
            {
                //parameter
                UpdateVisibilityOfParameterControlIfNeeded(myControl);
                return;
            }
            // Exact type test: a subclass of Label does not match.
            if (control.GetType() == typeof(Label))
            {
                //Identifiers and Description Labels of Parameters
                UpdateVisibilityOfLabelIfNeeded(control);
            }
        }

        private void UpdateVisibilityOfLabelIfNeeded(Control control)
        {
            if (control.GetType() == typeof(Label))
            {
				// The tag is the ParameterGroup set when the header was made; if the map holds no
				// GUIGroup for it, visibility stays as it is.
				ParameterGroup group = control.Tag as ParameterGroup;
                GUIGroup contPGrp = GetGUIGroup(group);
                if (contPGrp != null)
                {
                    // Visible is written only when it changes, avoiding redundant property sets.
                    if (contPGrp.CheckGroupVisibility( IsDirectDeviceAccess, IsDirectMode, AccessRights, CheckAccessRights))
                    {
                        if (!(control.Visible))
                            control.Visible = true;
                    }
                    else
                    {
                        if (control.Visible)
                            control.Visible = false;
                    }
                }
            }
        }

        private void UpdateVisibilityOfParameterControlIfNeeded(ParameterControl parControl)
        {
            // The tag is the GUIGroup assigned when the control was built; the control is visible
            // only when that GUIGroup is enabled and the parameter is available in the edit data
            // set.
            GUIGroup _guiGrp = parControl.Tag as GUIGroup;
            if (_guiGrp != null)
            {
                if (_guiGrp.IsEnabled() && parControl.Parameter.IsAvailable(mEditDataSet))
                {
                    parControl.Visible = true;
                }
                else
                {
                    parControl.Visible = false;
                }
            }
            else
            {
				// Without a GUIGroup the control's visibility stays unchanged and the kernel
				// receives an error message.
				string message = string.Format("Update Visibility for Parameter: {0} unpossible, because no parent GuiGroup found!", parControl.Parameter.ID);
                this.mKernel.OnError(message);
            }
        }

        public void EnableDisableParameterControls(bool isOnline)
        {
            // Null entries are skipped; each control receives the online state together with the
            // current access settings.
            foreach (ParameterControl parmCtrl in ParameterControls)
            {
                if (parmCtrl != null)
                {
                    parmCtrl.EnableDisableControl(isOnline, AccessRights, CheckAccessRights);
                }
            }
        }

        /// <param name="p">The Parameter to add</param>
        private bool CheckVisibility(Ixmetia.DTMKit.DeviceDescription.Parameter p)
        {
            // check the visibility
			return p.CheckVisibility(this.IsDirectDeviceAccess, this.IsDirectMode, this.AccessRights, this.CheckAccessRights);
        }


        /// <summary>
        /// Decide to visualize a group/child:<br></br>
        /// Display a group/child, only IF it conatains at least one displayable parameter!
        /// </summary>
        /// <param name="group">The ParameterGroup to decide</param>
        /// <returns>true -> display child, false -> do not display</returns>
        private bool CheckContent(ParameterGroup group)
        {
			// go through the parameters of the current group
			foreach (Ixmetia.DTMKit.DeviceDescription.Parameter par in group.Parameters)
            {
                // first check the visibility on parameter basis
                // (this includes device type and HW address dependent visibility)
				if (CheckVisibility(par))
				{
					// Returns on the first visible parameter; the recursion below reaches
					// sub-groups at any depth, so a group whose only visible parameter sits two
					// levels down is still shown.
					return true;
				}
            }
            
            // did not find any visible parameter within this group
            // go through the sub-groups
			foreach (ParameterGroup grp in group.Groups)
            {
                // does the sub-group contain visible parameters?
                if (CheckContent(grp))
                {
                    return true;
                }
            }
            
            // no visible parameters within this group
            return false; // do not display
        }

        public void AdjustWidthOfParameterControls()
        {
            // Each entry was built DisplayedWidth wide; it now spans the panel's width.
            foreach (Control control in Panel.Controls)
            {
                // Example: a client width of 600 with a left margin of 24 and a right margin of 0
                // gives 576; a margin wider than the panel gives 0.
                control.Width = Math.Max(0, Panel.ClientSize.Width - control.Margin.Horizontal);
            }
        }

        public void AdjustSubControlsPositionInsideTheParameterControl()
        {
            // Every sub-control except lName in text, combi and function controls moves right by
            // this amount, so value areas line up after the widest name; shifts add to current
            // positions, so each call moves them again.
            int largestDifference = GetParameterControlLargestLabelWidth();
            // Nothing moves when the computed shift is zero or negative.
            if (largestDifference > 0)
            {
                foreach (Control control in Panel.Controls)
                {
                    if (control is ParameterTextControl)
                    {
                        ParameterTextControl pt = control as ParameterTextControl;
                        foreach (Control subControl in pt.Controls)
                        {
                            if (subControl != pt.lName)
                            {
                                subControl.Location = new Point(subControl.Location.X + largestDifference, subControl.Location.Y);
                            }
                        }
                        continue;
                    }
                    if (control is ParameterCombiControl)
                    {
                        ParameterCombiControl pt = control as ParameterCombiControl;
                        foreach (Control subControl in pt.Controls)
                        {
                            if (subControl != pt.lName)
                            {
                                subControl.Location = new Point(subControl.Location.X + largestDifference, subControl.Location.Y);
                            }
                        }
                        continue;
                    }
                    if (control is ParameterFunctionControl)
                    {
                        ParameterFunctionControl pt = control as ParameterFunctionControl;
                        foreach (Control subControl in pt.Controls)
                        {
                            if (subControl != pt.lName)
                            {
                                subControl.Location = new Point(subControl.Location.X + largestDifference, subControl.Location.Y);
                            }
                        }
                    }
                }
            }
            
        }

        private int GetParameterControlLargestLabelWidth()
        {
            // Reference positions come from the first supported control only: its lName X and the
            // X of the element after the name, picStatusIcon or, for function controls, cmdName.
            int namePictureLeftDifference = 0;
            int nameFunctionLeftDifference = 0;
            bool initialized = false;
            foreach (Control control in Panel.Controls)
            {
                ParameterTextControl myTxtCtrl = control as ParameterTextControl;
                ParameterCombiControl myCombiCtrl = control as ParameterCombiControl;
                ParameterFunctionControl myFunctionCtrl = control as ParameterFunctionControl;
                if (myTxtCtrl != null)
                {
                    // The setter keeps the larger value, so the -1 that GetLabelNameWidth returns
                    // for a missing label never raises the maximum.
                    LabelNameLargestWidth = GetLabelNameWidth(myTxtCtrl.Controls, myTxtCtrl.lName);
                    if (!initialized)
                    {
                        namePictureLeftDifference = myTxtCtrl.lName.Location.X;
                        nameFunctionLeftDifference = myTxtCtrl.picStatusIcon.Location.X;
                        initialized = true;
                    }
                }
                else if (myCombiCtrl != null)
                {
                    LabelNameLargestWidth = GetLabelNameWidth(myCombiCtrl.Controls, myCombiCtrl.lName);
                    if (!initialized)
                    {
                        namePictureLeftDifference = myCombiCtrl.lName.Location.X;
                        nameFunctionLeftDifference = myCombiCtrl.picStatusIcon.Location.X;
                        initialized = true;
                    }
                }
                else if (myFunctionCtrl != null)
                {
                    LabelNameLargestWidth = GetLabelNameWidth(myFunctionCtrl.Controls, myFunctionCtrl.lName);
                    if (!initialized)
                    {
                        namePictureLeftDifference = myFunctionCtrl.lName.Location.X;
                        nameFunctionLeftDifference = myFunctionCtrl.cmdName.Location.X;
                        initialized = true;
                    }
                }
            }
            // Example: lName at X 5, widest name 120 (read back as 130), status icon at X 100
            // gives 5 + 130 - 100 = 35 pixels of shift; with no supported controls only the stored
            // maximum plus 10 is returned.
            return namePictureLeftDifference + LabelNameLargestWidth - nameFunctionLeftDifference;
        }

        /// <summary>
        /// some spacing is better
        /// </summary>
        private int LabelNameLargestWidth
        {
            get
            {
                // Every read adds 10 pixels of spacing to the stored maximum.
                return mLabelNameLargestWidth + 10;
            }
            set
            {
                // Equal or smaller values are ignored, so the stored width only grows.
                if (value > mLabelNameLargestWidth)
                {
                    mLabelNameLargestWidth = value;
                }
            }
        }

        private int GetLabelNameWidth(Control.ControlCollection controlCollection, Label labelToSearch)
        {
            foreach (Control control in controlCollection)
            {
                // Reference comparison with the given label; -1 results when it is not in the
                // collection.
                if (control == labelToSearch)
                {
                    return control.Width;
                }
            }
            return -1;
        }

        /// <summary>
        /// Add a Parameter control.
        /// </summary>
        /// <param name="_p">The Parameter the control is for</param>
        /// <param name="_level">The level it's nested - starting at 0</param>
        /// <param name="_grp">Parent ParameterGroup</param>
        private bool Add(Ixmetia.DTMKit.DeviceDescription.Parameter _p, int _level, Ixmetia.DTMKit.DeviceDescription.ParameterGroup _grp)
        {
            // first put it into a parameter control
            ParameterControl parameterControl = mParameterControlCreator.CreateParameterControl(_p, mEditDataSet, mKernel);

            // When the group is mapped, the control joins its GUIGroup's list and the GUIGroup
            // re-evaluates visibility; an unmapped group leaves the tag null, which later makes
            // the visibility refresh report an error.
            GUIGroup parameterGUIGroup = GetGUIGroup(_grp);
            if (parameterGUIGroup != null)
            {
                parameterGUIGroup.ParameterControls.Add(parameterControl);
                parameterGUIGroup.AdjustVisibility();
            }
            parameterControl.ConfirmAction = true;
            parameterControl.ShowGroupIdentifier = ShowGroupIdentifier;
            parameterControl.ShowInternalId = ShowInternalID;
            parameterControl.BackColor = this.BackColor;
            // Read back by UpdateVisibilityOfParameterControlIfNeeded; may be null.
            parameterControl.Tag = parameterGUIGroup;
            parameterControl.BuildContent();
            // The list hooks in only when the control has no handler yet; a control that already
            // has one does not report accepted edits to this list.
            if (parameterControl.OnAcceptChangedParameter == null)
            {
                parameterControl.OnAcceptChangedParameter += new AcceptChangedParamDelegate(this.OnAcceptChangedParameter_Received);
            }

            // add it
            mParameterControls.Add(parameterControl);
            // Kept at the same position as the control in mParameterControls.
            mDisplayedParameters.Add(_p);
            return this.Add(parameterControl, _level);
        }

		private GUIGroup GetGUIGroup(Ixmetia.DTMKit.DeviceDescription.ParameterGroup _grp)
		{
		    GUIGroup parameterGUIGroup = null;
            if (mAllGUIGroups.ContainsKey(_grp))
            {
                parameterGUIGroup = mAllGUIGroups[_grp] as GUIGroup;
            }
		    return parameterGUIGroup;
		}

        /// <summary>
        /// add a control
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private bool Add(Control ctrl, int level)
        {
            // Paired with ResumeLayout(false) below, which does not force a layout pass.
            this.SuspendLayout();

            // where to put the next control?
            int start_x = 8 + level*8;                      // X-shift
            // Example: level 0 starts at X 8 and level 2 at X 24; the first control sits at Y 8.
            Point pt = new Point(start_x, 8);    // Y-shift
            Control lastctrl = null;

            // if we have a previous control, take its position
            if (mParameters.Count > 0)
            {
                // Stacks below the previous control: one at Y 8 with height 30 puts the next at Y
                // 40.
                lastctrl = (Control)mParameters[mParameters.Count - 1];
                pt.Y = lastctrl.Location.Y;
                pt.Y += lastctrl.Height + SPACE_BETWEEN_CONTROLS;
            }

            ctrl.Location = pt;
            // Names run "Parameter0", "Parameter1" and so on across headers and parameter
            // controls, so they are unique within this list.
            ctrl.Name = "Parameter" + mParameters.Count.ToString();
            // The width shrinks by the indent so right edges line up: with DisplayedWidth 520 at
            // level 2 the width is 496; the height starts at 30.
            ctrl.Size = new Size(this.DisplayedWidth - pt.X, 30);
            // In the flow panel the left margin, equal to start_x, carries the indentation.
            ctrl.Margin = new Padding(start_x, 2, 0, 2);
            // Tab order follows build order.
            ctrl.TabIndex = (lastctrl != null) ? (lastctrl.TabIndex + 1) : 0;
            // resize the entire Panel if nescessary
            // check if control
            // fits into panel- adapt height of panel
            if(this.Size.Height < (ctrl.Location.Y + ctrl.Height))
            {
                // increase our size
                this.Size = new Size(this.Size.Width, ctrl.Location.Y + ctrl.Height);
            }

            // finally add it
            mParameters.Add(ctrl);
            // An exception from adding to the panel is ignored; the control stays in mParameters
            // either way.
            try
            {
                Panel.Controls.Add(ctrl);
                Panel.SetFlowBreak(ctrl, true);
            }
            catch (Exception)
            {
            }
            this.ResumeLayout(false);
            return true;
        }
		#endregion

	    #region IDtm2Component

	    public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
	    {
	    }

	    public void OnlineStateChanged(bool isOnline)
	    {
	    }

	    public void PrepareToReleaseDTM2()
	    {
	        // Release through the IDtm2Component interface runs the same cleanup as
	        // PrepareToRelease.
	        PrepareToRelease();
	    }

	    public List<IDtm2Component> Childs { get; private set; }

    	#endregion
    }
}
