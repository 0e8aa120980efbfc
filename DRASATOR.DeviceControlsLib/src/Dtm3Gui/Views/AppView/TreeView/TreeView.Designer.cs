namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.TreeView
{
    public partial class TreeView
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel mPanelMain;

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
            this.SuspendLayout();
            // 
            // mPanelMain
            // 
            this.mPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPanelMain.Location = new System.Drawing.Point(0, 0);
            this.mPanelMain.Name = "mPanelMain";
            this.mPanelMain.Size = new System.Drawing.Size(150, 150);
            this.mPanelMain.TabIndex = 0;
            // 
            // TreeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mPanelMain);
            this.Name = "TreeView";
            this.ResumeLayout(false);
        }
    }
}
