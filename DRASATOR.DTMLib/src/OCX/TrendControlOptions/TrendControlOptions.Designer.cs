namespace DRASATOR.DTMLib.OCX.TrendControlOptions
{
    partial class TrendControlOptions
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendControlOptions));
            this.mGridControl = new DevExpress.XtraGrid.GridControl();
            this.mGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ButtonApply = new System.Windows.Forms.Button();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.groupBoxAutoSave = new System.Windows.Forms.GroupBox();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.buttonSelectFolder = new System.Windows.Forms.Button();
            this.textBoxFolderPath = new System.Windows.Forms.TextBox();
            this.labelProjectFolderPath = new System.Windows.Forms.Label();
            this.numericUpDownMaxFileSize = new System.Windows.Forms.NumericUpDown();
            this.labelMaxFileSize = new System.Windows.Forms.Label();
            this.groupBoxTrendCurves = new System.Windows.Forms.GroupBox();
            this.groupBoxUpload = new System.Windows.Forms.GroupBox();
            this.ButtonOpenSettingsView = new System.Windows.Forms.Button();
            this.labelDelayBetweenUploads = new System.Windows.Forms.Label();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(this.mLocalization, typeof(TrendControlOptions));
            ((System.ComponentModel.ISupportInitialize)(this.mGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mGridView)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.groupBoxAutoSave.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxFileSize)).BeginInit();
            this.groupBoxTrendCurves.SuspendLayout();
            this.groupBoxUpload.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGridControl
            // 
            resources.ApplyResources(this.mGridControl, "mGridControl");
            // 
            // mGridControl.EmbeddedNavigator
            // 
            this.mGridControl.EmbeddedNavigator.Name = "";
            this.mGridControl.MainView = this.mGridView;
            this.mGridControl.Name = "mGridControl";
            this.mGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.mGridView});
            // 
            // mGridView
            // 
            this.mGridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.mGridView.GridControl = this.mGridControl;
            this.mGridView.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.Hidden;
            this.mGridView.Images = this.imageList1;
            this.mGridView.Name = "mGridView";
            this.mGridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.mGridView.OptionsView.ShowGroupPanel = false;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.ButtonCancel);
            this.panelButtons.Controls.Add(this.ButtonApply);
            this.panelButtons.Controls.Add(this.ButtonOK);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // ButtonCancel
            // 
            resources.ApplyResources(this.ButtonCancel, "ButtonCancel");
            this.ButtonCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(178)))), ((int)(((byte)(181)))));
            this.ButtonCancel.FlatAppearance.BorderSize = 2;
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // ButtonApply
            // 
            resources.ApplyResources(this.ButtonApply, "ButtonApply");
            this.ButtonApply.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(178)))), ((int)(((byte)(181)))));
            this.ButtonApply.FlatAppearance.BorderSize = 2;
            this.ButtonApply.Name = "ButtonApply";
            this.ButtonApply.UseVisualStyleBackColor = true;
            // 
            // ButtonOK
            // 
            resources.ApplyResources(this.ButtonOK, "ButtonOK");
            this.ButtonOK.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(178)))), ((int)(((byte)(181)))));
            this.ButtonOK.FlatAppearance.BorderSize = 2;
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.UseVisualStyleBackColor = true;
            // 
            // groupBoxAutoSave
            // 
            this.groupBoxAutoSave.Controls.Add(this.textBoxFileName);
            this.groupBoxAutoSave.Controls.Add(this.labelFileName);
            this.groupBoxAutoSave.Controls.Add(this.buttonSelectFolder);
            this.groupBoxAutoSave.Controls.Add(this.textBoxFolderPath);
            this.groupBoxAutoSave.Controls.Add(this.labelProjectFolderPath);
            this.groupBoxAutoSave.Controls.Add(this.numericUpDownMaxFileSize);
            this.groupBoxAutoSave.Controls.Add(this.labelMaxFileSize);
            resources.ApplyResources(this.groupBoxAutoSave, "groupBoxAutoSave");
            this.groupBoxAutoSave.Name = "groupBoxAutoSave";
            this.groupBoxAutoSave.TabStop = false;
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.TextChanged += new System.EventHandler(OnAutoSaveTimerIntervalValueChanged);
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // buttonSelectFolder
            // 
            resources.ApplyResources(this.buttonSelectFolder, "buttonSelectFolder");
            this.buttonSelectFolder.Name = "buttonSelectFolder";
            this.buttonSelectFolder.UseVisualStyleBackColor = true;
            this.buttonSelectFolder.Click += new System.EventHandler(OnFolderPathButtonSelected);
            // 
            // textBoxFolderPath
            // 
            resources.ApplyResources(this.textBoxFolderPath, "textBoxFolderPath");
            this.textBoxFolderPath.Name = "textBoxFolderPath";
            this.textBoxFolderPath.TextChanged += new System.EventHandler(OnFolderPathTextBoxValueChanged);
            // 
            // labelProjectFolderPath
            // 
            resources.ApplyResources(this.labelProjectFolderPath, "labelProjectFolderPath");
            this.labelProjectFolderPath.Name = "labelProjectFolderPath";
            // 
            // numericUpDownMaxFileSize
            // 
            resources.ApplyResources(this.numericUpDownMaxFileSize, "numericUpDownMaxFileSize");
            this.numericUpDownMaxFileSize.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownMaxFileSize.Name = "numericUpDownMaxFileSize";
            this.numericUpDownMaxFileSize.ValueChanged += new System.EventHandler(OnAutoSaveTimerIntervalValueChanged);
            // 
            // labelMaxFileSize
            // 
            resources.ApplyResources(this.labelMaxFileSize, "labelMaxFileSize");
            this.labelMaxFileSize.Name = "labelMaxFileSize";
            // 
            // groupBoxTrendCurves
            // 
            this.groupBoxTrendCurves.Controls.Add(this.mGridControl);
            resources.ApplyResources(this.groupBoxTrendCurves, "groupBoxTrendCurves");
            this.groupBoxTrendCurves.Name = "groupBoxTrendCurves";
            this.groupBoxTrendCurves.TabStop = false;
            // 
            // groupBoxUpload
            // 
            this.groupBoxUpload.Controls.Add(this.ButtonOpenSettingsView);
            this.groupBoxUpload.Controls.Add(this.labelDelayBetweenUploads);
            resources.ApplyResources(this.groupBoxUpload, "groupBoxUpload");
            this.groupBoxUpload.Name = "groupBoxUpload";
            this.groupBoxUpload.TabStop = false;
            // 
            // ButtonOpenSettingsView
            // 
            resources.ApplyResources(this.ButtonOpenSettingsView, "ButtonOpenSettingsView");
            this.ButtonOpenSettingsView.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(178)))), ((int)(((byte)(181)))));
            this.ButtonOpenSettingsView.FlatAppearance.BorderSize = 2;
            this.ButtonOpenSettingsView.Name = "ButtonOpenSettingsView";
            this.ButtonOpenSettingsView.UseVisualStyleBackColor = true;
            // 
            // labelDelayBetweenUploads
            // 
            resources.ApplyResources(this.labelDelayBetweenUploads, "labelDelayBetweenUploads");
            this.labelDelayBetweenUploads.Name = "labelDelayBetweenUploads";
            // 
            // TrendControlOptions
            // 
            this.Controls.Add(this.groupBoxTrendCurves);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.groupBoxAutoSave);
            this.Controls.Add(this.groupBoxUpload);
            this.Name = "TrendControlOptions";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.mGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mGridView)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.groupBoxAutoSave.ResumeLayout(false);
            this.groupBoxAutoSave.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxFileSize)).EndInit();
            this.groupBoxTrendCurves.ResumeLayout(false);
            this.groupBoxUpload.ResumeLayout(false);
            this.groupBoxUpload.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
