namespace DRASATOR.PumpDriveLib.OCX.DeviceAlertsControls
{
 public partial class DeviceAlertTabPageContent
 {
  private System.Windows.Forms.GroupBox groupBox_Warnings;
  private System.Windows.Forms.Panel panel_Buttons;
  private System.Windows.Forms.Button bAck_Selected;
  private System.Windows.Forms.Button bAck_all;
  private System.Windows.Forms.ListView listView_Warnings;
  private System.Windows.Forms.ColumnHeader columnHeader_WarnName;
  private System.Windows.Forms.ColumnHeader columnHeader_AlarmsName;
  private System.Windows.Forms.GroupBox groupBox_Alerts;
  private System.Windows.Forms.ListView listView_Alerts;

  protected System.ComponentModel.Container components = null;

  protected override void Dispose(bool disposing)
  {
   if (disposing && components != null)
   {
    components.Dispose();
   }
   base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceAlertTabPageContent));
   this.groupBox_Warnings = new System.Windows.Forms.GroupBox();
   this.listView_Warnings = new System.Windows.Forms.ListView();
   this.columnHeader_WarnName = new System.Windows.Forms.ColumnHeader();
   this.panel_Buttons = new System.Windows.Forms.Panel();
   this.bAck_all = new System.Windows.Forms.Button();
   this.bAck_Selected = new System.Windows.Forms.Button();
   this.groupBox_Alerts = new System.Windows.Forms.GroupBox();
   this.listView_Alerts = new System.Windows.Forms.ListView();
   this.columnHeader_AlarmsName = new System.Windows.Forms.ColumnHeader();
   this.groupBox_Warnings.SuspendLayout();
   this.panel_Buttons.SuspendLayout();
   this.groupBox_Alerts.SuspendLayout();
   this.SuspendLayout();
   // 
   // groupBox_Warnings
   // 
   this.groupBox_Warnings.Controls.Add(this.listView_Warnings);
   resources.ApplyResources(this.groupBox_Warnings, "groupBox_Warnings");
   this.groupBox_Warnings.Name = "groupBox_Warnings";
   this.groupBox_Warnings.TabStop = false;
   // 
   // listView_Warnings
   // 
   this.listView_Warnings.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
   this.columnHeader_WarnName});
   resources.ApplyResources(this.listView_Warnings, "listView_Warnings");
   this.listView_Warnings.FullRowSelect = true;
   this.listView_Warnings.GridLines = true;
   this.listView_Warnings.Name = "listView_Warnings";
   this.listView_Warnings.View = System.Windows.Forms.View.Details;
   // 
   // columnHeader_WarnName
   // 
   resources.ApplyResources(this.columnHeader_WarnName, "columnHeader_WarnName");
   // 
   // panel_Buttons
   // 
   this.panel_Buttons.Controls.Add(this.bAck_all);
   this.panel_Buttons.Controls.Add(this.bAck_Selected);
   resources.ApplyResources(this.panel_Buttons, "panel_Buttons");
   this.panel_Buttons.Name = "panel_Buttons";
   // 
   // bAck_all
   // 
   resources.ApplyResources(this.bAck_all, "bAck_all");
   this.bAck_all.Name = "bAck_all";
   this.bAck_all.Click += new System.EventHandler(this.bAck_all_Click);
   // 
   // bAck_Selected
   // 
   resources.ApplyResources(this.bAck_Selected, "bAck_Selected");
   this.bAck_Selected.Name = "bAck_Selected";
   this.bAck_Selected.Click += new System.EventHandler(this.bAck_Selected_Click);
   // 
   // groupBox_Alerts
   // 
   this.groupBox_Alerts.Controls.Add(this.listView_Alerts);
   resources.ApplyResources(this.groupBox_Alerts, "groupBox_Alerts");
   this.groupBox_Alerts.Name = "groupBox_Alerts";
   this.groupBox_Alerts.TabStop = false;
   // 
   // listView_Alerts
   // 
   this.listView_Alerts.CheckBoxes = true;
   this.listView_Alerts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
   this.columnHeader_AlarmsName});
   resources.ApplyResources(this.listView_Alerts, "listView_Alerts");
   this.listView_Alerts.FullRowSelect = true;
   this.listView_Alerts.GridLines = true;
   this.listView_Alerts.Name = "listView_Alerts";
   this.listView_Alerts.View = System.Windows.Forms.View.Details;
   this.listView_Alerts.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView_Alerts_ItemCheck);
   // 
   // columnHeader_AlarmsName
   // 
   resources.ApplyResources(this.columnHeader_AlarmsName, "columnHeader_AlarmsName");
   // 
   // DeviceAlertTabPageContent
   // 
   this.Controls.Add(this.groupBox_Alerts);
   this.Controls.Add(this.panel_Buttons);
   this.Controls.Add(this.groupBox_Warnings);
   this.Name = "DeviceAlertTabPageContent";
   resources.ApplyResources(this, "$this");
   this.groupBox_Warnings.ResumeLayout(false);
   this.panel_Buttons.ResumeLayout(false);
   this.groupBox_Alerts.ResumeLayout(false);
   this.ResumeLayout(false);
  }
 }
}
