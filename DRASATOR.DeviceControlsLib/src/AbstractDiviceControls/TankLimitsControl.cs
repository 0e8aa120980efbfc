/*
 * Edits the two limits in boxes restricted to 0 to 100 percent. The setters record the host's
 * values as a baseline. BtnOK_Click compares the boxes with that baseline, raises an event for
 * each changed limit, adopts the new values as the baseline and closes the dialog.
 */
namespace DRASATOR.DeviceControlsLib.AbstractDiviceControls
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog for the suction tank's low and high level limits. OK raises the changed event of each
    /// limit whose value the user changed and closes the dialog; the host wires btnCancel.
    /// </summary>
    public class TankLimitsControl : Form
    {
        public delegate void TankLimitChangedDelegate();
        public event TankLimitChangedDelegate TankLowLimitChangedEvent;
        public event TankLimitChangedDelegate TankHighLimitChangedEvent;

        public Button btnOK = new Button { Text = "OK", Location = new Point(60, 80), Size = new Size(75, 23) };
        public Button btnCancel = new Button { Text = "Cancel", Location = new Point(145, 80), Size = new Size(75, 23) };
        private readonly NumericUpDown mLow = new NumericUpDown { Location = new Point(140, 12), Size = new Size(80, 20), Maximum = 100 };
        private readonly NumericUpDown mHigh = new NumericUpDown { Location = new Point(140, 44), Size = new Size(80, 20), Maximum = 100 };
        /// <summary>
        /// Baseline holding the value last set by the host or confirmed by OK; the getters return
        /// the boxes' values instead.
        /// </summary>
        private int mLowLimit, mHighLimit;

        public TankLimitsControl(string drasatorIconFile)
        {
            Text = Resource.FORM_SUCTION_HIGHLOWLIMIT_TITLE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(232, 115);
            if (File.Exists(drasatorIconFile)) Icon = new Icon(drasatorIconFile);
            Controls.AddRange(new Control[] {
                new Label { Text = "Low limit (%)", Location = new Point(12, 14), AutoSize = true }, mLow,
                new Label { Text = "High limit (%)", Location = new Point(12, 46), AutoSize = true }, mHigh,
                btnOK, btnCancel });
            // Enter clicks OK and Escape clicks Cancel through the form.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += BtnOK_Click;
        }

        /// <summary>
        /// The raw value is kept as the baseline but the box shows it clamped: setting 120 stores
        /// 120 and shows 100, so OK raises TankLowLimitChangedEvent even without an edit.
        /// </summary>
        public int LowLimitValue { get => (int)mLow.Value; set { mLowLimit = value; mLow.Value = Math.Max(mLow.Minimum, Math.Min(mLow.Maximum, value)); } }
        public int HighLimitValue { get => (int)mHigh.Value; set { mHighLimit = value; mHigh.Value = Math.Max(mHigh.Minimum, Math.Min(mHigh.Maximum, value)); } }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Each event is raised before the baseline is updated; handlers read the new value
            // through LowLimitValue or HighLimitValue.
            if (LowLimitValue != mLowLimit) TankLowLimitChangedEvent?.Invoke();
            if (HighLimitValue != mHighLimit) TankHighLimitChangedEvent?.Invoke();
            mLowLimit = LowLimitValue;
            mHighLimit = HighLimitValue;
            Close();
        }
    }
}
