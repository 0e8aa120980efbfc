using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DeviceDescription;
using DRASATOR.GUILib.Parameter;

namespace DRASATOR.GUILib.ListControl
{
    /// <summary>
    /// Scrollable list that rebuilds its rows whenever another tree node is selected, indenting
    /// each row by its depth and widening all rows to fit the longest name.
    /// </summary>
    [DesignerCategory("Code")]
    public class ParameterListControl : UserControl, IDtm2Component
    {
        #region private fields

        readonly IKernel mKernel;
        readonly IParameterManager mParameterManager;
        IVisibilityManager mVisibilityManager;
        ParameterListViewModel mParameterListViewModel;
        readonly ParameterUIViewModel mParameterUIViewModel;

        /// <summary>
        /// The mScaled fields start at the values of the matching constants and are multiplied in
        /// ScaleControl.
        /// </summary>
        int mScaledMinAndDefaultControlDisplayWidth = MinAndDefaultControlDisplayedWidth;
        int mDeepestViewModelLevel;
        int mScaledLevelOffset = LevelOffset;
        int mScaledSpaceBetweenControls = SpaceBetweenControls;
        int mAdditionalWidthDueToWidestParameterName;

        const int SpaceBetweenControls = 1;
        const int LevelOffset = 8;
        const int MinAndDefaultControlDisplayedWidth = 540;

        /// <summary>
        /// Baseline name length: names no longer than this, in characters, add no extra width.
        /// </summary>
        const string MinAndDefaultParameterNameText = "1-1-1 (1C) Default Parameter Name Text";
        string mLabelNameLargestText = MinAndDefaultParameterNameText;
        /// <summary>
        /// List for internal usage. Used to clear all <see cref="NodeControl"/>s.
        /// </summary>
        readonly List<NodeControl> mNodeControls = new List<NodeControl>();

        ///<summary>
        /// The designated ToolTip
        /// </summary>
        readonly OurToolTip mToolTip = new OurToolTip();

        IContainer components;
        EnhancedFlowLayoutPanel enhancedFlowLayoutPanel;

        #endregion

        #region public fields

        public List<ParameterControl> ParameterControls { get; } = new List<ParameterControl>();

        #endregion

        #region events

        public event Action<ParameterControl> OnAcceptChangedParameter;

        #endregion

        #region constructors

        /// <summary>
        /// Basic Constructor
        /// </summary>
        /// <param name="parameterUIViewModel">UI BusinessObject</param>
        /// <param name="kernel">kernel instance</param>
        /// <param name="parameterManager">parameter manager</param>
        /// <param name="backColor">background color</param>
        public ParameterListControl(ParameterUIViewModel parameterUIViewModel, IKernel kernel, IParameterManager parameterManager, Color backColor)
        {
            this.mKernel = kernel;
            this.mParameterManager = parameterManager;

            this.InitializeComponent();

            // Empty list; this control registers no child components.
            this.Childs = new List<IDtm2Component>();
            this.BackColor = backColor;
            if(parameterUIViewModel != null)
            {
                this.mParameterUIViewModel = parameterUIViewModel;
                // Removed again in PrepareToReleaseDTM2.
                this.mParameterUIViewModel.PropertyChanged += this.ParameterUIViewModelPropertyChangedEventHandler;
            }
            
        }

        #endregion

        #region private methods

        /// <summary>
        /// Layout is suspended so rows added one by one don't each trigger a layout pass. The
        /// scroll position is reset so a new node starts at its top.
        /// </summary>
        void RedrawContent()
        {
            SuspendLayout();
            this.enhancedFlowLayoutPanel.SuspendLayout();

            DisposeOldContent();
            AddChildren();

            this.enhancedFlowLayoutPanel.AutoScrollPosition = new Point(0, 0);
            this.enhancedFlowLayoutPanel.ResumeLayout();
            ResumeLayout();
        }

        private void DisposeOldContent()
        {
            foreach (var nodeControl in mNodeControls)
            {
                if(nodeControl != null)
                {
                    // Called before Dispose so each row detaches from its view model's events.
                    nodeControl.PrepareToReleaseDTM2();
                    nodeControl.Dispose();
                }
            }
            mNodeControls.Clear();
            ParameterControls.Clear();

            enhancedFlowLayoutPanel.Controls.Clear();
            // Reset so width and name length are recomputed from the new list alone, not kept from
            // earlier nodes.
            mLabelNameLargestText = MinAndDefaultParameterNameText;
            mAdditionalWidthDueToWidestParameterName = 0;
        }

