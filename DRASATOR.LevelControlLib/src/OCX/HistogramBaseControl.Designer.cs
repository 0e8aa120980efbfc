namespace DRASATOR.LevelControlLib.OCX
{
    partial class HistogramBaseControl
    {
        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(HistogramBaseControl));
            this.panelStatusBar = new System.Windows.Forms.Panel();
            this.flowLayoutPanelSpecialButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.panelChart = new System.Windows.Forms.Panel();
            this.labelChartStateInfo = new System.Windows.Forms.Label();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.panelStatusBar.SuspendLayout();
            this.flowLayoutPanelSpecialButtons.SuspendLayout();
            this.flowLayoutPanelButtons.SuspendLayout();
            this.panelChart.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelStatusBar
            // 
            componentResourceManager.ApplyResources(this.panelStatusBar, "panelStatusBar");
            this.panelStatusBar.Controls.Add(this.flowLayoutPanelSpecialButtons);
            this.panelStatusBar.Controls.Add(this.flowLayoutPanelButtons);
            this.panelStatusBar.Name = "panelStatusBar";
            // 
            // flowLayoutPanelSpecialButtons
            // 
            componentResourceManager.ApplyResources(this.flowLayoutPanelSpecialButtons, "flowLayoutPanelSpecialButtons");
            this.flowLayoutPanelSpecialButtons.Controls.Add(this.buttonUpload);
            this.flowLayoutPanelSpecialButtons.Controls.Add(this.buttonLoad);
            this.flowLayoutPanelSpecialButtons.Controls.Add(this.buttonSave);
            this.flowLayoutPanelSpecialButtons.Controls.Add(this.buttonPrint);
            this.flowLayoutPanelSpecialButtons.Name = "flowLayoutPanelSpecialButtons";
            // 
            // buttonUpload
            // 
            componentResourceManager.ApplyResources(this.buttonUpload, "buttonUpload");
            this.buttonUpload.Name = "buttonUpload";
            this.buttonUpload.UseVisualStyleBackColor = true;
            this.buttonUpload.Click += new System.EventHandler(this.UploadClickEventhandler);
            // 
            // buttonLoad
            // 
            componentResourceManager.ApplyResources(this.buttonLoad, "buttonLoad");
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Click += new System.EventHandler(this.OnButtonLoad_Click);
            // 
            // buttonSave
            // 
            componentResourceManager.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Click += new System.EventHandler(this.OnButtonSave_Click);
            // 
            // buttonPrint
            // 
            componentResourceManager.ApplyResources(this.buttonPrint, "buttonPrint");
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Click += new System.EventHandler(this.OnButtonPrint_Click);
            // 
            // flowLayoutPanelButtons
            // 
            componentResourceManager.ApplyResources(this.flowLayoutPanelButtons, "flowLayoutPanelButtons");
            this.flowLayoutPanelButtons.Controls.Add(this.buttonClose);
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            // 
            // buttonClose
            // 
            componentResourceManager.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.CloseClickEventhandler);
            // 
            // panelChart
            // 
            componentResourceManager.ApplyResources(this.panelChart, "panelChart");
            this.panelChart.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelChart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelChart.Controls.Add(this.labelChartStateInfo);
            this.panelChart.Name = "panelChart";
            // 
            // labelChartStateInfo
            // 
            componentResourceManager.ApplyResources(this.labelChartStateInfo, "labelChartStateInfo");
            this.labelChartStateInfo.Name = "labelChartStateInfo";
            // 
            // printDocument
            // 
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
            // 
            // printDialog
            // 
            this.printDialog.Document = this.printDocument;
            // 
            // HistogramBaseControl
            // 
            componentResourceManager.ApplyResources(this, "$this");
            this.Controls.Add(this.panelChart);
            this.Controls.Add(this.panelStatusBar);
            this.Name = "HistogramBaseControl";
            this.panelStatusBar.ResumeLayout(false);
            this.panelStatusBar.PerformLayout();
            this.flowLayoutPanelSpecialButtons.ResumeLayout(false);
            this.flowLayoutPanelSpecialButtons.PerformLayout();
            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.panelChart.ResumeLayout(false);
            this.panelChart.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        protected System.Windows.Forms.Panel panelChart;
        protected System.Windows.Forms.Panel panelStatusBar;
        protected System.Windows.Forms.Button buttonPrint;
        protected System.Windows.Forms.Button buttonSave;
        protected System.Windows.Forms.Button buttonLoad;
        protected System.Windows.Forms.Label labelChartStateInfo;
        private System.Windows.Forms.SaveFileDialog mSaveFileDialog;
        private System.Windows.Forms.OpenFileDialog mOpenFileDialog;
        private System.Windows.Forms.Button buttonClose;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanelSpecialButtons;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
        protected System.Windows.Forms.Button buttonUpload;
    }
}
