using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixmetia.Common.Dispatching;
using Ixmetia.IDTMKitRemote.FactoryManager;
using Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl;
using Ixmetia.IDTMKitRemote.Kernel;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.GUILib;
using DRASATOR.DeviceDescription;
using GUILib = DRASATOR.GUILib;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.IDTMKitRemote;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.BusinessModel;
using DRASATOR.DTMLib.Remoting;
using DRASATOR.DTMLib.Engine;
using IOnlineManager = DRASATOR.BusinessModel.IOnlineManager;

namespace DRASATOR.DTMLib.FactoryManager
{
    /// <summary>
    /// Represents a list of parameter.
    /// </summary>
    public class RemoteGUIControl : UserControl, IGUIControlList2, IDispatcher
    {

        #region members

        /// <summary>
        /// Newer parameter-list control bound to one device address; it edits through that device's
        /// share of the global edit data set.
        /// </summary>
        private Kernel mKernel;
        private IParameterManager mParameterManager;
        private IParameterDataSet mEditDeviceDataSet;
        private IOnlineManager mOnlineManager;

        private DTMBO mBO;
        private DRASATOR.GUILib.ListControl.ParameterListControl mListControl;

        private MenuGroupDescriptor mMenuGroupDescriptorToBuild;
        /// <summary>
        /// Fixed at construction; Download rejects any other device index.
        /// </summary>
        private readonly Int32 mDeviceIndex;

        #endregion members


        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteGUIControl" /> class.
        /// </summary>
        /// <param name="deviceIndex">The device index.</param>
        public RemoteGUIControl(Int32 deviceIndex = 0)
        {
            this.mDeviceIndex = deviceIndex;
        }

        #endregion ctor


        #region public methods

        public void InitBusinessObjects(IBO bo)
        {
            mBO = (DTMBO)bo;
            if (mBO != null)
            {
                mKernel = mBO.Kernel as Kernel;
                if (mKernel != null)
                {
                    ParametersNew parameters = (ParametersNew)mKernel.Configuration.Parameters;
                    mParameterManager = parameters.ParameterManager;
                    if (mParameterManager != null)
                    {
                        // First throws InvalidOperationException when no device instance has this
                        // control's device address.
                        this.mEditDeviceDataSet = this.mParameterManager.GlobalEditDataSet.GetDeviceDataSet(this.mParameterManager.DeviceInstances.First(x => x.DeviceAddress == this.mDeviceIndex));
                    }
                    this.mOnlineManager = parameters.OnlineManager;

                }
            }
        }

        /// <summary>
        /// Creates a parameter list control which enables the user to create, edit and save parameters.
        /// </summary>
        public void CreateParameterListControl(IEnumerable<ParameterAddressing> parameterAddresses, IBO bo, Boolean showInternalId)
        {
            this.InitBusinessObjects(bo);

            this.mMenuGroupDescriptorToBuild = CreateMenuGroupDescriptor(parameterAddresses);

            // Builds from the device of the first address, which is also where the menu group comes from.
            Int32 deviceIndex = parameterAddresses.First().DeviceIndex;
            this.CreateParameterListControl(this.mParameterManager.DeviceInstances.First(x => x.DeviceAddress == deviceIndex), showInternalId);
        }

        /// <summary>
        /// Creates a parameter list control which enables the user to create, edit and save parameters.
        /// </summary>
        public void CreateParameterListControl(Int32 deviceIndex, IEnumerable<Int32> internalMenuIds, IBO bo, Boolean showInternalId)
        {
            this.InitBusinessObjects(bo);

            DeviceInstance deviceInstance = this.mParameterManager.DeviceInstances.First(x => x.DeviceAddress == deviceIndex);

            this.mMenuGroupDescriptorToBuild = CreateMenuGroupDescriptor(deviceInstance, internalMenuIds);

            this.CreateParameterListControl(deviceInstance, showInternalId);
        }

        private void CreateParameterListControl(DeviceInstance deviceInstance, Boolean showInternalId)
        {
            ParameterUIViewModel viewModel = new ParameterUIViewModel(this.mParameterManager.GlobalEditDataSet, this.mKernel, this.mOnlineManager, this.mParameterManager, new List<MenuGroupDescriptor>() { this.mMenuGroupDescriptorToBuild }, this, showInternalId);
            this.mListControl = new DRASATOR.GUILib.ListControl.ParameterListControl(viewModel, this.mKernel, this.mParameterManager, GUILib.KSBUIStyles.DRASATORWhite) { Dock = DockStyle.Fill };

            // Opens the list at the first root node of this device.
            viewModel.SelectedTreeViewNode = viewModel.RootViewModelsByDeviceInstance[deviceInstance].First();

            // Apply the visibility
            this.mListControl.SetVisibilityManager(deviceInstance);

            // add listcontrol
            this.Controls.Add(this.mListControl);

            // set event handler
            this.mListControl.OnAcceptChangedParameter += OnAcceptChangedParameter_Received;
        }


