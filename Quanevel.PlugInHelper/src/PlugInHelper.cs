/*
 * Wraps calls into a QuaneVel kernel and project for plug-ins: opening and creating projects,
 * looking up catalogue entries, and adding, connecting, disconnecting and removing DTM nodes. It
 * also walks the node tree. Calls tied to an ISynchronizeInvoke component first check
 * InvokeRequired and re-invoke themselves on the owning thread, then run the kernel's Begin/End
 * pair through BeginEndInvokeAsync. That helper turns the pair into a Task, logs any exception
 * through the shared Logger and yields the result type's default, so a failed step shows up as
 * false or null rather than as an exception. ClearProjectAsync combines GetRootNodes,
 * GetChildDTMNodesLowestFirst, DisconnectAsync and the remove call to empty a project deepest node
 * first, and node operations beyond tree walks go to a ProjectActionManager created and disposed
 * per call.
 */
using System;
using System.Collections;
using PWID.Interfaces;
using PWID.Classes;
using PWID.Enumerations;
using PWUtil5;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using Jigfdt.Fdt100;

namespace Quanevel.PlugInHelper
{
    public static class PlugInHelper
    {
		/// <summary>
		/// Shared by the helpers for logging; it starts as the named log4net logger and can be
		/// replaced through Logger.
		/// </summary>
		private static ILog mLogger = LogManager.GetLogger("PluginHelper");
		public static ILog Logger
        {
            get
            {
                return mLogger;
            }
            set
            {
                // Null is rejected so the helpers can log without null checks; the field stays
                // non-null after every successful set.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                mLogger = value;
            }
        }

        /// <summary>
        /// Returns true when the kernel reports the project opened. Off the owning thread, Invoke
        /// synchronously runs this same method on that thread and hands back the Task it started,
        /// which is then awaited here. On the owning thread the BeginOpenProject/EndOpenProject
        /// pair runs through BeginEndInvokeAsync, so an exception in either is logged and the
        /// result is false.
        /// </summary>
        public static async Task<bool> OpenQuaneVelProjectAsync(string projectFile, IQuaneVelKernel kernel, ISynchronizeInvoke invokeComponent)
        {
            if (invokeComponent.InvokeRequired)
            {
                var result =
                    invokeComponent.Invoke(
                        new NewOpenProjectDelegate(OpenQuaneVelProjectAsync),
                        new object[]
                        {
                            projectFile,
                            kernel,
                            invokeComponent
                        });

                return await (Task<bool>)result;
            }
            else
            {
                var result =
                    await
                        BeginEndInvokeAsync(
                            (asyncCallback, state) =>
                            {
                                // An id from clsGuid.GetGuid(false) is passed with the
                                // RedundantDoNotSave save mode; asyncCallback and state are
                                // supplied by Task.Factory.FromAsync inside BeginEndInvokeAsync,
                                // which calls EndOpenProject once the callback fires.
                                return kernel.Action.BeginOpenProject(
                                    clsGuid.GetGuid(false),
                                    projectFile,
                                    QuaneVelEnumSaveMode.RedundantDoNotSave,
                                    asyncCallback,
                                    state);
                            },
                            asyncResult =>
                            {
                                return kernel.Action.EndOpenProject(asyncResult);
                            });

                return result;
            }
        }

        /// <summary>
        /// Reads kernel.Project on the component's thread; Invoke blocks the caller until that
        /// thread has run the delegate, and its object result is cast back to IQuaneVelProject.
        /// </summary>
        public static IQuaneVelProject GetQuanevelProject(IQuaneVelKernel kernel, ISynchronizeInvoke invokeComponent)
        {
            if (invokeComponent.InvokeRequired)
            {
                var result =
                    invokeComponent.Invoke(
                        new LoadedProjectDelegate(GetQuanevelProject),
                        new object[]
                        {
                            kernel,
                            invokeComponent
                        });

                return (IQuaneVelProject)result;
            }
            else
            {
                return kernel.Project;
            }
        }

