using System;
using System.Windows.Forms;
using Ixmetia.Common.Localization;

namespace Ixmetia.DTMKit.Controls.BasicControls
{
    /// <summary>
    /// Modal window that makes the user wait a given time (before re-reading a device, or while it
    /// restarts after a reset) with a progress bar counting the time down.
    /// </summary>
    public class WaitForm : Form
    {
        private readonly ProgressBar mProgressBar = new ProgressBar { Dock = DockStyle.Bottom };
        private readonly Timer mTimer = new Timer { Interval = 100 };
        private readonly DateTime mStart = DateTime.Now;
        private readonly TimeSpan mWaitingTime;

        private WaitForm(string text, TimeSpan waitingTime)
        {
            mWaitingTime = waitingTime;
            Text = text;
            Width = 360;
            Height = 110;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            Controls.Add(new System.Windows.Forms.Label { Text = text, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
            Controls.Add(mProgressBar);
            mTimer.Tick += (s, e) =>
            {
                double elapsed = (DateTime.Now - mStart).TotalMilliseconds;
                mProgressBar.Value = (int)Math.Min(100, 100 * elapsed / Math.Max(1, mWaitingTime.TotalMilliseconds));
                if (elapsed >= mWaitingTime.TotalMilliseconds)
                    Close();
            };
            mTimer.Start();
        }

        public static void ShowWaitBeforeUploadDialog(ILocalizationManager localization, int languageId, TimeSpan waitingTime)
            => Show("Waiting before the parameters are read again...", waitingTime);

        public static void ShowWaitAfterResetDialog(ILocalizationManager localization, int languageId, TimeSpan waitingTime)
            => Show("Waiting for the device to restart...", waitingTime);

        private static void Show(string text, TimeSpan waitingTime)
        {
            if (waitingTime <= TimeSpan.Zero)
                return;
            using (var form = new WaitForm(text, waitingTime))
                form.ShowDialog();
        }
    }
}