        private void AddChildren()
        {
            if(mParameterListViewModel != null)
            {
                // Determine the widest parameter name in the current list.
                InitWidestParameterName(mParameterListViewModel);

                // Initialize the needed width if the widest parameter name is wider that the naturally given width.
                InitAdditionalDisplayedWidth();

                // Determine the deepest level of the child structure so that it is possible to scale the offset of the child control in comparison to its parent.
                mDeepestViewModelLevel = GetDeepestViewModelLevel(mParameterListViewModel, 0);

                // Adds all <see cref="ParameterListViewModel.Children">Children</see> and <see cref="ParameterListViewModel.Children">Children's</see> Children recursively.
                Add(mParameterListViewModel, 0);
            }
        }

        void Add(ParameterUIItemViewModel parameterUIItemViewModel, int level)
        {
            // Offset if the deepest viewModel is on another level than the parameterListViewModel  that is added.
            int offsetDueToDeepestLevelOfViewModel = (mDeepestViewModelLevel - level) * mScaledLevelOffset;
            if(offsetDueToDeepestLevelOfViewModel > 0)
            {
                // For each level the additional offset is reduced by the number of the current level by the mScaledSpaceBetweenControls.
                // But only when there is an offset. Because an offset of 0 dynamically adjusts its end position with the help of other controls.
                offsetDueToDeepestLevelOfViewModel -= level * mScaledSpaceBetweenControls;
            }

            if(parameterUIItemViewModel is ParameterListViewModel parameterListViewModel)
            {
                // A list with neither name nor menu number adds no header and none of its children
                // either.
                if(parameterUIItemViewModel.Name != null || parameterUIItemViewModel.MenuNumber != null)
                {
                    var headerControl = ParameterControlFactory.CreateParameterHeaderControl(parameterListViewModel, mKernel, KSBUIStyles.DRASATORBlue, KSBUIStyles.DRASATORWhite);
                    mNodeControls.Add(headerControl);
                    AddControl(headerControl, level);

                    // recursive call for each child viewmodel
                    foreach (var childViewModel in parameterListViewModel.Children)
                    {
                        Add(childViewModel, level + 1);
                    }
                }
            }
            else if(parameterUIItemViewModel is ParameterViewModel parameterViewModel)
            {
                //Create ParameterControl
                ParameterControl pc = ParameterControlFactory.CreateParameterControl(parameterViewModel, mKernel, BackColor,
                    mAdditionalWidthDueToWidestParameterName + offsetDueToDeepestLevelOfViewModel);

                ParameterControls.Add(pc);
                mNodeControls.Add(pc);
                AddControl(pc, level);
            }
            else if(parameterUIItemViewModel is ViewNodeViewModel viewNodeViewModel)
            {
                //Create ViewNodeControl
                ViewNodeControl vc = new ViewNodeControl(viewNodeViewModel, mKernel, BackColor,
                    mAdditionalWidthDueToWidestParameterName + offsetDueToDeepestLevelOfViewModel);

                vc.Init();
                mNodeControls.Add(vc);
                AddControl(vc, level);
            }
        }

        /// <summary>
        /// Determine the deepest level of the child structure so that it is possible to scale the offset of the child control in comparison to its parent.
        /// Use ChildParameterListViewModels as base in this recursive method.
        /// </summary>
        /// <param name="parameterListViewModel">The ParameterList whose children are recursively determined.</param>
        /// <param name="currentLevel">The current level in the ParameterList. This is only for recursive use.</param>
        /// <returns>The highest level found in the child properties of <paramref name="parameterListViewModel"/>.</returns>
        static int GetDeepestViewModelLevel(ParameterListViewModel parameterListViewModel, int currentLevel)
        {
            // Only visible list children add depth; parameter rows never do. E.g. root, visible
            // sublist, visible sub-sublist gives 2.
            int level = currentLevel;
            // Determine child structure
            foreach (var parameterUIItemViewModel in parameterListViewModel.Children)
            {
                // if the ChildViewModel is an ParameterListViewModel, add each Child.
                if (parameterUIItemViewModel is ParameterListViewModel && parameterUIItemViewModel.Visible)
                {
                    level = Math.Max(level, GetDeepestViewModelLevel(parameterUIItemViewModel as ParameterListViewModel, currentLevel + 1));
                }
            }
            return level;
        }

