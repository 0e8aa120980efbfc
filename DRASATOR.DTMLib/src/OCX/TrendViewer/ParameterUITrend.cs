/*
 * Draws a live line chart of numeric process values. Readings come by one of two paths: InitDtm2
 * registers for change notices on a data set, and Init starts a timer that uploads a display
 * function's parameters. Both paths end in the private AddReading, which keeps one series per key
 * under a lock that OnPaint shares. A repaint is posted after each finished upload.
 * PrepareToRelease and PrepareToReleaseDTM2 undo the registrations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    /// <summary>
    /// The process-value trend: while online, every numeric value that arrives in the data set
    /// (the cyclic upload writes them) is added to its curve; the chart is redrawn after each
    /// cyclic upload. On the older parameter model the function's parameters are uploaded every
    /// UpdateTime while online and each value is added to its curve. Curves keep the last MaxPoints readings.
    /// </summary>
    public class ParameterUITrend : UserControl
    {
        private const int MaxPoints = 300;
        private readonly Dictionary<string, ChartSeriesViewModel> mSeries = new Dictionary<string, ChartSeriesViewModel>();
        private IGlobalParameterDataSet mDataSet;
        private ICyclicUpdater mCyclicUpdater;
        private bool mIsOnline;
        private DTMBObase mBo;
        private Ixmetia.DTMKit.DeviceDescription.OnlineManager mOnlineManager;
        private ArrayList mUploadParameters;
        private Ixmetia.DTMKit.DeviceDescription.ParameterDataSet mEditDataSet;
        private Timer mUploadTimer;
        private string mUploadUuid = "";

        public ParameterUITrend(DTMPO owner)
        {
            BackColor = Color.White;
            DoubleBuffered = true;
        }

        public ICyclicUpdater CyclicUpdater
        {
            get { return mCyclicUpdater; }
            set
            {
                // Detaching from the old updater before attaching to the new one keeps the repaint
                // handler from being attached twice or left on a replaced updater.
                if (mCyclicUpdater != null) mCyclicUpdater.CyclicUploadFinished -= OnCyclicUploadFinished;
                mCyclicUpdater = value;
                if (mCyclicUpdater != null) mCyclicUpdater.CyclicUploadFinished += OnCyclicUploadFinished;
            }
        }

        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            var ds = dataSet as IGlobalParameterDataSet;
            // Registers with the parent data set when there is one. A data set that is no
            // IGlobalParameterDataSet leaves mDataSet null, and nothing is registered.
            mDataSet = ds?.Parent ?? ds;
            mIsOnline = bo != null && bo.Kernel.State == Ixmetia.DTMKit.FDT.DTMState.Online;
            // The predicate reads mIsOnline at each change, so OnlineStateChanged turns the feed
            // on and off without registering again.
            mDataSet?.RegisterForChange(this, (d, i) => mIsOnline, AddReading);
        }

        /// <summary>The older parameter model: uploads the function's parameters every UpdateTime while online.</summary>
        public void Init(DTMBObase bo, int functionId)
        {
            var function = bo.Kernel.Functions.List.Get(functionId) as ParameterDisplayFunction;
            var parameters = bo.Kernel.Configuration.Parameters as Parameters;
            ParameterViews views = function?.Views;
            // With no ParameterDisplayFunction of that id, or a parameter set of another type,
            // this path adds nothing.
            if (views == null || parameters == null) return;
            mBo = bo;
            mUploadParameters = views.AllParameters;
            // Uploads write into this copy, and OnUploadFinished reads the readings back from it.
            mEditDataSet = parameters.Manager.InstanceDataSet.GetCopy(false, true);
            mOnlineManager = parameters.OnlineManager;
            mOnlineManager.UpDownloadFinishedEvent += OnUploadFinished;
            mUploadTimer = new Timer { Interval = (int)function.UpdateTime.TotalMilliseconds };
            mUploadTimer.Tick += UploadTimer_Tick;
            mUploadTimer.Start();
        }

        private void UploadTimer_Tick(object sender, EventArgs e)
        {
            // A tick while the last upload is pending is dropped.
            if (mUploadUuid != "" || mBo.Kernel.State != Ixmetia.DTMKit.FDT.DTMState.Online) return;
            // A fresh id ties the finish event to this request. It stays set until
            // OnUploadFinished sees it, and until then every tick returns early.
            mUploadUuid = Guid.NewGuid().ToString();
            mOnlineManager.Upload(mUploadUuid, mUploadParameters, mEditDataSet, false, true);
        }

        private void OnUploadFinished(object sender, UpDownloadFinishedEventArgs e)
        {
            // Finish events of other uploads on the same online manager are ignored.
            if (e.Uuid != mUploadUuid) return;
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in mUploadParameters)
                AddReading(parameter.DeviceAddressIndex + "/" + parameter.ID, parameter.Label.Text.Value, mEditDataSet.Read(parameter)?.Value);
            // Cleared only after the readings are added, so the next tick may start a new upload.
            mUploadUuid = "";
            OnCyclicUploadFinished(sender, e);
        }

        /// <summary>Adds the value that just changed to its curve when it is a number.</summary>
        public void AddReading(DataObjectDescriptor dataObject, DRASATOR.BusinessModel.DeviceInstance deviceInstance)
        {
            AddReading(deviceInstance + "/" + dataObject.InternalId, dataObject.Name, mDataSet.GetValue(dataObject, deviceInstance));
        }

        private void AddReading(string key, string name, object reading)
        {
            double value;
            // The reading is turned into invariant text and parsed back: 42 gives 42.0, while null
            // (empty text), true or other text is dropped silently.
            if (!double.TryParse(Convert.ToString(reading, System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                return;
            lock (mSeries)
            {
                ChartSeriesViewModel series;
                if (!mSeries.TryGetValue(key, out series))
                {
                    // A new series starts with its first value as both axis minimum and maximum.
                    // Colours cycle every six series, so the seventh reuses RoyalBlue.
                    series = new ChartSeriesViewModel(mSeries.Count, key, value, value, 2, Colors[mSeries.Count % Colors.Length], name, name);
                    mSeries.Add(key, series);
                }
                series.ProcessValueData.Add(new TimeValueDataModel(DateTime.Now, value));
                // Keeps at most MaxPoints: the 301st reading pushes out the oldest.
                if (series.ProcessValueData.Count > MaxPoints) series.ProcessValueData.RemoveAt(0);
                // The axis only widens, so it keeps an extreme value even after that reading has
                // left the window.
                series.YAxis.Minimum = Math.Min(series.YAxis.Minimum, value);
                series.YAxis.Maximum = Math.Max(series.YAxis.Maximum, value);
            }
        }

        // The curves' colours (the chart palette's are WPF colours, which Mono doesn't have).
        private static readonly Color[] Colors = { Color.RoyalBlue, Color.DarkOrange, Color.ForestGreen, Color.Crimson, Color.Purple, Color.Teal };

        private void OnCyclicUploadFinished(object sender, UpDownloadFinishedEventArgs e)
        {
            // Without a handle there is nothing to repaint. BeginInvoke posts Invalidate to the
            // control's thread and returns at once.
            if (IsHandleCreated) BeginInvoke((Action)Invalidate);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var area = new Rectangle(10, 10, Math.Max(1, Width - 20), Math.Max(1, Height - 20));
            e.Graphics.DrawRectangle(Pens.Gray, area);
            lock (mSeries)
            {
                // DrawLines needs at least two points, so shorter curves are skipped. Returning
                // inside lock still releases it.
                var all = mSeries.Values.Where(s => s.IsVisible && s.ProcessValueData.Count > 1).ToList();
                if (all.Count == 0) return;
                DateTime start = all.Min(s => s.ProcessValueData[0].DateTime), end = all.Max(s => s.ProcessValueData.Last().DateTime);
                // At least one second, so equal start and end times don't divide by zero.
                double span = Math.Max(1, (end - start).TotalSeconds);
                foreach (var s in all)
                {
                    // A curve that has kept one value is drawn at half height, not on the frame's bottom edge.
                    double range = s.YAxis.Maximum - s.YAxis.Minimum;
                    // Example: with start 0 s, end 60 s and width 200, a reading at 30 s lands 100
                    // px from the left. With minimum 0, maximum 10 and height 100, the value 5
                    // lands 50 px above the bottom.
                    var points = s.ProcessValueData.Select(p => new PointF(area.Left + (float)((p.DateTime - start).TotalSeconds / span * area.Width),
                        area.Bottom - (float)(range > 0 ? (p.Value - s.YAxis.Minimum) / range * area.Height : area.Height / 2.0))).ToArray();
                    using (var pen = new Pen(s.Color)) e.Graphics.DrawLines(pen, points);
                    using (var brush = new SolidBrush(s.Color)) e.Graphics.DrawString(s.LegendTitle, Font, brush, area.Left + 4, area.Top + 4 + 14 * s.Index);
                }
            }
        }

        public void OnlineStateChanged(bool isOnline)
        {
            // Affects only the change-notice path; the timer path checks the kernel state on each
            // tick.
            mIsOnline = isOnline;
        }

        /// <summary>Ends the cyclic upload of its process values (registered under this view's type).</summary>
        public void PrepareToRelease()
        {
            mCyclicUpdater?.UnregisterView(GetType());
            // The setter also detaches the repaint handler.
            CyclicUpdater = null;
            mUploadTimer?.Stop();
            // Detaching keeps late finish events from adding readings after release.
            if (mOnlineManager != null) mOnlineManager.UpDownloadFinishedEvent -= OnUploadFinished;
        }

        public void PrepareToReleaseDTM2()
        {
            mDataSet?.UnregisterForChange(this);
            mDataSet = null;
        }
    }
}
