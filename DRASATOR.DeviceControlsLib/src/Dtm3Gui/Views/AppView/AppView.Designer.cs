namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView
{
    public partial class AppView
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel mPanelMain;

        private System.Windows.Forms.Splitter mSplitter;

        private System.Windows.Forms.Panel mPanelTree;

        private System.Windows.Forms.Panel mPanelApplets;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mPanelMain = new System.Windows.Forms.Panel();
            this.mPanelApplets = new System.Windows.Forms.Panel();
            this.mSplitter = new System.Windows.Forms.Splitter();
            this.mPanelTree = new System.Windows.Forms.Panel();
            this.mPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPanelMain
            // 
            this.mPanelMain.Controls.Add(this.mPanelApplets);
            this.mPanelMain.Controls.Add(this.mSplitter);
            this.mPanelMain.Controls.Add(this.mPanelTree);
            this.mPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPanelMain.Location = new System.Drawing.Point(0, 0);
            this.mPanelMain.Name = "mPanelMain";
            this.mPanelMain.Size = new System.Drawing.Size(150, 150);
            this.mPanelMain.TabIndex = 0;
            // 
            // mPanelApplets
            // 
            this.mPanelApplets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPanelApplets.Location = new System.Drawing.Point(50, 0);
            this.mPanelApplets.Name = "mPanelApplets";
            this.mPanelApplets.Size = new System.Drawing.Size(100, 150);
            this.mPanelApplets.TabIndex = 2;
            // 
            // mSplitter
            // 
            this.mSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mSplitter.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.mSplitter.Location = new System.Drawing.Point(47, 0);
            this.mSplitter.Name = "mSplitter";
            this.mSplitter.Size = new System.Drawing.Size(3, 150);
            this.mSplitter.TabIndex = 1;
            this.mSplitter.TabStop = false;
            // 
            // mPanelTree
            // 
            this.mPanelTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.mPanelTree.Location = new System.Drawing.Point(0, 0);
            this.mPanelTree.Name = "mPanelTree";
            this.mPanelTree.Size = new System.Drawing.Size(47, 150);
            this.mPanelTree.TabIndex = 0;
            // 
            // AppView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mPanelMain);
            this.Name = "AppView";
            this.mPanelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
