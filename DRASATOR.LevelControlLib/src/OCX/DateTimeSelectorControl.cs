/*
 * Shows and edits a device's real-time clock. OnInit reads the clock from the device, and the
 * Download button or the Enter key writes the chosen value back. Both directions build an RTC
 * high-level command through the DTM's command factory and run it with the online manager against
 * the global edit data set. The completion callback switches to the GUI thread and copies the
 * command's time into the editor only when the command reports no errors. A picture box marks
 * unsaved edits: it appears when the editor raises DateTimeChanged and is hidden after every
 * transfer call. OnInit must run before any transfer, because it supplies both managers.
 */
using Ixmetia.Common;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.ProtocolContract;
using DRASATOR.DeviceDescription;
using DRASATOR.GUILib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.DTMLib.OCX.DateTimeControls;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Engine;

namespace DRASATOR.LevelControlLib.OCX
{
    using String = System.String;
    public class DateTimeSelectorControl : DTMPO
    {
        private Panel panel_Buttons;
        private FlowLayoutPanel flowLayoutPanel2;
        private DateTimeControl mDateTimeControl;
        private Ixmetia.DTMKit.Engine.IKernel mIKernel;
        private PictureBox pictureboxModified;
        private IOnlineManager mOnlineManager;
        private ResourceManagerSetter resourceManagerSetter1;
        private Button button_Upload;
        private Button button_Download;
        private Button button_SetCurrentDateTime;
        private Button button_close;
        private IParameterManager mParameterManager;

        /// <summary>
        /// Falls back to the null localization manager when none is given. Localization is set
        /// before InitializeComponent because the designer code passes it to the editor and to the
        /// resource manager.
        /// </summary>
        public DateTimeSelectorControl(ILocalizationManager localization)
        {
            Localization = localization ?? NullLocalizationManager.Instance;

            InitializeComponent();
            Font = KSBUIStyles.BodyFont;

            Load += DateTimeSelectorControl_Load;
            mDateTimeControl.DateTimeChanged += DateTimeChangedEventhandler;
        }

        private void DateTimeChangedEventhandler(object sender, EventArgs e)
        {
            UpdateModifiedControl(true);
        }

        protected override void OnInit(int functionId)
        {

            // Embedded instances hide the close button, so CloseRequest can only be reached when
            // the control stands alone.
            if (IsEmbeddedControl)
            {
                button_close.Hide();
            }

            base.OnInit(functionId);
            // The managers are fetched only when the kernel is the concrete Kernel type. Otherwise
            // mOnlineManager and mParameterManager stay null and no initial read takes place.
            var kernel = DTM.Kernel as Kernel;
            if (kernel != null)
            {
                mIKernel = kernel;
                ParametersNew par = kernel.Configuration.Parameters as ParametersNew;
                mOnlineManager = par.OnlineManager;
                mParameterManager = par.ParameterManager;
                this.Width += 1;
                UploadDateTimeFromDevice();
            }
        }
      
        private void UploadDateTimeFromDevice()
        {
            try
            {
                // The FromDevice direction makes this a read. The numeric argument is passed as it
                // stands, and the same value is used for writing.
                var rtcCommand = ((IHighLevelCommandFactory)DTM).CreateHighLevelCommand<RTC>(247, IORequest.FromDevice);               
                // The callback list runs once the command has executed, and hands the command to
                // GetSetRtcDelegateHandler as an RTC.
                mOnlineManager.ExecuteHighLevelCommand<RTC>(rtcCommand, mParameterManager.GlobalEditDataSet, ProgressDisplay.WithProgress,
                   new List<Action<Command, IGlobalParameterDataSet>>()
                        {
                            (cmd, gds) => GetSetRtcDelegateHandler(cmd as RTC) ,
                        }
                       );
            }
            catch (Exception ex)
            {
                // Failures are reported through the kernel only when mIKernel was set in OnInit;
                // otherwise they are dropped.
                if (mIKernel != null) mIKernel.OnError(String.Format("Error on UploadDateTimeFromDevice method! {0} ", ex.Message));
            }
            finally
            {
                // Because this runs in finally, the modified marker is cleared even when building
                // or running the command throws.
                this.UpdateModifiedControl(false);
            }   

        }

        /// <summary>
        /// Enter or Return writes the current selection to the device and returns true, so the key
        /// is consumed and reaches neither child controls nor the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Return || keyData == Keys.Enter)
            {
                DownloadTimeToDevice(mDateTimeControl.SelectedDateTime);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitializeComponent()
        {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeSelectorControl));
            this.panel_Buttons = new System.Windows.Forms.Panel();
            this.button_close = new System.Windows.Forms.Button();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.button_Upload = new System.Windows.Forms.Button();
            this.button_Download = new System.Windows.Forms.Button();
            this.button_SetCurrentDateTime = new System.Windows.Forms.Button();
            this.pictureboxModified = new System.Windows.Forms.PictureBox();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            this.mDateTimeControl = new DRASATOR.DTMLib.OCX.DateTimeControls.DateTimeControl(this.Localization);
            resources = new LocalizationManagerResourceManager(this.Localization, typeof(DateTimeSelectorControl));