        private MenuGroupDescriptor CreateMenuGroupDescriptor(IEnumerable<ParameterAddressing> parameterAddresses)
        {
            List<ParameterAddressing> sortedParameterAdresses = parameterAddresses.ToList();

            // An empty address list throws ArgumentOutOfRangeException here.
            Int32 deviceIndex = sortedParameterAdresses[0].DeviceIndex;
            DeviceInstance deviceInstance = this.mParameterManager.DeviceInstances.First(x => x.DeviceAddress == deviceIndex);
            IStateManagerRemote remote = (IStateManagerRemote)this.mParameterManager.StateManagerByDeviceInstance[deviceInstance];
            // Parameters are added through the device's remote state manager, and the menu group
            // it returns is the one that gets built.
            MenuGroupDescriptor menuGroupDescriptor = remote.RemoteMenuGroupDescriptor;

            foreach (ParameterAddressing paramId in sortedParameterAdresses)
            {
                var pd = this.mParameterManager.GetParameter(paramId.InternalId);

                if (pd != null)
                {
                    remote.AddParameter(pd);
                }
                else
                {
                    // A missing descriptor is logged and skipped, so the list can show fewer
                    // parameters than were asked for.
                    this.mKernel.ErrorLogger.Error(String.Format("There is no parameter descriptor for the data object with internal id '{0}'.", paramId.InternalId));
                }
            }

            return menuGroupDescriptor;
        }

        private MenuGroupDescriptor CreateMenuGroupDescriptor(DeviceInstance deviceInstance, IEnumerable<Int32> internalMenuIds)
        {
            IStateManagerRemote remote = (IStateManagerRemote)this.mParameterManager.StateManagerByDeviceInstance[deviceInstance];
            MenuGroupDescriptor menuGroupDescriptor = remote.RemoteMenuGroupDescriptor;

            foreach (Int32 menuId in internalMenuIds)
            {
                var pd = this.mParameterManager.GetParameterByInternalMenuId(menuId);

                if (pd != null)
                {
                    remote.AddParameter(pd);
                }
                else
                {
                    this.mKernel.ErrorLogger.Error(String.Format("There is no parameter descriptor for the internal menu id '{0}'.", menuId));
                }
            }

            return menuGroupDescriptor;
        }



        /// <summary>
        /// Called when [accept changed parameter received].
        /// Calls all registered external event handler
        /// </summary>
        /// <param name="pctrl"></param>
        public void OnAcceptChangedParameter_Received(GUILib.Parameter.ParameterControl pctrl)
        {
            if (this.OnAcceptParameterChanged != null)
            {
                this.OnAcceptParameterChanged(this);
            }
        }

        #endregion public methods


        #region public properties

        /// <summary>
        /// Checkes if the data contained in all child ParameterControls is valid.
        /// </summary>
        /// <returns>True if everything is ok.</returns>
        Boolean IGUIControlList.Check()
        {
            // The error text is thrown away; callers get only true or false.
            String error = null;
            return this.mEditDeviceDataSet.IsDataSetValid(out error);
        }

        /// <summary>
        /// Saves the data of all child ParameterControls in the application data storage.
        /// </summary>
        void IGUIControlList.Save()
        {
            // Only parameter entries of the shown menu group are saved, so other edited values in
            // the data set stay unsaved.
            List<DataObjectDescriptor> dataObjectDescriptors = new List<DataObjectDescriptor>();

            foreach (MenuDescriptor menuDescriptor in this.mMenuGroupDescriptorToBuild.Items)
            {
                if (menuDescriptor is ParameterDescriptor)
                {
                    dataObjectDescriptors.Add(((ParameterDescriptor)menuDescriptor).DataObject);
                }
            }

            this.mEditDeviceDataSet.SaveTo(this.mEditDeviceDataSet.Parent, dataObjectDescriptors);
        }


        #endregion public properties

        #region public events

        /// <summary>
        /// This event is fired when a parameter accept is received from one of its children.
        /// </summary>
        public event AcceptParameterChangedDelegate OnAcceptParameterChanged;

        #endregion public members

        #region public methods

        /// <summary>
        /// Gets a value indicating whether [show internal id].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show internal id]; otherwise, <c>false</c>.
        /// </value>
        public Boolean ShowInternalId
        {
            get
            {
                // Reads the flag from the first control, so an empty list gives false even when
                // ids were asked to be shown.
                return this.mListControl != null && this.mListControl.ParameterControls.Count > 0 && this.mListControl.ParameterControls[0].IsInteralIdShown;
            }
        }

        /// <summary>
        /// Downloads the configuration from device to control or save to a file.
        /// </summary>
        /// <returns>
        /// Any error string.
        /// </returns>
        public String Download(Int32 deviceIndex, Int32[] internalIds, Boolean waitUntilFinished, Boolean onlyModified, Boolean saveAfterRequest)
        {
            // Downloads only for the device this control was created for; any other index throws
            // DownloadFailedException.
            if (deviceIndex != this.mDeviceIndex)
            {
                throw new DownloadFailedException(String.Format("The passed device index '{0}' is unequal to the device index '{1}' this control was created.", deviceIndex, this.mDeviceIndex));
            }

            String error = String.Empty;
            // When the online manager does not implement IOnlineManagerInternal, nothing is
            // downloaded and an empty string is returned.
            if (((IBO)this.mBO).OnlineManager is IOnlineManagerInternal)
            {
                return ((IOnlineManagerInternal)((IBO)this.mBO).OnlineManager).Download(deviceIndex, internalIds, waitUntilFinished, onlyModified, saveAfterRequest, this.mEditDeviceDataSet);
            }

            return error;
        }

