/*
 * A WinForms control that shows a drive's parameters and digital IO through a shared view model.
 * InitDtm2 loads the parameter data set, writes command and parameter info to the text box, lists
 * parameters in the list view and draws the IO lamps once. The start button subscribes to the
 * cyclic updater's upload-finished event and starts cyclic upload of parameter 430. Each finished
 * upload refreshes the lamps and the analog meter. The meter is bound to the list row chosen with
 * the connect button, and CurrentAnalogMeterID keeps that choice between refreshes. The stop
 * button and PrepareToReleaseDTM2 remove the handler again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using DRASATOR.DTMPumpDrive2Views.Properties;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.BusinessModel.Parameter;

namespace DRASATOR.DTMPumpDrive2Views
{
    using DRASATOR.BusinessModel;

    public class DTMSampleView : UserControl, IDtm2Component
    {
        /// <summary>
        /// Source of all parameter values and of the cyclic updater. It is set once in the
        /// constructor and is never null afterwards.
        /// </summary>
        private readonly DTMCommonViewViewModel mDTMSampleViewViewModel;
        /// <summary>
        /// Holds the internal ID of the parameter on the meter. While it is empty,
        /// UpdateAnalogMeter returns at once, so cyclic refreshes before any connect only update
        /// the lamps.
        /// </summary>
        private string CurrentAnalogMeterID = "";
        /// <summary>
        /// Null until the second block of InitDtm2 runs. That block runs even when the first
        /// block's error was caught.
        /// </summary>
        private CheckBox[] mCheckBoxes;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Rejects a null view model before any controls are built.
        /// </summary>
        public DTMSampleView(DTMCommonViewViewModel dtmSampleViewViewModel)
        {
            if (dtmSampleViewViewModel == null)
            {
                throw new ArgumentNullException("dtmSampleViewViewModel");
            }

            InitializeComponent();

            mDTMSampleViewViewModel = dtmSampleViewViewModel;
        }

        public void InitDtm2(Ixmetia.DTMKit.DeviceDescription.IParameterDataSetBase dataSet, DTMBObase bo)
        {
            try
            {
                // A data set that is not an IGlobalParameterDataSet makes this cast throw. The
                // catch below then shows the message instead of failing the call.
                mDTMSampleViewViewModel.Init((IGlobalParameterDataSet)dataSet);
                this.InitSampleParameterDataGridView();
                this.InitSampleAlertDataGridView();

                this.mDTMSampleViewViewModel.ReadRootMenuParametersFromDevice();
            }
            catch (Exception e)
            {
                // Errors during model setup are only reported in the text box, and initialisation
                // goes on. Errors in the block below propagate to the caller.
                textBox1.Text = e.Message;
            }
            // The catch in this block rethrows the same exception. When it fires, the column
            // auto-size at the end of the method is skipped.
            try
            {
             textBox1.Text = textBox1.Text + "\r\n" + this.mDTMSampleViewViewModel.GetCommandInfo();
             textBox1.Text = textBox1.Text + "\r\n" + this.mDTMSampleViewViewModel.GetParameterInfo();
             // Only entries whose text starts with "1" are listed. Each entry is tab-separated
             // into the columns in header order, so sub-item 5 is the internal ID that the gauge
             // button reads.
             var cc = mDTMSampleViewViewModel.GetParameterInfoSet(@"^[1].*$");
             // A row that splits into fewer than six fields has no sub-item 5, and connecting it
             // to the meter would throw.
             foreach (var s in cc)
             {
                 ListViewItem item = new ListViewItem(s.Split('\t'));
                 listView1.Items.Add(item);
             }

            // The array order is the bit order of parameter 430: bits 0 to 7 drive checkBox1 to
            // checkBox8, and bit 8 drives checkBoxEN. UpdateIO needs this array, so InitDtm2 must
            // run before any cyclic upload is started.
            mCheckBoxes = new CheckBox[] { checkBox1, checkBox2, checkBox3, checkBox4, checkBox5, checkBox6, checkBox7, checkBox8, checkBoxEN };
            UpdateIO();
            }
            catch(Exception)
            {
                throw;
            }
            listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        private void UpdateIO()
        {
            // Example: ioState 0x105 sets bits 0, 2 and 8, so checkBox1, checkBox3 and checkBoxEN
            // show as checked.
            uint ioState = this.mDTMSampleViewViewModel.GetUINTParameter(430);
            // Compared case-insensitively against "false". Any other text leaves every lamp's
            // visibility as it is.
            string info = mDTMSampleViewViewModel.GetInfo(142, "%Visible%");
            for (int i = 0; i < mCheckBoxes.Length; ++i)
            {
                // This only hides lamps; nothing here makes them visible again.
                if (info.ToLower() == "false" && i > 4 && i < 8) //checkboxes 6 to 8 should not be visible
                {
                    this.mCheckBoxes[i].Visible = false;
                }
                // The mask for bit i is 1 << i, so the last lamp at index 8 tests 0x100.
                if ((ioState & (1 << i)) == 0)
                {
                    mCheckBoxes[i].Checked = false;
                }
                else
                {
                    mCheckBoxes[i].Checked = true;
                }
                // Called directly because setting Checked to its current value raises no
                // CheckedChanged event, and checkBox8 has no handler. Without this call, a lamp
                // could keep the designer's initial image.
                SetBGImage(mCheckBoxes[i]);
                }
        }

        /// <summary>
        /// Online state is ignored here. Lamps and the meter change only through InitDtm2, the
        /// connect button and cyclic uploads.
        /// </summary>
        public void OnlineStateChanged(bool isOnline)
        {
        }

        /// <summary>
        /// Only the event handler is detached; StopUpload is not called from here.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            this.mDTMSampleViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= this.CyclicUploadFinishedEventHandler;
        }

        public List<IDtm2Component> Childs { get; private set; }
        
        private void InitSampleParameterDataGridView()
        {
        }

        private void InitSampleAlertDataGridView()
        {
        }

        /// <summary>
        /// The view's type is the key passed to StartUpload, and buttonStopLoad_Click passes the
        /// same key to StopUpload.
        /// </summary>
        private void buttonCurrentLoad_Click(object sender, EventArgs e)
        {
            // The handler is held at most once, however often this is clicked.
            this.mDTMSampleViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= this.CyclicUploadFinishedEventHandler;
            this.mDTMSampleViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished += this.CyclicUploadFinishedEventHandler;
            this.mDTMSampleViewViewModel.StartUpload(new uint[] { 430 }, this.GetType());
        }

        /// <summary>
        /// The handler is detached before the upload is stopped, so later upload-finished events no
        /// longer reach this view.
        /// </summary>
        private void buttonStopLoad_Click(object sender, EventArgs e)
        {
            this.mDTMSampleViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= this.CyclicUploadFinishedEventHandler;
            this.mDTMSampleViewViewModel.StopUpload(this.GetType());
        }

        private void checkBoxEN_CheckedChanged(object sender, EventArgs e)
        {
            SetBGImage(checkBoxEN);
        }

        /// <summary>
        /// Green for checked, gray for unchecked. Both the per-lamp handlers and UpdateIO use it,
        /// so a lamp's image follows its Checked state.
        /// </summary>
        private static void SetBGImage(CheckBox cb)
        {
            if (cb.Checked)
            {
                cb.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            }
            else
            {
                cb.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            SetBGImage(checkBox1);
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            SetBGImage(checkBox2);
        }

        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            SetBGImage(checkBox3);
        }

        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            SetBGImage(checkBox4);
        }

        private void checkBox5_CheckedChanged(object sender, EventArgs e)
        {
            SetBGImage(checkBox5);
        }

        private void checkBox6_CheckedChanged(object sender, EventArgs e)
        {
            SetBGImage(checkBox6);
        }

        private void checkBox7_CheckedChanged(object sender, EventArgs e)
        {
            SetBGImage(checkBox7);
        }

        /// <summary>
        /// Lamps are refreshed before the meter. The meter call does nothing until a parameter has
        /// been connected.
        /// </summary>
        private void CyclicUploadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            this.UpdateIO();
            this.UpdateAnalogMeter(CurrentAnalogMeterID);
        }

        /// <summary>
        /// Only the first selected row is used, even when several rows are selected.
        /// </summary>
        private void buttonConnectToAnalogMeter_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                ListView.SelectedListViewItemCollection coll = listView1.SelectedItems;
                if (coll != null)
                {
                    // Index 5 is the internal-ID column that UpdateAnalogMeter parses as an
                    // integer.
                    String idString = coll[0].SubItems[5].Text;
                    this.UpdateAnalogMeter(idString);
                    // This is assigned only after UpdateAnalogMeter runs, so that call still sees
                    // a different ID and loads the new range and label.
                    CurrentAnalogMeterID = idString;
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 throws on an ID that is not a whole number.
        /// </summary>
        private void UpdateAnalogMeter(String s)
        {
            // An empty ID means no parameter has been picked yet.
            if (s == "")
                return;
            var v = Convert.ToInt32(s);
            var values = this.mDTMSampleViewViewModel.GetInfo((uint)(v), "%Value%\t%MinValue%\t%MaxValue%").Split('\t');
            // The range and label change only when a different parameter is connected. Cyclic
            // refreshes move just the needle.
            if(s != CurrentAnalogMeterID)
            {
                // MaxValue is set before MinValue. Example: moving from a 0–100 range to 200–300
                // raises the maximum first, so the minimum is never set above the current maximum.
                lbAnalogMeter1.MaxValue = Convert.ToDouble(values[2]);
                lbAnalogMeter1.MinValue = Convert.ToDouble(values[1]);
                labelConnectedParameter.Text = this.mDTMSampleViewViewModel.GetInfo((uint)(v), "%MenuNumber% %Label%");
            }
            lbAnalogMeter1.Value = Convert.ToDouble(values[0]);
        }

        /// <summary>
        /// components owns the ImageList, which was built with this.components. Child controls are
        /// disposed by base.Dispose.
        /// </summary>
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
        /// The images set here for each lamp are only starting images. checkBox7 and checkBox8
        /// start gray and the others start green, and UpdateIO replaces all of them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DTMSampleView));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.Menu = new System.Windows.Forms.ColumnHeader();
            this.MenuName = new System.Windows.Forms.ColumnHeader();
            this.MenuID = new System.Windows.Forms.ColumnHeader();
            this.Value = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderUnit = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderInternalID = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMinValue = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMaxValue = new System.Windows.Forms.ColumnHeader();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.imageListDigitalIO = new System.Windows.Forms.ImageList(this.components);
            this.buttonCurrentLoad = new System.Windows.Forms.Button();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.checkBoxEN = new System.Windows.Forms.CheckBox();
            this.checkBox8 = new System.Windows.Forms.CheckBox();
            this.buttonStopLoad = new System.Windows.Forms.Button();
            this.lbAnalogMeter1 = new LBSoft.IndustrialCtrls.Meters.LBAnalogMeter();
            this.buttonConnectToAnalogMeter = new System.Windows.Forms.Button();
            this.labelConnectedParameter = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // listView1
            // 
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Menu,
            this.MenuName,
            this.MenuID,
            this.Value,
            this.columnHeaderUnit,
            this.columnHeaderInternalID,
            this.columnHeaderMinValue,
            this.columnHeaderMaxValue});
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // Menu
            // 
            resources.ApplyResources(this.Menu, "Menu");
            // 
            // MenuName
            // 
            resources.ApplyResources(this.MenuName, "MenuName");
            // 
            // MenuID
            // 
            resources.ApplyResources(this.MenuID, "MenuID");
            // 
            // Value
            // 
            resources.ApplyResources(this.Value, "Value");
            // 
            // columnHeaderUnit
            // 
            resources.ApplyResources(this.columnHeaderUnit, "columnHeaderUnit");
            // 
            // columnHeaderInternalID
            // 
            resources.ApplyResources(this.columnHeaderInternalID, "columnHeaderInternalID");
            // 
            // columnHeaderMinValue
            // 
            resources.ApplyResources(this.columnHeaderMinValue, "columnHeaderMinValue");
            // 
            // columnHeaderMaxValue
            // 
            resources.ApplyResources(this.columnHeaderMaxValue, "columnHeaderMaxValue");
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBox1.ImageList = this.imageListDigitalIO;
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // imageListDigitalIO
            // 
            this.imageListDigitalIO.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDigitalIO.ImageStream")));
            this.imageListDigitalIO.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListDigitalIO.Images.SetKeyName(0, "Button-Blank-Gray-icon.png");
            this.imageListDigitalIO.Images.SetKeyName(1, "Button-Blank-Green-icon.png");
            // 
            // buttonCurrentLoad
            // 
            resources.ApplyResources(this.buttonCurrentLoad, "buttonCurrentLoad");
            this.buttonCurrentLoad.Name = "buttonCurrentLoad";
            this.buttonCurrentLoad.UseVisualStyleBackColor = true;
            this.buttonCurrentLoad.Click += new System.EventHandler(this.buttonCurrentLoad_Click);
            // 
            // checkBox2
            // 
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBox2.ImageList = this.imageListDigitalIO;
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox3
            // 
            resources.ApplyResources(this.checkBox3, "checkBox3");
            this.checkBox3.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBox3.ImageList = this.imageListDigitalIO;
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.UseVisualStyleBackColor = true;
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // checkBox4
            // 
            resources.ApplyResources(this.checkBox4, "checkBox4");
            this.checkBox4.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBox4.ImageList = this.imageListDigitalIO;
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
            // 
            // checkBox5
            // 
            resources.ApplyResources(this.checkBox5, "checkBox5");
            this.checkBox5.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBox5.ImageList = this.imageListDigitalIO;
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.UseVisualStyleBackColor = true;
            this.checkBox5.CheckedChanged += new System.EventHandler(this.checkBox5_CheckedChanged);
            // 
            // checkBox6
            // 
            resources.ApplyResources(this.checkBox6, "checkBox6");
            this.checkBox6.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBox6.ImageList = this.imageListDigitalIO;
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.UseVisualStyleBackColor = true;
            this.checkBox6.CheckedChanged += new System.EventHandler(this.checkBox6_CheckedChanged);
            // 
            // checkBox7
            // 
            resources.ApplyResources(this.checkBox7, "checkBox7");
            this.checkBox7.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBox7.ImageList = this.imageListDigitalIO;
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.UseVisualStyleBackColor = true;
            this.checkBox7.CheckedChanged += new System.EventHandler(this.checkBox7_CheckedChanged);
            // 
            // checkBoxEN
            // 
            resources.ApplyResources(this.checkBoxEN, "checkBoxEN");
            this.checkBoxEN.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxEN.ImageList = this.imageListDigitalIO;
            this.checkBoxEN.Name = "checkBoxEN";
            this.checkBoxEN.UseVisualStyleBackColor = true;
            this.checkBoxEN.CheckedChanged += new System.EventHandler(this.checkBoxEN_CheckedChanged);
            // 
            // checkBox8
            // 
            resources.ApplyResources(this.checkBox8, "checkBox8");
            this.checkBox8.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBox8.ImageList = this.imageListDigitalIO;
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.UseVisualStyleBackColor = true;
            // 
            // buttonStopLoad
            // 
            resources.ApplyResources(this.buttonStopLoad, "buttonStopLoad");
            this.buttonStopLoad.Name = "buttonStopLoad";
            this.buttonStopLoad.UseVisualStyleBackColor = true;
            this.buttonStopLoad.Click += new System.EventHandler(this.buttonStopLoad_Click);
            // 
            // lbAnalogMeter1
            // 
            resources.ApplyResources(this.lbAnalogMeter1, "lbAnalogMeter1");
            this.lbAnalogMeter1.BackColor = System.Drawing.Color.Transparent;
            this.lbAnalogMeter1.BodyColor = System.Drawing.SystemColors.Control;
            this.lbAnalogMeter1.ForeColor = System.Drawing.Color.Tomato;
            this.lbAnalogMeter1.MaxValue = 100D;
            this.lbAnalogMeter1.MeterStyle = LBSoft.IndustrialCtrls.Meters.LBAnalogMeter.AnalogMeterStyle.CircularScale;
            this.lbAnalogMeter1.MinValue = 0D;
            this.lbAnalogMeter1.Name = "lbAnalogMeter1";
            this.lbAnalogMeter1.NeedleColor = System.Drawing.Color.Red;
            this.lbAnalogMeter1.Renderer = null;
            this.lbAnalogMeter1.ScaleColor = System.Drawing.Color.Red;
            this.lbAnalogMeter1.ScaleDivisions = 11;
            this.lbAnalogMeter1.ScaleSubDivisions = 4;
            this.lbAnalogMeter1.Value = 0D;
            this.lbAnalogMeter1.ViewGlass = false;
            // 
            // buttonConnectToAnalogMeter
            // 
            resources.ApplyResources(this.buttonConnectToAnalogMeter, "buttonConnectToAnalogMeter");
            this.buttonConnectToAnalogMeter.Name = "buttonConnectToAnalogMeter";
            this.buttonConnectToAnalogMeter.UseVisualStyleBackColor = true;
            this.buttonConnectToAnalogMeter.Click += new System.EventHandler(this.buttonConnectToAnalogMeter_Click);
            // 
            // labelConnectedParameter
            // 
            resources.ApplyResources(this.labelConnectedParameter, "labelConnectedParameter");
            this.labelConnectedParameter.Name = "labelConnectedParameter";
            // 
            // DTMSampleView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelConnectedParameter);
            this.Controls.Add(this.buttonConnectToAnalogMeter);
            this.Controls.Add(this.lbAnalogMeter1);
            this.Controls.Add(this.buttonStopLoad);
            this.Controls.Add(this.checkBox8);
            this.Controls.Add(this.checkBoxEN);
            this.Controls.Add(this.checkBox7);
            this.Controls.Add(this.checkBox6);
            this.Controls.Add(this.checkBox5);
            this.Controls.Add(this.checkBox4);
            this.Controls.Add(this.checkBox3);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.buttonCurrentLoad);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.textBox1);
            this.Name = "DTMSampleView";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        /// <summary>
        /// Controls created by InitializeComponent. The order of the column fields here does not
        /// set column indexes; the order in the AddRange call does.
        /// </summary>
        private TextBox textBox1;
        private ListView listView1;
        private ColumnHeader Menu;
        private ColumnHeader MenuName;
        private ColumnHeader MenuID;
        private ColumnHeader Value;
        private ColumnHeader columnHeaderUnit;
        private CheckBox checkBox1;
        private ImageList imageListDigitalIO;
        private Button buttonCurrentLoad;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private CheckBox checkBox5;
        private CheckBox checkBox6;
        private CheckBox checkBox7;
        private CheckBox checkBoxEN;
        private CheckBox checkBox8;
        private Button buttonStopLoad;
        private LBSoft.IndustrialCtrls.Meters.LBAnalogMeter lbAnalogMeter1;
        private Button buttonConnectToAnalogMeter;
        private Label labelConnectedParameter;
        /// <summary>
        /// This is the sixth column in the AddRange list, which makes it sub-item 5 of each row.
        /// </summary>
        private ColumnHeader columnHeaderInternalID;
        private ColumnHeader columnHeaderMinValue;
        private ColumnHeader columnHeaderMaxValue;
    }
}