        /// <summary>
        /// Same marshalling and error handling as OpenQuaneVelProjectAsync, but runs the kernel's
        /// BeginNewProject/EndNewProject pair, so a failure also ends as false.
        /// </summary>
        public static async Task<bool> CreateQuaneVelProjectAsync(string projectFile, IQuaneVelKernel kernel, ISynchronizeInvoke invokeComponent)
        {
            if (invokeComponent.InvokeRequired)
            {
                var result =
                    invokeComponent.Invoke(
                        new NewOpenProjectDelegate(CreateQuaneVelProjectAsync),
                        new object[]
                        {
                            projectFile,
                            kernel,
                            invokeComponent
                        });

                return await (Task<bool>)result;
            }
            else
            {
                var result =
                    await
                        BeginEndInvokeAsync(
                            (asyncCallback, state) =>
                            {
                                return kernel.Action.BeginNewProject(
                                    clsGuid.GetGuid(false),
                                    projectFile,
                                    QuaneVelEnumSaveMode.RedundantDoNotSave,
                                    asyncCallback,
                                    state);
                            },
                            asyncResult =>
                            {
                                return kernel.Action.EndNewProject(asyncResult);
                            });

                return result;
            }
        }

        /// <summary>
        /// Returns the kernel catalogue's collection, fetched on the component's thread when the
        /// caller is on another one; the cast relies on the delegate returning that collection
        /// type.
        /// </summary>
        public static ReadOnlyCollection<IQuaneVelCatalogueNode> GetCatalogue(IQuaneVelKernel kernel, ISynchronizeInvoke invokeComponent)
        {
            if (invokeComponent.InvokeRequired)
            {
                var result =
                   invokeComponent.Invoke(
                       new CatalogueDelegate(GetCatalogue),
                       new object[]
                       {
                            kernel,
                            invokeComponent
                       });

                return (ReadOnlyCollection<IQuaneVelCatalogueNode>)result;
            }
            else
            {
                return kernel.Catalogue.Collection;
            }
        }

        /// <summary>
        /// Looks up the catalogue id by exact, case-sensitive name and, if found, adds a node under
        /// parentDTMNode, returning whatever Tuple ProjectActionManager yields. The lookup never
        /// returns null, so Length alone decides. For example dtmName X with no match gives a null
        /// node and the text "DTM with name 'X' doesn't exist".
        /// </summary>
        public static async Task<Tuple<IQuaneVelProjectNode, string>> AddDTMNodeAsync(IQuaneVelKernel quanevelKernel, IQuaneVelProjectNode parentDTMNode, string dtmName)
        {
            var dtmCatalogId = GetDTMCatalogID(quanevelKernel, dtmName);

            if (dtmCatalogId.Length > 0)
                return await AddDTMNodeInternalAsync(quanevelKernel, dtmCatalogId, parentDTMNode);
            else
            {
                var errorMessage = "DTM with name '" + dtmName + "' doesn't exist";
                return new Tuple<IQuaneVelProjectNode, string>(null, errorMessage);
            }
        }

        /// <summary>
        /// Extension overload that needs name, vendor and DTM version all to match exactly; the
        /// first catalogue node matching all three is used, and the error text names all three
        /// values.
        /// </summary>
        public static async Task<Tuple<IQuaneVelProjectNode, string>> AddDTMNodeAsync(this IQuaneVelKernel quanevelKernel, IQuaneVelProjectNode parentDTMNode, string dtmName, string vendor, string version)
        {
            var dtmCatalogId = GetDTMCatalogID(quanevelKernel, dtmName, vendor, version);
            if (!string.IsNullOrEmpty(dtmCatalogId))
                return await AddDTMNodeInternalAsync(quanevelKernel, dtmCatalogId, parentDTMNode);
            else
            {
                IQuaneVelProjectNode errorNode = null;
                var errorMessage = "DTM with name '" + dtmName + "', vendor '" + vendor + "' and version '" + version + "' doesn't exist";
                return new Tuple<IQuaneVelProjectNode, string>(errorNode, errorMessage);
            }
        }