        bool AddControl(Control control, int level)
        {
            enhancedFlowLayoutPanel.SuspendLayout();

            // Calculate the desaired position on the FlowLayoutPanel
            int offsetXOneLevel = mScaledLevelOffset;
            // Example with offset 8: level 0 gives 8, level 2 gives 24.
            int offsetXFull = offsetXOneLevel + level * offsetXOneLevel;
            Point locationOnFlowLayoutPanel = new Point(offsetXFull, offsetXOneLevel);

            // Adjust control
            control.Location = locationOnFlowLayoutPanel;
            // Subtracting X lines all right edges up: at level 2, 540 - 24 = 516 wide, ending at
            // 540.
            control.Size = new Size(mScaledMinAndDefaultControlDisplayWidth + mAdditionalWidthDueToWidestParameterName - locationOnFlowLayoutPanel.X, control.Height);
            // The flow panel positions its children itself, so the left margin, not Location,
            // produces the indent.
            control.Margin = new Padding(offsetXFull, mScaledSpaceBetweenControls, 0, mScaledSpaceBetweenControls);

            // Grows this control's height to fit the row; it never shrinks here.
            if (Size.Height < control.Location.Y + control.Height)
            {
                Size = new Size(Size.Width, control.Location.Y + control.Height);
            }

            try
            {
                // Add control to FlowLayoutPanel
                enhancedFlowLayoutPanel.Controls.Add(control);
                // Puts every row on its own line.
                enhancedFlowLayoutPanel.SetFlowBreak(control, true);
            }
            catch (Exception)
            {
                // ignored
            }

            enhancedFlowLayoutPanel.ResumeLayout(false);

            return true;
        }

        string LargestParameterName
        {
            get { return mLabelNameLargestText; }
            set
            {
                // Keeps only a strictly longer name, by character count rather than rendered
                // width; on a tie the earlier name stays.
                if(value.Length > mLabelNameLargestText.Length)
                {
                    mLabelNameLargestText = value;
                }
            }
        }

        /// <summary>
        /// Determines the widest parameter name in the current list.
        /// </summary>
        /// <param name="parameterUIItemViewModel"></param>
        void InitWidestParameterName(ParameterUIItemViewModel parameterUIItemViewModel)
        {
            if (parameterUIItemViewModel is ParameterListViewModel)
            {
                // Determine child structure
                foreach (ParameterUIItemViewModel childViewModel in (parameterUIItemViewModel as ParameterListViewModel).Children)
                {
                    InitWidestParameterName(childViewModel);
                }
            }
            else
            {
                if (parameterUIItemViewModel is ParameterViewModel)
                {
                    LargestParameterName = (parameterUIItemViewModel as ParameterViewModel)?.ParameterName;
                }
                else if (parameterUIItemViewModel is ViewNodeViewModel)
                {
                    LargestParameterName = (parameterUIItemViewModel as ViewNodeViewModel)?.LabelName;
                }
            }
        }

        void InitAdditionalDisplayedWidth()
        {
            // Both texts are measured in the current Font, so the extra width is the pixel
            // difference between the longest name and the baseline text.
            if (LargestParameterName.Length > MinAndDefaultParameterNameText.Length)
            {
                var minAndDefaultControlNaturalWidth = TextRenderer.MeasureText(MinAndDefaultParameterNameText, Font)
                    .Width;

                var naturalWidthOfLargestParameterControl = TextRenderer.MeasureText(LargestParameterName, Font)
                    .Width;
                mAdditionalWidthDueToWidestParameterName = (naturalWidthOfLargestParameterControl - minAndDefaultControlNaturalWidth);
            }
        }

        #endregion
        
        #region event handlers

        void ParameterUIViewModelPropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any other property change leaves the list as it is.
            if (e.PropertyName == "SelectedTreeViewNode")
            {
                this.mParameterListViewModel = this.mParameterUIViewModel.SelectedTreeViewNode;
                this.RedrawContent();
            }
        }

        void VisibleChangingEventHandler(object sender, EventArgs eventArgs)
        {
            // Paired with VisibleChangedEventHandler: layout stays suspended while the visibility
            // manager changes visibilities, and one pass runs afterwards.
            SuspendLayout();
            enhancedFlowLayoutPanel.SuspendLayout();
        }

        void VisibleChangedEventHandler(object sender, EventArgs eventArgs)
        {
            enhancedFlowLayoutPanel.ResumeLayout();
            ResumeLayout();
        }

        #endregion

        #region static methods

        /// <summary>
        /// Flattens the tree depth first: each item is followed by all of its descendants.
        /// </summary>
        static List<ParameterUIItemViewModel> GetAllChildViewModels(ParameterListViewModel parameterListViewModel)
        {
            var resultList = new List<ParameterUIItemViewModel>();
            // Determine child structure
            foreach (var parameterUIItemViewModel in parameterListViewModel.Children)
            {
                // Adds current <see cref="ViewModelBase"/> to result list
                resultList.Add(parameterUIItemViewModel);
                // if the current <see cref="ViewModelBase"/> is an <see cref="ParameterListViewModel"/>, call method recursively again.
                if (parameterUIItemViewModel is ParameterListViewModel)
                {
                    resultList.AddRange(GetAllChildViewModels(parameterUIItemViewModel as ParameterListViewModel));
                }
            }
            return resultList;
        }

