namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    using System;
    using System.Drawing;
    using DRASATOR.DeviceDescription;
    using TrendViewer3.Net20;

    /// <summary>
    /// Representation of a trend curve
    /// </summary>
    public class TrendCurve
    {
        private short mCurveIndex;
        private DateTime mLastTimeStamp = DateTime.MinValue;
        private readonly CTVCurve mCurve;

        /// <summary>
        /// The same index selects both the curve and its Y scale, so each curve gets its own value
        /// axis.
        /// </summary>
        public TrendCurve(TrendViewer3.Net20.TrendViewer axTrendCtrl, short curveIndex)
        {
            mCurveIndex = curveIndex;
            //Reference to CTVCurve object from TrendViewer library
            mCurve = axTrendCtrl.GetCurve(mCurveIndex);
            //Reference to CTVYScale from TrendViewer library
            var yScale = axTrendCtrl.GetYScale(mCurveIndex);
            //Set line width
            mCurve.LineStyle.Width = 2;
            //Link YScale to curve
            mCurve.YScale = yScale;
            //create reference to YScale
            YAxis = new TrendDataAxis(yScale, this.GetCurveTitle());
            //Get reference to data object of the curve
            Data = mCurve.Data;
            //Set curve to default values
            this.SetToDefault();
        }

        public TrendDataAxis YAxis { get; }

        /// <summary>
        /// Title of curve which will be displayed in curve list
        /// </summary>
        public string Title
        {
            get => mCurve.Text;
            set => mCurve.Text = value;
        }

        /// <summary>
        /// Visibility of the curve
        /// </summary>
        public bool Visible
        {
            get => mCurve.Visible;
            set => mCurve.Visible = value;
        }

        public bool Enabled
        {
            get => mCurve.Enabled;
            set => mCurve.Enabled = value;
        }

        /// <summary>
        /// Color of the curve
        /// </summary>
        public Color Color
        {
            get => mCurve.LineStyle.Color;
            set => mCurve.LineStyle.Color = value;
        }

        /// <summary>
        /// Data belonging to the curve
        /// </summary>
        public CTVData Data { get; }

        /// <summary>
        /// When set, GetCurveTitle appends the unit name in brackets to the title.
        /// </summary>
        public UnitDescriptor ActiveUnit { get; set; }

        public Func<double, string> CustomDisplayValueFunc { get; set; }

        /// <summary>
        /// Reset default settings
        /// </summary>
        private void SetToDefault()
        {
            //Set default values
            Enabled = true;
            Visible = true;
            mCurve.TypeTrendCurve = enumCurveTypes.Line;
        }

        /// <summary>
        /// Adds a new data point to the curve
        /// </summary>
        /// <param name="timeValue">the time stamp of the datapoint</param>
        /// <param name="yValue">the y-value of the datapoint</param>
        public void AddDataPoint(DateTime timeValue, double yValue)
        {
            // A sample with the same time stamp as the previous one is dropped, so only the first
            // value for a given instant is plotted.
            if (timeValue != mLastTimeStamp)
            {
                Data.AddXData(new[] { timeValue }, 1);
                Data.AddYData(new[] { yValue }, new[] { 1 }, true, 1);
            }
            // Starts at DateTime.MinValue, so the first sample is always added unless its stamp
            // equals that value.
            mLastTimeStamp = timeValue;
        }

        /// <summary>
        /// Returns the curve title used to distinguish curves
        /// </summary>
        public string GetCurveTitle()
        {
            // For example, title "Speed" with unit "rpm" gives "Speed [rpm]"; with no unit the
            // title alone is returned.
            return ActiveUnit == null ? Title : Title + " [" + ActiveUnit.Name + "]";
        }
    }
}