        private static async Task<Tuple<IQuaneVelProjectNode, string>> AddDTMNodeInternalAsync(IQuaneVelKernel quanevelKernel, string dtmCatalogId, IQuaneVelProjectNode parentDTMNode)
            {
                // The await sits inside the using, so the manager is disposed only after its
                // AddDTMNodeAsync has completed, not when the Task is first handed back.
                using (var projectActionManager = new ProjectActionManager(quanevelKernel))
                return await projectActionManager.AddDTMNodeAsync(parentDTMNode, dtmCatalogId);
            }

        /// <summary>
        /// Matches on ProgId instead of name; otherwise the same flow and Tuple shape as
        /// AddDTMNodeAsync.
        /// </summary>
        public static async Task<Tuple<IQuaneVelProjectNode, string>> AddDTMNodeByProgIdAsync(this IQuaneVelKernel quanevelKernel, IQuaneVelProjectNode parentDTMNode, string dtmProgId)
        {
            var dtmCatalogId = GetDTMCatalogIdByProgId(quanevelKernel, dtmProgId);

            if (dtmCatalogId.Length > 0)
                return await AddDTMNodeInternalAsync(quanevelKernel, dtmCatalogId, parentDTMNode);
            else
            {
                var errorMessage = "DTM with ProgId '" + dtmProgId + "' doesn't exist";
                return new Tuple<IQuaneVelProjectNode, string>(null, errorMessage);
            }
        }

        public static async Task<bool> ConnectAsync(IQuaneVelKernel quanevelKernel, IQuaneVelProjectNode dtmNode)
        {
            // Passes false and no wait time to the manager and returns its result unchanged.
            using (var projectActionManager = new ProjectActionManager(quanevelKernel))
                return await projectActionManager.ConnectNodeAsync(dtmNode, false, null);
        }

        /// <summary>
        /// Synchronous version of ConnectAsync
        /// </summary>
        public static bool ConnectSynchronously(this IQuaneVelKernel quanevelKernel, IQuaneVelProjectNode dtmNode)
        {
            // Passes true with no wait time and blocks the calling thread on Result until the
            // connect task finishes; an exception from the task surfaces wrapped in an
            // AggregateException, and the manager is disposed afterwards.
            using (var projectActionManager = new ProjectActionManager(quanevelKernel))
                return projectActionManager.ConnectNodeAsync(dtmNode, true, null).Result;
        }

