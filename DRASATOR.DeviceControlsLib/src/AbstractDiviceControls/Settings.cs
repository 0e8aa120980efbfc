namespace DRASATOR.DeviceControlsLib.AbstractDiviceControls
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Settings dialog of the classic main GUI. The first tab page holds the upload interval in
    /// seconds (the caller passes milliseconds); subclasses add pages to tabControl1. The host wires
    /// the three buttons; a change of the interval enables Apply.
    /// </summary>
    public class Settings : Form
    {
        public Button btnOK = new Button { Text = "OK", Size = new Size(75, 23) };
        public Button btnApply = new Button { Text = "Apply", Size = new Size(75, 23), Enabled = false };
        public Button btnCancel = new Button { Text = "Cancel", Size = new Size(75, 23) };
        protected TabControl tabControl1 = new TabControl { Location = new Point(8, 8), Size = new Size(376, 250) };
        private readonly NumericUpDown mNumericUpDown = new NumericUpDown { Location = new Point(200, 20), Size = new Size(80, 20), Minimum = 1, Maximum = 3600 };

        public Settings(int timerInterval, string drasatorIconFile)
        {
            Text = "Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(392, 300);
            if (File.Exists(drasatorIconFile)) Icon = new Icon(drasatorIconFile);
            var page = new TabPage("Update");
            page.Controls.Add(new Label { Text = "Upload interval (s)", Location = new Point(12, 22), AutoSize = true });
            page.Controls.Add(mNumericUpDown);
            tabControl1.TabPages.Add(page);
            btnOK.Location = new Point(147, 268);
            btnApply.Location = new Point(228, 268);
            btnCancel.Location = new Point(309, 268);
            Controls.AddRange(new Control[] { tabControl1, btnOK, btnApply, btnCancel });
            mNumericUpDown.Value = Math.Max(mNumericUpDown.Minimum, Math.Min(mNumericUpDown.Maximum, timerInterval / 1000));
            mNumericUpDown.ValueChanged += (s, e) => btnApply.Enabled = true;
        }

        /// <summary>Index of the selected tab page; 0 is the upload interval page.</summary>
        public int CurrentActiveTabPage => tabControl1.SelectedIndex;

        /// <summary>The upload interval in seconds.</summary>
        public decimal NumericUpDownValue => mNumericUpDown.Value;
    }
}
