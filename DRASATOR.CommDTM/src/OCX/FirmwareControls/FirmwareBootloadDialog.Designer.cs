namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
  partial class FirmwareBootloadDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      lbDeviceTypesSelection.SelectedIndexChanged -= SelectedIndexChangedEventhandler;
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    } // Dispose( bool disposing )

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareBootloadDialog));
      this.cmdCancel = new System.Windows.Forms.Button();
      this.cmdOk = new System.Windows.Forms.Button();
      this.lbDeviceTypesSelection = new System.Windows.Forms.ListBox();
      this.label1 = new System.Windows.Forms.Label();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();

      System.ComponentModel.ComponentResourceManager resourceManagerDialog = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(
        mLocalization, typeof(FirmwareBootloadDialog));

      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // cmdCancel
      // 
      resourceManagerDialog.ApplyResources( this.cmdCancel, "cmdCancel" );
      this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cmdCancel.Name = "cmdCancel";
      this.cmdCancel.Click += new System.EventHandler( this.CancelClickedEventhandler );
      // 
      // cmdOk
      // 
      resourceManagerDialog.ApplyResources( this.cmdOk, "cmdOk" );
      this.cmdOk.Name = "cmdOk";
      this.cmdOk.Click += new System.EventHandler( this.OkClickedEventhandler );
      // 
      // lbDeviceTypesSelection
      // 
      resourceManagerDialog.ApplyResources( this.lbDeviceTypesSelection, "lbDeviceTypesSelection" );
      this.lbDeviceTypesSelection.Name = "lbDeviceTypesSelection";
      // 
      // label1
      // 
      resourceManagerDialog.ApplyResources( this.label1, "label1" );
      this.label1.Name = "label1";
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Controls.Add( this.cmdCancel );
      this.flowLayoutPanel1.Controls.Add( this.cmdOk );
      resourceManagerDialog.ApplyResources( this.flowLayoutPanel1, "flowLayoutPanel1" );
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      // 
      // FirmwareBootloadDialog
      // 
      this.AcceptButton = this.cmdOk;
      this.CancelButton = this.cmdCancel;
      resourceManagerDialog.ApplyResources( this, "$this" );
      this.Controls.Add( this.flowLayoutPanel1 );
      this.Controls.Add( this.label1 );
      this.Controls.Add( this.lbDeviceTypesSelection );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FirmwareBootloadDialog";
      this.Load += new System.EventHandler( this.LoadEventhandler );
      this.flowLayoutPanel1.ResumeLayout( false );
      this.flowLayoutPanel1.PerformLayout();
      this.ResumeLayout( false );

    }

    #endregion

    private System.Windows.Forms.Button cmdCancel;
    private System.Windows.Forms.Button cmdOk;
    private System.Windows.Forms.ListBox lbDeviceTypesSelection;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
  }
}
