/*
 * Dialog for replaying recorded sessions held by a HistoryManager. The combo box lists each
 * RecordingSession of the manager's history list as "start - end". Picking one sets the slider
 * range to that session's time stamps and replays the first stamp. Each slider move passes the
 * chosen TimeStamp to HistoryManager.Replay and shows its time as hh:mm:ss in the group box title.
 * The combo box is filled only in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using DRASATOR.DeviceControlsLib.DataLogger;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit;

namespace DRASATOR.DeviceControlsLib.DataLogger
{
    public class HistoryControl : Form, IDtm2Component
    {
        #region Fields

        private ArrayList mListOfSessions;
        private HistoryManager mHistoryManager;
        private GroupBox mGBoxTimeStamp;
        private PerpetuumSoft.Widgets.AdvancedSlider slider;
        private ComboBox mComboBox;
        private Button btnCancel;
        private RecordingSession mSession;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The icon is loaded from the given file path; the time-stamp group box stays hidden until
        /// a session is chosen.
        /// </summary>
        public HistoryControl(HistoryManager hm, string drasatorLogoIconFile)
        {
            InitializeComponent();
            mHistoryManager = hm;
            mListOfSessions = mHistoryManager.mHistoryList;
            FillComboBox(mListOfSessions);
            this.Icon = new Icon(drasatorLogoIconFile);
            mGBoxTimeStamp.Hide();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryControl));
            this.mGBoxTimeStamp = new System.Windows.Forms.GroupBox();
            this.slider = new PerpetuumSoft.Widgets.AdvancedSlider();
            this.mComboBox = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.mGBoxTimeStamp.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGBoxTimeStamp
            // 
            this.mGBoxTimeStamp.Controls.Add(this.slider);
            resources.ApplyResources(this.mGBoxTimeStamp, "mGBoxTimeStamp");
            this.mGBoxTimeStamp.Name = "mGBoxTimeStamp";
            this.mGBoxTimeStamp.TabStop = false;
            // 
            // slider
            // 
            this.slider.ActiveBarColor = System.Drawing.Color.White;
            this.slider.BarIndent = 11;
            this.slider.BarWidth = 3;
            this.slider.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            resources.ApplyResources(this.slider, "slider");
            this.slider.InactiveBarColor = System.Drawing.Color.White;
            this.slider.Labels = new string[0];
            this.slider.LabelsCount = 1;
            this.slider.LabelsPosition = PerpetuumSoft.Widgets.SliderElementsPosition.ToporLeft;
            this.slider.Maximum = 1;
            this.slider.Name = "slider";
            this.slider.ScaleColorMode = PerpetuumSoft.Widgets.ScaleColorMode.SystemControl;
            this.slider.SliderSize = new System.Drawing.Size(20, 20);
            this.slider.SliderStyle = PerpetuumSoft.Widgets.SliderStyle.Bar;
            this.slider.StringRegKey = "{WIDGETS_REGISTRATION_KEY}";
            this.slider.TicksCount = 1;
            this.slider.TicksPosition = PerpetuumSoft.Widgets.SliderElementsPosition.ToporLeft;
            this.slider.TicksSubDivisionsCount = 1;
            this.slider.Value = 1;
            this.slider.ValueChanged += new System.EventHandler(Slider_ValueChanged);
            // 
            // mComboBox
            // 
            resources.ApplyResources(this.mComboBox, "mComboBox");
            this.mComboBox.Name = "mComboBox";
            this.mComboBox.SelectedIndexChanged += new System.EventHandler(ComboBox_SelectedValueChanged);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(Cancel_Click);
            // 
            // HistoryControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.mComboBox);
            this.Controls.Add(this.mGBoxTimeStamp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "HistoryControl";
            this.mGBoxTimeStamp.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Constructors

        #region Destructors

        protected override void Dispose(bool disposing)
        {
            slider.ValueChanged -= new System.EventHandler(this.Slider_ValueChanged);
            mComboBox.SelectedIndexChanged -= new System.EventHandler(this.ComboBox_SelectedValueChanged);
            btnCancel.Click -= new System.EventHandler(this.Cancel_Click);
            base.Dispose(disposing);
        }

        #endregion Destructors

        #region Method

        /// <summary>
        /// Items are appended in list order, so a combo index equals the session's index in
        /// mListOfSessions.
        /// </summary>
        public void FillComboBox(ArrayList sessionsList)
        {
            foreach (RecordingSession r in sessionsList)
            {
                string item = r.Start.ToString() + " - " + r.End.ToString();
                mComboBox.Items.Add(item);
            }
        }
        
        #endregion Method

        #region EventHandlers

        private void ComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            int index = (sender as ComboBox).SelectedIndex;
            mSession = mListOfSessions[index] as RecordingSession;
            slider.Enabled = true;
            // A session with 5 stamps gives the slider a range of 0 to 4.
            this.slider.Maximum = mSession.mSessionList.Count - 1;
            // The first stamp is replayed; a slider already at 0 raises no ValueChanged, so the
            // handler is called directly.
            if (this.slider.Value == 0)
                Slider_ValueChanged(this.slider, EventArgs.Empty);
            else
                this.slider.Value = 0;
            mGBoxTimeStamp.Show();
        }

        private void Slider_ValueChanged(object sender, EventArgs e)
        {
            int i = (sender as PerpetuumSoft.Widgets.AdvancedSlider).Value;
            TimeStamp ts = mSession.mSessionList[i] as TimeStamp;
            mHistoryManager.Replay(ts);
            
            // Display timestamp in groupbox
            string hour = ts.mDateTime.Hour.ToString();
            // PadLeft gives two digits, so 9:05:07 shows as "09:05:07".
            hour = hour.PadLeft(2, '0');
            string min = ts.mDateTime.Minute.ToString();
            min = min.PadLeft(2, '0');
            string sec = ts.mDateTime.Second.ToString();
            sec = sec.PadLeft(2, '0');   
            string displayStamp = hour + ":" + min + ":" + sec;
            this.mGBoxTimeStamp.Text = displayStamp;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion EventHandlers

        #region IDtm2Component Members

        void IDtm2Component.InitDtm2(Ixmetia.DTMKit.DeviceDescription.IParameterDataSetBase dataSet, Ixmetia.DTMKit.DTMBObase bo) => InitDTM2(dataSet as Ixmetia.DTMKit.DeviceDescription.ParameterDataSet, bo);
        /// <summary>
        /// Initialisation has nothing to do here because the dialog gets its data from the
        /// HistoryManager passed in.
        /// </summary>
        private void InitDTM2(Ixmetia.DTMKit.DeviceDescription.ParameterDataSet dataSet, Ixmetia.DTMKit.DTMBObase BO)
        {

            
        }

        void IDtm2Component.OnlineStateChanged(bool isOnline)
        {

        }

        void IDtm2Component.PrepareToReleaseDTM2()
        {
            // Releasing the component disposes the whole dialog.
            this.Dispose();
        }

        public List<IDtm2Component> Childs
        {
            // Each call returns a new empty list, so the dialog reports no children.
            get { return new List<IDtm2Component>(); }
        }
        #endregion
    }
}
