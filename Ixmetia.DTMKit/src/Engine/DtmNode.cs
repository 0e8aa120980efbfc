/*
 * Builds a tree of DTMs keyed by system tag. Each node keeps its DTM, its parent, a root reference
 * supplied by the caller and a table of children. Children are created only through the public
 * AddChildDtmNodes, which makes this node the new node's parent. GetAllChildNodes flattens the
 * subtree depth-first, and SearchDtmNode finds a node by tag anywhere below the starting node,
 * including that node itself.
 */
using Jigfdt.Fdt100;
using System;
using System.Collections;

namespace Ixmetia.DTMKit.Engine
{
	public class DtmNode
	{
		private IDtm mDtm;
        private string mSystemTag = "";
        private DtmNode mParentDtmNode;
        private DtmNode mRootDtmNode;
		/// <summary>
		/// Keyed by system tag with the Hashtable's default case-sensitive string comparison, so
		/// ChildNodes and ChildNodesSystemTags come back in no set order.
		/// </summary>
		private Hashtable mChildDtmNodes = new Hashtable();
		
		public DtmNode(IDtm dtm, String systemTag, DtmNode rootDtmNode) : this(dtm, systemTag, rootDtmNode, null)
		{
		
		}

        public DtmNode(IDtm dtm, String systemTag, DtmNode rootDtmNode, DtmNode parentDtmNode)
		{
			mDtm = dtm;
            mSystemTag = systemTag;
            mRootDtmNode = rootDtmNode;
            mParentDtmNode = parentDtmNode;
		}

        public String SystemTag
        {
            get { return mSystemTag; }
        }

        public IDtm Dtm
		{
			get { return mDtm; }
		}

        public DtmNode ParentDtmNode
		{
			get { return mParentDtmNode; }
		}

        public DtmNode RootDtmNode
		{
			get { return mRootDtmNode; }
		}

        public DtmNode[] ChildNodes
        {
            get 
            {
                ArrayList dtmChildNodes = new ArrayList(mChildDtmNodes.Values);
                return (DtmNode[])(dtmChildNodes.ToArray(typeof(DtmNode)));
            }
        }

        public String[] ChildNodesSystemTags
        {
            get
            {
                ArrayList dtmChildNodesTag = new ArrayList(mChildDtmNodes.Keys);
                return (String[])(dtmChildNodesTag.ToArray(typeof(String)));
            }
        }

        private Boolean AddChildDtmNodes(String systemTag, DtmNode childDtmNode)
        {
            if (!mChildDtmNodes.ContainsKey(systemTag))
            {
                mChildDtmNodes.Add(systemTag, childDtmNode);
            }
            return false;
        }

        /// <summary>
        /// Returns false and leaves the existing child untouched when the tag is already present;
        /// the root is not derived from this node but taken as given.
        /// </summary>
        public Boolean AddChildDtmNodes(String systemTag, IDtm dtm, DtmNode rootDtmNode)
        {
            if (!mChildDtmNodes.ContainsKey(systemTag))
            {
                DtmNode childDtmNode = new DtmNode(dtm, systemTag, rootDtmNode, this);
                mChildDtmNodes.Add(systemTag, childDtmNode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects descendants in pre-order, each parent before its own children, and leaves this
        /// node out; a leaf yields an empty array.
        /// </summary>
        public DtmNode[] GetAllChildNodes()
        {
            ArrayList list = new ArrayList();
            FindAllChildNodes(this, list);
            if (list.Count==0)
            {
                return new DtmNode[0];
            }

            return (DtmNode[])(list.ToArray(typeof(DtmNode)));
        }

        private void FindAllChildNodes(DtmNode dtmParentNode, IList listDtmNodes)
        {
            if (dtmParentNode.ChildNodes.Length == 0)
                return;

            foreach (DtmNode dtmParentNodeInner in dtmParentNode.ChildNodes)
            {
                listDtmNodes.Add(dtmParentNodeInner);
                FindAllChildNodes(dtmParentNodeInner, listDtmNodes);
            }

        }

        public DtmNode SearchDtmNode(String systemTag) 
        {
            return SearchDtmNode(systemTag, this);
        }

        /// <summary>
        /// Tags are compared ignoring case although child keys are case-sensitive, so with sibling
        /// subtrees holding "Ab" and "AB" a search for "ab" returns whichever the table enumerates
        /// first.
        /// </summary>
        private DtmNode SearchDtmNode(String systemTag, DtmNode currentDtmNode) 
        {
            if (String.Compare(currentDtmNode.SystemTag, systemTag, true)==0) 
            {
                return currentDtmNode;
            }

            if (currentDtmNode.mChildDtmNodes.Count == 0)
            {
                return null;
            }

            foreach (DtmNode childDtmNode in currentDtmNode.mChildDtmNodes.Values) 
            {
                DtmNode foundDtmNode = SearchDtmNode(systemTag, childDtmNode);
                if (foundDtmNode != null)
                    return foundDtmNode;
            }

            return null;
        }
	}
}
