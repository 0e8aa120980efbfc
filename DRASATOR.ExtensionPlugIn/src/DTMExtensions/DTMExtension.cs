/*
 * Links one project node to the extension callback interfaces and to the COM-visible callback
 * interface, forwarding each call to the UI kernel, the kernel's project or the node itself.
 * Connect walks upward from the node and connects its ancestors top-down, and Disconnect
 * disconnects the node and its descendants. The progress window is asynchronous in stages:
 * ShowProgressWindow marshals the show call to the GUI thread, and LoadedEventHandler later stores
 * the window. Until that handler has run, or after UnloadEventHandler has cleared the window,
 * progress and close calls return without doing anything. Most COM members forward to the
 * versioned interface members, and Dispose releases the cached object pointer and unhooks the
 * window handlers.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Jigfdt.Fdt100;
using DRASATOR.ExtensionPlugIn.AutomaticScan;
using DRASATOR.ExtensionPlugIn.ComInterfaces.Helper;
using Quanevel.PlugInHelper;
using PWID.EventArgs;
using PWID.Interfaces;
using PWUtil5;
using DRASATOR.IDTMLib.DTMExtension;

namespace DRASATOR.ExtensionPlugIn.DTMExtensions
{
    public partial class DTMExtension : IExtensionPlugInCallback, IExtensionPlugInCallback2, IExtensionPlugInCallback3,
        IExtensionPlugInCallback4, IExtensionPlugInCallback5, IExtensionPlugInCallback6,
        ComInterfaces.IExtensionPlugInCallback, IQuaneVelDescriptor, IDisposable
    {
        #region Private Members
        /// <summary>
        /// Matches the signature of ShowProgressAsync so it can be passed to BeginInvoke as a
        /// Delegate with its argument in an object array.
        /// </summary>
        private delegate Task ShowProgressDelegate(string ioTransfer);

        private readonly IQuaneVelProjectNode mProjectNode;                     

        private readonly IQuaneVelProject mQuanevelProject;

        private readonly IQuaneVelKernel mKernel;

        private readonly IQuaneVelUIKernel mQuaneVelUIKernel;

        private readonly IQuaneVelAddinKernel mAddinKernel;

        /// <summary>
        /// Holds the live progress window, set in LoadedEventHandler and cleared in
        /// UnloadEventHandler; null means progress and close requests do nothing.
        /// </summary>
        private IQuaneVelWindow mQuanevelProgressWindow;

        private readonly ISynchronizeInvoke mInvokeComponent;        

        /// <summary>
        /// Caption prefix saved by ShowProgressAsync and reused by each PerformProgressValueAsync
        /// call.
        /// </summary>
        private string mIOTransfer;

        /// <summary>
        /// Cached result of GetObjectPointerAsync; when non-null, Dispose asks the node to release
        /// it.
        /// </summary>
        private object mObjectPointer;

        /// <summary>
        /// Makes Dispose(bool) do its work only once.
        /// </summary>
        private bool mDisposed;
        #endregion

        #region Constructors

        /// <summary>
        /// RegisterWindowEventHandlers only uses mQuaneVelUIKernel, so it must stay after that
        /// assignment.
        /// </summary>
        public DTMExtension(IQuaneVelAddinKernel addinKernel, IQuaneVelUIKernel quanevelUIKernel, IQuaneVelProjectNode projectNode, ISynchronizeInvoke invokeComponent)
        {
            mAddinKernel = addinKernel;
            mInvokeComponent = invokeComponent;
            mQuaneVelUIKernel = quanevelUIKernel;
            RegisterWindowEventHandlers();
            
            // mKernel and mQuanevelProject are taken from the UI kernel, not passed in, and every
            // project, connect and action-manager call uses them.
            mKernel = mQuaneVelUIKernel.QuaneVelKernel;
            mQuanevelProject = mKernel.Project;
            mProjectNode = projectNode;
        }

        #endregion

        /// <summary>
        /// Passes false so the finalizer only marks the object disposed and skips releasing the
        /// pointer and removing handlers, which touch other managed objects.
        /// </summary>
        ~DTMExtension()
        {
            Dispose(false);
        }

        #region IExtensionPlugInCallback3

        public IDtm Dtm
        {
            get
            {
                // Fetches lazily on first use and blocks on the async call; if the fetch returns
                // null, the next access tries again.
                if (mObjectPointer == null)
                {
                    mObjectPointer = mProjectNode.GetObjectPointerAsync().GetAwaiter().GetResult();
                }

                // Yields null when the pointer is not an IDtm.
                return mObjectPointer as IDtm;
            }
        }

        public string SystemTag => mProjectNode.Id;

        #region Threading Logic for Progress Dialog

        private async Task ShowProgressAsync(string ioTransfer)
        {
            // Stored before the window is requested so that captions written once it loads carry
            // this prefix.
            mIOTransfer = ioTransfer;

            // Passes LoadedEventHandler to the show call, so the window reference is captured only
            // once it has loaded, not when this task completes.
            await Quanevel.PlugInHelper.PlugInHelper.BeginEndInvokeAsync(
                (asyncCallback, state) => mQuaneVelUIKernel.BeginShowProgressWindow(clsGuid.GetGuid(), this, ioTransfer, LoadedEventHandler, asyncCallback, state), 
                (asyncResult) => mQuaneVelUIKernel.EndShowProgressWindow(asyncResult));
        }

        public event ProgressWindowShownDelegate ProgressWindowShownEvent;

        /// <summary>
        /// Raised from LoadedEventHandler and from the COM interface, so subscribers learn that the
        /// window can now take progress values.
        /// </summary>
        public void RaiseProgressWindowShownEvent()
        {
            OnProgressWindowShown();
        }

        protected virtual void OnProgressWindowShown()
        {
            ProgressWindowShownEvent?.Invoke();
        }

        private async Task CloseQuanevelProgressWindowAsync()
        {
            // Returns quietly when no window has loaded yet or it has already unloaded.
            if (mQuanevelProgressWindow == null)
                return;

            await Quanevel.PlugInHelper.PlugInHelper.BeginEndInvokeAsync(
                (asyncCallback, state) => mQuanevelProgressWindow.BeginUnload(clsGuid.GetGuid(), asyncCallback, state),
                (asyncResult) => mQuanevelProgressWindow.EndUnload(asyncResult));
        }

        /// <summary>
        /// Sets the caption first and then the progress bar, each through its own Begin/End pair.
        /// </summary>
        private async Task PerformProgressValueAsync(float progressPercentage, string stateText)
        {
            if (mQuanevelProgressWindow == null)
                return;

            // For example, mIOTransfer "Upload" and 42.6 give the caption "Upload: 43 %", since
            // the "0" format rounds to a whole number.
            await Quanevel.PlugInHelper.PlugInHelper.BeginEndInvokeAsync(
                (asyncCallback, state) => mQuanevelProgressWindow.BeginSetCaption(clsGuid.GetGuid(), mIOTransfer + ": " + progressPercentage.ToString("0") + @" %", asyncCallback, state),
                (asyncResult) => mQuanevelProgressWindow.EndSetCaption(asyncResult));

            await Quanevel.PlugInHelper.PlugInHelper.BeginEndInvokeAsync(
                (asyncCallback, state) => mQuanevelProgressWindow.BeginProgress(progressPercentage, stateText, asyncCallback, state),
                (asyncResult) =>
                {
                    // Returning true after EndProgress gives BeginEndInvokeAsync a result to
                    // produce.
                    mQuanevelProgressWindow.EndProgress(asyncResult);
                    return true;
                });
        }

        private void RegisterWindowEventHandlers()
        {
            // Picks the first window whose Id equals this object's Id; when none matches, no
            // handlers are attached.
            var window = mQuaneVelUIKernel.WindowCollection.FirstOrDefault(x => x.Id == Id);
            
            if (window != null)
            {
                window.LoadedEvent += LoadedEventHandler;
                window.UnloadEvent += UnloadEventHandler;
                window.UnloadValidEvent += UnloadValidEventHandler;
            }
        }

        private void UnregisterWindowEventHandlers()
        {
            // Uses the same Id lookup as registration, so it detaches from the same window.
            var window = mQuaneVelUIKernel.WindowCollection.FirstOrDefault(x => x.Id == Id);

            if (window != null)
            {
                window.LoadedEvent -= LoadedEventHandler;
                window.UnloadEvent -= UnloadEventHandler;
                window.UnloadValidEvent -= UnloadValidEventHandler;
            }
        }

        #endregion

        bool IExtensionPlugInCallback.Connect()
        {
            var isSuccessful = true;

            var nodeIdList = new StringCollection();

            var currentNode = mProjectNode;
            // Climbs through the first parent at each level until a node has no parents, so only
            // one path to the top is followed.
            while (currentNode != null)
            {
                var currentNodeTyp = currentNode.NodeTyp;
                // Only Node-typed entries with a descriptor and a non-empty Id are collected;
                // other levels are passed through.
                if (currentNodeTyp == PWID.Enumerations.QuaneVelEnumProjectNodeTyp.Node)
                {
                    var nodeDescriptor = currentNode as IQuaneVelDescriptor;

                    if (nodeDescriptor != null)
                    {
                        var nodeId = nodeDescriptor.Id;

                        if (nodeId.Length > 0)
                        {
                            nodeIdList.Add(nodeId);
                        }
                    }
                }

                currentNode = currentNode.Parents.FirstOrDefault();
            }

            if (nodeIdList.Count == 0)
            {
                // With no usable node Ids, nothing is connected and the call reports failure.
                isSuccessful = false;
            }
            else
            {
                // Runs backwards because the list was filled from this node upward. For example,
                // this node C under B under root A gives [C, B, A], so A, B and C are connected in
                // that order.
                for (var i = nodeIdList.Count - 1; i >= 0; i--)
                {
                    var nodeId = nodeIdList[i];

                    var result = Quanevel.PlugInHelper.PlugInHelper.BeginEndInvokeAsync(
                        (asyncCallback, state) => mQuanevelProject.BeginConnectNode(clsGuid.GetGuid(), nodeId, false, false,
                        asyncCallback, state),
                        (asyncResult) => mQuanevelProject.EndConnectNode(asyncResult));

                    // Blocks on each task in turn; &= keeps going after a failure, so every node
                    // is tried and any single failure makes the result false.
                    isSuccessful &= result.Result;
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// Collects depth-first with the parent before its children, and includes the starting node
        /// only if it is Node-typed. A non-Node entry is left out, but its children are still
        /// searched.
        /// </summary>
        private static IEnumerable<IQuaneVelProjectNode> GetChildProjectNodes(IQuaneVelProjectNode currentProjectNode)
        {
            var list = new List<IQuaneVelProjectNode>();

            if (currentProjectNode.NodeTyp == PWID.Enumerations.QuaneVelEnumProjectNodeTyp.Node)
            {
                list.Add(currentProjectNode);
            }

            if (currentProjectNode.Children.Any())
            {
                foreach (var child in currentProjectNode.Children)
                {
                    list.AddRange(GetChildProjectNodes(child));
                }
            }

            return list;
        }

        bool IExtensionPlugInCallback.Disconnect()
        {
            var isSuccessful = true;

            // The list is in parent-first order, so ancestors are disconnected before their
            // descendants.
            var projectNodes = GetChildProjectNodes(mProjectNode).ToList();

            if (projectNodes.Any())
            {
                foreach (var child in projectNodes)
                {
                    // Each disconnect is awaited by blocking; every node is tried even after a
                    // failure.
                    isSuccessful &= Quanevel.PlugInHelper.PlugInHelper.DisconnectAsync(mKernel, child).Result;
                }
            }
            else
            {
                // No Node-typed entries in the subtree counts as failure.
                isSuccessful = false;
            }

            return isSuccessful;
        }

        IProject IExtensionPlugInCallback2.OpenProject(string projectFile)
        {
            // Blocks the caller until the project is opened and wrapped.
            return OpenProjectAsync(projectFile).Result;
        }

        IProject IExtensionPlugInCallback2.NewProject(string projectFile)
        {
            return NewProjectAsync(projectFile).Result;
        }

        IProject IExtensionPlugInCallback2.LoadedProject()
        {
            return GetLoadedProject();
        }

        /// <summary>
        /// Queues ShowProgressAsync on the GUI thread and returns at once; the window can be used
        /// only after LoadedEventHandler runs.
        /// </summary>
        void IExtensionPlugInCallback3.ShowProgressWindow(string ioTransfer)
        {
            (mQuaneVelUIKernel as IQuaneVelGUIThreadInvoker).BeginInvoke(new ShowProgressDelegate(ShowProgressAsync), new object[] { ioTransfer });                       
        }

        /// <summary>
        /// Async void, so the caller does not wait for the close; unlike the COM variant, no
        /// exceptions are caught and logged here.
        /// </summary>
        async void IExtensionPlugInCallback3.CloseProgressWindow()
        {
            await CloseQuanevelProgressWindowAsync();
        }

        async void IExtensionPlugInCallback3.PerformProgressValue(float value, string state)
        {
            await PerformProgressValueAsync(value, state);
        }

        public bool SaveProject(string projectFile)
        {
            // Saves through a new wrapper over the kernel, the same kind of object LoadedProject
            // returns.
            return ((IProject)new DTMExtensionProject(mKernel)).Save(projectFile);
        }

        public bool IsLoadedInQuanevelDirectMode
        {
            get
            {
                // True only when the add-in kernel is an AddInBase started in Direct mode; any
                // other kernel type gives false.
                var addinBase = mAddinKernel as AddInBase;
                if (addinBase != null && addinBase.QuanevelMode == QuanevelStartMode.Direct)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion
        bool IExtensionPlugInCallback5.UploadSynchronously()
        {
            // The action manager is created per call and disposed as soon as the transfer returns.
            using (var actionManager = new ProjectActionManager(mKernel))
            {
                return actionManager.UploadNodeSynchronously(mProjectNode);
            }
        }

        bool IExtensionPlugInCallback5.DownloadSynchronously()
        {
            using (var actionManager = new ProjectActionManager(mKernel))
            {
                return actionManager.DownloadNodeSynchronously(mProjectNode);
            }
        }

        void IExtensionPlugInCallback5.SetFdtContainerObject(IFdtContainer fdtContainer)
        {
            // Only stores the container; other code reads it through FdtContainerObject.
            FdtContainerObject = fdtContainer;
        }

        public IFdtContainer FdtContainerObject { get; private set; }

        bool IExtensionPlugInCallback6.IsDtmOnline
        {
            // False when there is no node; only the Connected state counts as online.
            get { return mProjectNode != null && (mProjectNode.OnlineState == PWID.Enumerations.QuaneVelEnumNodeOnlineState.Connected); }
        }

        #region IExtensionPlugInCallback (ComInterface)

        bool ComInterfaces.IExtensionPlugInCallback.Connect()
        {
            return ((IExtensionPlugInCallback)this).Connect();
        }

        bool ComInterfaces.IExtensionPlugInCallback.Disconnect()
        {
            return ((IExtensionPlugInCallback)this).Disconnect();
        }

        ComInterfaces.IProject ComInterfaces.IExtensionPlugInCallback.OpenProject(string projectFile)
        {
            // Uses the same open helper as the versioned interface but returns the COM project
            // interface.
            return OpenProjectAsync(projectFile).Result;
        }

        ComInterfaces.IProject ComInterfaces.IExtensionPlugInCallback.NewProject(string projectFile)
        {
            return NewProjectAsync(projectFile).Result;
        }

        ComInterfaces.IProject ComInterfaces.IExtensionPlugInCallback.LoadedProject()
        {
            return GetLoadedProject();
        }

        bool ComInterfaces.IExtensionPlugInCallback.SaveProject(string projectFile)
        {
            // Saves through SaveByName on the COM project interface instead of Save.
            return ((ComInterfaces.IProject)new DTMExtensionProject(mKernel)).SaveByName(projectFile);
        }

        void ComInterfaces.IExtensionPlugInCallback.ShowProgressWindow(string ioTransfer)
        {
            ((IExtensionPlugInCallback3)this).ShowProgressWindow(ioTransfer);
        }

        async void ComInterfaces.IExtensionPlugInCallback.PerformProgressValue(double value, string state)
        {
            try
            {
                // The double is narrowed to float, and because the method is async void, any error
                // is logged rather than passed to the caller.
                await PerformProgressValueAsync((float) value, state);
            }
            catch (Exception e)
            {
                PlugInHelper.Logger.Error(e.ToString());
            }
        }

        void ComInterfaces.IExtensionPlugInCallback.RaiseProgressWindowShownEvent()
        {
            RaiseProgressWindowShownEvent();
        }

        async void ComInterfaces.IExtensionPlugInCallback.CloseProgressWindow()
        {
            try
            {
                // As with progress values, errors from unloading the window are logged instead of
                // reaching the COM caller.
                await CloseQuanevelProgressWindowAsync();
            }
            catch (Exception e)
            {
                PlugInHelper.Logger.Error(e.ToString());
            }
        }

        bool ComInterfaces.IExtensionPlugInCallback.UploadSynchronously()
        {
            return ((IExtensionPlugInCallback5)this).UploadSynchronously();
        }

        bool ComInterfaces.IExtensionPlugInCallback.DownloadSynchronously()
        {
            return ((IExtensionPlugInCallback5)this).DownloadSynchronously();
        }
        
        bool ComInterfaces.IExtensionPlugInCallback.IsLoadedInQuaneVelDirectMode
        {
            get { return IsLoadedInQuanevelDirectMode; }
        }

        bool ComInterfaces.IExtensionPlugInCallback.IsDtmOnline
        {
            get { return ((IExtensionPlugInCallback6)this).IsDtmOnline; }
        }

        #endregion

        #region IQuanevelDescriptor

        public string Id { get; private set; }

        public string Version { get; private set; }

        public PWID.Enumerations.QuaneVelEnumObjectTyp ObjectTyp { get; private set; }

        #endregion

        #region Event Handling

        private void UnloadValidEventHandler(object sender, QuaneVelEventCancelBaseArgs e)
        {
            // Always allows the window to unload.
            e.Cancel = false;
        }

        private void UnloadEventHandler(object sender, QuaneVelEventActionBaseArgs e)
        {
            // After this, progress and close calls do nothing until a new window loads.
            mQuanevelProgressWindow = null;
        }

        private void LoadedEventHandler(object sender, QuaneVelEventBaseArgs e)
        {
            // The sender is the window created by BeginShowProgressWindow, which received this
            // handler as its loaded callback.
            mQuanevelProgressWindow = (IQuaneVelWindow) sender;
            // The window exists only from here on, so its unload handlers are attached here.
            mQuanevelProgressWindow.UnloadEvent += UnloadEventHandler;
            mQuanevelProgressWindow.UnloadValidEvent += UnloadValidEventHandler;

            // Signals subscribers only after the window is stored, so they can send progress
            // values straight away.
            RaiseProgressWindowShownEvent();
        }

        private async Task<DTMExtensionProject> OpenProjectAsync(string projectFile)
        {
            // The project is opened in the kernel first; the returned wrapper only refers to it
            // through the kernel and file path.
            await Quanevel.PlugInHelper.PlugInHelper.OpenQuaneVelProjectAsync(projectFile, mKernel, mInvokeComponent);
            return new DTMExtensionProject(mKernel, projectFile);
        }

        private async Task<DTMExtensionProject> NewProjectAsync(string projectFile)
        {
            await Quanevel.PlugInHelper.PlugInHelper.CreateQuaneVelProjectAsync(projectFile, mKernel, mInvokeComponent);
            return new DTMExtensionProject(mKernel, projectFile);
        }

        private DTMExtensionProject GetLoadedProject()
        {
            // Wraps whatever project the kernel currently holds, without a file path.
            return new DTMExtensionProject(mKernel);
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Later calls, including the finalizer after an explicit Dispose, do nothing.
            if (mDisposed)
                return;

            if (disposing)
            {
                // The release task is not awaited, so Dispose returns without waiting for the
                // release to finish.
                if (mObjectPointer != null)
                    mProjectNode.ReleaseObjectPointerAsync();

                // Removes the handlers attached in the constructor, using the same window lookup
                // by Id.
                UnregisterWindowEventHandlers();
            }

            mDisposed = true;
        }
        #endregion

        public void CloseOpenQuaneVelMenu()
        {
            // Closes the menu by sending a simulated mouse click to this process's main window
            // handle, not by calling any menu API.
            NativeMethods.TriggerMouseClick(Process.GetCurrentProcess().MainWindowHandle);
        }
    }
}
