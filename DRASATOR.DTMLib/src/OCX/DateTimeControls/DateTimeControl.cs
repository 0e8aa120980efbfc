/*
 * Lets the user pick a date on a month calendar and a time on an up-down picker, mirrors the
 * picker on an analog clock and shows the system clock in a label. Setting SelectedDateTime pushes
 * the value into both controls, on the UI thread if needed. User edits in either control rebuild
 * mDateTime from the calendar's day and the picker's time and raise DateTimeChanged. Between Start
 * and Stop the timer advances the picker with mIsDateTimeChangedByUser cleared, so those steps
 * update mDateTime and the clock without raising the event.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;

namespace DRASATOR.DTMLib.OCX.DateTimeControls
{
	/// <summary>
	/// The calendar supplies the date and the picker the time of day. The control's own timer moves
	/// the picker forward each second.
	/// </summary>
	public class DateTimeControl : System.Windows.Forms.UserControl
	{
		#region Windows-Designer Generated Coding

		private System.ComponentModel.Container components;
		private System.Windows.Forms.Timer mTimer;
        private System.Windows.Forms.GroupBox groupBox_Date;
        private System.Windows.Forms.MonthCalendar mMonthCalendar;
        private System.Windows.Forms.GroupBox groupBox_Time;
        private AnalogClock mAnalogClock;
        private DateTimePicker mTimePicker;
		private Label lblCurrentTimeName;
		private Label lblCurrentTime;
		private Panel panel_Time;
		private Panel panel_CurrentTime;
		private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;

		private DateTime mDateTime;
        /// <summary>
        /// The selected time and date in <see cref="MonthCalendar"/> and <see cref="mAnalogClock"/>
        /// </summary>
        public DateTime SelectedDateTime
        {
            get
            {
                return mDateTime;
            }
            set
            {
                // SetDateTime may run later on the UI thread, but mDateTime is assigned
                // immediately.
                SetDateTime(value);
                // Assigned after SetDateTime, so on the UI thread the exact value replaces the one
                // the picker's ValueChanged handler composed.
                mDateTime = value;
            }
        }
        
        /// <summary>
        /// Entered with using around the tick step and around the event raise in the picker
        /// handler.
        /// </summary>
        private Ixmetia.DTMKit.Util.Protector mProtector = new Ixmetia.DTMKit.Util.Protector();

        /// <summary>
        /// Cleared during timer ticks so that ticking does not raise DateTimeChanged.
        /// </summary>
        private bool mIsDateTimeChangedByUser = true;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="localization">must not be null</param>
        public DateTimeControl(ILocalizationManager localization)
		{
            // Must be assigned before InitializeComponent, which builds the resource manager from
            // it.
            mLocalization = localization ?? throw new ArgumentNullException("localization");

            mTimer = new System.Windows.Forms.Timer();
            // The tick adds this same Interval to the picker, so changing it changes both the
            // period and the step.
            mTimer.Interval = 1000;

			mTimer.Tick += new EventHandler(mTimer_Tick);
			InitializeComponent();

			lblCurrentTimeName.Font = GUILib.KSBUIStyles.BaseFont;
		}

		protected override void Dispose( bool disposing )
		{
			if(mTimer != null)
			{
				// A new delegate for the same method and instance compares equal, so this removes
				// the handler added in the constructor.
				mTimer.Tick -= new EventHandler(mTimer_Tick);
			}

			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Texts and layout are applied from resources looked up through mLocalization under each
		/// control's name.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(
                    typeof(DateTimeControl));

            this.groupBox_Time = new System.Windows.Forms.GroupBox();
			this.panel_Time = new System.Windows.Forms.Panel();
			this.mTimePicker = new System.Windows.Forms.DateTimePicker();
            this.mAnalogClock = new DRASATOR.DTMLib.OCX.DateTimeControls.AnalogClock();
			this.panel_CurrentTime = new System.Windows.Forms.Panel();
			this.lblCurrentTimeName = new System.Windows.Forms.Label();
			this.lblCurrentTime = new System.Windows.Forms.Label();
            this.groupBox_Date = new System.Windows.Forms.GroupBox();
            this.mMonthCalendar = new System.Windows.Forms.MonthCalendar();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            LocalizationManagerResourceManager resourceManager = new LocalizationManagerResourceManager(mLocalization, typeof(DateTimeControl));

			this.groupBox_Time.SuspendLayout();
			this.panel_Time.SuspendLayout();
			this.panel_CurrentTime.SuspendLayout();
			this.groupBox_Date.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox_Time
			// 
			this.groupBox_Time.BackColor =  System.Drawing.SystemColors.Window;
			this.groupBox_Time.Controls.Add(this.panel_Time);
			this.groupBox_Time.Controls.Add(this.panel_CurrentTime);
			resourceManager.ApplyResources(this.groupBox_Time, "groupBox_Time");
			this.groupBox_Time.Name = "groupBox_Time";
			this.groupBox_Time.TabStop = false;
			// 
			// panel_Time
			// 
			this.panel_Time.Controls.Add(this.mTimePicker);
			this.panel_Time.Controls.Add(this.mAnalogClock);
			resourceManager.ApplyResources(this.panel_Time, "panel_Time");
			this.panel_Time.Name = "panel_Time";
			// 
			// mTimePicker
			// 
			resourceManager.ApplyResources(this.mTimePicker, "mTimePicker");
			this.mTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.mTimePicker.Name = "mTimePicker";
			this.mTimePicker.ShowUpDown = true;
			this.mTimePicker.ValueChanged += new System.EventHandler(this.mTimePicker_ValueChanged);
			// 
			// mAnalogClock
			// 
			this.mAnalogClock.BackColor = System.Drawing.SystemColors.Window;
			resourceManager.ApplyResources(this.mAnalogClock, "mAnalogClock");
			this.mAnalogClock.Draw1MinuteTicks = true;
			this.mAnalogClock.Draw5MinuteTicks = true;
			this.mAnalogClock.HourHandColor = System.Drawing.Color.Silver;
			this.mAnalogClock.MinuteHandColor = System.Drawing.Color.DimGray;
			this.mAnalogClock.Name = "mAnalogClock";
			this.mAnalogClock.SecondHandColor = System.Drawing.Color.Black;
			this.mAnalogClock.TicksColor = System.Drawing.Color.Black;
			this.mAnalogClock.Time = new System.DateTime(2019, 7, 1, 14, 46, 4, 504);
			// 
			// panel_CurrentTime
			// 
			this.panel_CurrentTime.Controls.Add(this.lblCurrentTimeName);
			this.panel_CurrentTime.Controls.Add(this.lblCurrentTime);
			resourceManager.ApplyResources(this.panel_CurrentTime, "panel_CurrentTime");
			this.panel_CurrentTime.Name = "panel_CurrentTime";
			// 
			// lblCurrentTimeName
			// 
			resourceManager.ApplyResources(this.lblCurrentTimeName, "lblCurrentTimeName");
			this.lblCurrentTimeName.Name = "lblCurrentTimeName";
			// 
			// lblCurrentTime
			// 
			resourceManager.ApplyResources(this.lblCurrentTime, "lblCurrentTime");
			this.lblCurrentTime.Name = "lblCurrentTime";
			// 
			// groupBox_Date
			// 
			this.groupBox_Date.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox_Date.Controls.Add(this.mMonthCalendar);
			resourceManager.ApplyResources(this.groupBox_Date, "groupBox_Date");
			this.groupBox_Date.Name = "groupBox_Date";
			this.groupBox_Date.TabStop = false;
			// 
			// mMonthCalendar
			// 
			this.mMonthCalendar.BackColor = System.Drawing.SystemColors.Window;
			resourceManager.ApplyResources(this.mMonthCalendar, "mMonthCalendar");
			this.mMonthCalendar.MaxSelectionCount = 1;
			this.mMonthCalendar.Name = "mMonthCalendar";
			this.mMonthCalendar.ShowToday = false;
			this.mMonthCalendar.ShowTodayCircle = false;
			this.mMonthCalendar.TitleBackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.mMonthCalendar.DateChanged += new System.Windows.Forms.DateRangeEventHandler(
                this.DateChangedEventhandler);
			// 
			// $this
			// 
            resourceManager.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.groupBox_Time);
			this.Controls.Add(this.groupBox_Date);
			this.Name = "DateTimeControl";
			this.Resize += new System.EventHandler(this.DateTimeControl_SizeChanged);
			this.groupBox_Time.ResumeLayout(false);
			this.panel_Time.ResumeLayout(false);
			this.panel_CurrentTime.ResumeLayout(false);
			this.panel_CurrentTime.PerformLayout();
			this.groupBox_Date.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void mTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			mAnalogClock.Time = mTimePicker.Value;

            // The calendar's day at midnight plus the picker's time of day.
            mDateTime = mMonthCalendar.SelectionStart;
            mDateTime -= mDateTime.TimeOfDay;
            // Calendar day 5 March and picker 14:30 give 5 March 14:30, whatever time the calendar
            // selection carried.
            mDateTime += mTimePicker.Value.TimeOfDay;

            using (mProtector.Protect)
            {
                if(mIsDateTimeChangedByUser)
                {
                    OnDateTimeChanged();
                }
            }
        }

		private void mTimer_Tick(object sender, System.EventArgs e)
		{
            using ( mProtector.Protect)
            {
                mIsDateTimeChangedByUser = false;
                // This raises ValueChanged, which moves the clock and mDateTime without raising
                // the event.
                mTimePicker.Value += TimeSpan.FromMilliseconds(mTimer.Interval);
                mIsDateTimeChangedByUser = true;
            }
			// Shows the real system time, independent of the edited value.
			lblCurrentTime.Text = DateTime.Now.ToString();
			// Repaints at once rather than waiting for the next paint message.
			lblCurrentTime.Refresh();
		}

		/// <summary>
		/// Subscribed to Resize. A calendar at Left 6 and 200 wide gives a group box width of 212.
		/// </summary>
		private void DateTimeControl_SizeChanged(object sender, System.EventArgs e)
		{
			// The group box width fits the calendar with equal margins on both sides.
			mMonthCalendar.Parent.Width = mMonthCalendar.Width+mMonthCalendar.Left*2;
		}

		public void Start()
		{
			// Until this is called the picker does not advance; Stop leaves the value where it is.
			mTimer.Enabled = true;
		}

		public void Stop()
		{
			mTimer.Enabled = false;
		}
        private readonly ILocalizationManager mLocalization;

        /// <summary>
        /// must be set to time, when visible state changes
        /// </summary>
        /// <param name="dateTime"></param>
        private void SetDateTime(DateTime dateTime)
		{
            if (this.InvokeRequired)
            {
                // Queued asynchronously, so the call returns before the controls change.
                this.BeginInvoke(new System.Action<DateTime>(this.SetDateTime), new object[] { dateTime });
                return;
            }

            // Setting start and end to the same date selects just that day.
            mMonthCalendar.SelectionStart = dateTime;
            mMonthCalendar.SelectionEnd = dateTime;
            // Compared before assigning, because afterwards the two would always be equal.
            bool changed = mTimePicker.Value != dateTime;

            mTimePicker.Value = dateTime;

            if(changed)
            {
                OnDateTimeChanged();
            }
        }

        private void OnDateTimeChanged()
        {
            if(DateTimeChanged != null)
            {
                DateTimeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// called from <see cref="DateTimeControl"/> is date or time has changed
        /// </summary>
        public event EventHandler DateTimeChanged;

        /// <summary>
        /// Drops the time of the selected day, so picking 7 January with the picker at 09:15 gives
        /// 7 January 09:15.
        /// </summary>
        private void DateChangedEventhandler(object sender, DateRangeEventArgs e)
        {
            mDateTime = e.Start.Date + mTimePicker.Value.TimeOfDay;
            OnDateTimeChanged();
        }
    }
}
