namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.ParameterView
{
    partial class ParameterView
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel mPanelMain;
        private System.Windows.Forms.Panel mPanelParameterList;
        private System.Windows.Forms.Panel mPanelTree;
        private System.Windows.Forms.Splitter mSplitter;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.mPanelMain = new System.Windows.Forms.Panel();
            this.mPanelParameterList = new System.Windows.Forms.Panel();
            this.mSplitter = new System.Windows.Forms.Splitter();
            this.mPanelTree = new System.Windows.Forms.Panel();
            this.mPanelMain.SuspendLayout();
            this.SuspendLayout();
            //
            // mPanelMain
            //
            this.mPanelMain.BackColor = System.Drawing.SystemColors.Control;
            this.mPanelMain.Controls.Add(this.mPanelParameterList);
            this.mPanelMain.Controls.Add(this.mSplitter);
            this.mPanelMain.Controls.Add(this.mPanelTree);
            this.mPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPanelMain.Location = new System.Drawing.Point(0, 0);
            this.mPanelMain.Name = "mPanelMain";
            this.mPanelMain.Size = new System.Drawing.Size(150, 150);
            this.mPanelMain.TabIndex = 0;
            //
            // mPanelParameterList
            //
            this.mPanelParameterList.BackColor = System.Drawing.SystemColors.Control;
            this.mPanelParameterList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPanelParameterList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPanelParameterList.Location = new System.Drawing.Point(40, 0);
            this.mPanelParameterList.Name = "mPanelParameterList";
            this.mPanelParameterList.Size = new System.Drawing.Size(110, 150);
            this.mPanelParameterList.TabIndex = 1;
            //
            // mSplitter
            //
            this.mSplitter.BackColor = System.Drawing.SystemColors.Control;
            this.mSplitter.Location = new System.Drawing.Point(36, 0);
            this.mSplitter.Name = "mSplitter";
            this.mSplitter.Size = new System.Drawing.Size(4, 150);
            this.mSplitter.TabIndex = 2;
            this.mSplitter.TabStop = false;
            //
            // mPanelTree
            //
            this.mPanelTree.BackColor = System.Drawing.SystemColors.Control;
            this.mPanelTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.mPanelTree.Location = new System.Drawing.Point(0, 0);
            this.mPanelTree.Name = "mPanelTree";
            this.mPanelTree.Size = new System.Drawing.Size(36, 150);
            this.mPanelTree.TabIndex = 0;
            //
            // ParameterView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.mPanelMain);
            this.Name = "ParameterView";
            this.mPanelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
