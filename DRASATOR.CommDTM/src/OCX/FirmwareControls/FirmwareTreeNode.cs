/*
 * A tree node that mirrors one firmware workstep: its text follows the workstep label, its check
 * mark follows the workstep's Active flag, and State picks one of four image indices.
 * Subscriptions to the workstep's events are made by the workstep constructor and removed by
 * UnregisterEvents or Dispose. Nodes made from plain text carry no workstep, and every new node
 * starts gray.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DRASATOR.CommDTM.Firmware;
using Ixmetia.DTMKit.Sequencing;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
	public class FirmwareTreeNode : TreeNode, IDisposable
	{
        /// <summary>
        /// Set by the tree view while it changes this node's check because a child changed, so that
        /// change is not pushed back down to the children.
        /// </summary>
        private bool mCheckFromChild;
        public bool CheckFromChild
        {
            get { return mCheckFromChild; }
            set { mCheckFromChild = value; }
        }

        private WorkstepState mState;
        public WorkstepState State
        {
            get { return mState; }
            // Indices 0 to 3 must match the order of the state images in the tree's image list;
            // any other state keeps the current image.
            set
            {
                mState = value;
                switch (value)
                {
                    case WorkstepState.Waiting:
                        this.ImageIndex = this.SelectedImageIndex = 0;
                        break;
                    case WorkstepState.Running:
                        this.ImageIndex = this.SelectedImageIndex = 1;
                        break;
                    case WorkstepState.DoneOK:
                        this.ImageIndex = this.SelectedImageIndex = 2;
                        break;
                    case WorkstepState.DoneFailed:
                        this.ImageIndex = this.SelectedImageIndex = 3;
                        break;
                    default: break;
                }
            }
        }

        private FirmwareWorkstep mWorkstep;
        public FirmwareWorkstep Workstep
        {
            get { return mWorkstep; }
            set
            {
                mWorkstep = value;
            }
        }

        public FirmwareTreeNode()
		{
            this.ForeColor = Color.Gray;
        }
		public FirmwareTreeNode(string text) : this()
        {
			this.Text = text;
		}
        /// <summary>
        /// Starts with the workstep's current Active value, then subscribes so later label and
        /// activity changes update the node.
        /// </summary>
        public FirmwareTreeNode(FirmwareWorkstep ws) : this()
        {
            this.Text = ws.Label;
			this.mWorkstep = ws;
            this.Checked = ws.Active;
            RegisterEvents();
        }

        #region events
        private void WorkstepActivityChangedEventhandler(Workstep wscurrent)
        {
            Checked = wscurrent.Active;
        }
        #endregion

        /// <summary>
        /// Needs a node built from a workstep, since it uses mWorkstep directly.
        /// </summary>
        public void UnregisterEvents()
        {
            mWorkstep.WorkstepActivityChanged -= WorkstepActivityChangedEventhandler;
            mWorkstep.WorkstepLabelChanged -= WorkstepLabelChangedEventhandler;
        }

        public void RegisterEvents()
        {
            mWorkstep.WorkstepActivityChanged += WorkstepActivityChangedEventhandler;
            mWorkstep.WorkstepLabelChanged += WorkstepLabelChangedEventhandler;
        }

        private void WorkstepLabelChangedEventhandler(object sender, EventArgs e)
        {
            this.Text = mWorkstep.Label;
        }

        /// <summary>
        /// Disposing only drops the workstep event subscriptions.
        /// </summary>
        public void Dispose()
        {
            UnregisterEvents();
        }
    }
}
