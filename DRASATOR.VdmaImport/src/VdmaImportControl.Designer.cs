using System.ComponentModel;
using System.Windows.Forms;

namespace DRASATOR.VdmaImport
{
  public partial class VdmaImportControl
  {
    private IContainer components;
    private Panel panel1;
    private Button cmdLoad;
    private Button cmdApply;
    private Panel panel2;
    private DataGridView dgvParameters;
    private BindingSource parameterViewModelBindingSource;
    private DataGridViewTextBoxColumn dgvVdmaImportParamName;
    private DataGridViewTextBoxColumn dgvVdmaImportParamValue;
    private DataGridViewTextBoxColumn dgvVdmaImportParamCorrectedValue;
    private DataGridViewTextBoxColumn dgvVdmaImportParamUnit;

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
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(VdmaImportControl));
      this.panel1 = new Panel();
      this.cmdLoad = new Button();
      this.cmdApply = new Button();
      this.panel2 = new Panel();
      this.dgvParameters = new DataGridView();
      this.dgvVdmaImportParamName = new DataGridViewTextBoxColumn();
      this.dgvVdmaImportParamValue = new DataGridViewTextBoxColumn();
      this.dgvVdmaImportParamCorrectedValue = new DataGridViewTextBoxColumn();
      this.dgvVdmaImportParamUnit = new DataGridViewTextBoxColumn();
      this.parameterViewModelBindingSource = new BindingSource(this.components);
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      ((ISupportInitialize)this.dgvParameters).BeginInit();
      ((ISupportInitialize)this.parameterViewModelBindingSource).BeginInit();
      this.SuspendLayout();
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Controls.Add(this.cmdLoad);
      this.panel1.Controls.Add(this.cmdApply);
      this.panel1.Name = "panel1";
      // 
      // cmdLoad
      // 
      resources.ApplyResources(this.cmdLoad, "cmdLoad");
      this.cmdLoad.Name = "cmdLoad";
      this.cmdLoad.UseVisualStyleBackColor = true;
      this.cmdLoad.Click += this.cmd_LoadClick;
      // 
      // cmdApply
      // 
      resources.ApplyResources(this.cmdApply, "cmdApply");
      this.cmdApply.Name = "cmdApply";
      this.cmdApply.UseVisualStyleBackColor = true;
      this.cmdApply.Click += this.cmd_ApplyClick;
      // 
      // panel2
      // 
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Controls.Add(this.dgvParameters);
      this.panel2.Name = "panel2";
      // 
      // dgvParameters
      // 
      resources.ApplyResources(this.dgvParameters, "dgvParameters");
      this.dgvParameters.AllowUserToAddRows = false;
      this.dgvParameters.AllowUserToDeleteRows = false;
      this.dgvParameters.AllowUserToResizeRows = false;
      this.dgvParameters.AutoGenerateColumns = false;
      this.dgvParameters.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgvParameters.Columns.AddRange(new DataGridViewColumn[]
      {
        this.dgvVdmaImportParamName,
        this.dgvVdmaImportParamValue,
        this.dgvVdmaImportParamCorrectedValue,
        this.dgvVdmaImportParamUnit
      });
      this.dgvParameters.DataSource = this.parameterViewModelBindingSource;
      this.dgvParameters.Name = "dgvParameters";
      this.dgvParameters.RowHeadersVisible = false;
      this.dgvParameters.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.dgvParameters.RowTemplate.Resizable = DataGridViewTriState.False;
      this.dgvParameters.SelectionMode = DataGridViewSelectionMode.CellSelect;
      this.dgvParameters.ShowEditingIcon = false;
      // 
      // dgvVdmaImportParamName
      // 
      this.dgvVdmaImportParamName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
      this.dgvVdmaImportParamName.DataPropertyName = "DisplayParameterName";
      resources.ApplyResources(this.dgvVdmaImportParamName, "dgvVdmaImportParamName");
      this.dgvVdmaImportParamName.Name = "dgvVdmaImportParamName";
      this.dgvVdmaImportParamName.ReadOnly = true;
      // 
      // dgvVdmaImportParamValue
      // 
      this.dgvVdmaImportParamValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
      this.dgvVdmaImportParamValue.DataPropertyName = "DisplayParameterValue";
      resources.ApplyResources(this.dgvVdmaImportParamValue, "dgvVdmaImportParamValue");
      this.dgvVdmaImportParamValue.Name = "dgvVdmaImportParamValue";
      // 
      // dgvVdmaImportParamCorrectedValue
      // 
      this.dgvVdmaImportParamCorrectedValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
      this.dgvVdmaImportParamCorrectedValue.DataPropertyName = "DisplayParameterCorrectedValue";
      this.dgvVdmaImportParamCorrectedValue.FillWeight = 120F;
      resources.ApplyResources(this.dgvVdmaImportParamCorrectedValue, "dgvVdmaImportParamCorrectedValue");
      this.dgvVdmaImportParamCorrectedValue.Name = "dgvVdmaImportParamCorrectedValue";
      this.dgvVdmaImportParamCorrectedValue.ReadOnly = true;
      // 
      // dgvVdmaImportParamUnit
      // 
      this.dgvVdmaImportParamUnit.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
      this.dgvVdmaImportParamUnit.DataPropertyName = "DisplayParameterUnit";
      resources.ApplyResources(this.dgvVdmaImportParamUnit, "dgvVdmaImportParamUnit");
      this.dgvVdmaImportParamUnit.Name = "dgvVdmaImportParamUnit";
      this.dgvVdmaImportParamUnit.ReadOnly = true;
      // 
      // parameterViewModelBindingSource
      // 
      this.parameterViewModelBindingSource.DataSource = typeof(ParameterViewModel);
      // 
      // VdmaImportControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.Name = "VdmaImportControl";
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      ((ISupportInitialize)this.dgvParameters).EndInit();
      ((ISupportInitialize)this.parameterViewModelBindingSource).EndInit();
      this.ResumeLayout(false);
    }
  }
}
