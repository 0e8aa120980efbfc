/*
 * Hosts a DeviceSelector control in a dialog with OK and Cancel buttons, sized so the selector
 * fits exactly above the button panel. The selector's validation event switches OK on or off. OK
 * saves the settings through the selector and closes the dialog only if saving succeeds. Cancel
 * first asks the user to confirm. When the communication DTM reports remote control, the Shown
 * event runs the OK path without user input.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using DRASATOR.DTMLib;
using DRASATOR.PumpDriveLib.Engine;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.PumpDriveLib.Commissioning
{
  public class CommissioningForm : Form
  {
    private DeviceSelector mDeviceSelector;
    private Kernel mKernel;
    private System.Windows.Forms.Panel mPanelMain;
    private System.Windows.Forms.Panel mPanelDeviceSelector;
    private System.Windows.Forms.Panel mPanelButtons;
    private System.Windows.Forms.Button mButtonOk;
    private System.Windows.Forms.Button mButtonCancel;
    private System.ComponentModel.IContainer components;
    private IBO3 mCommDtmRemote;

    public CommissioningForm(Kernel kernel, IDtm commDtmBO)
    {
      InitializeComponent();
      mKernel = kernel;
      // The as cast yields null when commDtmBO does not implement IBO3, which is why the Shown
      // handler checks for null.
      mCommDtmRemote = commDtmBO as IBO3;
      this.Load += OnCommissioningForm_Load;
      this.Shown += CommissioningForm_Shown;

      mDeviceSelector = new DeviceSelector(kernel, commDtmBO);
      // Outer size minus display rectangle is the space taken by borders and caption; e.g. form
      // width 300 with display width 284 gives 16, so a 400 wide selector makes the form 416 wide.
      int diffWidth = this.Size.Width - this.DisplayRectangle.Size.Width;
      int diffHeight = this.Size.Height - this.DisplayRectangle.Size.Height;
      Size = new Size(mDeviceSelector.Width + diffWidth, mDeviceSelector.Height + diffHeight + mPanelButtons.Height);
      mDeviceSelector.Dock = DockStyle.Fill;
      mPanelDeviceSelector.Controls.Add(mDeviceSelector);
      mDeviceSelector.SelectionValidated += OnSelectionValidated;
      Icon = new Icon(PumpDriveConfig.DRASATORLogoIconFile);
    }

    private void OnCommissioningForm_Load(object sender, EventArgs e)
    {
      // Set this modal dialog as a top-level window
      SetTopLevel(true);
      Focus();
      CenterToScreen();
    }

    private void CommissioningForm_Shown(object sender, EventArgs e)
    {
      // committed process when the form is automatically opened at new device creation.
      if (mCommDtmRemote != null && mCommDtmRemote.IsDtmRemoteControlled)
      {
        OnButtonOkClick();
      }
    }

    /// <summary>
    /// Handles the selection validated event.
    /// </summary>
    /// <param name="isSelectionValid">indicates whether the selection on the control is valid.</param>
    private void OnSelectionValidated(bool isSelectionValid)
    {
      // OK stays usable only while the selector reports a valid selection.
      mButtonOk.Enabled = isSelectionValid;
    }

    /// <summary>
    /// release the used resources.
    /// </summary>
    /// <param name="disposing">dispose unmanaged resources?</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Null-conditional calls tolerate Dispose running before construction finished.
        mDeviceSelector?.Dispose();
        components?.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommissioningForm));
      this.mPanelMain = new System.Windows.Forms.Panel();
      this.mPanelDeviceSelector = new System.Windows.Forms.Panel();
      this.mPanelButtons = new System.Windows.Forms.Panel();
      this.mButtonOk = new System.Windows.Forms.Button();
      this.mButtonCancel = new System.Windows.Forms.Button();
      this.mPanelMain.SuspendLayout();
      this.mPanelButtons.SuspendLayout();
      this.SuspendLayout();
      // 
      // mPanelMain
      // 
      resources.ApplyResources(this.mPanelMain, "mPanelMain");
      this.mPanelMain.Controls.Add(this.mPanelDeviceSelector);
      this.mPanelMain.Controls.Add(this.mPanelButtons);
      this.mPanelMain.Name = "mPanelMain";
      // 
      // mPanelDeviceSelector
      // 
      resources.ApplyResources(this.mPanelDeviceSelector, "mPanelDeviceSelector");
      this.mPanelDeviceSelector.Name = "mPanelDeviceSelector";
      // 
      // mPanelButtons
      // 
      resources.ApplyResources(this.mPanelButtons, "mPanelButtons");
      this.mPanelButtons.Controls.Add(this.mButtonOk);
      this.mPanelButtons.Controls.Add(this.mButtonCancel);
      this.mPanelButtons.Name = "mPanelButtons";
      // 
      // mButtonOk
      // 
      resources.ApplyResources(this.mButtonOk, "mButtonOk");
      this.mButtonOk.Name = "mButtonOk";
      this.mButtonOk.Click += new System.EventHandler(this.OnButtonOkClick);
      // 
      // mButtonCancel
      // 
      resources.ApplyResources(this.mButtonCancel, "mButtonCancel");
      this.mButtonCancel.Name = "mButtonCancel";
      this.mButtonCancel.Click += new System.EventHandler(this.OnButtonCancelClick);
      // 
      // CommissioningForm
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.mPanelMain);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CommissioningForm";
      this.ShowInTaskbar = false;
      this.mPanelMain.ResumeLayout(false);
      this.mPanelButtons.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private void OnButtonOkClick(object sender, EventArgs e)
    {
      OnButtonOkClick();
    }

    private void OnButtonOkClick()
    {
      // If saving fails the dialog stays open with its buttons unchanged, including in the
      // automatic remote-controlled path.
      if (mDeviceSelector.SaveDeviceSettings())
      {
        DisableButtons();
        // Both the OK and the confirmed Cancel path call PrepareToRelease before Close.
        mDeviceSelector.PrepareToRelease();
        Close();
      }
    }

    private void DisableButtons()
    {
      mButtonOk.Enabled = false;
      mButtonCancel.Enabled = false;
    }

    private void EnableButtons()
    {
      mButtonOk.Enabled = true;
      mButtonCancel.Enabled = true;
    }

    private void OnButtonCancelClick(object sender, EventArgs e)
    {
      // Buttons are disabled while the confirmation box is open; on No they are re-enabled and the
      // dialog stays usable.
      DisableButtons();
      if (MessageBox.Show(Manager.GetResString(PumpDriveConfig.DefaultResource + "MSG_TEXT_COMMISSIONING_CANCEL"),
        Manager.GetResString(PumpDriveConfig.DefaultResource + "MSG_TITLE_COMMISSIONING_CANCEL"),
        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        mDeviceSelector.PrepareToRelease();
        Close();
      }
      EnableButtons();
    }
  }
}
