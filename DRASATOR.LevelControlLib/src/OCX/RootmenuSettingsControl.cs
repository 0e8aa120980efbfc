/*
 * Shows the device's root-menu parameters as a checklist and reads or writes their on/off state
 * through one high-level command. OnInit resolves the kernel, online manager and parameter
 * manager, takes the given edit data set or a copy of the instance data set, then uploads any
 * parameters that root-menu entries depend on. When that upload finishes, it builds the list from
 * parameters whose dependency holds and runs the command from the device to set the check marks.
 * After the first successful read, checking an item flags unsaved changes and enables download,
 * which copies the check states into the command and sends it. Device callbacks are moved to the
 * UI thread before they touch controls.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Communication;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.GUILib;
using Kernel = DRASATOR.DTMLib.Engine.Kernel;
using OnlineManager = DRASATOR.LevelControlLib.Parameter.OnlineManager;
using Manager = DRASATOR.LevelControlLib.Parameter.Manager;

namespace DRASATOR.LevelControlLib.OCX
{
    public class RootmenuSettingsControl : DTMPO
    {
        private ListView listView1;
        private Button buttonUpload;
        private Button buttonClose;
        private Button buttonDownload;
        private Panel panelButtons;
        private Kernel mKernel;
        private OnlineManager mOnlineManager;
        private Manager mParamManager;
        private FlowLayoutPanel panelButtonsLeft;
        private FlowLayoutPanel panelButtonsRight;
        private PictureBox pictureBox1;
        /// <summary>
        /// Built in InitRootmenuParameterList and replaced on every rebuild; it stays null until
        /// the list is first built, which DownloadDataToDevice checks.
        /// </summary>
        private RootMenu mRootMenuSettingsCommand;
        /// <summary>
        /// Set by any check change and cleared after a successful read or write;
        /// UpdateModifiedControl shows it through pictureBox1.
        /// </summary>
        private bool mIsDataModified = false;


        public RootmenuSettingsControl()
        {
            InitializeComponent();

            InitListViewColumn();
        }


        /// <summary>
        /// When a data set is given here, OnInit uses it as it is instead of copying the instance
        /// data set.
        /// </summary>
        public RootmenuSettingsControl(ParameterDataSet editDataSet)
            : this()
        {
            EditDataSet = editDataSet;
        }

        private ParameterDataSet EditDataSet
        {
            get;
            set;
        }

        /// <summary>
        /// Commands run against this parent set, while uploads fill EditDataSet, so EditDataSet
        /// must be set before either is used.
        /// </summary>
        private ParameterDataSet OnlineDataSet
        {
            get { return EditDataSet.Parent; }
        }

        private  void InitListViewColumn()
        {
            ColumnHeader chParameter = new ColumnHeader();
            chParameter.TextAlign = HorizontalAlignment.Center;
            chParameter.Text = "Parameter";
            // In WinForms a width of -2 sizes the column to its header text, and as the last
            // column it fills the remaining width.
            chParameter.Width = -2;
            listView1.Columns.Add(chParameter); 
        }

        /// <summary>
        /// With no entries there is nothing to read or write, so both buttons are disabled instead
        /// of issuing the command.
        /// </summary>
        private void InitRootmenuParameterGrid()
        {
            InitRootmenuParameterList();

            if (mRootMenuSettingsCommand.Entries.Count > 0)
            {
                UploadRootMenuSettingsCommand();
            }
            else
            {
                buttonUpload.Enabled = false;
                buttonDownload.Enabled = false;
            }
        }

        private void InitRootmenuParameterList()
        {
            //Init command
            mRootMenuSettingsCommand = ((DTMBO)DTM).CreateHighLevelCommand<RootMenu>(247, IORequest.FromDevice, null);

            ClearListViewRootmenuParameters();

            ArrayList al = GetRootMenuParameters();
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in al)
            {
                AddListViewItem(p);
            }
        }

        private void ClearListViewRootmenuParameters()
        {
            listView1.Items.Clear();
        }


        private void AddListViewItem(Ixmetia.DTMKit.DeviceDescription.Parameter p)
        {
            //InvokeRequired required compares the thread ID of the
            //calling thread to the thread ID of the creating thread.
            //If these threads are different, it returns true.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<Ixmetia.DTMKit.DeviceDescription.Parameter>(AddListViewItem), p);
                return;
            }

            const int PadLeftWidth = 15;
            string paddingLeft = "";
            // Pads the ID to a fixed 15-character field so the labels line up, e.g. an ID of
            // length 4 gets 11 spaces. An ID of 15 characters or more gets no padding.
            int countOfSpace = Math.Max(PadLeftWidth - p.ID.Length, 0);
            paddingLeft = paddingLeft.PadLeft(countOfSpace);
            // Eight leading spaces indent every row before the padded ID.
            string txt = "        " + p.ID + paddingLeft + p.Label.Text.Value;

            ListViewItem lvi = new ListViewItem(txt);
            // The tag is matched against each entry's MenuIndex when states are read in and
            // written back.
            lvi.Tag = p.RootMenuIndex;
            listView1.Items.Add(lvi);
        }

        private void UploadRootMenuSettingsCommand()
        {
            try
            {
                // Reset because DownloadDataToDevice switches the same command object to ToDevice.
                mRootMenuSettingsCommand.Direction = IORequest.FromDevice;
                mOnlineManager.ExecuteHighLevelCommand(mRootMenuSettingsCommand, OnlineDataSet, "execute rootmenu", OnGetRootMenuSettingsDelegateHandler);
            }
            catch (Exception ex)
            {
                mKernel.OnError(ex.Message);
            }
        }

        /// <summary>
        /// For each entry the first item with the same index gets its state; entries without an
        /// item are ignored, and items without an entry keep their state.
        /// </summary>
        private void UpdateListViewItems(List<RootMenu.RootMenuEntry> entries)
        {
            foreach (RootMenu.RootMenuEntry entry in entries)
            {
                foreach (ListViewItem lvi in listView1.Items)
                {
                    if (entry.MenuIndex == (int)lvi.Tag)
                    {
                        lvi.Checked = entry.IsOn;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies check states back into the command entries, the reverse of UpdateListViewItems,
        /// just before a write.
        /// </summary>
        private void UpdateRootMenuSettings()
        {
            foreach (ListViewItem lvi in listView1.Items)
            {
                foreach (RootMenu.RootMenuEntry entry in mRootMenuSettingsCommand.Entries)
                {
                    if (entry.MenuIndex == (int)lvi.Tag)
                    {
                        entry.IsOn = lvi.Checked;
                        break;
                    }
                }
            }
        }


        #region Override Methods

        protected override void OnInit(int functionId)
        {
            if (IsEmbeddedControl)
            {
                buttonClose.Hide();
            }

            base.OnInit(functionId);

            mKernel = DTM.Kernel as Kernel;
            mOnlineManager = (mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).OnlineManager as OnlineManager;
            mParamManager = ((DRASATOR.DTMLib.Parameters)mKernel.Configuration.Parameters).Manager as Manager;

            if (EditDataSet == null)
            {
                // Falls back to a copy of the manager's instance data set, so uploads fill the
                // copy.
                EditDataSet = mParamManager.InstanceDataSet.GetCopy(false, true);
            }

            UploadRootmenuSettings();
        }

        /// <summary>
        /// Dependencies must be read first because GetRootMenuParameters tests them against
        /// EditDataSet; with none, the list is built at once.
        /// </summary>
        private void UploadRootmenuSettings()
        {
            ArrayList alParamsForTransmit = GetDependentParametersOfRootmenuParameters();
            if (alParamsForTransmit.Count == 0)
            {
                InitRootmenuParameterGrid();
                return;
            }

            mOnlineManager.UpDownloadFinishedEvent -= OnOnlineManager_UpDownloadFinishedEvent;
            // Removing before adding keeps a single subscription when Upload is clicked
            // repeatedly.
            mOnlineManager.UpDownloadFinishedEvent += OnOnlineManager_UpDownloadFinishedEvent;
            // A new GUID gives each upload its own ID.
            mOnlineManager.Upload(Guid.NewGuid().ToString(), alParamsForTransmit, EditDataSet, true, false);
        }

        /// <summary>
        /// The parameters with a root menu index above zero whose dependency, if any, is met in the
        /// edit data set.
        /// </summary>
        private ArrayList GetRootMenuParameters()
        {
            ArrayList al = new ArrayList();
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in mParamManager.Parameters)
            {
                if (p.RootMenuIndex > 0 && (p.Dependency == null || p.Dependency.CompareDependencyValue(EditDataSet)))
                {
                    al.Add(p);
                }
            }
            return al;
        }

        private ArrayList GetDependentParametersOfRootmenuParameters()
        {
            ArrayList al = new ArrayList();
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in mParamManager.Parameters)
            {
                // The Contains check keeps one entry per dependency, e.g. three entries that
                // depend on the same parameter add it once.
                if (p.RootMenuIndex > 0 && p.Dependency != null && p.Dependency.DependencyOnParameter != null && !al.Contains(p.Dependency.DependencyOnParameter))
                {
                    al.Add(p.Dependency.DependencyOnParameter);
                }
            }
            return al;
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Enter acts as the download button: it sends the selection to the device only while
            // that button is enabled, and is consumed, so it is not passed on to a default button.
            if ((keyData == Keys.Enter) || (keyData == Keys.Return))
            {
                if (buttonDownload.Enabled)
                {
                    DownloadDataToDevice();
                }
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnPrepareToRelease()
        {
            // Detaches so an upload that finishes after release no longer rebuilds this control's
            // list.
            mOnlineManager.UpDownloadFinishedEvent -= OnOnlineManager_UpDownloadFinishedEvent;
            base.OnPrepareToRelease();
        }

        public override void PrepareToReleaseDTM2()
        {
            // Routes the second release path to the same cleanup.
            OnPrepareToRelease();
        }

        #endregion

        #region Designer generated code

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RootmenuSettingsControl));
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panelButtonsLeft = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelButtonsRight = new System.Windows.Forms.FlowLayoutPanel();
            this.panelButtons.SuspendLayout();
            this.panelButtonsLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelButtonsRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Click += new System.EventHandler(this.OnButtonClose_Click);
            // 
            // buttonDownload
            // 
            resources.ApplyResources(this.buttonDownload, "buttonDownload");
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Click += new System.EventHandler(this.DownloadEventhandler);
            // 
            // listView1
            // 
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.CheckBoxes = true;
            this.listView1.GridLines = true;
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // buttonUpload
            // 
            resources.ApplyResources(this.buttonUpload, "buttonUpload");
            this.buttonUpload.Name = "buttonUpload";
            this.buttonUpload.Click += new System.EventHandler(this.UploadEventhandler);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.panelButtonsLeft);
            this.panelButtons.Controls.Add(this.panelButtonsRight);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // panelButtonsLeft
            // 
            this.panelButtonsLeft.Controls.Add(this.buttonUpload);
            this.panelButtonsLeft.Controls.Add(this.buttonDownload);
            this.panelButtonsLeft.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panelButtonsLeft, "panelButtonsLeft");
            this.panelButtonsLeft.Name = "panelButtonsLeft";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panelButtonsRight
            // 
            this.panelButtonsRight.Controls.Add(this.buttonClose);
            resources.ApplyResources(this.panelButtonsRight, "panelButtonsRight");
            this.panelButtonsRight.Name = "panelButtonsRight";
            // 
            // RootmenuSettingsControl
            // 
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.listView1);
            this.Name = "RootmenuSettingsControl";
            resources.ApplyResources(this, "$this");
            this.panelButtons.ResumeLayout(false);
            this.panelButtonsLeft.ResumeLayout(false);
            this.panelButtonsLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelButtonsRight.ResumeLayout(false);
            this.panelButtonsRight.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Event Handling
        private void OnOnlineManager_UpDownloadFinishedEvent(object sender, UpDownloadFinishedEventArgs e)
        {
            // The handler runs once per upload, since UploadRootmenuSettings subscribes it again
            // each time.
            mOnlineManager.UpDownloadFinishedEvent -= OnOnlineManager_UpDownloadFinishedEvent;
            InitRootmenuParameterGrid();
        }

        private void OnGetRootMenuSettingsDelegateHandler(RootMenu rootMenuCommand)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<RootMenu>(OnGetRootMenuSettingsDelegateHandler), rootMenuCommand);
                return;
            }
            // On errors the check marks, the flag and the indicator are left as they were.
            if (rootMenuCommand.Errors.Count == 0)
            {
                // On later reads the check handler is already attached, so these changes can
                // enable the download button, though the flag is cleared just after.
                UpdateListViewItems(rootMenuCommand.Entries);
                mIsDataModified = false;
                UpdateModifiedControl();
                //for changing flag event
                listView1.ItemCheck -= OnListViewItem_Check;
                listView1.ItemCheck += OnListViewItem_Check;
            }

        }

        private void OnListViewItem_Check(object sender, ItemCheckEventArgs e)
        {
            if (!buttonDownload.Enabled)
            {
                buttonDownload.Enabled = true;
            }

            mIsDataModified = true;
            UpdateModifiedControl();
        }

        private void UploadEventhandler(object sender, EventArgs e)
        {
            UploadRootmenuSettings();
        }

        private void DownloadEventhandler(object sender, EventArgs e)
        {
            DownloadDataToDevice();
        }

        private void DownloadDataToDevice()
        {
            // Nothing to write until the list is built, which may wait for the dependency upload.
            if (mRootMenuSettingsCommand == null)
            {
                return;
            }
            // Stays disabled during and after the write; only the next check change enables it
            // again, even if the write fails.
            buttonDownload.Enabled = false;
            UpdateRootMenuSettings();
            try
            {
                mRootMenuSettingsCommand.Direction = IORequest.ToDevice;
                mOnlineManager.ExecuteHighLevelCommand(mRootMenuSettingsCommand, OnlineDataSet, "execute rootmenu", SetRootmenuDelegate);
            }
            catch (Exception ex)
            {
                mKernel.OnError(ex.Message);
            }
        }

        private void SetRootmenuDelegate(RootMenu result)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<RootMenu>(SetRootmenuDelegate), result);
                return;
            }

            // On errors the flag stays set, so the indicator keeps showing the unsaved changes.
            if (result.Errors.Count == 0)
            {
                mIsDataModified = false;
                UpdateModifiedControl();
            }
        }

        private void OnButtonClose_Click(object sender, EventArgs e)
        {
            CloseRequest();
        }
        #endregion

        private void UpdateModifiedControl()
        {
            // The picture is visible only while changes have not been confirmed written or
            // replaced by a read.
            pictureBox1.Visible = mIsDataModified;
        }
    }
}
