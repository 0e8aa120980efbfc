/*
 * Hosts a device's parameter editor: a tree panel on the left, a splitter, and a parameter list
 * filling the rest. Init must supply the GUI before InitDtm2 runs. InitDtm2 takes the parameter
 * and online managers from the kernel configuration, builds one UI view model, places the tree and
 * list controls on it and records them as children. Choosing another device instance in the tree
 * re-targets the list. The view also marshals delegates onto its UI thread, tracks whether it is
 * active, finds or builds function parameter view models, and handles the search shortcuts.
 */
#region Header

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DTMLib;
using DRASATOR.GUILib;
using DRASATOR.GUILib.ListControl;
using DRASATOR.GUILib.Parameter.DerivedParameterControls;
using DRASATOR.GUILib.Search;
using DRASATOR.GUILib.TreeView;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.GUILib;

#endregion Header

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.ParameterView
{
    public partial class ParameterView : UserControl, IDtm2Component, IDispatcher, IGUIView, IViewActivityTransmitter, IViewModelManager
    {
        /// <summary>
        /// Set by Init; InitDtm2 and GetFunctionParameterViewModel read its MenuManager, so Init
        /// has to run first.
        /// </summary>
        private IGUI                       mIGui;
        /// <summary>
        /// Created on the first Ctrl+F and kept, so later search shortcuts reuse the same dialog
        /// instance.
        /// </summary>
        private ParameterSearchDialog      mParameterSearchDialog;
        private DRASATOR.GUILib.ListControl.ParameterListControl mParameterListControl; // DRASATOR.GUILib's list control, not the older one in this namespace
        private TreeViewControl            mTreeViewControl;
        private ParameterUIViewModel       mParameterUIViewModel;
        private OnlineActionManager        mOnlineActionManager;
        private IParameterManager          mParameterManager;
        private IOnlineManager             mOnlineManager;
        private IGlobalParameterDataSet    mGlobalEditDataSet;
        private IKernel                    mKernel;
        /// <summary>
        /// Written only by Activate and Deactivate and read through IsActive.
        /// </summary>
        private bool                       mIsViewActive;

        public ParameterView()
        {
            InitializeComponent();

            Childs = new List<IDtm2Component>();

            Font = KSBUIStyles.BodyFont;
        }

        #region IDtm2Component Implementation

        public void InitDtm2(IParameterDataSetBase globalEditDataSet, DTMBObase bo)
        {
            SuspendLayout();

            // Starting width of the left-docked tree panel; the splitter lets the user resize it,
            // and the list panel takes the remaining width.
            mPanelTree.Width = 220;

            // Everything below needs the new-style parameter and online managers; with any other
            // parameters type the view gets no child controls.
            if (bo.Kernel.Configuration.Parameters is ParametersNew parameters)
            {
                mParameterManager = parameters.ParameterManager;
                mOnlineManager = parameters.OnlineManager;

                mGlobalEditDataSet = (IGlobalParameterDataSet)globalEditDataSet;

                mKernel = bo.Kernel;

                mOnlineActionManager = new OnlineActionManager(mParameterManager, mOnlineManager, mKernel, this, this, this);

                // The tree, the list, the search dialog and GetFunctionParameterViewModel all use
                // this one instance; mIGui must already be set here.
                mParameterUIViewModel = new ParameterUIViewModel(mGlobalEditDataSet, mKernel, mParameterManager, mOnlineManager, this, this.mIGui.MenuManager);

                mTreeViewControl = new TreeViewControl(mParameterManager, mParameterUIViewModel, KSBUIStyles.DRASATORBlue, this)
                {
                    Dock = DockStyle.Fill

                };
                mPanelTree.Controls.Add(mTreeViewControl);

                mParameterListControl = new DRASATOR.GUILib.ListControl.ParameterListControl(mParameterUIViewModel, mKernel, mParameterManager, KSBUIStyles.DRASATORWhite)
                {
                    Dock = DockStyle.Fill
                };

                // Subscribed after the list control exists, because the handler forwards tree
                // selection changes to it.
                mTreeViewControl.PropertyChanged += TreeViewControlPropertyChangedEventHandler;

                mPanelParameterList.Controls.Add(mParameterListControl);

                Childs.Add(mTreeViewControl);
                Childs.Add(mParameterListControl);

                ResumeLayout(false);
            }
        }

        public void OnlineStateChanged(bool isOnline) { }

        public void PrepareToReleaseDTM2()
        {
            // Null-conditional because InitDtm2 creates these only for new-style parameters.
            mOnlineActionManager?.Dispose();

            mParameterUIViewModel?.Dispose();
        }

        public List<IDtm2Component> Childs { get; private set; }

        #endregion

        #region Implementation of IGUIView

        public void Init(IGUI iGui)
        {
            mIGui = iGui;
        }

        #endregion

        #region Implementation of IDispatcher

        /// <summary>
        /// Each dispatcher method returns true only when called off the UI thread and the delegate
        /// was handed to that thread; false means the delegate was not run and the caller must run
        /// it directly.
        /// </summary>
        public bool InvokeIfRequired(Action delegateHandler)
        {
            if (InvokeRequired)
            {
                // Invoke blocks until the delegate has run on the UI thread; the BeginInvoke
                // variants below only queue it and return at once.
                Invoke(delegateHandler);
                return true;
            }
            return false;
        }

        public bool InvokeIfRequired<T>(Action<T> delegateHandler, object[] parameters)
        {
            if (InvokeRequired)
            {
                // The parameters array supplies the delegate's arguments, so its length and
                // element types must fit the delegate's parameters.
                Invoke(delegateHandler, parameters);
                return true;
            }
            return false;
        }

        public bool InvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, object[] parameters)
        {
            if (InvokeRequired)
            {
                Invoke(delegateHandler, parameters);
                return true;
            }
            return false;
        }

        public bool BeginInvokeIfRequired<T>(Action<T> delegateHandler, object[] parameters)
        {
            if (InvokeRequired)
            {
                BeginInvoke(delegateHandler, parameters);
                return true;
            }
            return false;
        }

        public bool BeginInvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, object[] parameters)
        {
            if (InvokeRequired)
            {
                BeginInvoke(delegateHandler, parameters);
                return true;
            }
            return false;
        }

        public bool BeginInvokeIfRequired(Action delegateHandler)
        {
            if (InvokeRequired)
            {
                BeginInvoke(delegateHandler);
                return true;
            }
            return false;
        }

        #endregion

        #region Implementation of IViewActivityTransmitter

        public void Activate()
        {
            mIsViewActive = true;
        }

        public void Deactivate()
        {
            mIsViewActive = false;
        }

        public bool IsActive => mIsViewActive;

        #endregion

        #region Implementation of IViewModelManager

        /// <summary>
        /// Returns null when the descriptor is null or is not reachable from any root menu.
        /// Otherwise it returns the view model already in the device's tree, or a newly built one,
        /// with its function dialog hooked to this view.
        /// </summary>
        public FunctionParameterViewModel GetFunctionParameterViewModel(FunctionParameterDescriptor functionParameterDescriptor, DeviceInstance deviceInstance)
        {
            FunctionParameterViewModel functionParameterViewModel = null;

            if ((functionParameterDescriptor != null) &&
                mParameterManager.DeviceDescription.RootMenus.Any(rootMenu => MenuDescriptorExists(rootMenu.Items, functionParameterDescriptor)))
            {
                functionParameterViewModel = GetFunctionParameterViewModelInternal(mParameterUIViewModel.RootViewModelsByDeviceInstance[deviceInstance].Cast<ParameterUIItemViewModel>(), functionParameterDescriptor);

                if (functionParameterViewModel == null)
                {
                    // Built only when the device's view model tree holds none for this descriptor.
                    functionParameterViewModel = new FunctionParameterViewModel(mGlobalEditDataSet.GetDeviceDataSet(deviceInstance), mKernel, mOnlineManager, mParameterManager, functionParameterDescriptor, this, true, this.mIGui.MenuManager);
                }

                // Set whether the view model was found or newly built, so the dialog always opens
                // over this view with this kernel.
                functionParameterViewModel.ShowFunctionDialog = functionDialogViewModel => FunctionExecutionControl.ShowFunctionDialog(this, functionDialogViewModel, mKernel);
            }
            return functionParameterViewModel;
        }

        /// <summary>
        /// Depth-first search by Id: a match at one level stops the loop at once, and each group's
        /// Items are searched before the next sibling. Example: searching F in [A, G{B, F}] checks
        /// A, then G, descends into G, finds F and returns true up both levels.
        /// </summary>
        private static bool MenuDescriptorExists(IEnumerable<MenuDescriptor> menuDescriptors, MenuDescriptor searchedMenuDescriptor)
        {
            var result = false;

            foreach (var menuDescriptor in menuDescriptors)
            {
                if (menuDescriptor.Id == searchedMenuDescriptor.Id)
                {
                    result = true;
                    break;
                }

                // Only groups overwrite result; a non-group leaves it false, so the check below
                // stops the loop only after a match inside a subtree.
                if (menuDescriptor is MenuGroupDescriptor)
                {
                    result = MenuDescriptorExists(((MenuGroupDescriptor)menuDescriptor).Items, searchedMenuDescriptor);
                }
                if (result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Walks ParameterListViewModel children depth-first and returns the first
        /// FunctionParameterViewModel whose descriptor equals the searched one by ==, or null when
        /// none matches.
        /// </summary>
        private static FunctionParameterViewModel GetFunctionParameterViewModelInternal(IEnumerable<ParameterUIItemViewModel> parameterUIItemViewModels, FunctionParameterDescriptor functionParameterDescriptor)
        {
            FunctionParameterViewModel result = null;

            foreach (var parameterUiItemViewModel in parameterUIItemViewModels)
            {
                if (parameterUiItemViewModel is ParameterListViewModel)
                {
                    result = GetFunctionParameterViewModelInternal(((ParameterListViewModel) parameterUiItemViewModel).Children, functionParameterDescriptor);
                }
                else if ((parameterUiItemViewModel is FunctionParameterViewModel) && (((FunctionParameterViewModel) parameterUiItemViewModel).FunctionParameterDescriptor == functionParameterDescriptor))
                {
                    result = parameterUiItemViewModel as FunctionParameterViewModel;
                }

                if (result != null)
                {
                    break;
                }
            }

            return result;
        }

        #endregion

        #region Event Handler

        private void TreeViewControlPropertyChangedEventHandler(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "CurrentDeviceInstanceTreeNode")
            {
                // Only a change of the selected device instance node re-targets the list; other
                // tree property changes are ignored.
                mParameterListControl.SetVisibilityManager(mTreeViewControl.CurrentDeviceInstanceTreeNode.DeviceInstance);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+F is consumed even before InitDtm2 has set the kernel, so it never reaches
            // child controls.
            if (keyData == (Keys.F | Keys.Control))
            {
                if (mKernel == null)
                {
                    return true;
                }

                if (mParameterSearchDialog == null)
                {
                    mParameterSearchDialog = new ParameterSearchDialog(mParameterUIViewModel, mKernel.Localization);
                }
                mParameterSearchDialog.Show();
                return true;
            }

            // Ctrl+F3 and Shift+F3 step forward and back and are consumed even when no search
            // dialog exists yet.
            if (keyData == (Keys.F3 | Keys.Control))
            {
                if (mParameterSearchDialog != null)
                {
                    mParameterSearchDialog.SearchNext();
                }
                return true;
            }

            if (keyData == (Keys.F3 | Keys.Shift))
            {
                if (mParameterSearchDialog != null)
                {
                    mParameterSearchDialog.SearchPrevious();
                }
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion
    }
}
