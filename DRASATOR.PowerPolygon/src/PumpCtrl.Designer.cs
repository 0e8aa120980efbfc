namespace DRASATOR.PowerPolygon
{
    partial class PumpCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PumpCtrl));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageFromDatabase = new System.Windows.Forms.TabPage();
            this.tbAnzahlPumpen = new System.Windows.Forms.TextBox();
            this.cmbStufen = new System.Windows.Forms.ComboBox();
            this.cmbPumpsize = new System.Windows.Forms.ComboBox();
            this.cmbPumpseries = new System.Windows.Forms.ComboBox();
            this.cmbVersion = new System.Windows.Forms.ComboBox();
            this.cmbProductfamily = new System.Windows.Forms.ComboBox();
            this.lblPumpStages = new System.Windows.Forms.Label();
            this.cmbCountry = new System.Windows.Forms.ComboBox();
            this.lblPumpSize = new System.Windows.Forms.Label();
            this.lblPumpSeries = new System.Windows.Forms.Label();
            this.lblNumberPumps = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblProductfamily = new System.Windows.Forms.Label();
            this.lblCountry = new System.Windows.Forms.Label();
            this.tabPageManualInput = new System.Windows.Forms.TabPage();
            this.manualParametersPanel = new DRASATOR.PowerPolygon.Controls.ManualParamPanel();
            this.manualParametersArray = new DRASATOR.PowerPolygon.Controls.ManualParamDataGrid();
            this.bNext = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tabControl1.SuspendLayout();
            this.tabPageFromDatabase.SuspendLayout();
            this.tabPageManualInput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.manualParametersArray)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageFromDatabase);
            this.tabControl1.Controls.Add(this.tabPageManualInput);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageFromDatabase
            // 
            this.tabPageFromDatabase.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageFromDatabase.Controls.Add(this.tbAnzahlPumpen);
            this.tabPageFromDatabase.Controls.Add(this.cmbStufen);
            this.tabPageFromDatabase.Controls.Add(this.cmbPumpsize);
            this.tabPageFromDatabase.Controls.Add(this.cmbPumpseries);
            this.tabPageFromDatabase.Controls.Add(this.cmbVersion);
            this.tabPageFromDatabase.Controls.Add(this.cmbProductfamily);
            this.tabPageFromDatabase.Controls.Add(this.lblPumpStages);
            this.tabPageFromDatabase.Controls.Add(this.cmbCountry);
            this.tabPageFromDatabase.Controls.Add(this.lblPumpSize);
            this.tabPageFromDatabase.Controls.Add(this.lblPumpSeries);
            this.tabPageFromDatabase.Controls.Add(this.lblNumberPumps);
            this.tabPageFromDatabase.Controls.Add(this.lblVersion);
            this.tabPageFromDatabase.Controls.Add(this.lblProductfamily);
            this.tabPageFromDatabase.Controls.Add(this.lblCountry);
            this.tabPageFromDatabase.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.tabPageFromDatabase, "tabPageFromDatabase");
            this.tabPageFromDatabase.Name = "tabPageFromDatabase";
            // 
            // tbAnzahlPumpen
            // 
            resources.ApplyResources(this.tbAnzahlPumpen, "tbAnzahlPumpen");
            this.tbAnzahlPumpen.Name = "tbAnzahlPumpen";
            this.tbAnzahlPumpen.ReadOnly = true;
            // 
            // cmbStufen
            // 
            this.cmbStufen.FormattingEnabled = true;
            resources.ApplyResources(this.cmbStufen, "cmbStufen");
            this.cmbStufen.Name = "cmbStufen";
            // 
            // cmbPumpsize
            // 
            this.cmbPumpsize.FormattingEnabled = true;
            resources.ApplyResources(this.cmbPumpsize, "cmbPumpsize");
            this.cmbPumpsize.Name = "cmbPumpsize";
            // 
            // cmbPumpseries
            // 
            this.cmbPumpseries.FormattingEnabled = true;
            resources.ApplyResources(this.cmbPumpseries, "cmbPumpseries");
            this.cmbPumpseries.Name = "cmbPumpseries";
            // 
            // cmbVersion
            // 
            this.cmbVersion.FormattingEnabled = true;
            resources.ApplyResources(this.cmbVersion, "cmbVersion");
            this.cmbVersion.Name = "cmbVersion";
            // 
            // cmbProductfamily
            // 
            this.cmbProductfamily.FormattingEnabled = true;
            resources.ApplyResources(this.cmbProductfamily, "cmbProductfamily");
            this.cmbProductfamily.Name = "cmbProductfamily";
            // 
            // lblPumpStages
            // 
            this.lblPumpStages.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblPumpStages, "lblPumpStages");
            this.lblPumpStages.Name = "lblPumpStages";
            // 
            // cmbCountry
            // 
            this.cmbCountry.FormattingEnabled = true;
            resources.ApplyResources(this.cmbCountry, "cmbCountry");
            this.cmbCountry.Name = "cmbCountry";
            // 
            // lblPumpSize
            // 
            this.lblPumpSize.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblPumpSize, "lblPumpSize");
            this.lblPumpSize.Name = "lblPumpSize";
            // 
            // lblPumpSeries
            // 
            this.lblPumpSeries.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblPumpSeries, "lblPumpSeries");
            this.lblPumpSeries.Name = "lblPumpSeries";
            // 
            // lblNumberPumps
            // 
            this.lblNumberPumps.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblNumberPumps, "lblNumberPumps");
            this.lblNumberPumps.Name = "lblNumberPumps";
            // 
            // lblVersion
            // 
            this.lblVersion.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            // 
            // lblProductfamily
            // 
            this.lblProductfamily.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblProductfamily, "lblProductfamily");
            this.lblProductfamily.Name = "lblProductfamily";
            // 
            // lblCountry
            // 
            this.lblCountry.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblCountry, "lblCountry");
            this.lblCountry.Name = "lblCountry";
            // 
            // tabPageManualInput
            // 
            this.tabPageManualInput.BackColor = System.Drawing.Color.Transparent;
            this.tabPageManualInput.Controls.Add(this.manualParametersPanel);
            this.tabPageManualInput.Controls.Add(this.manualParametersArray);
            resources.ApplyResources(this.tabPageManualInput, "tabPageManualInput");
            this.tabPageManualInput.Name = "tabPageManualInput";
            // 
            // manualParametersPanel
            // 
            resources.ApplyResources(this.manualParametersPanel, "manualParametersPanel");
            this.manualParametersPanel.Name = "manualParametersPanel";
            // 
            // manualParametersArray
            // 
            this.manualParametersArray.AllowUserToAddRows = false;
            this.manualParametersArray.AllowUserToDeleteRows = false;
            this.manualParametersArray.AllowUserToResizeColumns = false;
            this.manualParametersArray.AllowUserToResizeRows = false;
            resources.ApplyResources(this.manualParametersArray, "manualParametersArray");
            this.manualParametersArray.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.manualParametersArray.MultiSelect = false;
            this.manualParametersArray.Name = "manualParametersArray";
            this.manualParametersArray.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.manualParametersArray.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // bNext
            // 
            resources.ApplyResources(this.bNext, "bNext");
            this.bNext.Name = "bNext";
            this.bNext.UseVisualStyleBackColor = true;
            this.bNext.Click += new System.EventHandler(this.bNext_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.bNext);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "PumpCtrl";
            this.Load += new System.EventHandler(this.PumpCtrl_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPageFromDatabase.ResumeLayout(false);
            this.tabPageFromDatabase.PerformLayout();
            this.tabPageManualInput.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.manualParametersArray)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageFromDatabase;
        private System.Windows.Forms.ComboBox cmbStufen;
        private System.Windows.Forms.ComboBox cmbPumpsize;
        private System.Windows.Forms.ComboBox cmbPumpseries;
        private System.Windows.Forms.ComboBox cmbVersion;
        private System.Windows.Forms.ComboBox cmbProductfamily;
        private System.Windows.Forms.Label lblPumpStages;
        private System.Windows.Forms.ComboBox cmbCountry;
        private System.Windows.Forms.Label lblPumpSize;
        private System.Windows.Forms.Label lblPumpSeries;
        private System.Windows.Forms.Label lblNumberPumps;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblProductfamily;
        private System.Windows.Forms.Label lblCountry;
        private System.Windows.Forms.TabPage tabPageManualInput;
        private System.Windows.Forms.Button bNext;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private DRASATOR.PowerPolygon.Controls.ManualParamPanel manualParametersPanel;
        private DRASATOR.PowerPolygon.Controls.ManualParamDataGrid manualParametersArray;
    }
}