        IParameterControl[] IGUIControlList2.ParameterControls
        {
            get
            {
                if (this.mListControl != null && this.mListControl.ParameterControls != null)
                {
                    return this.mListControl.ParameterControls.ToArray();
                }

                return new IParameterControl[0];
            }
        }

        /// <summary>
        /// Invokes the passed delegate handler and blocks the actual thread if necessary.
        /// Coding example: <c>InvokeIfRequired&lt;Boolean&gt;(this.OnStateChange, true);</c>
        /// </summary>
        /// <typeparam name="T">The type of the parameter passed via the delegate handler.</typeparam>
        /// <param name="delegateHandler">The delegate handler.</param>
        /// <param name="parameters">The parameters.</param>
        public Boolean InvokeIfRequired<T>(Action<T> delegateHandler, object[] parameters)
        {
            // Returns true only if the call was sent to the UI thread; with false the caller must
            // run the handler itself.
            if (this.InvokeRequired)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("RemoteGUIControl: InvokeRequired '{0}'", delegateHandler.ToString()));
                this.Invoke(delegateHandler, parameters);
                System.Diagnostics.Debug.WriteLine("RemoteGUIControl: Invoke returned");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Invokes the passed delegate handler and blocks the actual thread if necessary.
        /// Coding example: <c>InvokeIfRequired&lt;Boolean&gt;(this.OnStateChange, true);</c>
        /// </summary>
        /// <typeparam name="T1">The type of the first parameter passed via the delegate handler.</typeparam>
        /// <typeparam name="T2">The type of the second parameter passed via the delegate handler.</typeparam>
        /// <param name="delegateHandler">The delegate handler.</param>
        /// <param name="parameters">The parameters.</param>
        public Boolean InvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, object[] parameters)
        {
            if (this.InvokeRequired)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("RemoteGUIControl: InvokeRequired '{0}'", delegateHandler.ToString()));

                this.Invoke(delegateHandler, parameters);

                System.Diagnostics.Debug.WriteLine("RemoteGUIControl: Invoke returned");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Invokes the delegate handler. If this is not possible the caller will not be blocked.
        /// </summary>
        /// <typeparam name="T">The type of the parameter passed via the delegate handler.</typeparam>
        /// <param name="delegateHandler">The delegate handler.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public Boolean BeginInvokeIfRequired<T>(Action<T> delegateHandler, object[] parameters)
        {
            // Does not wait for the handler, so it may run after this method has returned.
            if (this.InvokeRequired)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("RemoteGUIControl: InvokeRequired '{0}'", delegateHandler.ToString()));
                this.BeginInvoke(delegateHandler, parameters);
                System.Diagnostics.Debug.WriteLine("RemoteGUIControl: BeginInvoke returned");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Invokes the delegate handler. If this is not possible the caller will not be blocked.
        /// </summary>
        /// <typeparam name="T1">The type of the first parameter passed via the delegate handler.</typeparam>
        /// <typeparam name="T2">The type of the second parameter passed via the delegate handler</typeparam>
        /// <param name="delegateHandler">The delegate handler.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public Boolean BeginInvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, object[] parameters)
        {
            if (this.InvokeRequired)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("RemoteGUIControl: \tInvokeRequired '{0}'", delegateHandler.ToString()));
                this.BeginInvoke(delegateHandler, parameters);
                System.Diagnostics.Debug.WriteLine("RemoteGUIControl: \tBeginInvoke returned");
                return true;
            }

            return false;
        }


        /// <summary>
        /// Invokes the passed delegate handler and blocks the actual thread if necessary.
        /// Coding example: <c>InvokeIfRequired(this.OnStateChange);</c>
        /// </summary>
        /// <param name="delegateHandler">The delegate handler.</param>
        public Boolean InvokeIfRequired(Action delegateHandler)
        {
            if (this.InvokeRequired)
            {
                System.Diagnostics.Debug.WriteLine("RemoteGUIControl: InvokeRequired");
                this.Invoke(delegateHandler);
                System.Diagnostics.Debug.WriteLine("RemoteGUIControl: Invoke returned");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Invokes the delegate handler. If this is not possible the caller will not be blocked.
        /// </summary>
        /// <param name="delegateHandler">The delegate handler.</param>
        /// <returns></returns>
        public Boolean BeginInvokeIfRequired(Action delegateHandler)
        {
            if (this.InvokeRequired)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("RemoteGUIControl:BeginInvokeIfRequired \tInvokeRequired '{0}'", delegateHandler.ToString()));
                this.BeginInvoke(delegateHandler);
                System.Diagnostics.Debug.WriteLine("RemoteGUIControl:BeginInvokeIfRequired \tBeginInvoke returned");
                return true;
            }

            return false;
        }
        #endregion public methods
    }
}
