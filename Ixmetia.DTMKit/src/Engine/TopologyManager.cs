/*
 * Builds and queries the FDT topology around this DTM by calling the frame's IFdtTopology
 * interface through the kernel's container and parsing the XML tag lists it returns. The root is
 * found by walking parent tags upward from the kernel's own system tag. The tree is then built
 * downward recursively into DtmNode objects, and it is rebuilt on every GetCurrentDtmNode or
 * GetRootDtmNode call. Within this class, each DTM obtained with GetDtmForSystemTag is either
 * released on the same tag after use, or its tag is handed to the caller through an out parameter
 * for release. Child creation and removal turn a channel index into a path made of the own tag, a
 * slash and the channel reference, and they turn frame failures into logged COMExceptions. Most
 * query methods swallow failures and return null, false or empty results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;
using Ixmetia.DTMKit.ErrorHandling;
using Ixmetia.DTMKit.XML;

namespace Ixmetia.DTMKit.Engine
{
    /// <summary>
    /// Summary description for TopologyManager.
    /// </summary>
    public partial class TopologyManager : ITopologyManager
    {
        /// <summary>
        /// Business object this manager serves. Its Kernel supplies the own system tag, channels,
        /// container and loggers, and its DeviceName and SysTag feed the error text for a failed
        /// parent lookup.
        /// </summary>
        private DTMBObase mBO;
        private Kernel mKernel;
        protected Ixmetia.DTMKit.Trace.KitLogger mFdtLogger;
        /// <summary>
        /// Used only in the constructor to fetch the FDT call logger from the kernel, so changing
        /// it after construction has no effect.
        /// </summary>
        protected string mFdtLoggerName = "FDT-Calls";

        public TopologyManager(DTMBObase bo)
        {
            mBO = bo;
            mKernel = bo.Kernel;
            mFdtLogger = mKernel.GetLogger(mFdtLoggerName);
        }

        #region ITopologyManager Members
        /// <summary>
        /// Rebuilds the whole tree from the root on each call and returns the node that
        /// SearchDtmNode finds for the kernel's system tag.
        /// </summary>
        public DtmNode GetCurrentDtmNode()
        {
            DtmNode root = CreateTopologyTree();
            string systemTag = mKernel.Systemtag;
            return root.SearchDtmNode(systemTag);
        }

        public DtmNode GetRootDtmNode()
        {
            return CreateTopologyTree();
        }

        /// <summary>
        /// Builds the tree from the outermost ancestor down, then releases the root DTM that
        /// GetRootDtm acquired.
        /// </summary>
        private DtmNode CreateTopologyTree()
        {
            string systemTagDtmToRelease;
            IDtm dtmRoot = GetRootDtm(out systemTagDtmToRelease);
            // Repeats the upward walk of GetRootDtm. The node's tag comes from this walk, while
            // the release below uses the tag that GetRootDtm reported.
            string systemTagRoot = GetSystemTagRootDtm();
            DtmNode dtmNodeRoot = new DtmNode(dtmRoot, systemTagRoot, null);
            CreateChildDtmNodes(systemTagRoot, dtmNodeRoot);
            // Runs after the recursive build, so the root DTM stays acquired while its descendants
            // are fetched and released.
            ReleaseDtmForSystemTag(systemTagDtmToRelease);
            return dtmNodeRoot;
        }

        private string GetSystemTagRootDtm()
        {
            string systemTagRootDtm = mBO.Kernel.Systemtag;
            string systemTagParentDtm = "";
            // Walks upward until the parent is empty or the marker "ROOT", compared
            // case-insensitively. That marker means the current tag is the top.
            while (true)
            {
                systemTagParentDtm = GetSystemTagParentDtm(systemTagRootDtm);
                if (systemTagParentDtm == null ||
                    systemTagParentDtm.Length == 0 ||
                    String.Compare(systemTagParentDtm, "ROOT", true) == 0)
                    break;
                systemTagRootDtm = systemTagParentDtm;
            }
            return systemTagRootDtm;
        }

        private void CreateChildDtmNodes(string systemTagDtm, DtmNode dtmNodeRoot)
        {
            // GetSystemTagsChildDTMs yields an empty array for a leaf or on any failure, which
            // ends the recursion for that branch.
            foreach (string systemTagChildDtm in GetSystemTagsChildDTMs(systemTagDtm))
            {
                // Each DTM acquired here is released after its subtree has been built.
                IDtm dtm = mBO.Kernel.TopologyManager.GetDtmForSystemTag(systemTagChildDtm);
                if (dtm != null)
                {
                    // Each node is added to the node passed in, which is its parent. The
                    // recursion passes the new child node down as the parent of its subtree.
                    dtmNodeRoot.AddChildDtmNodes(systemTagChildDtm, dtm, dtmNodeRoot.RootDtmNode ?? dtmNodeRoot);
                    // The new node is looked up by tag after adding. If the search finds nothing,
                    // the subtree is built under the current node instead.
                    DtmNode childNode = dtmNodeRoot.SearchDtmNode(systemTagChildDtm);
                    CreateChildDtmNodes(systemTagChildDtm, childNode ?? dtmNodeRoot);
                    mBO.Kernel.TopologyManager.ReleaseDtmForSystemTag(systemTagChildDtm);
                }
            }
        }

        public IDtm GetDtmForSystemTag(string tag)
        {
            try
            {
                mFdtLogger.Info("TopologyManager.GetDtmForSystemTag: " + tag);
                // Any failure, including a container without IFdtTopology, returns null.
                return ((IFdtTopology)mKernel.IFdtContainer).GetDtmForSystemTag(tag);
            }
            catch
            {
                return null;
            }

        }


        public IDtm[] GetAllChildDTMs()
        {
            ArrayList arraylist = new ArrayList();
            // Uses a freshly built tree, whose DTMs were already released through the topology
            // when the build finished. An empty node list gives an empty IDtm array.
            DtmNode[] childNodes = GetCurrentDtmNode().GetAllChildNodes();
            if (childNodes.Length != 0)
            {
                foreach (DtmNode childNode in childNodes)
                    arraylist.Add(childNode.Dtm);
               
            }
            return (IDtm[])arraylist.ToArray(typeof(IDtm));
        }

        public IDtm[] GetChildDTMs2()
        {
            ArrayList arrayList = new ArrayList();
            // The cast is outside any try, so a container without IFdtTopology throws to the
            // caller here.
            IFdtTopology topology = (IFdtTopology)mKernel.IFdtContainer;

            // Each DTM is released right after being added, so the returned references are not
            // held through the topology.
            if (mKernel.Channels != null && mKernel.Channels.Count > 0)
            {
                for (int i = 0; i < mKernel.Channels.Count; i++)
                {
                    Ixmetia.DTMKit.Engine.Channel.Channel channel = mKernel.Channels.Get(i);
                    if (channel != null)
                    {
                        // Example: system tag "Dev1" and channel reference "Ch0" give the path
                        // "Dev1/Ch0".
                        string channelPath = mKernel.Systemtag + "/" + channel.ChanRef;
                        string xmlDocChildList = topology.GetChildNodes(mKernel.Systemtag, channelPath);
                        if (xmlDocChildList != null && xmlDocChildList.Length != 0)
                        {
                            XMLDTMSystemTagList childList = new XMLDTMSystemTagList(mKernel.XMLManager);
                            childList.Load(xmlDocChildList);
                            string[] childDtmKeys = childList.DtmChildList;
                            if (childDtmKeys != null)
                            {
                                foreach (string childDTMInstance in childDtmKeys)
                                {
                                    IDtm dtm = GetDtmForSystemTag(childDTMInstance);
                                    if (dtm != null)
                                    {
                                        arrayList.Add(dtm);
                                        ReleaseDtmForSystemTag(childDTMInstance);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (arrayList.Count == 0)
                return new IDtm[0];
            else
                return (IDtm[])arrayList.ToArray(typeof(IDtm));
        }

        /// <summary>
        /// Searches the child lists held on the kernel's channels, not the frame, and returns the
        /// zero-based index of the first match, or null when none matches.
        /// </summary>
        private int? GetChannelIndexWithSpecifiedChildDtm(string systemTagChildDtm)
        {
            if (mKernel.Channels != null && mKernel.Channels.Count > 0)
            {
                for (int i = 0; i < mKernel.Channels.Count; i++)
                {
                    Ixmetia.DTMKit.Engine.Channel.Channel channel = mKernel.Channels.Get(i);
                    List<string> childTags = channel.DtmChildList == null
                        ? new List<string>()
                        : new List<string>(channel.DtmChildList);
                    // Example: channel 0 lists "a" and channel 1 lists "B"; searching for "b"
                    // returns 1.
                    string foundTag = childTags.Find(
                        childSystemTag => String.Compare(childSystemTag, systemTagChildDtm, true) == 0);
                    // The tag comparison ignores case. The first channel whose child list contains
                    // the tag is the one used.
                    if (!string.IsNullOrEmpty(foundTag))
                        return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false without calling the frame when there are no channels or no channel lists
        /// the tag. Otherwise it returns DeleteChild's result or throws a COMException.
        /// </summary>
        public bool RemoveChild(string systemTagChildDtm)
        {
            if (mKernel.Channels != null && mKernel.Channels.Count > 0)
            {
                int? channelIndex = GetChannelIndexWithSpecifiedChildDtm(systemTagChildDtm);
                if(channelIndex.HasValue)
                {
                    string channelPath = GetChannelPath(channelIndex.Value, mKernel.Systemtag);
                    if (!string.IsNullOrEmpty(channelPath))
                    {
                        // With as, a container lacking IFdtTopology leaves topology null, so the
                        // call below fails inside the try.
                        IFdtTopology topology = mKernel.IFdtContainer as IFdtTopology;
                        try
                        {
                            // Throws InvalidCastException inside the try when the container lacks
                            // IFdtTopology. The exception is logged and rethrown as a
                            // COMException.
                            bool result = topology.DeleteChild(systemTagChildDtm, channelPath);
                            mFdtLogger.Info(String.Format("IFdtTopology.DeleteChild() returned {0}", result));
                            return result;
                        }
                        catch (Exception exc)
                        {
                            mKernel.ErrorLogger.Error("IFdtTopology.DeleteChild()", exc);
                            // Unless Handler.Strategy has been replaced, this shows a message box
                            // before the COMException is thrown.
                            ErrorHandling.Handler.Error(ErrorNumber.FDT_Call, "DeleteChild failed", exc);
                            throw new COMException("IFdtTopology.DeleteChild()", exc);
                        }
                    }
                }
                else
                {
                    mFdtLogger.Info(String.Format("Child-Dtm with systemTag '{0}' couldn't be removed, because it was not found.", systemTagChildDtm));
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string without contacting the frame when the kernel has no channels.
        /// Otherwise it returns the frame's text, which the overload below checks for an empty
        /// value or "False".
        /// </summary>
        public string CreateChild(string devictype, int channelIndex)
        {
            string childTagReturned = "";
            if (mKernel.Channels != null)
            {
                if (mKernel.Channels.Count > 0)
                {
                    // An index outside the channel range throws before the try, so that error is
                    // not logged.
                    string channelPath = GetChannelPath(channelIndex, mKernel.Systemtag);
                    IFdtTopology topology = mKernel.IFdtContainer as IFdtTopology;
                    if (devictype != null)
                        mFdtLogger.Info(String.Format("IFdtTopology.CreateChild({0})", devictype));
                    else
                        mFdtLogger.Info(String.Format("IFdtTopology.CreateChild({0})", "null reference"));
                    try
                    {
                        childTagReturned = topology.CreateChild(devictype, channelPath);
                        mFdtLogger.Info(String.Format("IFdtTopology.CreateChild() returned {0}", childTagReturned));
                    }
                    catch (Exception exc)
                    {
                        mKernel.ErrorLogger.Error("IFdtTopology.CreateChild()", exc);
                        ErrorHandling.Handler.Error(ErrorNumber.FDT_Call, "CreateChild failed", exc);
                        throw new COMException("IFdtTopology.CreateChild()", exc);
                    }
                }
            }
            return childTagReturned;
        }

        private string GetChannelPath(int channelIndex, string systemTag)
        {
            // Channels.Get resolves the index, so the path holds the channel's ChanRef rather than
            // the index itself.
            Ixmetia.DTMKit.Engine.Channel.Channel ch = mKernel.Channels.Get(channelIndex);
            return systemTag + "/" + ch.ChanRef;
        }

        public IDtm CreateChild(Ixmetia.DTMKit.FDT.DTMDeviceType devType, int channelIndex, out string systemTagOfDtmToRelease)
        {
            if (devType != null)
            {
                // The device type becomes the frame's init-schema XML, which the string overload
                // passes to IFdtTopology.CreateChild as the device type.
                XMLDTMInitSchema xmlDTM = new XMLDTMInitSchema(mKernel.XMLManager, devType);
                string str = CreateChild(xmlDTM.XML, channelIndex);
                // The container can return the text "False" instead of a tag. That is treated as a
                // failure.
                if (!string.IsNullOrEmpty(str) && !str.Equals("False"))
                {
                    // The caller must release this tag with ReleaseDtmForSystemTag once finished
                    // with the DTM.
                    systemTagOfDtmToRelease = str;
                    // If the frame has no DTM for the new tag, null is returned, but the release
                    // tag is still set.
                    return GetDtmForSystemTag(str);
                }
            }
            systemTagOfDtmToRelease = string.Empty;
            return null;
        }

        /// <summary>
        /// Returns the frame's answer, or false when the cast or the call throws. An empty tag from
        /// a failed root lookup therefore leads only to a logged call and a boolean.
        /// </summary>
        public bool ReleaseDtmForSystemTag(string tag)
        {
            try
            {
                mFdtLogger.Info("TopologyManager.ReleaseDtmForSystemTag: " + tag);
                return ((IFdtTopology)mKernel.IFdtContainer).ReleaseDtmForSystemTag(tag);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Lists the child tags of one channel of this DTM. Unlike GetSystemTagsChildDTMs it
        /// returns null on failure, and it passes on DtmChildList as is, even when that is null.
        /// </summary>
        public string[] GetChildNodes(string channelPath)
        {
            try
            {
                string chunk = ((IFdtTopology)mKernel.IFdtContainer).GetChildNodes(mKernel.Systemtag, channelPath);
                XMLDTMSystemTagList xmlChildTags = new XMLDTMSystemTagList(mKernel.XMLManager);
                xmlChildTags.Load(chunk);
                return xmlChildTags.DtmChildList;
            }
            catch
            {
                return null;
            }
        }

        public IDtm GetRootDtm(out string systemTagOfDtmToRelease)
        {
            string  systemTagParentDtm = "";
            string systemTagRootDtm = mBO.Kernel.Systemtag;
            if (!string.IsNullOrEmpty(systemTagRootDtm))
            {
                // Example: own tag "A", parent of "A" is "B", parent of "B" is "root"; the walk
                // stops with "B", because the comparison ignores case.
                while (true)
                {
                    systemTagParentDtm = GetSystemTagParentDtm(systemTagRootDtm);
                    if (systemTagParentDtm == null ||
                        systemTagParentDtm.Length == 0 ||
                        String.Compare(systemTagParentDtm, "ROOT", true) == 0)
                        break;
                    systemTagRootDtm = systemTagParentDtm;
                }
            }
            // An empty own system tag gives a null DTM and an empty release tag.
            if (systemTagRootDtm == null ||
                    systemTagRootDtm.Length == 0)
            {
                systemTagOfDtmToRelease = string.Empty;
                return null;
            }
            else
            {
                systemTagOfDtmToRelease = systemTagRootDtm;
                // Fetched through the kernel's topology manager. The caller must pass
                // systemTagOfDtmToRelease to ReleaseDtmForSystemTag, as CreateTopologyTree does.
                return mBO.Kernel.TopologyManager.GetDtmForSystemTag(systemTagRootDtm);
            }
        }

        public string GetSystemTagParentDtm(string dtmSystemTag)
        {
            try
            {
                // The frame's answer is XML parsed by XMLDTMSystemTagList. A null DtmParentTag is
                // treated by both upward walks like an empty tag.
                string result = ((IFdtTopology)mKernel.IFdtContainer).GetParentNodes(dtmSystemTag);
                XMLDTMSystemTagList xmlParentTag = new XMLDTMSystemTagList(mKernel.XMLManager);
                xmlParentTag.Load(result);
                return xmlParentTag.DtmParentTag;
            }
            catch (Exception ex)
            {
                string errorMsg = "Error occured while trying to get tag of parent DTM of DTM '{0}' with systemtag '{1}'";
                // The message names this DTM's device name and system tag from the business
                // object, not the dtmSystemTag argument being looked up.
                errorMsg = String.Format(errorMsg, mBO.DeviceName, mBO.SysTag);
                mBO.Kernel.ErrorLogger.Error(errorMsg, ex);
            }
            // Errors are logged and return an empty string, which ends the upward walks as if the
            // top had been reached.
            return "";
        }

        #endregion
    }
}
