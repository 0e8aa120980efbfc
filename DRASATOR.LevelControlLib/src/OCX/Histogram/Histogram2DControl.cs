using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using C1.Win.C1Chart;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;
using Ixmetia.Common;

namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// Loadspectrum for UP Protego
    /// </summary>
    public class Histogram2DControl : UserControl
    {
        /// <summary>Number of bars/curves</summary>
        private const int BAR_CURVE_COUNT = 20;
        /// <summary>
        /// Constant to calculate the value of
        /// 1 pixel = 0.01.
        /// </summary>
        private const int VALUE_FACTOR = 100;

        /// <summary>
        /// Group0 carries the load spectrum bars, Group1 the characteristic curve; both groups are
        /// cleared and rebuilt on each call.
        /// </summary>
        private ChartDataSeries	mLoadspectrumSeries;
        private ChartDataSeries	mCharacteristicSeries;
        /// <summary>
        /// Y value of the curve maximum; bar heights are scaled so the largest class reaches this
        /// value.
        /// </summary>
        private double			mYScaleEndValue;
        /// <summary>
        /// Only rises through the setter within one histogram; it is reset at the start of each
        /// CreateChart2DHistogramCurve call.
        /// </summary>
        private double			mHourMax;

        private C1Chart c1Chart1;
        private ResourceManagerSetter resourceManagerSetter1;
        /// <summary>
        /// Accumulated over the classes of one CreateChart2DHistogramCurve call; reset at the start
        /// of each call.
        /// </summary>
        private double			mTotalOperatingTime;

        #region Public Properties

        /// <summary>
        /// Gets the chart control object.
        /// </summary>
        public C1Chart Chart
        {
            get
            {
                return c1Chart1;
            }
        }

        /// <summary>Sets value for the titel of the X-Axis</summary>
        public string SetXAxisTitle
        {
            set
            {
                c1Chart1.ChartArea.AxisX.Text = value;
            }
        }

        /// <summary>Sets value for the titel of the Y-Axis</summary>
        public string SetYAxisTitle
        {
            set
            {
                c1Chart1.ChartArea.AxisY.Text = value;
            }
        }
        /// <summary>
        /// Sets the maximum hour of the operating pumper over
        /// all failure classes.
        /// </summary>
        private double HourMax
        {
            get
            {
                return mHourMax;
            }
            // Keeps the largest value assigned, which is why the loop can assign every class total
            // in turn.
            set
            {
                if (value > mHourMax)
                {
                    mHourMax = value;
                }
            }
        }

        /// <summary>
        /// Gets the total operating time over all failure classes.
        /// </summary>
        private double TotalOperatingTime
        {
            get
            {
                return mTotalOperatingTime;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="initLegend">Can be set to false to avoid initialized legend.</param>
        public Histogram2DControl(bool initLegend)
        {
            //
            // Crucial to get windows forms designer to support this control
            //
            InitializeComponent();

            // Manual axis limits must be in place before the grid spacing and before scale ranges
            // derive from that spacing.
            SetDefaultSettings();
            SetAxisGridSpacing();

            c1Chart1.BackColor = Constants.BackColorInHistogramControls;
            if (initLegend)
            {
                InitLegend();
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Histogram2DControl));
            this.c1Chart1 = new C1.Win.C1Chart.C1Chart();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = ResourceManagerProvider.GetResourceManager(typeof (Histogram2DControl));
            ((System.ComponentModel.ISupportInitialize)(this.c1Chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // c1Chart1
            // 
            this.c1Chart1.BackColor = System.Drawing.SystemColors.Control;
            this.c1Chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1Chart1.Location = new System.Drawing.Point(0, 0);
            this.c1Chart1.Name = "c1Chart1";
            this.c1Chart1.PropBag = resources.GetString("c1Chart1.PropBag");
            this.c1Chart1.Size = new System.Drawing.Size(166, 158);
            this.c1Chart1.TabIndex = 0;
            // 
            // Histogram2DControl
            // 
            this.Controls.Add(this.c1Chart1);
            this.Name = "Histogram2DControl";
            this.Size = new System.Drawing.Size(166, 158);
            ((System.ComponentModel.ISupportInitialize)(this.c1Chart1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Sets the default values.Is called in the constructor.
        /// </summary>
        private void SetDefaultSettings()
        {
            // Auto scaling is switched off so the scale set in SetXScaleRange and SetYScaleRange
            // stays as set.
            c1Chart1.ChartArea.AxisX.AutoMajor = false;
            c1Chart1.ChartArea.AxisX.AutoMinor = false;
            c1Chart1.ChartArea.AxisY.AutoMajor = false;
            c1Chart1.ChartArea.AxisY.AutoMinor = false;

            c1Chart1.ChartArea.AxisX.AutoMax = false;
            c1Chart1.ChartArea.AxisX.AutoMin = false;
            c1Chart1.ChartArea.AxisY.AutoMax = false;
            c1Chart1.ChartArea.AxisY.AutoMin = false;

            c1Chart1.ChartArea.AxisY2.AutoMajor = false;
            c1Chart1.ChartArea.AxisY2.AutoMinor = false;
            c1Chart1.ChartArea.AxisY2.AutoMax = false;
            c1Chart1.ChartArea.AxisY2.AutoMin = false;
            // The secondary Y axis is hidden but kept in step with the primary one by
            // SetYScaleRange.
            c1Chart1.ChartArea.AxisY2.Visible = false;

            c1Chart1.ChartArea.AxisX.Max = 100.0;
            c1Chart1.ChartArea.AxisX.Min = 0.0;
            c1Chart1.ChartArea.AxisY.Max = 100.0;
            c1Chart1.ChartArea.AxisY.Min = 0.0;
            c1Chart1.ChartArea.AxisY2.Max = 100.0;
            c1Chart1.ChartArea.AxisY2.Min = 0.0;
        }

        /// <summary>
        /// Sets the default grid spacing. Is called in the constructor.
        /// </summary>
        private void SetAxisGridSpacing()
        {
            c1Chart1.ChartArea.AxisX.GridMajor.Spacing = 5.0;
            c1Chart1.ChartArea.AxisX.GridMinor.Spacing = 0.0;
            c1Chart1.ChartArea.AxisY.GridMajor.Spacing = 10.0;
            c1Chart1.ChartArea.AxisY.GridMinor.Spacing = 5.0;
            c1Chart1.ChartArea.AxisY2.GridMajor.Spacing = 10.0;
            c1Chart1.ChartArea.AxisY2.GridMinor.Spacing = 5.0;
        }

        /// <summary>
        /// Initializes the header text.
        /// </summary>
        private void InitHeaderText()
        {
            // The header shows the total hours, so it has to be set after the class totals are
            // summed.
            c1Chart1.Header.Text = Manager.GetResString(Config.DefaultResource + "LBL_HISTOGRAM_2D_CHART_TITLE",
                                TotalOperatingTime.ToString("N0"));
            c1Chart1.Header.Style.Font = new Font("Lucida Console", 11);
        }

        /// <summary>
        /// Initializes the legend.
        /// </summary>
        private void InitLegend()
        {
            c1Chart1.Legend.Visible = true;
            c1Chart1.Legend.Compass = CompassEnum.North;
        }

        /// <summary>
        /// Sets the X-axis.
        /// </summary>
        /// <param name="xMaximum">Used to set the Max value of the x-axis.</param>
        private void SetXScaleRange(double xMaximum)
        {
            c1Chart1.ChartArea.AxisX.Min = 0.0;
            // One major grid step of headroom: with XMaximum 42 and spacing 5 the axis ends at 47.
            c1Chart1.ChartArea.AxisX.Max = xMaximum + c1Chart1.ChartArea.AxisX.GridMajor.Spacing;
        }

        /// <summary>
        /// Sets the y-scale range for left and right Y-axis to the next multiple of the spacing value greater than yMaximum.
        /// </summary>
        /// <param name="yMaximum">Y-Max-Value that should be projected.</param>
        private void SetYScaleRange(double yMaximum)
        {
            // Rounds up to a grid line: yMaximum 43 with spacing 10 gives 4.3, ceiling 5, axis
            // maximum 50.
            double index = yMaximum / c1Chart1.ChartArea.AxisY.GridMajor.Spacing;
            index = Math.Ceiling(index);
            c1Chart1.ChartArea.AxisY.Max = index * c1Chart1.ChartArea.AxisY.GridMajor.Spacing;
            c1Chart1.ChartArea.AxisY2.Max = index * c1Chart1.ChartArea.AxisY2.GridMajor.Spacing;
        }

        /// <summary>
        /// Adds the characteristic curve with its data points.
        /// </summary>
        /// <param name="curveData">Data for the curve.</param>
        /// <param name="curveLabel">Label of the curve.</param>
        /// <returns>True if the curve could be added sucessfully. False otherwise</returns>
        public bool AddCharacteristicCurve(ArrayList curveData, string curveLabel)
        {
            C1Chart chart = c1Chart1;
            try
            {
                ChartDataSeriesCollection groups =
                    chart.ChartGroups.Group1.ChartData.SeriesList;
                // Clearing first avoids stacking a second curve when the method is called again.
                groups.Clear();

                mCharacteristicSeries = new ChartDataSeries();
                mCharacteristicSeries.Label = curveLabel;
                mCharacteristicSeries.LegendEntry = true;
                mCharacteristicSeries.LineStyle.Thickness = 3;
                mCharacteristicSeries.LineStyle.Color = Color.Black;
                mCharacteristicSeries.LineStyle.Pattern = LinePatternEnum.Solid;
                mCharacteristicSeries.SymbolStyle.Shape = SymbolShapeEnum.None;
                // Drawn as straight line segments between the given points.
                mCharacteristicSeries.FitType = FitTypeEnum.Line;

                mCharacteristicSeries.FillStyle.Alpha = 64;
                mCharacteristicSeries.FillStyle.Color1 = Color.Blue;

                foreach (PointF pointF in curveData)
                {
                    mCharacteristicSeries.PointData.Add(pointF);
                }
                groups.Add(mCharacteristicSeries);

                c1Chart1.ChartGroups.Group1.ChartType = Chart2DTypeEnum.XYPlot;
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(ex.Message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prepairs the load spectrum chart-Group for the Load spectrum curve.
        /// </summary>
        /// <returns>True if the curve could be added sucessfully. False otherwise</returns>
        private bool AddLoadspectrumCurve()
        {
            C1Chart chart = this.c1Chart1;
            try
            {
                ChartDataSeriesCollection groups = chart.ChartGroups.Group0.ChartData.SeriesList;
                groups.Clear();

                mLoadspectrumSeries = new ChartDataSeries();
                mLoadspectrumSeries.Label = Manager.GetResString(Config.DefaultResource + "LBL_HISTOGRAM_2D_CHART_LOAD_CURVE_TEXT");

                mLoadspectrumSeries.LegendEntry = true;
                mLoadspectrumSeries.FillStyle.Alpha = 64;
                mLoadspectrumSeries.FillStyle.Color1 = Color.Blue;

                groups.Add(mLoadspectrumSeries);

                // ClusterWidth 100 makes bars fill the full class width so neighbouring bars
                // touch.
                c1Chart1.ChartGroups.Group0.Bar.ClusterWidth = VALUE_FACTOR;
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(ex.Message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the total hours of a failure class i.e. sum of hours, days, months and years.
        /// </summary>
        /// <param name="index">Index of failure class.</param>
        /// <param name="dataTable">The histogram data table.</param>
        /// <returns>Total hours of failure class.</returns>
        private double GetTotalHoursOfFailureClass(int index, long[,] dataTable)
        {
            // Row 1 is read as hours, row 2 days, row 3 months and row 4 years; row 0 is not used
            // here.
            double failureClassMinutes = dataTable[1, index];
            if (failureClassMinutes != 0)
            {
                // Stored values are hundredths: 250 in row 1 gives 2.5 hours.
                failureClassMinutes = failureClassMinutes / VALUE_FACTOR; // hours without decimal places
            }

            double failureClassHours = dataTable[2, index];
            if (failureClassHours != 0)
            {
                // Days counted as 24 hours: 150 in row 2 gives 1.5 days, or 36 hours.
                failureClassHours = (failureClassHours / VALUE_FACTOR) * 24; // days in hours
            }

            double failureClassDays = dataTable[3, index];
            if (failureClassDays != 0)
            {
                // A month is counted as 30 days, so 100 in row 3 gives 720 hours.
                failureClassDays = (failureClassDays / VALUE_FACTOR) * 30 * 24; // months in hours
            }

            double failureClassMonth = dataTable[4, index];
            if (failureClassMonth != 0)
            {
                // A year is counted as 12 × 30 days, so 100 in row 4 gives 8640 hours.
                failureClassMonth = (failureClassMonth / VALUE_FACTOR) * 12 * 30 * 24; // years in hours
            }

            return failureClassMinutes + failureClassHours + failureClassDays + failureClassMonth;
        }

        /// <summary>
        /// Adds the data to the LoadCurveClassHours label.
        /// </summary>
        /// <param name="data">Values of failure classes in hours.</param>
        private void AddLoadspectrumCurveData(ArrayList data)
        {
            int pointIndex = 0;
            c1Chart1.ChartLabels.LabelsCollection.Clear();
            foreach (Histogram2DCurvePoint curvePoint in data)
            {
                // Each bar gets its own label attached by point index, so labels must be added in
                // the same order as the points.
                mLoadspectrumSeries.PointData.Add(curvePoint.PointF);

                // add label for the bars
                C1.Win.C1Chart.Label label = c1Chart1.ChartLabels.LabelsCollection.AddNewLabel();
                label.Style.ForeColor = Color.SlateGray;
                label.AttachMethod = AttachMethodEnum.DataIndex;

                AttachMethodData amd = label.AttachMethodData;
                amd.GroupIndex = 0;
                amd.PointIndex = pointIndex;
                amd.SeriesIndex = 0;

                label.Text = curvePoint.Label + " %";
                label.Compass = LabelCompassEnum.North;
                label.Connected = false;
                label.Offset = 5;
                label.Visible = true;

                pointIndex++;
            }
        }

        /// <summary>
        /// Calculates the pressure head for the X-axis of the failure classes.
        /// The result is a value between 0 and 100 which is the maximum value seen in X-axes.
        /// </summary>
        /// <param name="failureClassHours">Total failure class hours in each class.</param>
        /// <param name="pressureHeadMinimum"></param>
        /// <param name="pressureHeadMaximum"></param>
        /// <returns>ArrayList of Histogram2DCurvePoint corresponding to each class.</returns>
        private ArrayList ConvertToChartDataPoints(ArrayList failureClassHours, double pressureHeadMinimum, double pressureHeadMaximum)
        {
            // Expects HourMax and TotalOperatingTime to be summed already; if the total is zero,
            // as on a device that has not run yet, every bar and percentage is 0.
            ArrayList result = new ArrayList(failureClassHours.Count);

            double hourMaxAsPercent = ConvertToPercent(HourMax);

            for (int i = 0; i < failureClassHours.Count; i++)
            {
                // convert the failure class hours into % of total pump operation time
                double failureClassMax = ConvertToPercent((double)failureClassHours[i]);

                // calculate the y value on the y-axis scale between start (0) 
                // and the maximum value of the curve (=max hours of a failure class)
                float y = hourMaxAsPercent > 0 ? Convert.ToSingle(mYScaleEndValue * failureClassMax / hourMaxAsPercent) : 0;

                // convert an index into a pressure head of the corresponding failure class
                float x = Convert.ToSingle(pressureHeadMinimum + (pressureHeadMaximum - pressureHeadMinimum) /
                    failureClassHours.Count * i);


                Histogram2DCurvePoint curvePoint = new Histogram2DCurvePoint(x, y, failureClassMax.ToString("N1"));

                result.Add(curvePoint);
            }

            return result;
        }

        private double ConvertToPercent(double val)
        {
            // Share of the summed class hours: 12 of 480 hours gives 2.5.
            return TotalOperatingTime > 0 ? val * 100 / TotalOperatingTime : 0;
        }

        #region Implementation IDisposable

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

		/// <summary>
		/// Creates the curve of boundaries.
		/// </summary>
		/// <param name="curve">Curve.</param>
		/// <param name="curveLabel">The label of the curve.</param>
		/// <returns>True if the boundaries could be added sucessfully. False otherwise</returns>
		public bool CreateChart2DCharacteristicCurve(Histogram2DCharacteristicCurve curve, string curveLabel)
		{
			// prepairs the Chart Axis
			SetXScaleRange(curve.XMaximum);
			// The Y axis is rounded up while mYScaleEndValue keeps the exact maximum, so the
			// tallest bar can stay below the top of the axis.
			SetYScaleRange(curve.YMaximum);
			mYScaleEndValue = curve.YMaximum;

			// projects them on the chart
			return AddCharacteristicCurve(curve.Data, curveLabel);
		}

		/// <summary>
		/// Call CreateChart2DCharacteristicCurve first, because bar heights scale to the curve
		/// maximum it stores.
		/// </summary>
		public bool CreateChart2DHistogramCurve(int points, long[,] dataTable, double pressureHeadMinimum, double pressureHeadMaximum)
        {
            c1Chart1.ChartGroups.Group0.Visible = true;

            ArrayList failureClassHours = new ArrayList(points);

            try
            {
                // preparis the Input to project characteristic curve
                if (AddLoadspectrumCurve())
                {
                    mHourMax = 0;
                    mTotalOperatingTime = 0;
                    // calculate the total hours of each failure class
                    // Point 0 is the Operation class
                    for (int index = 0; index < points; index++)
                    {
                        // Points is the class count and must not exceed the second dimension of
                        // dataTable.
                        double totalFailureClassHours = GetTotalHoursOfFailureClass(index, dataTable);

                        // sets the bar curve maximum value
                        HourMax = totalFailureClassHours;
                        mTotalOperatingTime += totalFailureClassHours;

                        failureClassHours.Add(totalFailureClassHours);
                    }

                    // Runs after the loop so the title shows the final total.
                    InitHeaderText();

                    // since the Y-scale Axis is formated from 0 to 100 % of overall operating time
                    // the failure class hours are converted into percentage values
                    AddLoadspectrumCurveData(ConvertToChartDataPoints(failureClassHours, pressureHeadMinimum, pressureHeadMaximum));

                    c1Chart1.Refresh();

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(ex.Message, ex);
                return false;
            }
        }

        #endregion

        #region Methods IC1PrintObject

        public void Print()
        {
            c1Chart1.PrintChart();
        }

        #endregion

        #region Methods IC1SaveObject

        public void SaveImage(string fileName, ImageFormat fm, Size sz)
        {
            c1Chart1.SaveImage(fileName, fm, sz);
        }

        #endregion

    }
}