        public static async Task<bool> ConnectAndWaitUntilOnlineAsync(IQuaneVelKernel quanevelKernel, IQuaneVelProjectNode dtmNode, int maxWaitTime)
        {
            // Passes true and maxWaitTime; ConfigureAwait(false) lets the rest of the method,
            // including disposal of the manager, continue on a pool thread instead of the caller's
            // context.
            using (var projectActionManager = new ProjectActionManager(quanevelKernel))
                return await projectActionManager.ConnectNodeAsync(dtmNode, true, maxWaitTime).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes each parentless DTM root and every node collected beneath it, then returns true
        /// only if the project's node collection ends up empty. Roots of other types are skipped,
        /// so a project with any non-DTM root ends as false even when every removal succeeded. The
        /// first failed removal, including one that threw and was logged by BeginEndInvokeAsync,
        /// stops the work at once and returns false.
        /// </summary>
        public static async Task<bool> ClearProjectAsync(IQuaneVelKernel quanevelKernel, IQuaneVelProject quanevelProject)
        {
            var rootNodes = GetRootNodes(quanevelProject);

            // Remove all root DTM nodes.
            if (rootNodes.Length != 0)
            {
                foreach (var rootNode in rootNodes)
                {
                    if (rootNode.NodeTyp != QuaneVelEnumProjectNodeTyp.DTM || rootNode.Parents.Count != 0)
                    {
                        continue;
                    }

                    // The list is ordered deepest first so children are removed before the nodes
                    // they hang under; the root itself comes last.
                    var dtmNodes = GetChildDTMNodesLowestFirst(rootNode);

                    if (dtmNodes.Length != 0)
                    {
                        foreach (var dtmNode in dtmNodes)
                        {
                            // Any node not reported offline is disconnected before removal; the
                            // disconnect result is not checked, so removal is tried even when the
                            // disconnect returns false.
                            if (dtmNode.OnlineState != QuaneVelEnumNodeOnlineState.iOffline)
                            {
                                await DisconnectAsync(quanevelKernel, dtmNode);
                            }

                            // The lambda captures the foreach variable, which C# scopes per
                            // iteration, so each pass removes its own node.
                            var removeResult =
                                await
                                    BeginEndInvokeAsync(
                                        (asyncCallback, state) =>
                                        {
                                            return quanevelProject.BeginRemoveProjectNode(
                                                    clsGuid.GetGuid(false),
                                                    dtmNode.Id,
                                                    asyncCallback,
                                                    state);
                                        },
                                        asyncResult =>
                                        {
                                            return quanevelProject.EndRemoveProjectNode(asyncResult);
                                        });

                            if (!removeResult)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            // Counting the live collection, rather than relying on the removal results, also
            // reflects nodes that no DTM root led to.
            return quanevelProject.Collection.Count == 0;
        }

        public static async Task<bool> DisconnectAsync(IQuaneVelKernel quanevelKernel, IQuaneVelProjectNode dtmNode)
        {
            using (var projectActionManager = new ProjectActionManager(quanevelKernel))
                return await projectActionManager.DisconnectNodeAsync(dtmNode, true);
        }

        /// <summary>
        /// Extension that returns the first device node found below a DTM node's channels, or null.
        /// It only looks when the node is of type DTM and has children. It then asks the FDT object
        /// for its channel collection and walks channels 1 to Count against the node's children in
        /// the same order.
        /// </summary>
        public static async Task<IQuaneVelProjectNode> GetChildDTMNodeAsync(this IQuaneVelProjectNode dtmNode)
        {
            var NodeTyp = dtmNode.NodeTyp;
            var dtmNodeChildren = dtmNode.Children;

            if (dtmNodeChildren.Count > 0)
            {
                if (NodeTyp == QuaneVelEnumProjectNodeTyp.DTM)
                {
                    // The object pointer is taken here; once this call has returned, every later
                    // exit, including a found device, releases it in the finally block.
                    var channels = await GetFdtChannelsAsync(dtmNode);

                    // Release channels in finally
                    try
                    {
                        if (channels != null)
                        {
                            var channelsCount = channels.Count;

                            if (channelsCount > 0)
                            {
                                // Example: with three channels where only the second channel node
                                // has children, i = 1 finds none, and i = 2 returns
                                // Children[1].Children.First(), ending the loop.
                                for (var i = 1; i <= channelsCount; i++)
                                {
                                    // QuaneVel and FDT start counting at 1!
                                    var dtmChannelChildren = dtmNodeChildren[i - 1].Children;

                                    // Device DTM found
                                    if (dtmChannelChildren.Count > 0)
                                        return dtmChannelChildren.First();
                                }
                            }
                        }
                    }
                    finally
                    {
                        await ReleaseFdtChannelsAsync(dtmNode);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Both indexes are 1-based, as in FDT; channelIndex 2 and dtmIndex 1 give
        /// Children[1].Children[0]. Null is returned when the node is not a DTM, has no children,
        /// or the chosen channel has no children.
        /// </summary>
        public static IQuaneVelProjectNode GetChildDTMNode(IQuaneVelProjectNode dtmNode, int channelIndex, int dtmIndex)
        {
            var NodeTyp = dtmNode.NodeTyp;
            var dtmNodeChildren = dtmNode.Children;

            if (dtmNodeChildren.Count > 0)
            {
                if (NodeTyp == QuaneVelEnumProjectNodeTyp.DTM)
                {
                    var dtmChannelChildren = dtmNodeChildren[channelIndex - 1].Children;

                    if (dtmChannelChildren.Count > 0)
                        return dtmChannelChildren[dtmIndex - 1];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the channel node at a 1-based position, or null when the node is not a DTM or
        /// has no children.
        /// </summary>
        public static IQuaneVelProjectNode GetChannelNode(IQuaneVelProjectNode commDtmNode, int channelIndex)
        {
            var NodeTyp = commDtmNode.NodeTyp;
            var dtmNodeChildren = commDtmNode.Children;

            if (dtmNodeChildren.Count > 0)
            {
                if (NodeTyp == QuaneVelEnumProjectNodeTyp.DTM)
                {
                    var dtmChannelNode = dtmNodeChildren[channelIndex - 1];

                    if (dtmChannelNode != null)
                        return dtmChannelNode;
                }
            }

            return null;
        }

		/// <summary>
		/// Same name lookup as GetChannelNode, but a matching channel is accepted only if it has at
		/// least one child node.
		/// </summary>
		public static IQuaneVelProjectNode GetChannelNodeWithChild(IQuaneVelProjectNode commDtmNode, string channelName)
        {
            return GetChannelNode(commDtmNode, channelName, true);
        }

        public static IQuaneVelProjectNode GetChannelNode(IQuaneVelProjectNode commDtmNode, string channelName)
        {
            return GetChannelNode(commDtmNode, channelName, false);
        }

        /// <summary>
        /// Compares Tagname to channelName ignoring case under the current culture and returns the
        /// first match. With checkNodeHaveAChild set, a matching channel without children is passed
        /// over and the search goes on, so a later channel with the same tag and with children can
        /// still be returned.
        /// </summary>
        private static IQuaneVelProjectNode GetChannelNode(IQuaneVelProjectNode commDtmNode, string channelName, bool checkNodeHaveAChild)
        {
            var NodeTyp = commDtmNode.NodeTyp;
            var dtmNodeChildren = commDtmNode.Children;

            if (dtmNodeChildren.Count > 0)
            {
                if (NodeTyp == QuaneVelEnumProjectNodeTyp.DTM)
                {
                    foreach (var dtmChannelNode in dtmNodeChildren) 
                    {
                        if (String.Compare(dtmChannelNode.Tagname, channelName, true) == 0)
                        {
                            if (true == checkNodeHaveAChild)
                            {
                                if (dtmChannelNode.Children.Count > 0)
                                {
                                    return dtmChannelNode;
                                }
                            }
                            else
                            {
                                return dtmChannelNode;
                            }
                        }
                    }
                }
            }

            return null;
        }

        // Private Helpers

        private static async Task<IFdtChannelCollection> GetFdtChannelsAsync(IQuaneVelProjectNode dtmNode)
        {
            // ConfigureAwait(false) means the type checks below may run on a pool thread rather
            // than in the caller's context.
            var ptr = await dtmNode.GetObjectPointerAsync().ConfigureAwait(false);

            // The pointer must be an IDtm and also implement IDtmChannel, otherwise null is
            // returned. The pointer is not released here; callers pair this call with
            // ReleaseFdtChannelsAsync.
            if (ptr is IDtm)
            {
                var fdtDtm = ptr as IDtmChannel;
                if (fdtDtm != null)
                    return fdtDtm.GetChannels();
            }

            return null;
        }

        private static Task<bool> ReleaseFdtChannelsAsync(IQuaneVelProjectNode dtmNode)
        {
            return dtmNode.ReleaseObjectPointerAsync();
        }

        /// <summary>
        /// Catalogue
        /// </summary>
        public static string GetDTMCatalogID(IQuaneVelKernel quanevelKernel, string dtmName)
        {
            // The == comparison is ordinal and case-sensitive; when several catalogue nodes share
            // a name, the first one in the collection wins.
            return GetDTMCatalogIdByPredicate(quanevelKernel, node => node.Name == dtmName);
        }

        public static string GetDTMCatalogID(IQuaneVelKernel quanevelKernel, string dtmName, string vendor, string version)
        {
            // All three fields must match exactly; no partial or range matching on the version is
            // done.
            return GetDTMCatalogIdByPredicate(quanevelKernel, node => node.Name == dtmName && node.Vendor == vendor && node.DTMVersion == version);
        }
        
        public static string GetDTMCatalogIdByProgId(IQuaneVelKernel quanevelKernel, string dtmProgId)
        {
            return GetDTMCatalogIdByPredicate(quanevelKernel, node => node.ProgId == dtmProgId);
        }

        /// <summary>
        /// Nodes
        /// </summary>
        public static IQuaneVelProjectNode[] GetRootNodes(IQuaneVelProject quanevelProject)
        {
            // Root nodes = Nodes without parents
            if (quanevelProject != null && quanevelProject.Collection.Count > 0)
            {
                // Null entries are skipped and the array keeps the order of the project's
                // collection. A null project or an empty collection gives an empty array, not
                // null.
                var rootNodes = new ArrayList();

                foreach (var node in quanevelProject.Collection)
                {
                    if (node != null && node.Parents.Count == 0)
                    {
                        rootNodes.Add(node);
                    }
                }

                return (IQuaneVelProjectNode[])rootNodes.ToArray(typeof(IQuaneVelProjectNode));
            }
            else
            {
                return new IQuaneVelProjectNode[0];
            }
        }

        /// <summary>
        /// Returns every non-Composite node at or below a DTM node, deepest first. It returns an
        /// empty array when the node is not of type DTM or nothing was collected.
        /// </summary>
        private static IQuaneVelProjectNode[] GetChildDTMNodesLowestFirst(IQuaneVelProjectNode dtmNode)
        {
            if (dtmNode.NodeTyp == QuaneVelEnumProjectNodeTyp.DTM)
            {
                // Search DTM nodes in the child hierarchy. The search hierarchy should be from child to parent.
                // It is necessary for the deleting because the root node is the first in the node collection.
                // If the DTM collection isn't sorted the root DTM node will deleted and the child nodes are in orphans state.
                var nodeList = new Hashtable();
                // The recursion starts at level 1. Keys start with levels padded to four digits, so
                // string order in the SortedList matches numeric order up to 9999.
                GetChildNodesLowestFirst(dtmNode, nodeList, 1);

                if (nodeList.Count > 0)
                {
                    // Sort the keys of the Hashtable ascending!
                    var hashKeys = new SortedList(nodeList);
                    // SortedList orders the keys as strings ascending, and filling the array from
                    // the last key backwards reverses that. Higher levels come first and, within a
                    // level, nodes added later come first. Example: keys 0001.0000 for the root
                    // and 0201.0001 for a device on channel 1 put the device first, then the root.
                    var dtmNodes = new IQuaneVelProjectNode[hashKeys.Count];

                    // Descending
                    for (var i = hashKeys.Count - 1; i >= 0; i--)
                    {
                        var key = (string)hashKeys.GetKey(i);
                        // Index hashKeys.Count - i - 1 sends the last sorted key to slot 0; with 3
                        // keys, i = 2, 1, 0 fill slots 0, 1, 2.
                        dtmNodes[hashKeys.Count - i - 1] = (IQuaneVelProjectNode)nodeList[key];
                    }

                    return dtmNodes;
                }
            }

            return new IQuaneVelProjectNode[0];
        }

        /// <summary>
        /// Recursion
        /// </summary>
        private static void GetChildNodesLowestFirst(IQuaneVelProjectNode dtmNode, Hashtable nodeList, int level)
        {
            // Composite nodes are walked but not stored. Each of their children recurses at level
            // (level + 1) * 100 + i, with i 1-based. A stored node gets a key of its padded level
            // plus the count of nodes stored so far, and that suffix keeps keys on one level
            // unique, so Hashtable.Add does not throw.
            var NodeTyp = dtmNode.NodeTyp;
            var dtmNodeChildren = dtmNode.Children;

            // Only communication DTMs identified by level
            if (NodeTyp == QuaneVelEnumProjectNodeTyp.Composite)
            {
                // Call sub children	
                for (var i = 1; i <= dtmNodeChildren.Count; i++)
                {
                    var dtmChannelChildNodes = dtmNodeChildren[i - 1];

                    if (dtmChannelChildNodes != null)
                    {
                        // Example: level 1 and the second child give (1 + 1) * 100 + 2 = 202, so
                        // that subtree's nodes sort after, and are returned before, anything
                        // stored at level 1.
                        GetChildNodesLowestFirst(dtmChannelChildNodes, nodeList, ((level + 1) * 100) + i);
                    }
                }
            }
            else
            { 
                // Add level (index) and node to the Hashtable
                nodeList.Add(level.ToString().PadLeft(4, '0') + "." + nodeList.Count.ToString().PadLeft(4, '0'), dtmNode);

                // No channels, only devices
                if (dtmNodeChildren.Count > 0)
                {
                    // Call sub children	
                    for (var i = 1; i <= dtmNodeChildren.Count; i++)
                    {
                        // Children of a stored node keep its level. Their order against the parent
                        // comes from the suffix: a child is added after its parent, gets a larger
                        // suffix, and so is returned before it.
                        var dtmDeviceChildNodes = dtmNodeChildren[i - 1];

                        if (dtmDeviceChildNodes != null)
                        {
                            GetChildNodesLowestFirst(dtmDeviceChildNodes, nodeList, level);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// MenuItem
        /// </summary>
        /// <param name="userInterfaceType"> Possible values are MainMenu, SubMenu, ContextMenu, NodeButton, ProjectButton, CatalogueButton, OnlineButton, OfflineButton, PageButton </param>
        /// <remarks>The 'UiTypInfo' is sometimes use for divide a interface</remarks>
        public static string GetMenuItemUITypInfo(this IEnumerable<QuaneVelMenuItem> quanevelMenuItems, QuaneVelEnumUserinterfaceType userInterfaceType)
        {
            // Returns the UiTypInfo of the first non-null item whose UiTyp equals
            // userInterfaceType, or an empty string when the list is null or has no such item.
            var item = GetQuanevelMenuItem(quanevelMenuItems, userInterfaceType);

            if (item == null)
                return string.Empty;

            return item.UiTypInfo;
        }

        private static QuaneVelMenuItem GetQuanevelMenuItem(IEnumerable<QuaneVelMenuItem> quanevelMenuItems, QuaneVelEnumUserinterfaceType userInterfaceType)
        {
            if (quanevelMenuItems != null)
            {
                foreach (var item in quanevelMenuItems)
                {
                    if (item != null && item.UiTyp == userInterfaceType)
                        return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the node with the given id, re-invoking itself on the component's thread when
        /// needed; as elsewhere, an exception from the project's Begin/End pair is logged and ends
        /// as false.
        /// </summary>
        public static async Task<bool> RemoveNodeAsync(IQuaneVelProject quanevelProject, string childNodeId, ISynchronizeInvoke invokeComponent)
        {
            if (invokeComponent.InvokeRequired)
            {
                var result =
                    invokeComponent.Invoke(
                        new AddRemoveProjectNodeDelegate(RemoveNodeAsync),
                        new object[]
                        {
                            quanevelProject,
                            childNodeId,
                            invokeComponent
                        });

                return await (Task<bool>)result;
            }
            else
            {
                var result =
                   await
                       BeginEndInvokeAsync(
                           (asyncCallback, state) =>
                           {
                               return quanevelProject.BeginRemoveProjectNode(
                                   clsGuid.GetGuid(false),
                                   childNodeId,
                                   asyncCallback,
                                   state);
                           },
                           asyncResult =>
                           {
                               return quanevelProject.EndRemoveProjectNode(
                                   asyncResult);
                           });

                return result;
            }
        }

        #region Helpers

        // The generic parameter 'TResult' describes the Type that the EndFunc method should return.
        public static TResult BeginEndInvoke<TResult>(Func<AsyncCallback, object, IAsyncResult> beginFunc, Func<IAsyncResult, TResult> endFunc, object state = null)
        {
            // Blocking counterpart of BeginEndInvokeAsync. The callback handed to beginFunc runs
            // endFunc, stores its result in this captured variable and signals the event, and the
            // caller waits for that signal before returning the stored value.
            var endFuncResult = default(TResult);

            // An AutoResetEvent stays signalled until a wait consumes it, so a callback that fires
            // before the wait below starts, even one run inside beginFunc, is not missed.
            var autoResetEvent = new AutoResetEvent(initialState: false);

            Logger.Info("'BeginFunc()' started.");

            beginFunc(
                asyncResult =>
                {
                    Logger.Info("'EndFunc()' started.");

                    try
                    {
                        endFuncResult = endFunc(asyncResult);
                    }
                    catch (Exception exc)
                    {
                        // The caller of BeginEndInvoke then receives default(TResult); the
                        // rethrown exception reaches only the code that invoked the callback.
                        Logger.Error(exc.ToString());
                        autoResetEvent.Set();
                        throw;
                    }

                    Logger.Info("'EndFunc()' finished.");

                    // The event is set here after endFunc returns. If endFunc throws, the
                    // exception is logged, the event is set in the catch block, and the exception
                    // is rethrown inside the callback.
                    autoResetEvent.Set();
                },
                state);

            Logger.Info("Waiting for 'AutoResetEvent'...");

            // On a thread running a message loop, the wait wakes every 200 ms and pumps pending
            // window messages with DoEvents, so the loop keeps handling messages during the wait.
            // Elsewhere the thread blocks with no timeout until the callback signals.
            if (Application.MessageLoop)
            {
                while (!autoResetEvent.WaitOne(millisecondsTimeout: 200))
                {
                    Logger.Info("'DoEvents()' started.");
                    Application.DoEvents();
                    Logger.Info("'DoEvents()' finished.");
                }
            }
            else
            {
                autoResetEvent.WaitOne();
            }

            Logger.Info("Waiting for 'AutoResetEvent' finished.");

            return endFuncResult;
        }

        public static async Task<TResult> BeginEndInvokeAsync<TResult>(
            Func<AsyncCallback, object, IAsyncResult> beginFunc,
            Func<IAsyncResult, TResult> endFunc,
            object state = null)
        {
            // default(TResult) is returned when anything throws, so for bool a failure and a real
            // false look the same to callers, and for reference types the caller gets null.
            var result = default(TResult);

            try
            {
                /*
                 Important: ConfigureAwait default is 'true'. 
                 Forcing a continuation to complete on the original context, by using ConfigureAwait(true), can lead to deadlocks.
                */
                result =
                    await
                        Task<TResult>.Factory.FromAsync(beginFunc, endFunc, state)
                            .ConfigureAwait(false);
            }
            //Catch possible exceptions from PlugIns
            catch (Exception exc)
            {
                // Exceptions from beginFunc, endFunc or the FromAsync wrapping all end here and
                // are not rethrown.
                Logger.Error(exc.ToString());
            }

            return result;
        }

        /// <summary>
        /// Overload for End methods without a result; a failure is logged and the returned Task
        /// still completes normally, so callers cannot see it.
        /// </summary>
        public static async Task BeginEndInvokeAsync(
            Func<AsyncCallback, object, IAsyncResult> beginFunc,
            Action<IAsyncResult> endFunc,
            object state = null)
        {
            try
            {
                /*
                 Important: ConfigureAwait default is 'true'. 
                 Forcing a continuation to complete on the original context, by using ConfigureAwait(true), can lead to deadlocks.
                */
                await
                    Task.Factory.FromAsync(beginFunc, endFunc, state)
                        .ConfigureAwait(false);
            }
            //Catch possible exceptions from PlugIns
            catch (Exception exc)
            {
                Logger.Error(exc.ToString());
            }
        }

        private static string GetDTMCatalogIdByPredicate(IQuaneVelKernel quanevelKernel, Func<IQuaneVelCatalogueNode, bool> predicate)
        {
            // This takes the first catalogue node that matches the predicate. Cast throws
            // InvalidCastException if that node is not an IQuaneVelDescriptor. When there is no
            // match, the result is an empty string, never null.
            return quanevelKernel.Catalogue.Collection
                .Where(predicate)
                .Cast<IQuaneVelDescriptor>()
                .FirstOrDefault()
                ?.Id ?? string.Empty;
        }

        #endregion
    }
}
