using System.ComponentModel;
using System.Windows.Forms;

namespace Ixmetia.DTMKit.Controls.BasicControls
{
    partial class OnlineStateControl
    {
        private System.Windows.Forms.Panel mPanelMain;
        private System.Windows.Forms.Panel mPanelOnlineActivity;
        private System.Windows.Forms.Panel mPanelCurrentState;

        public System.Windows.Forms.Label mLabelCurrentState;
        public System.Windows.Forms.ProgressBar mProgressBarActivity;

        private System.Windows.Forms.Splitter mSplitter;
        
        #region Component Designer

        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mPanelMain = new System.Windows.Forms.Panel();
            this.mPanelCurrentState = new System.Windows.Forms.Panel();
            this.mLabelCurrentState = new System.Windows.Forms.Label();
            this.mSplitter = new System.Windows.Forms.Splitter();
            this.mPanelOnlineActivity = new System.Windows.Forms.Panel();
            this.mProgressBarActivity = new System.Windows.Forms.ProgressBar();
            this.mPanelMain.SuspendLayout();
            this.mPanelCurrentState.SuspendLayout();
            this.mPanelOnlineActivity.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPanelMain
            // 
            this.mPanelMain.Controls.Add(this.mPanelCurrentState);
            this.mPanelMain.Controls.Add(this.mSplitter);
            this.mPanelMain.Controls.Add(this.mPanelOnlineActivity);
            this.mPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPanelMain.Location = new System.Drawing.Point(0, 0);
            this.mPanelMain.Name = "mPanelMain";
            this.mPanelMain.Size = new System.Drawing.Size(81, 24);
            this.mPanelMain.TabIndex = 0;
            // 
            // mPanelCurrentState
            // 
            this.mPanelCurrentState.Controls.Add(this.mLabelCurrentState);
            this.mPanelCurrentState.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPanelCurrentState.Location = new System.Drawing.Point(28, 0);
            this.mPanelCurrentState.Name = "mPanelCurrentState";
            this.mPanelCurrentState.Size = new System.Drawing.Size(53, 24);
            this.mPanelCurrentState.TabIndex = 0;
            // 
            // mLabelCurrentState
            // 
            this.mLabelCurrentState.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mLabelCurrentState.BackColor = System.Drawing.SystemColors.Control;
            this.mLabelCurrentState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mLabelCurrentState.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this.mLabelCurrentState.Location = new System.Drawing.Point(3, 3);
            this.mLabelCurrentState.Name = "mLabelCurrentState";
            this.mLabelCurrentState.Size = new System.Drawing.Size(47, 18);
            this.mLabelCurrentState.TabIndex = 0;
            this.mLabelCurrentState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mSplitter
            // 
            this.mSplitter.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.mSplitter.Enabled = false;
            this.mSplitter.Location = new System.Drawing.Point(26, 0);
            this.mSplitter.Name = "mSplitter";
            this.mSplitter.Size = new System.Drawing.Size(2, 24);
            this.mSplitter.TabIndex = 2;
            this.mSplitter.TabStop = false;
            // 
            // mPanelOnlineActivity
            // 
            this.mPanelOnlineActivity.Controls.Add(this.mProgressBarActivity);
            this.mPanelOnlineActivity.Dock = System.Windows.Forms.DockStyle.Left;
            this.mPanelOnlineActivity.Location = new System.Drawing.Point(0, 0);
            this.mPanelOnlineActivity.Name = "mPanelOnlineActivity";
            this.mPanelOnlineActivity.Size = new System.Drawing.Size(26, 24);
            this.mPanelOnlineActivity.TabIndex = 1;
            // 
            // mProgressBarActivity
            // 
            this.mProgressBarActivity.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mProgressBarActivity.BackColor = System.Drawing.SystemColors.Control;
            this.mProgressBarActivity.Location = new System.Drawing.Point(3, 5);
            this.mProgressBarActivity.Name = "mProgressBarActivity";
            this.mProgressBarActivity.Size = new System.Drawing.Size(20, 14);
            this.mProgressBarActivity.TabIndex = 0;
            // 
            // OnlineStateControl
            // 
            this.Controls.Add(this.mPanelMain);
            this.Name = "OnlineStateControl";
            this.Size = new System.Drawing.Size(81, 24);
            this.mPanelMain.ResumeLayout(false);
            this.mPanelCurrentState.ResumeLayout(false);
            this.mPanelOnlineActivity.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
