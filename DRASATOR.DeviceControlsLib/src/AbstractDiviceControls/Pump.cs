namespace DRASATOR.DeviceControlsLib.AbstractDiviceControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// One pump of the booster life view: the pump body, coloured by its state, and its load,
    /// run time, starts and failures. A right click on the body raises PumpRightMouseDownEvent with
    /// this pump as sender.
    /// </summary>
    public class Pump : UserControl
    {
        public enum Type { FixSpeed, Jockey, Variable }

        public event MouseEventHandler PumpRightMouseDownEvent;

        /// <summary>The pump symbol; the life view hangs the operating-mode menu on it.</summary>
        public Panel PumpBody { get; } = new Panel { Location = new Point(10, 4), Size = new Size(60, 60), BorderStyle = BorderStyle.FixedSingle };

        private readonly Label mLblType = new Label { Location = new Point(0, 20), Size = new Size(58, 18), TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label mLblInfo = new Label { Location = new Point(0, 68), Size = new Size(80, 64) };
        private bool mOffline = true, mError, mManualOff;
        private int mWorkingLoad, mNumberOfStarts, mNumberOfFailures;
        private string mRunntime = string.Empty;
        private Type mPumptype = Type.FixSpeed;

        public Pump()
        {
            Size = new Size(80, 134);
            PumpBody.Controls.Add(mLblType);
            Controls.Add(PumpBody);
            Controls.Add(mLblInfo);
            PumpBody.MouseDown += PumpBody_MouseDown;
            mLblType.MouseDown += PumpBody_MouseDown;
            UpdateView();
        }

        public bool Offline { get => mOffline; set { mOffline = value; UpdateView(); } }
        public bool Error { get => mError; set { mError = value; UpdateView(); } }
        public bool ManualOff { get => mManualOff; set { mManualOff = value; UpdateView(); } }
        public int WorkingLoad { get => mWorkingLoad; set { mWorkingLoad = value; UpdateView(); } }
        public string Runntime { get => mRunntime; set { mRunntime = value ?? string.Empty; UpdateView(); } }
        public int NumberOfStarts { get => mNumberOfStarts; set { mNumberOfStarts = value; UpdateView(); } }
        public int NumberOfFailures { get => mNumberOfFailures; set { mNumberOfFailures = value; UpdateView(); } }
        public Type Pumptype { get => mPumptype; set { mPumptype = value; UpdateView(); } }

        /// <summary>Offline grey, error red, manually off yellow, running (load above 0) green, else white.</summary>
        private void UpdateView()
        {
            PumpBody.BackColor = mOffline ? Color.LightGray : mError ? Color.Red : mManualOff ? Color.Yellow : mWorkingLoad > 0 ? Color.LimeGreen : Color.White;
            mLblType.Text = mPumptype.ToString();
            mLblInfo.Text = string.Format("{0} %\n{1}\n{2}\n{3}", mWorkingLoad, mRunntime, mNumberOfStarts, mNumberOfFailures);
        }

        private void PumpBody_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                PumpRightMouseDownEvent?.Invoke(this, e);
            }
        }

        public void PrepareToReleaseDTM2()
        {
            PumpBody.MouseDown -= PumpBody_MouseDown;
            mLblType.MouseDown -= PumpBody_MouseDown;
        }
    }
}