        /// <summary>
        /// Method to retrieve all child <see cref="MenuDescriptor"/>s of the <paramref name="rootMenuDescriptors"/>.
        /// </summary>
        /// <param name="rootMenuDescriptors">Collection of <see cref="MenuDescriptor"/>s in which child <see cref="MenuDescriptor"/>s are searched.</param>
        /// <returns>A <see cref="List{MenuDescriptor}"/> containing all <see cref="MenuDescriptor"/>s from <paramref name="rootMenuDescriptors"/> and all its children.</returns>
        static IEnumerable<MenuDescriptor> GetAllMenuDescriptors(IEnumerable<MenuDescriptor> rootMenuDescriptors)
        {
            var result = new List<MenuDescriptor>();
            foreach (var rootMenuDescriptor in rootMenuDescriptors)
            {
                result.Add(rootMenuDescriptor);

                if (rootMenuDescriptor is MenuGroupDescriptor menuGroupDescriptor)
                {
                    result.AddRange(GetAllMenuDescriptors(menuGroupDescriptor.Items));
                }
            }

            return result;
        }

        #endregion

        #region public methods

        public void SetVisibilityManager(DeviceInstance deviceInstance)
        {
            // Detaches from the previous manager so switching devices never leaves handlers
            // subscribed twice.
            if (this.mVisibilityManager != null)
            {
                this.mVisibilityManager.VisibleChanging -= this.VisibleChangingEventHandler;
                this.mVisibilityManager.VisibleChanged -= this.VisibleChangedEventHandler;
            }
            this.mVisibilityManager = mParameterManager.StateManagerByDeviceInstance[deviceInstance].VisibilityManager;
            this.mVisibilityManager.VisibleChanged += this.VisibleChangedEventHandler;
            this.mVisibilityManager.VisibleChanging += this.VisibleChangingEventHandler;
        }

        #endregion

        #region protected methods

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Once a node's list is shown, Return is handled here and reports true, so it is not
            // passed on to the focused control.
            if(keyData == Keys.Return && msg.Msg != Parameter.DerivedParameterControls.EditableParameterControl.SKIP_SAVE_MESSAGE_ID && mParameterListViewModel != null)
            {
                mParameterListViewModel.EnterKeyCommand.Execute(null);

                #region workaround to get to know if set Data was succesfull
                if (mParameterListViewModel.DtmIsRemoteControlled && OnAcceptChangedParameter != null)
                {
                    foreach (var param in ParameterControls)
                    {
                        OnAcceptChangedParameter.Invoke(param);
                        break;
                    }
                }
                #endregion
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Each call multiplies the current value and rounds up, so scaling compounds: 8 at
            // 1.25 gives 10, and a second 1.25 gives 13. Spacing 1 at 1.25 becomes 2.
            mScaledLevelOffset = (int)Math.Ceiling(mScaledLevelOffset * factor.Width);
            mScaledMinAndDefaultControlDisplayWidth = (int)Math.Ceiling(mScaledMinAndDefaultControlDisplayWidth * factor.Width);
            mScaledSpaceBetweenControls = (int)Math.Ceiling(mScaledSpaceBetweenControls * factor.Height);

            // Fields are updated first so that rows added later use the scaled sizes.
            base.ScaleControl(factor, specified);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region IDtm2Component implementation

        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            // NOP
        }

        public List<IDtm2Component> Childs { get; private set; }

        public void OnlineStateChanged(bool isOnline)
        {
            // NOP
        }

        public void PrepareToReleaseDTM2()
        {
            // Detaches from both event sources so they no longer keep this control alive.
            if(this.mParameterUIViewModel != null)
            {
                this.mParameterUIViewModel.PropertyChanged -= this.ParameterUIViewModelPropertyChangedEventHandler;
            }
            if (this.mVisibilityManager != null)
            {
                this.mVisibilityManager.VisibleChanged -= this.VisibleChangedEventHandler;
                this.mVisibilityManager.VisibleChanging -= this.VisibleChangingEventHandler;
            }
        }

        #endregion

        #region designer

        void InitializeComponent()
        {
            this.enhancedFlowLayoutPanel = new EnhancedFlowLayoutPanel();
            this.SuspendLayout();
            // 
            // enhancedFlowLayoutPanel
            // 
            this.enhancedFlowLayoutPanel.AutoScroll = true;
            this.enhancedFlowLayoutPanel.Dock = DockStyle.Fill;
            this.enhancedFlowLayoutPanel.Location = new Point(0, 0);
            this.enhancedFlowLayoutPanel.Name = "mEnhancedFlowLayoutPanel";
            this.enhancedFlowLayoutPanel.Size = new Size(150, 150);
            this.enhancedFlowLayoutPanel.TabIndex = 0;
            // 
            // ParameterListControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.enhancedFlowLayoutPanel);
            this.Name = "ParameterListControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
