/*
 * Drives node operations on a QuaneVel project (adding a catalogue node, connecting,
 * disconnecting, downloading and uploading). Each operation calls the project's Begin/End pair
 * through PlugInHelper.BeginEndInvokeAsync, then learns the outcome from project, node and kernel
 * error events. One instance shares its state across calls: CurrentProjectAction and ActionNode
 * tell the event handlers which operation and node to match, mProjectActionSucceeded collects the
 * result, and the AutoResetEvent lets a caller block until an event reports completion. Project
 * event handlers are attached in the constructor and removed in Dispose. Node online-state and
 * error handlers are attached only for the span of a connect or disconnect. Every call overwrites
 * the shared state, so one instance tracks one operation at a time.
 */
#pragma warning disable 1591

namespace Quanevel.PlugInHelper
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Diagnostics;
    using PWID.Interfaces;
    using PWID.Enumerations;
    using log4net;
    using PWID.EventArgs;
    using PWUtil5;
    using System.Windows.Forms;
    using Interfaces = PWID.Interfaces;

    /// <summary>
    /// Identifies itself to the kernel as a PluginManager descriptor whose Id is a GUID created per
    /// instance.
    /// </summary>
    public class ProjectActionManager : IDisposable, Interfaces.IQuaneVelDescriptor
    {
        /// <summary>
        /// Starts unsignaled. The download, upload, online-state and error handlers set it;
        /// connect, disconnect and the synchronous upload and download wait on it. A Set that
        /// happens before WaitOne is kept, so the wait still returns at once.
        /// </summary>
        protected readonly AutoResetEvent AutoResetEvent;
        /// <summary>
        /// The node the current operation targets. Check and OnlineStateChanged compare incoming
        /// event ids against it, so events for other nodes are ignored.
        /// </summary>
        protected Interfaces.IQuaneVelProjectNode ActionNode = null;
        /// <summary>
        /// Taken from kernel.Project once in the constructor; all event subscriptions and Begin/End
        /// calls go to this project instance.
        /// </summary>
        protected readonly Interfaces.IQuaneVelProject QuaneVelProject = null;
        protected readonly Interfaces.IQuaneVelKernel QuaneVelKernel = null;
        /// <summary>
        /// Decides how OnlineStateChanged reads a state change; connect, disconnect, add, download
        /// and upload each set it first.
        /// </summary>
        protected ProjectAction CurrentProjectAction = ProjectAction.NoAction;
        protected readonly string UUID = string.Empty;
        /// <summary>
        /// Set by AddErrorEventHandler during a timed connect. ConnectNodeAsync clears it at the
        /// start and reports failure when it is set.
        /// </summary>
        protected bool IsErrorOnConnectNode = false;
        /// <summary>
        /// Becomes true once Check sees a success event for ActionNode's id. It is cleared only
        /// when an operation starts or when OnlineStateChanged sees an unexpected state.
        /// </summary>
        private bool mProjectActionSucceeded = false;

        /// <summary>
        /// Needs a kernel with its Project set. Project events are subscribed right away, so the
        /// instance should be disposed to detach them.
        /// </summary>
        public ProjectActionManager(Interfaces.IQuaneVelKernel quanevelKernel)
        {
            this.QuaneVelKernel = quanevelKernel;
            this.QuaneVelProject = quanevelKernel.Project;
            this.UUID = System.Guid.NewGuid().ToString();
            this.AutoResetEvent = new AutoResetEvent(false);
            this.RegisterQuaneVelProjectEventHandlers();
        }

        #region AsyncMethods

        /// <summary>
        /// Adds catalogue entry dtmCatalogID under parentDTMNode, passing an empty parent id when
        /// the parent is null. It returns the new node with an empty message when the add event
        /// reported success. When the Begin/End call threw, it returns the still-null ActionNode
        /// with a message. Otherwise it returns null.
        /// </summary>
        public async Task<Tuple<Interfaces.IQuaneVelProjectNode, string>> AddDTMNodeAsync(Interfaces.IQuaneVelProjectNode parentDTMNode, string dtmCatalogID)
        {
            this.CurrentProjectAction = ProjectAction.AddNode;
            this.mProjectActionSucceeded = false;
            // ActionNode stays null until AddProjectNodeEventHandler finds the added device node.
            this.ActionNode = null;
            var parentId = "";
            if (parentDTMNode != null)
            {
                parentId = parentDTMNode.Id;
            }

            var actionStarted = true;
            var guid = clsGuid.GetGuid(false);

            try
            {
                // Exceptions from the Begin/End pair are caught and turned into the error tuple;
                // the bool result of the call is not looked at here.
                await PlugInHelper.BeginEndInvokeAsync(
                    (asyncCallback, state) => QuaneVelProject.BeginAddProjectNodeFromCatalogue(guid, parentId, dtmCatalogID, true, asyncCallback, state),
                    (asyncResult) => QuaneVelProject.EndAddProjectNodeFromCatalogue(asyncResult));
            }
            catch (Exception)
            {
                actionStarted = false;
            }

            if (actionStarted)
            {
                // Set by AddProjectNode through AddProjectNodeEvent, only when the added node is a
                // device and the event's success flag is true.
                if (this.mProjectActionSucceeded)
                {
                    var errorMessage = string.Empty;
                    return new Tuple<Interfaces.IQuaneVelProjectNode, string>(ActionNode, errorMessage);
                }                
            }
            else
            {
                var errorMessage = "AddProjectNode(...) couldn't be started";
                return new Tuple<Interfaces.IQuaneVelProjectNode, string>(ActionNode, errorMessage);
            }

            // Reached when the call ran but no success was recorded, e.g. a non-device node was
            // added or the event reported failure.
            return null;
        }

        /// <summary>
        /// Returns true only if the node is online afterwards and no kernel error was recorded. A
        /// node that is not an offline device skips the connect, so an already online device
        /// returns true at once.
        /// </summary>
        public async Task<bool> ConnectNodeAsync(Interfaces.IQuaneVelProjectNode node, bool doWaitForEvent, int? maxWaitTime)
        {
            this.CurrentProjectAction = ProjectAction.ConnectNode;
            this.mProjectActionSucceeded = false;
            this.ActionNode = node;
            this.IsErrorOnConnectNode = false;

            if (node.NodeTyp == QuaneVelEnumProjectNodeTyp.Device && node.OnlineState == QuaneVelEnumNodeOnlineState.Offline)
            {
                // Only the online-state handler sets the AutoResetEvent for a connect, so without
                // doWaitForEvent nothing waits for the connection to settle.
                if (doWaitForEvent)
                {
                    this.RegisterQuaneVelProjectNodeEventHandlers(node);
                }

                // The kernel error handler is watched only when a timeout is given, so an error
                // can end a timed wait early and make the result false.
                if (maxWaitTime.HasValue)
                {
                    this.RegisterQuaneVelErrorEventHandlers();
                }

                // Process id, main window title and managed thread id and name are logged to trace
                // which thread runs each step.
                var currentThreadAndProcessInfos = string.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                    Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);

                PlugInHelper.Logger.Info("QuaneVelProject.BeginEndConnectNode() " + currentThreadAndProcessInfos);

                // When connectStarted is false the method skips the wait and just reads the node's
                // state.
                bool connectStarted = await PlugInHelper.BeginEndInvokeAsync(
                (asyncCallback, state) => QuaneVelProject.BeginConnectNode(clsGuid.GetGuid(false), node.Id, false, true, asyncCallback, state),
                (asyncResult) => QuaneVelProject.EndConnectNode(asyncResult));

                PlugInHelper.Logger.Info(string.Format("QuaneVelProject.BeginEndConnectNode() connectStarted:{0} ", connectStarted));

                if (doWaitForEvent && connectStarted)
                {
                    if (maxWaitTime.HasValue)
                    {
                        // maxWaitTime is in seconds: 30 becomes WaitOne(30000) milliseconds. A
                        // timeout is not reported separately; the node's state at the end decides
                        // the result.
                        this.AutoResetEvent.WaitOne(maxWaitTime.Value * 1000);
                    }
                    else
                    {
                        // Blocks the calling thread until OnlineStateChanged sees a state other
                        // than Bindet for this node.
                        this.AutoResetEvent.WaitOne();
                    }
                }

                PlugInHelper.Logger.Info("QuaneVelProject.BeginEndConnectNode() finished");

                if (doWaitForEvent)
                {
                    this.UnregisterQuaneVelProjectNodeEventHandlers(node);
                }

                // Runs whether or not the error handler was attached, so the handler is detached
                // on every path through this block.
                UnregisterQuaneVelErrorEventHandlers();
                // Clears a signal that arrived after the wait ended, such as an error after the
                // timeout, so it does not release the next wait.
                this.AutoResetEvent.Reset();
            }

            return node.OnlineState == QuaneVelEnumNodeOnlineState.Online && (!this.IsErrorOnConnectNode);
        }

        /// <summary>
        /// Disconnects a device node that is Online or Bindet and returns true when the node ends
        /// up Offline. A node already Offline returns true without any call.
        /// </summary>
        public async Task<bool> DisconnectNodeAsync(Interfaces.IQuaneVelProjectNode node, bool doWaitForEvent)
        {
            this.CurrentProjectAction = ProjectAction.DisconnectNode;
            this.mProjectActionSucceeded = false;
            this.ActionNode = node;

            if (node.NodeTyp == QuaneVelEnumProjectNodeTyp.Device)
            {
                if (node.OnlineState == QuaneVelEnumNodeOnlineState.Online || node.OnlineState == QuaneVelEnumNodeOnlineState.Bindet)
                {
                    if (doWaitForEvent)
                    {
                        this.RegisterQuaneVelProjectNodeEventHandlers(node);
                    }

                    var currentThreadAndProcessInfos = string.Format("Current Process:{0}:{1}; Current Thread:{2}:{3}",
                    Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);

                    PlugInHelper.Logger.Info("QuaneVelProject.BeginEndDisconnectNode() " + currentThreadAndProcessInfos);

                    bool disconnectStarted = await PlugInHelper.BeginEndInvokeAsync(
                    (asyncCallback, state) => QuaneVelProject.BeginDisconnectNode(clsGuid.GetGuid(false), node.Id, true, asyncCallback, state),
                    (asyncResult) => QuaneVelProject.EndDisconnectNode(asyncResult));

                    PlugInHelper.Logger.Info(string.Format("QuaneVelProject.BeginEndDisconnectNode() disconnectStarted:{0} ", disconnectStarted));

                    if (doWaitForEvent && disconnectStarted)
                    {
                        // No timeout here: it blocks until OnlineStateChanged sees a state change
                        // for this node.
                        this.AutoResetEvent.WaitOne();
                    }

                    PlugInHelper.Logger.Info("QuaneVelProject.BeginEndDisconnectNode() finished");

                    if (doWaitForEvent)
                    {
                        this.UnregisterQuaneVelProjectNodeEventHandlers(node);
                    }
                }
            }

            return node.OnlineState == QuaneVelEnumNodeOnlineState.Offline;
        }

        /// <summary>
        /// Only starts the download and returns the Begin/End bool. Non-device nodes return false
        /// without calling the project because &amp;&amp; short-circuits. Completion is signalled
        /// later by DownloadNodeEventHandler, and the success flag is not cleared here.
        /// </summary>
        public async Task<bool> DownloadNodeAsync(Interfaces.IQuaneVelProjectNode node)
        {
            this.CurrentProjectAction = ProjectAction.DownloadNode;
            this.ActionNode = node;
            return node.NodeTyp == QuaneVelEnumProjectNodeTyp.Device && await PlugInHelper.BeginEndInvokeAsync(
                (asyncCallback, state) => QuaneVelProject.BeginDownloadNode(clsGuid.GetGuid(false), node.Id, false, false, asyncCallback, state), 
                (asyncResult) => QuaneVelProject.EndDownloadNode(asyncResult));
        }

        /// <summary>
        /// Same as DownloadNodeAsync for uploads; completion comes through UploadNodeEventHandler.
        /// </summary>
        public async Task<bool> UploadNodeAsync(Interfaces.IQuaneVelProjectNode node)
        {
            this.CurrentProjectAction = ProjectAction.UploadNode;
            this.ActionNode = node;
            return node.NodeTyp == QuaneVelEnumProjectNodeTyp.Device && await PlugInHelper.BeginEndInvokeAsync(
                (asyncCallback, state) => QuaneVelProject.BeginUploadNode(clsGuid.GetGuid(false), node.Id, false,false, asyncCallback, state), 
                (asyncResult) => QuaneVelProject.EndUploadNode(asyncResult));
        }
        #endregion
        #region ProjectActionEvents

        /// <summary>
        /// Goes through AddProjectNode, which looks the node up by id and adopts it as ActionNode
        /// before checking success.
        /// </summary>
        private void AddProjectNodeEventHandler(object sender, PWID.EventArgs.QuaneVelEventActionProjectNodeArgs e)
        {
            this.AddProjectNode(e.ProjectNode.Id, e.Success);
        }


        /// <summary>
        /// Leaving Cancel false lets the project go ahead with the add; the remove and disconnect
        /// validation handlers below do the same.
        /// </summary>
        private void AddProjectNodeValidEventHandler(object sender, PWID.EventArgs.QuaneVelEventCancelBaseArgs e)
        {
            e.Cancel = false;
        }

        private void RemoveProjectNodeValidEventHandler(object sender, PWID.EventArgs.QuaneVelEventCancelProjectNodeArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Only records success and does not set the AutoResetEvent, so connect and disconnect
        /// waits rely on the online-state event.
        /// </summary>
        private void ConnectNodeEventHandler(object sender, PWID.EventArgs.QuaneVelEventActionProjectNodeArgs e)
        {
            this.Check(e.ProjectNode.Id, e.Success);
        }

        private void DisconnectNodeEventHandler(object sender, PWID.EventArgs.QuaneVelEventActionProjectNodeArgs e)
        {
            this.Check(e.ProjectNode.Id, e.Success);
        }

        private void DisconnectProjectNodeValidEventHandler(object sender, PWID.EventArgs.QuaneVelEventCancelProjectNodeArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Records the outcome before Set, so the thread released in DownloadNodeSynchronously
        /// reads the updated flag.
        /// </summary>
        private void DownloadNodeEventHandler(object sender, PWID.EventArgs.QuaneVelEventActionProjectNodeArgs e)
        {
            this.Check(e.ProjectNode.Id, e.Success);
            this.AutoResetEvent.Set();
        }

        private void UploadNodeEventHandler(object sender, PWID.EventArgs.QuaneVelEventActionProjectNodeArgs e)
        {
            this.Check(e.ProjectNode.Id, e.Success);
            this.AutoResetEvent.Set();
        }

        /// <summary>
        /// The sender is cast to IQuaneVelProjectNode, so this handler must only be attached to a
        /// node's OnlineStateEvent.
        /// </summary>
        private void OnlineStateChangedEventHandler(object sender, QuaneVelEventBaseArgs e)
        {
            var currentThreadAndProcessInfos = string.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                    Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);

            PlugInHelper.Logger.Info("OnlineStateChanged event fired and handled " + currentThreadAndProcessInfos);

            var projectNode = (Interfaces.IQuaneVelProjectNode)sender;

            this.OnlineStateChanged(projectNode.Id, projectNode.OnlineState);
        }

        /// <summary>
        /// Any error reported by the kernel's error handler while attached counts as a connect
        /// failure, whichever node it concerns, and wakes the waiting connect.
        /// </summary>
        private void AddErrorEventHandler(object sender, QuaneVelEventBaseArgs e)
        {
            var currentThreadAndProcessInfos = string.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                    Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);

            PlugInHelper.Logger.Info("AddErrorEventHandler reached " + currentThreadAndProcessInfos);

            this.IsErrorOnConnectNode = true;
            this.AutoResetEvent.Set();
        }

        #endregion
        
        #region Registration/Unregistration Methods

        private void RegisterQuaneVelProjectEventHandlers()
        {
            this.QuaneVelProject.AddProjectNodeEvent += AddProjectNodeEventHandler;
            this.QuaneVelProject.AddProjectNodeValidEvent += AddProjectNodeValidEventHandler;
            this.QuaneVelProject.RemoveProjectNodeValidEvent += RemoveProjectNodeValidEventHandler;

            this.QuaneVelProject.ConnectNodeEvent += ConnectNodeEventHandler;
            this.QuaneVelProject.DisconnectNodeEvent += DisconnectNodeEventHandler;


            this.QuaneVelProject.DisconnectProjectNodeValidEvent += DisconnectProjectNodeValidEventHandler;
            this.QuaneVelProject.DownloadNodeEvent += DownloadNodeEventHandler;
            this.QuaneVelProject.UploadNodeEvent += UploadNodeEventHandler;
        }

        /// <summary>
        /// Attached per call for the target node only; the matching unregister must be given the
        /// same node.
        /// </summary>
        private void RegisterQuaneVelProjectNodeEventHandlers(Interfaces.IQuaneVelProjectNode quanevelProjectNode)
        {
            var currentThreadAndProcessInfos = string.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                    Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);

            PlugInHelper.Logger.Info("RegisterQuaneVelProjectNodeEventHandlers " + currentThreadAndProcessInfos);

            quanevelProjectNode.OnlineStateEvent += OnlineStateChangedEventHandler;
        }

        private void UnregisterQuaneVelProjectNodeEventHandlers(Interfaces.IQuaneVelProjectNode quanevelProjectNode)
        {
            var currentThreadAndProcessInfos = string.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                   Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);

            PlugInHelper.Logger.Info("UnregisterQuaneVelProjectNodeEventHandlers " + currentThreadAndProcessInfos);

            quanevelProjectNode.OnlineStateEvent -= OnlineStateChangedEventHandler;
        }

        #endregion

        #region Destruction Methods

        /// <summary>
        /// Detaches every handler the constructor attached. It then looks for a project node whose
        /// Id equals this manager's own descriptor Id (its GUID) and detaches the online-state
        /// handler from that node if one exists.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            this.QuaneVelProject.AddProjectNodeEvent -= AddProjectNodeEventHandler;
            this.QuaneVelProject.AddProjectNodeValidEvent -= AddProjectNodeValidEventHandler;
            this.QuaneVelProject.RemoveProjectNodeValidEvent -= RemoveProjectNodeValidEventHandler;

            this.QuaneVelProject.ConnectNodeEvent -= ConnectNodeEventHandler;
            this.QuaneVelProject.DisconnectNodeEvent -= DisconnectNodeEventHandler;

            this.QuaneVelProject.DisconnectProjectNodeValidEvent -= DisconnectProjectNodeValidEventHandler;
            this.QuaneVelProject.DownloadNodeEvent -= DownloadNodeEventHandler;
            this.QuaneVelProject.UploadNodeEvent -= UploadNodeEventHandler;

            // The cast is needed because Id is implemented explicitly.
            var projectNode = this.QuaneVelProject.Collection.FirstOrDefault(x => x.Id == ((Interfaces.IQuaneVelDescriptor)this).Id);

            if (projectNode != null)
            {
                projectNode.OnlineStateEvent -= this.OnlineStateChangedEventHandler;
            }
        }

        private void RegisterQuaneVelErrorEventHandlers()
        {
            var currentThreadAndProcessInfos = string.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                    Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);

            PlugInHelper.Logger.Info("Register AddErrorEventHandler " + currentThreadAndProcessInfos);

            QuaneVelKernel.ErrorHandler.AddEvent += AddErrorEventHandler;
        }

        private void UnregisterQuaneVelErrorEventHandlers()
        {
            var currentThreadAndProcessInfos = string.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                    Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);

            PlugInHelper.Logger.Info("Unregister AddErrorEventHandler " + currentThreadAndProcessInfos);

            QuaneVelKernel.ErrorHandler.AddEvent -= AddErrorEventHandler;
        }

        /// <summary>
        /// Explicit implementation, so Dispose is reached through an IDisposable reference or a
        /// using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.UnregisterEventHandlers();
            this.UnregisterQuaneVelErrorEventHandlers();
        }
        #endregion

        #region PWID.Interfaces.IQuaneVelDescriptor Member

        /// <summary>
        /// Returns the per-instance GUID string created in the constructor.
        /// </summary>
        string PWID.Interfaces.IQuaneVelDescriptor.Id
        {
            get { return UUID; }
        }

        QuaneVelEnumObjectTyp PWID.Interfaces.IQuaneVelDescriptor.ObjectTyp
        {
            get { return QuaneVelEnumObjectTyp.PluginManager; }
        }

        string PWID.Interfaces.IQuaneVelDescriptor.Version
        {
            get { return "1.0"; }
        }

        #endregion

        /// <summary>
        /// Only a device node becomes ActionNode. Adding any other type leaves ActionNode and the
        /// flag untouched, so AddDTMNodeAsync returns null for it.
        /// </summary>
        void AddProjectNode(string id, bool success)
        {
            var node = this.GetProjectNode(id);
            if (node != null && node.NodeTyp == QuaneVelEnumProjectNodeTyp.Device)
            {
                this.ActionNode = node;
                this.Check(id, success);
            }
        }

        /// <summary>
        /// Only ever raises the flag and never clears it. Ids are compared case-sensitively here,
        /// unlike GetProjectNode. While ActionNode is null nothing is recorded.
        /// </summary>
        void Check(string id, bool success)
        {
            if (this.ActionNode != null)
            {
                var actionNodeId = this.ActionNode.Id;
                if (id.Equals(actionNodeId) && success)
                {
                    this.mProjectActionSucceeded = true;
                }
            }
        }

        /// <summary>
        /// Scans the collection with a 1-based counter and a 0-based index and skips null entries.
        /// It returns the first case-insensitive id match, so "ab" finds "AB", or null when none
        /// matches.
        /// </summary>
        Interfaces.IQuaneVelProjectNode GetProjectNode(string id)
        {
            for (int i = 1; i <= this.QuaneVelProject.Collection.Count; i++)
            {
                var projectNode = this.QuaneVelProject.Collection[i - 1];

                if (projectNode != null)
                {
                    var projectNodeId = projectNode.Id;
                    if (String.Compare(id, projectNodeId, true) == 0)
                    {
                        return projectNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Acts only when the changed node is ActionNode and a device. During a connect, Bindet is
        /// passed over and the wait continues; Online keeps the flag as Check left it; any other
        /// state clears it. During a disconnect, Offline keeps the flag and anything else clears
        /// it. Each handled case wakes the waiter, and other actions ignore the change.
        /// </summary>
        void OnlineStateChanged(string descriptorId, PWID.Enumerations.QuaneVelEnumNodeOnlineState state)
        {
            var id = this.ActionNode.Id;
            var nodeTyp = this.ActionNode.NodeTyp;
            if (this.ActionNode != null && id.Equals(descriptorId) && nodeTyp == QuaneVelEnumProjectNodeTyp.Device)
            {
                if (this.CurrentProjectAction == ProjectAction.ConnectNode)
                {
                    if (state == QuaneVelEnumNodeOnlineState.Bindet)
                    {
                        //skip event and wait for next (URL cannot be accesssed, at that time
                        //node.OnlineState goes to 'Bindet', than 'Online')
                    }
                    else if (state == QuaneVelEnumNodeOnlineState.Online)
                    {
                        this.mProjectActionSucceeded = this.mProjectActionSucceeded;
                        this.AutoResetEvent.Set();
                    }
                    else
                    {
                        this.mProjectActionSucceeded = false;
                        this.AutoResetEvent.Set();
                    }
                }
                else if (this.CurrentProjectAction == ProjectAction.DisconnectNode)
                {
                    if (state == QuaneVelEnumNodeOnlineState.Offline)
                    {
                        this.mProjectActionSucceeded = this.mProjectActionSucceeded;
                        this.AutoResetEvent.Set();
                    }
                    else
                    {
                        this.mProjectActionSucceeded = false;
                        this.AutoResetEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Blocks twice: .Result waits for the Begin/End call, then WaitOne waits for
        /// UploadNodeEventHandler. It returns false without waiting when the node is not a device
        /// or the call returned false.
        /// </summary>
        public bool UploadNodeSynchronously(IQuaneVelProjectNode projectNode)
        {
            // Cleared here because UploadNodeAsync does not clear it; a success left over from an
            // earlier operation would otherwise be returned.
            this.mProjectActionSucceeded = false;
            if (this.UploadNodeAsync(projectNode).Result)
            {
                this.AutoResetEvent.WaitOne();
                return this.mProjectActionSucceeded;
            }
            return false;
        }

        /// <summary>
        /// Same pattern as UploadNodeSynchronously; the wait is released by
        /// DownloadNodeEventHandler.
        /// </summary>
        public bool DownloadNodeSynchronously(IQuaneVelProjectNode projectNode)
        {
            this.mProjectActionSucceeded = false;
            if (this.DownloadNodeAsync(projectNode).Result)
            {
                this.AutoResetEvent.WaitOne();
                return this.mProjectActionSucceeded;
            }
            return false;
        }
    }

    /// <summary>
    /// Stored in CurrentProjectAction. NoAction is the value before any operation, and only
    /// ConnectNode and DisconnectNode change how online-state events are handled.
    /// </summary>
    public enum ProjectAction
    {
        AddNode,
        ConnectNode,
        DisconnectNode,
        DownloadNode,
        UploadNode,
        NoAction
    }
}