            this.panel_Buttons.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureboxModified)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_Buttons
            // 
            this.panel_Buttons.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel_Buttons.Controls.Add(this.button_close);
            this.panel_Buttons.Controls.Add(this.flowLayoutPanel2);
            resources.ApplyResources(this.panel_Buttons, "panel_Buttons");
            this.panel_Buttons.Name = "panel_Buttons";
            // 
            // button_close
            // 
            resources.ApplyResources(this.button_close, "button_close");
            this.button_close.Name = "button_close";
            this.button_close.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel2.Controls.Add(this.button_Upload);
            this.flowLayoutPanel2.Controls.Add(this.button_Download);
            this.flowLayoutPanel2.Controls.Add(this.button_SetCurrentDateTime);
            this.flowLayoutPanel2.Controls.Add(this.pictureboxModified);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // button_Upload
            // 
            resources.ApplyResources(this.button_Upload, "button_Upload");
            this.button_Upload.Name = "button_Upload";
            this.button_Upload.Click += new System.EventHandler(this.UploadClickEventhandler);
            // 
            // button_Download
            // 
            resources.ApplyResources(this.button_Download, "button_Download");
            this.button_Download.Name = "button_Download";
            this.button_Download.Click += new System.EventHandler(this.DownloadClickEventhandler);
            // 
            // button_SetCurrentDateTime
            // 
            resources.ApplyResources(this.button_SetCurrentDateTime, "button_SetCurrentDateTime");
            this.button_SetCurrentDateTime.Name = "button_SetCurrentDateTime";
            this.button_SetCurrentDateTime.Click += new System.EventHandler(this.SetCurrentDateTimeClickEventhandler);
            // 
            // pictureboxModified
            // 
            resources.ApplyResources(this.pictureboxModified, "pictureboxModified");
            this.pictureboxModified.Name = "pictureboxModified";
            this.pictureboxModified.TabStop = false;
            // 
            // mDateTimeControl
            // 
            resources.ApplyResources(this.mDateTimeControl, "mDateTimeControl");
            this.mDateTimeControl.BackColor = System.Drawing.SystemColors.Window;
            this.mDateTimeControl.Name = "mDateTimeControl";
            this.mDateTimeControl.SelectedDateTime = new System.DateTime(2012, 1, 13, 9, 7, 39, 0);
            // 
            // DateTimeSelectorControl
            // 
            this.Controls.Add(this.mDateTimeControl);
            this.Controls.Add(this.panel_Buttons);
            this.Name = "DateTimeSelectorControl";
            resources.ApplyResources(this, "$this");
            this.panel_Buttons.ResumeLayout(false);
            this.panel_Buttons.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureboxModified)).EndInit();
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {

                components.Dispose();

            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The method is generic so it can be handed to SwitchIntoGuiThread as a method group. When
        /// that call re-posts it to the GUI thread it returns true, so the rest runs only on the
        /// GUI thread.
        /// </summary>
        private void GetSetRtcDelegateHandler<T>(T command) where T : Command
        {

            if (this.SwitchIntoGuiThread(command, this.GetSetRtcDelegateHandler)) return;

            var rtcCommand = command as RTC;

            // A command that carries errors leaves the displayed time unchanged.
            if (rtcCommand != null && rtcCommand.Errors.Count == 0) UpdateTimeInControl(rtcCommand);
        }

        private void UpdateTimeInControl(RTC rtcCommand)
        {
            // The handler is detached around the assignment so that a time coming from the device
            // does not raise DateTimeChanged and show the modified marker.
            mDateTimeControl.DateTimeChanged -= DateTimeChangedEventhandler;
            mDateTimeControl.SelectedDateTime = rtcCommand.DateTime;
            mDateTimeControl.DateTimeChanged += DateTimeChangedEventhandler;
        }


        private void UpdateModifiedControl(bool isModified)
        {
            pictureboxModified.Visible = isModified;
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            CloseRequest();
        }

        private void DownloadClickEventhandler(object sender, EventArgs e)
        {
            DownloadTimeToDevice(mDateTimeControl.SelectedDateTime);
        }

        private void UploadClickEventhandler(object sender, EventArgs e)
        {
            UploadDateTimeFromDevice();
           
        }

        private void DateTimeSelectorControl_Load(object sender, EventArgs e)
        {
            mDateTimeControl.Start();
        }

        /// <summary>
        /// The chosen time is stored in the command before it runs. The callback is the same one
        /// the read uses, so afterwards the editor shows the command's DateTime if it has no
        /// errors.
        /// </summary>
        private void DownloadTimeToDevice(DateTime dateTime)
        {
            try
            {
                var rtcCommand = ((IHighLevelCommandFactory)DTM).CreateHighLevelCommand<RTC>(247, IORequest.ToDevice);
                rtcCommand.DateTime = dateTime;
                mOnlineManager.ExecuteHighLevelCommand<RTC>(rtcCommand, mParameterManager.GlobalEditDataSet, ProgressDisplay.WithProgress,
                                                     new List<Action<Command, IGlobalParameterDataSet>>()
                        {
                            (cmd, gds) => GetSetRtcDelegateHandler(cmd as RTC),
                        }
                     );
            }
            catch (Exception exception)
            {
                if (mIKernel != null) mIKernel.OnError(String.Format("Error on DownloadTimeToDevice method! {0} ", exception.Message));
            }
            finally
            {
                this.UpdateModifiedControl(false);
            }

        }

        private void SetCurrentDateTimeClickEventhandler(object sender, EventArgs e)
        {
            // This only changes the editor; nothing is sent to the device until Download or Enter.
            mDateTimeControl.SelectedDateTime = DateTime.Now;
        }

        /// <summary>
        /// Stops the editor started in the Load handler and removes the handlers attached in the
        /// constructor before the base class releases.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            mDateTimeControl.Stop();
            Load -= DateTimeSelectorControl_Load;
            mDateTimeControl.DateTimeChanged -= DateTimeChangedEventhandler;
            base.OnPrepareToRelease();
        }

        /// <summary>
        /// Sends the DTM2 release path through the same cleanup.
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            this.OnPrepareToRelease();
        }
    }
}
