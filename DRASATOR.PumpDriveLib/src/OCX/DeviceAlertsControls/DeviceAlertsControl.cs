/*
 * Shows the alerts of every enabled drive sub-device on its own tab and reads them from the device
 * as one upload. OnInit builds the tabs over a shared copy of the parameter data set and starts
 * the first upload. A reload, either from the button or 500 ms after a tab reports an
 * acknowledgement, gathers the alert parameters of all tabs and hands them to the online manager
 * under a new id. When that id's completion arrives, the tabs refresh from the data set and the
 * buttons come back on. Both release paths detach the event handlers.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;
using DRASATOR.IDTMLib.DeviceInformation;
using System.Runtime.InteropServices;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.PumpDriveLib.Parameter;

namespace DRASATOR.PumpDriveLib.OCX.DeviceAlertsControls
{
    /// <summary>
    /// COM hosts create the control through this fixed Guid and ProgId, and AutoDispatch exposes
    /// its public members for late-bound calls.
    /// </summary>
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDispatch),
    Guid("1A6F623D-B6D8-48e0-8D0A-6B3C9F387C38"),
    ProgId("DRASATOR.PumpDrive2.DeviceAlertsOCX")
    ]
    public class DeviceAlertsControl : DTMPO
    {
        private Panel panel_Buttons;
        private Button bReload;
        private Button bClose;
        private TabControl tabControl_SubDevices;

        /// <summary>
        /// Read only by InitializeControlName, which OnInit calls only for embedded controls, so it
        /// has to be set before OnInit runs; a null or empty value keeps the designer name.
        /// </summary>
        public string ControlName { private get; set; }

        private delegate void UpdateTabPagesFinishedDelegate(string uuid, bool isupload);

        private Ixmetia.DTMKit.Engine.Kernel mKernel;
        /// <summary>
        /// The kernel's sub-device array; InitTabControl reads it once to decide which tabs to
        /// build.
        /// </summary>
        private DRASATORSubDevice[] mSubDevices;
        private ParameterDataSet EditDataSet { get; set; }
        private DRASATOR.PumpDriveLib.Parameter.OnlineManager mOnlineManager;
        /// <summary>
        /// An empty string means no upload is running; otherwise it holds the id of the upload this
        /// control is waiting for.
        /// </summary>
        private string mUploadUUid = "";
        /// <summary>
        /// Waits 500 ms after an acknowledgement before reloading, giving the device time to update
        /// its alarm state.
        /// </summary>
        System.Timers.Timer mAlarmsAcknowlegedTimer = new System.Timers.Timer(500);

        public DeviceAlertsControl()
        {            
            InitializeComponent();
            mAlarmsAcknowlegedTimer.Elapsed += new System.Timers.ElapsedEventHandler(TimerElapsedEventhandler);
            // One-shot: each acknowledgement starts a single delayed reload rather than a
            // repeating one.
            mAlarmsAcknowlegedTimer.AutoReset = false;
        }

        /// <summary>
        /// The order matters: EditDataSet and mOnlineManager must be set before InitTabControl and
        /// UpdateTabPages, because every page is built on the data set and the upload goes through
        /// the online manager.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            mKernel = DTM.Kernel;
            mSubDevices = (mKernel as DRASATOR.DTMLib.Engine.Kernel).DRASATORDeviceType.SubDevices;

            Ixmetia.DTMKit.DeviceDescription.Parameters ps = mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;
            // Alerts are read into a separate copy of the instance data set, which is shared by
            // all tabs and by the uploads.
            EditDataSet = ps.Manager.InstanceDataSet.GetCopy(false, true);
            mOnlineManager = (mKernel.Configuration.Parameters as DRASATOR.DTMLib.Parameters).DRASATOROnlineManager as DRASATOR.PumpDriveLib.Parameter.OnlineManager;
            InitTabControl();
            // The first load from the device starts as soon as the tabs exist.
            UpdateTabPages();
            // When embedded in a host the close button is hidden and the host-given name is
            // applied.
            if (IsEmbeddedControl)
            {
                DisableCloseButton();
                InitializeControlName();
            }
        }

        /// <summary>
        /// Both release paths call CleanResources; running it twice does no harm, since removing a
        /// handler that is no longer attached changes nothing.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            CleanResources();
            base.OnPrepareToRelease();
        }

        public override void PrepareToReleaseDTM2()
        {
            CleanResources();
            base.PrepareToReleaseDTM2();
        }


        private void InitTabControl()
        {
            foreach (DRASATORSubDevice subDevice in mSubDevices)
            {
                if (subDevice.IsEnabled)
                {
                    // Only drives get a tab; disabled sub-devices are skipped.
                    if (subDevice.ModuleType == ModuleType.Drive)
                    {
                        // The tab shows the sub-device's type name, so two drives of the same type
                        // get tabs with the same title.
                        TabPage page = new TabPage(subDevice.TypeName);

                        page.AutoScroll = true;
                        DeviceAlertTabPageContent tabPage = new DeviceAlertTabPageContent(EditDataSet, DTM, mKernel, subDevice);
                        tabPage.AlarmsAcknowleged += new AlarmsAcknowlegedEventhandler(AlarmsAcknowlegedEventhandler);
                        tabPage.Dock = DockStyle.Fill;
                        page.Controls.Add(tabPage);
                        // The Tag holds the page content so later loops can reach it, and every
                        // page's Tag is assumed to be set.
                        page.Tag = tabPage;
                        tabControl_SubDevices.TabPages.Add(page);
                    }
                }
            }
        }      

        private void InitializeControlName()
        {
            if (!string.IsNullOrEmpty(ControlName))
            {
                Name = ControlName;
            }
        }

        private void DisableCloseButton()
        {
            bClose.Visible = false;

        }


        private void AlarmsAcknowlegedEventhandler(object sender, AlarmsAcknowlegedEventArgs e)
        {
            // Repeated acknowledgements within the delay still trigger only one reload, since the
            // timer is not restarted while it is running.
            mAlarmsAcknowlegedTimer.Start();
        }

        /// <summary>
        /// Runs on a timer thread; the reload is posted to the UI thread before pages are touched.
        /// </summary>
        private void TimerElapsedEventhandler(object sender, System.Timers.ElapsedEventArgs e)
        {
            BeginInvoke(new EventHandler(bReload_Click), new object[] { bReload, EventArgs.Empty });
        }

        /// <summary>
        /// Pages whose Tag is not a DeviceAlertTabPageContent are skipped.
        /// </summary>
        private void ShutDown()
        {
            foreach (var page in tabControl_SubDevices.TabPages)
            {
                DeviceAlertTabPageContent tabPage = ((page as TabPage).Tag) as DeviceAlertTabPageContent;
                if (tabPage != null)
                {
                    tabPage.AlarmsAcknowleged -= AlarmsAcknowlegedEventhandler;
                }
            }
        }
     
        private void CleanResources()
        {
            // Handlers are detached so a released control gets no further acknowledgement or timer
            // callbacks.
            ShutDown();
            if (mAlarmsAcknowlegedTimer != null)
            {  
                // The timer itself is kept; with Elapsed detached, a tick still pending after
                // release finds no handler.
                mAlarmsAcknowlegedTimer.Elapsed -= TimerElapsedEventhandler; 
            }
        }
    

    	/// <summary>
    	/// Clean up any resources being used.
    	/// </summary>
    	protected override void Dispose( bool disposing )
    	{
    		if( disposing )
    		{
    			if(components != null)
    			{
    				components.Dispose();
    			}
    		}
    		base.Dispose( disposing );
    	}

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DeviceAlertsControl));
            this.panel_Buttons = new System.Windows.Forms.Panel();
            this.bClose = new System.Windows.Forms.Button();
            this.bReload = new System.Windows.Forms.Button();
            this.tabControl_SubDevices = new System.Windows.Forms.TabControl();
            this.panel_Buttons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Buttons
            // 
            this.panel_Buttons.AccessibleDescription = resources.GetString("panel_Buttons.AccessibleDescription");
            this.panel_Buttons.AccessibleName = resources.GetString("panel_Buttons.AccessibleName");
            this.panel_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panel_Buttons.Anchor")));
            this.panel_Buttons.AutoScroll = ((bool)(resources.GetObject("panel_Buttons.AutoScroll")));
            this.panel_Buttons.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panel_Buttons.AutoScrollMargin")));
            this.panel_Buttons.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panel_Buttons.AutoScrollMinSize")));
            this.panel_Buttons.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel_Buttons.BackgroundImage")));
            this.panel_Buttons.Controls.Add(this.bClose);
            this.panel_Buttons.Controls.Add(this.bReload);
            this.panel_Buttons.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panel_Buttons.Dock")));
            this.panel_Buttons.Enabled = ((bool)(resources.GetObject("panel_Buttons.Enabled")));
            this.panel_Buttons.Font = ((System.Drawing.Font)(resources.GetObject("panel_Buttons.Font")));
            this.panel_Buttons.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panel_Buttons.ImeMode")));
            this.panel_Buttons.Location = ((System.Drawing.Point)(resources.GetObject("panel_Buttons.Location")));
            this.panel_Buttons.Name = "panel_Buttons";
            this.panel_Buttons.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panel_Buttons.RightToLeft")));
            this.panel_Buttons.Size = ((System.Drawing.Size)(resources.GetObject("panel_Buttons.Size")));
            this.panel_Buttons.TabIndex = ((int)(resources.GetObject("panel_Buttons.TabIndex")));
            this.panel_Buttons.Text = resources.GetString("panel_Buttons.Text");
            this.panel_Buttons.Visible = ((bool)(resources.GetObject("panel_Buttons.Visible")));
            // 
            // bClose
            // 
            this.bClose.AccessibleDescription = resources.GetString("bClose.AccessibleDescription");
            this.bClose.AccessibleName = resources.GetString("bClose.AccessibleName");
            this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bClose.Anchor")));
            this.bClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bClose.BackgroundImage")));
            this.bClose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bClose.Dock")));
            this.bClose.Enabled = ((bool)(resources.GetObject("bClose.Enabled")));
            this.bClose.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("bClose.FlatStyle")));
            this.bClose.Font = ((System.Drawing.Font)(resources.GetObject("bClose.Font")));
            this.bClose.Image = ((System.Drawing.Image)(resources.GetObject("bClose.Image")));
            this.bClose.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bClose.ImageAlign")));
            this.bClose.ImageIndex = ((int)(resources.GetObject("bClose.ImageIndex")));
            this.bClose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bClose.ImeMode")));
            this.bClose.Location = ((System.Drawing.Point)(resources.GetObject("bClose.Location")));
            this.bClose.Name = "bClose";
            this.bClose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bClose.RightToLeft")));
            this.bClose.Size = ((System.Drawing.Size)(resources.GetObject("bClose.Size")));
            this.bClose.TabIndex = ((int)(resources.GetObject("bClose.TabIndex")));
            this.bClose.Text = resources.GetString("bClose.Text");
            this.bClose.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bClose.TextAlign")));
            this.bClose.Visible = ((bool)(resources.GetObject("bClose.Visible")));
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // bReload
            // 
            this.bReload.AccessibleDescription = resources.GetString("bReload.AccessibleDescription");
            this.bReload.AccessibleName = resources.GetString("bReload.AccessibleName");
            this.bReload.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bReload.Anchor")));
            this.bReload.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bReload.BackgroundImage")));
            this.bReload.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bReload.Dock")));
            this.bReload.Enabled = ((bool)(resources.GetObject("bReload.Enabled")));
            this.bReload.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("bReload.FlatStyle")));
            this.bReload.Font = ((System.Drawing.Font)(resources.GetObject("bReload.Font")));
            this.bReload.Image = ((System.Drawing.Image)(resources.GetObject("bReload.Image")));
            this.bReload.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bReload.ImageAlign")));
            this.bReload.ImageIndex = ((int)(resources.GetObject("bReload.ImageIndex")));
            this.bReload.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bReload.ImeMode")));
            this.bReload.Location = ((System.Drawing.Point)(resources.GetObject("bReload.Location")));
            this.bReload.Name = "bReload";
            this.bReload.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bReload.RightToLeft")));
            this.bReload.Size = ((System.Drawing.Size)(resources.GetObject("bReload.Size")));
            this.bReload.TabIndex = ((int)(resources.GetObject("bReload.TabIndex")));
            this.bReload.Text = resources.GetString("bReload.Text");
            this.bReload.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("bReload.TextAlign")));
            this.bReload.Visible = ((bool)(resources.GetObject("bReload.Visible")));
            this.bReload.Click += new System.EventHandler(this.bReload_Click);
            // 
            // tabControl_SubDevices
            // 
            this.tabControl_SubDevices.AccessibleDescription = resources.GetString("tabControl_SubDevices.AccessibleDescription");
            this.tabControl_SubDevices.AccessibleName = resources.GetString("tabControl_SubDevices.AccessibleName");
            this.tabControl_SubDevices.Alignment = ((System.Windows.Forms.TabAlignment)(resources.GetObject("tabControl_SubDevices.Alignment")));
            this.tabControl_SubDevices.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabControl_SubDevices.Anchor")));
            this.tabControl_SubDevices.Appearance = ((System.Windows.Forms.TabAppearance)(resources.GetObject("tabControl_SubDevices.Appearance")));
            this.tabControl_SubDevices.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControl_SubDevices.BackgroundImage")));
            this.tabControl_SubDevices.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabControl_SubDevices.Dock")));
            this.tabControl_SubDevices.Enabled = ((bool)(resources.GetObject("tabControl_SubDevices.Enabled")));
            this.tabControl_SubDevices.Font = ((System.Drawing.Font)(resources.GetObject("tabControl_SubDevices.Font")));
            this.tabControl_SubDevices.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabControl_SubDevices.ImeMode")));
            this.tabControl_SubDevices.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabControl_SubDevices.ItemSize")));
            this.tabControl_SubDevices.Location = ((System.Drawing.Point)(resources.GetObject("tabControl_SubDevices.Location")));
            this.tabControl_SubDevices.Name = "tabControl_SubDevices";
            this.tabControl_SubDevices.Padding = ((System.Drawing.Point)(resources.GetObject("tabControl_SubDevices.Padding")));
            this.tabControl_SubDevices.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabControl_SubDevices.RightToLeft")));
            this.tabControl_SubDevices.SelectedIndex = 0;
            this.tabControl_SubDevices.ShowToolTips = ((bool)(resources.GetObject("tabControl_SubDevices.ShowToolTips")));
            this.tabControl_SubDevices.Size = ((System.Drawing.Size)(resources.GetObject("tabControl_SubDevices.Size")));
            this.tabControl_SubDevices.TabIndex = ((int)(resources.GetObject("tabControl_SubDevices.TabIndex")));
            this.tabControl_SubDevices.Text = resources.GetString("tabControl_SubDevices.Text");
            this.tabControl_SubDevices.Visible = ((bool)(resources.GetObject("tabControl_SubDevices.Visible")));
            // 
            // DeviceAlertsControl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.tabControl_SubDevices);
            this.Controls.Add(this.panel_Buttons);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "DeviceAlertsControl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.panel_Buttons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Also reached from the timer, with bReload as sender. If an upload is already running,
        /// Upload returns at once and the buttons come back on when that running upload completes.
        /// </summary>
        private void bReload_Click(object sender, EventArgs e)
        {
            // Buttons stay disabled until the matching upload finishes.
            SwitchButtonsOnOff(false);
            UpdateTabPages();
        }

        #region Private Methods

        /// <summary>
        /// Passes the state on to each tab's content, which switches its own buttons; true turns
        /// them on.
        /// </summary>
        private void SwitchButtonsOnOff(bool onOff)
        {
            foreach (var page in tabControl_SubDevices.TabPages)
            {
                (((TabPage)page).Tag as DeviceAlertTabPageContent).SwitchButtonsOnOff(onOff);
            }
        }

        /// <summary>
        /// Each call starts at most one device read; the pages are refreshed later, in
        /// UpDownloadFinishedEvent, not here.
        /// </summary>
        private void UpdateTabPages()
        {
            ArrayList params2Upload = GetUploadParameters();

            Upload(params2Upload);

        }

        /// <summary>
        /// Gathers the alert parameters of all tabs so one upload serves every sub-device.
        /// </summary>
        private ArrayList GetUploadParameters()
        {
            // Parameters are collected in tab order. With no enabled drive there are no tabs, so
            // the list stays empty and the upload is still started.
            ArrayList parList = new ArrayList();

            foreach (var page in tabControl_SubDevices.TabPages)
            {
                foreach (Ixmetia.DTMKit.DeviceDescription.Parameter param in (((TabPage)page).Tag as DeviceAlertTabPageContent).AllAlertParameters)
                {                    
                    parList.Add(param);
                }
            }
            return parList;
        }

        private void Upload(ArrayList uploadParams)
        {
            // Only one upload at a time; a reload requested while one is running is dropped.
            if (mUploadUUid.Length > 0)
            {
                return;
            }

            // The handler is attached only for the running upload and detached again when it
            // finishes.
            mOnlineManager.UpDownloadFinishedEvent += new DRASATOR.PumpDriveLib.Parameter.OnlineManager.UpDownloadFinishedDelegate(UpDownloadFinishedEvent);
            // A fresh id for each upload lets the completion handler tell this upload apart from
            // others on the same manager.
            mUploadUUid = Guid.NewGuid().ToString();
            // The values read from the device land in EditDataSet, which each tab reads when
            // UpdateTabPage runs.
            mOnlineManager.Upload(mUploadUUid, uploadParams, EditDataSet, true);
        }

        private void UpDownloadFinishedEvent(object sender, UpDownloadFinishedEventArgs e)
        {
            // Upload completion can arrive on another thread, so the call is re-posted to the UI
            // thread.
            if (InvokeRequired)
            {
                BeginInvoke(new DRASATOR.PumpDriveLib.Parameter.OnlineManager.UpDownloadFinishedDelegate(UpDownloadFinishedEvent), new object[] { sender, e });
                return;
            }


            // Completions of other uploads on the shared online manager are ignored.
            if (mUploadUUid.Equals(e.Uuid))
            {
                // Clearing the id first lets the next reload start, and unsubscribing here pairs
                // with the subscription made in Upload.
                mUploadUUid = "";
                mOnlineManager.UpDownloadFinishedEvent -= UpDownloadFinishedEvent;

                foreach (var tabPage in tabControl_SubDevices.TabPages)
                {
                    (((TabPage)tabPage).Tag as DeviceAlertTabPageContent).UpdateTabPage();
                }

                SwitchButtonsOnOff(true);
            }
        }

        #endregion

        /// <summary>
        /// Asks the host to close the view; the button is hidden when the control is embedded.
        /// </summary>
        private void bClose_Click(object sender, EventArgs e)
        {
            CloseRequest();
        }
    
    }
}
