using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using C1.Win.C1Chart;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Trace;
using DRASATOR.DTMLib;
using DRASATOR.IDTMLib.DtmFunctions.Histogram;
using DRASATOR.LevelControlLib.OCX.Histogram;
using String = System.String;

namespace DRASATOR.LevelControlLib.OCX
{
    using Manager = Ixmetia.DTMKit.Localisation.Manager;
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
    /// <summary>
    /// HistogramControl class for displaying chart
    /// </summary>
    public class HistogramControl2 : HistogramBaseControl
    {
        // Controls
        private Histogram3DControl mHistogram3DControl;
        private Histogram2DControl mCharacteristicCurveControl2D;
        private OperationHistory2DControl mOperationHistoryControl2D;
        private PumpStatisticsControl mPumpStatisticsControl;

        /// <summary>
        /// Inclusive index range in the power consumption data whose hours count as area 1 when
        /// deciding on a flat curve whether to join the first two segments.
        /// </summary>
        private const int FLAT_CURVE_START_INDEX_IN_PUMP_OPERATION_ARRAY = 1;
        private const int FLAT_CURVE_END_INDEX_IN_PUMP_OPERATION_ARRAY = 19;
        private const int MARGIN_STATISTICS_TO_EFFICON = 50;

        /// <summary>
        /// Useful indicator. Indicates that the first and the second segment are
        /// at the same time, they shall be represented as one segment.
        /// Due to rewritting of the segments
        /// </summary>
        private bool mJoinFirstAndSecondSegment;

        /// <summary>
        /// indicates if the efficiency icon is visible.
        /// </summary>
        bool mIsEffIconVisible;

        /// <summary>
        /// Contains the data for the power consumption chart which will be displayed
        /// in the characteristic curve chart.
        /// </summary>
        private HistogramData mPowerHistogramData;

        private const String UNIT_HOURS_STRING = "h";

        public HistogramControl2()
        {
        }

        /// <summary>
        /// Returns the histogram type, depends on the heating, interpreting stage.
        /// </summary>
        protected override HistogramType HistogramType
        {
            get { return HistogramType.Load_spectrum; }
        }

        /// <summary>
        /// Returns the function ID (dll convention) for the histogram.
        /// </summary>
        protected override int FunctionID
        {
            get { return 1009; }
        }
        #region Load Original File

        /// <summary>
        /// Reads the power consumption block written by SerializePowerConsumptionData, so a saved
        /// file reproduces the flat-curve decision without the device. If the node is absent,
        /// mPowerHistogramData keeps its previous value.
        /// </summary>
        protected override void OnDeserializeHistogramData(XmlDocument doc)
        {
            // Get the power consumption data. This data will be needed to see if it is a flat curve. Accordingly to
            // that we can show a message with "Chart not available" or a chart.
            string path = "/Function/HistogramData[@histogramType='" +
                          HistogramType.Power_consumption.ToString() + "']";
            XmlNode xNodePowerConsumption = doc.SelectSingleNode(path);
            if (xNodePowerConsumption != null)
            {
                mPowerHistogramData = ParseHistogramData(xNodePowerConsumption,
                                                         HistogramType.Power_consumption);
            }
        }
        #endregion
        #region Implements the "abstract" methods of the base class

        protected override void PanelChart_Resize(object sender, EventArgs e)
        {
            ResizeChartControls();
        }

        /// <summary>
        /// Resize the chart controls to occupy 50% respectively when resizing
        /// </summary>
        private void ResizeChartControls()
        {
            if (mCharacteristicCurveControl2D != null)
            {
                // Each chart takes half the panel height. With an odd height, for example 401,
                // both get 200 and one pixel stays unused.
                mCharacteristicCurveControl2D.Size = new Size(panelChart.Width,
                                                              panelChart.Height / 2);
            }
            if (mOperationHistoryControl2D != null && mCharacteristicCurveControl2D != null)
            {
                mOperationHistoryControl2D.Size = (new Size(panelChart.Width,
                                                            panelChart.Height / 2));
                // The lower chart must follow the upper one after each resize, so it is
                // repositioned as well as resized.
                mOperationHistoryControl2D.Location = new Point(mCharacteristicCurveControl2D.Location.X,
                                                                mCharacteristicCurveControl2D.Location.Y +
                                                                mCharacteristicCurveControl2D.Height);
                // Get the distance location for x axis label in the characteristic curve chart.
                int xLabelLocationFromCharacteristicCurveChart = mOperationHistoryControl2D.Location.Y -
                                                                 mOperationHistoryControl2D.Chart.ChartArea.Location.Y;
                int topMarginChart = xLabelLocationFromCharacteristicCurveChart;
                int bottomMarginChart = xLabelLocationFromCharacteristicCurveChart;
                // The chart area keeps the same distance above and below. For example, a chart
                // height of 200 and an offset of 30 leave a plot height of 140.
                int chartAreaHeight = mOperationHistoryControl2D.Chart.Height - topMarginChart -
                                      bottomMarginChart;
                // When a resize appears we need to change the margins for the 2nd chart again.
                mOperationHistoryControl2D.Chart.ChartArea.Size = new Size(mOperationHistoryControl2D.Chart.ChartArea.Size.Width,
                                                                           chartAreaHeight);
            }
        }

        // This method checks if the flat curve, if so loads the power consumption data. If MK result is ok we load
        // the data in the chart with the method LoadHistogramControl. When the MK returned bad results we show a
        // message with "Chart not available".
        protected override void BeforeLoadHistogramControl()
        {
            if (IsFlatCurve())
            {
                if (!UploadPowerHistogramData())
                {
                    ShowChartNotAvailableText();
                    return;
                }
            }
            else
            {
                LoadHistogramControl();
            }
        }

        /// <summary>
        /// This method uploads power consumption histogram data.
        /// </summary>
        /// <returns>
        /// True when the data loading  is successful.
        /// otherwise false.
        /// </returns>
        private bool UploadPowerHistogramData()
        {
            // Get highest operating point.
            int highestOperatingPoint = 0;
            // Passes a local 0 by value. Whatever the callee does with it, highestOperatingPoint
            // stays 0 here.
            int numberOfOperatingPumpClasses = GetNumberOfOperatingPumpClasses(highestOperatingPoint);

            // Creates the object loading the data asynchronous.
            DeviceDataLoader deviceDataLoader =
                new DeviceDataLoader(HistogramConfiguration.ParameterHistogramSelection,
                                     HistogramType.Power_consumption, mOnlineManager,
                                     mKernel, mManager, mOnlineDataset, new
                                                                            ArrayList(),
                                     HistogramConfiguration.IndexOfFirstOperatingPumpClass,
                                     numberOfOperatingPumpClasses, false);
            // Subscribe the event uploading power consumption data finished.
            deviceDataLoader.UploadCompleteHistogramDataFinished +=
                OnUploadPowerHistogramDataFinished;
            // Command dataloader to get data for compete histogram from device.
            return deviceDataLoader.UploadCompleteHistogramData(true);
        }

        /// <summary>
        /// This event handler will be invoked when power consumption data loading was successful.
        /// </summary>
        /// <param name="devicedataloader"></param>
        /// <param name="success"></param>
        /// <param name="histogramData"></param>
        private void OnUploadPowerHistogramDataFinished(DeviceDataLoader devicedataloader,
                                                        bool success,
                                                        HistogramData histogramData)
        {
            try
            {
                // The loader may raise the event on a worker thread. The handler re-posts itself
                // to the UI thread, so controls are only touched there. The posted call runs this
                // same method again with InvokeRequired false.
                if (InvokeRequired)
                {
                    BeginInvoke(
                        new
                            UploadCompleteHistogramDataEventHandler(
                            OnUploadPowerHistogramDataFinished),
                        new object[]
                                {
                                    devicedataloader, success, histogramData
                                });
                }
                else
                {
                    if (!success)
                    {
                        ShowChartNotAvailableText();
                        return;
                    }

                    // Load histogram control when load histogram is success.
                    mPowerHistogramData = histogramData;
                    LoadHistogramControl();
                }
            }
            catch (Exception ex)
            {
                mKernel.OnError(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DATA"), ex);
            }
        }

        /// <summary>
        /// Return true if it is flat curve otherwise false.
        /// </summary>
        private bool IsFlatCurve()
        {
            bool isFlatCurve = false;
            Parameter curveFormParameter = mManager.GetParameter(StandardRegisters.FlatCurveForm);
            if (curveFormParameter != null)
            {
                ParameterValue curveFormParameterValue = mOnlineDataset.Read(curveFormParameter);
                try
                {
                    // This method can throw exception while converting to boolean.
                    isFlatCurve = Convert.ToBoolean(curveFormParameterValue.Value);
                }
                catch (Exception e)
                {
                    string errorMessage = "Error on reading parameter value of parameter 'Curve form'";
                    KitLogger.GetErrorLogger().Error(errorMessage, e);
                }
            }
            else
            {
                string errorMessage = "Parameter 'Curve form' not found in dataset";
                KitLogger.GetErrorLogger().Error(errorMessage);
            }
            return isFlatCurve;
        }

        /// <summary>
        /// Order matters. Segments must exist before both charts are built. The operation history
        /// chart is positioned under the characteristic curve chart. Axis synchronisation and
        /// margin adjustment need both charts.
        /// </summary>
        protected override void CreateHistogram2DControl()
        {
            // Show "Chart is not available" text.
            SetChartStateInfoVisiblity(false);

            // Adds the segments to the given data because for drawing itself the segments are necessary.
            // Set like that because problems appear when need to send the normal dataset to the print
            // preview form.
            AddSegmentsToHistogramData(mHistogramData);

            // Recreate the operating line chart.
            if (mCharacteristicCurveControl2D != null)
            {
                panelChart.Controls.Remove(mCharacteristicCurveControl2D);
                mCharacteristicCurveControl2D.Dispose();
            }
            mCharacteristicCurveControl2D = CreateAndConfigureCharacteristicCurveControl2D();

            // Recreate the characteristic curve chart.
            if (mOperationHistoryControl2D != null)
            {
                panelChart.Controls.Remove(mOperationHistoryControl2D);
                mOperationHistoryControl2D.Dispose();
            }
            mOperationHistoryControl2D = CreateAndConfigureOperationHistoryControl2D();

            // Synchronzie layout of two charts.
            SynchronzieBothChartsLayouts();

            AdjustAxisPositions(mCharacteristicCurveControl2D.Chart, mOperationHistoryControl2D.Chart);

            // Resize the chart controls.
            ResizeChartControls();
            mCharacteristicCurveControl2D.Visible = true;
            mOperationHistoryControl2D.Visible = true;

            // The following two lines are need to refresh the for showing inside the control, not
            // only the header area and the y axis area also the inside area
            mCharacteristicCurveControl2D.Chart.Refresh();
            mOperationHistoryControl2D.Refresh();

            // Create the pump statistics control
            CreatePumpStatisticsControl(mHistogramData);

            panelChart.BorderStyle = BorderStyle.FixedSingle;
            // Reset so a following reload recomputes the joining from current data.
            mJoinFirstAndSecondSegment = false;
        }

        /// <summary>
        /// Add needed segments to histogram data.
        /// </summary>
        /// <param name="histogramData">
        /// The histogram data to add segments to.
        /// </param>
        private void AddSegmentsToHistogramData(HistogramData histogramData)
        {
            if (histogramData != null)
            {
                // Lower boundary of the first segment.
                float QMaxBase = 0;

                // Get needed data
                StandardRegisters paraRatedVolumeFlow = StandardRegisters.RATED_FLOW_RATE;
                StandardRegisters paraQR = StandardRegisters.MinimumFlowRate;
                StandardRegisters paraQOpt = StandardRegisters.OptimalVolumeFlow;

                // Get value of parameters rated volume flow (maximum), minimum flow rate and optimal volume flow
                float HistogramQMax = (float)GetParameterValue(paraRatedVolumeFlow);
                float HistogramQR = (float)GetParameterValue(paraQR);
                float HistogramQOpt = (float)GetParameterValue(paraQOpt);

                // Check for flat curves and if steep chart should be displayed.
                if (IsFlatCurve() && mPowerHistogramData != null)
                {
                    // Get total hours of operation
                    StandardRegisters paraTotalTime = StandardRegisters.OperationTimePump;
                    double totalTime = CalculateOperationHoursFromParameter(paraTotalTime);

                    // Get time in area 1 of steep chart
                    double timeSegment1 =
                        mPowerHistogramData.GetSpecificPumpOperationHours(FLAT_CURVE_START_INDEX_IN_PUMP_OPERATION_ARRAY,
                                                                          FLAT_CURVE_END_INDEX_IN_PUMP_OPERATION_ARRAY) /
                        totalTime;

                    // Check if less than 70% of the total operating time was spent in area 1 (Q_OptRel).
                    if (timeSegment1 < 0.7)
                    {
                        // Only display 2 colored segments, rewrite the red segment
                        mJoinFirstAndSecondSegment = true;
                    }
                }

                // Add the red segment only when the first and the second segment aren't joint.
                if (mJoinFirstAndSecondSegment)
                {
                    histogramData.AddSegment(QMaxBase, HistogramQOpt);
                }
                else
                {
                    // Red: from 0 to Qr, set by flow rate minimum flow rate.
                    histogramData.AddSegment(QMaxBase, HistogramQR);

                    // Green: from Qr to Qopt
                    histogramData.AddSegment(HistogramQR, HistogramQOpt);
                }

                StandardRegisters paraOptimalFlowRate = StandardRegisters.OptimalFlowRate;
                float HistogramFOpt = (float)GetParameterValue(paraOptimalFlowRate);

                // Orange: from Qopt to Q(fOpt)Max
                histogramData.AddSegment(HistogramQOpt, HistogramFOpt);

                // Last segment: from Q(fOpt)Max to Qmax
                histogramData.AddSegment(HistogramFOpt, HistogramQMax);

                // Current Histogram bounderies are QR, QOpt and Q(fOpt)Max, but the path is not guaranteed
                // to be in same order
                if (HistogramFOpt > HistogramQMax || HistogramQOpt > HistogramQMax || HistogramQR > HistogramQMax)
                {
                    // Find which of two parameters is the greater one in order to display the name of it in error message
                    float QMaxText = HistogramFOpt;
                    StandardRegisters QMaxParameter = paraOptimalFlowRate;

                    if (HistogramQOpt > HistogramQMax)
                    {
                        QMaxText = HistogramQOpt;
                        QMaxParameter = paraQOpt;
                    }
                    if (HistogramQR > HistogramQMax)
                    {
                        QMaxText = HistogramQR;
                        QMaxParameter = paraQR;
                    }

                    // Display value in message box that the Q max get, 3rd parameter
                    string message =
                        string.Format(
                            Manager.GetResString(Config.DefaultResource +
                                                 "ERR_TEXT_HISTOGRAMM_INVALID_Q_MAX_SETTING"),
                            ((int)QMaxParameter).ToString("x"), ((int)paraRatedVolumeFlow).ToString("x"), QMaxText,
                            HistogramQMax);


                    // Display error message
                    mKernel.OnError(message);
                }
            }
            else
            {
                string message = "The field HistogramData is null, can not add segments to it when it was not instantiated before.";
                KitLogger.GetErrorLogger().Error(message);
            }
        }

        /// <summary>
        /// Creates a new instance of the Histogram2DControl class and adds the necessary segments.
        /// This method is necessary, because it can be re-called several times when a parameter
        /// value on the device was changed.
        /// </summary>
        private Histogram2DControl CreateAndConfigureCharacteristicCurveControl2D()
        {
            // The flow is plotted on this chart's Y axis and the head on its X axis. That is why
            // the axis titles are swapped and why the operation history X axis is aligned to this
            // chart's Y axis.
            Histogram2DControl histogram2DControl = new Histogram2DControl(false);

            // Set axis titles:
            histogram2DControl.SetXAxisTitle = HistogramConfiguration.YAxisTitle.DisplayText;
            histogram2DControl.SetYAxisTitle = HistogramConfiguration.XAxisTitle.DisplayText;
            histogram2DControl.Dock = DockStyle.Top;
            histogram2DControl.Chart.Header.Text =
                Manager.GetResString(Config.DefaultResource +
                                     "LBL_HISTOGRAM_2D_CHART_CHARACTERISTIC_CURVE_TEXT")
                + " / " +
                Manager.GetResString(Config.DefaultResource +
                                     "LBL_HISTOGRAM_2D_CHART_OPERATION_HISTORY_TEXT");
            histogram2DControl.Chart.Header.Style.Font = new Font("Lucida Console", 11);
            histogram2DControl.Size = new Size(panelChart.Width, panelChart.Height / 2);
            histogram2DControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
                                        AnchorStyles.Left |
                                        AnchorStyles.Right;
            panelChart.Controls.Add(histogram2DControl);

            // mCharacteristicCurve must be initialised before its YMaximum and DataPointCount are
            // read for the grid interval.
            InitCharacteristicCurve();
            histogram2DControl.Visible = false;

            // Set interval between grid lines on Y-axis dynamically
            double axisInterval = Math.Floor(mCharacteristicCurve.YMaximum / mCharacteristicCurve.DataPointCount);

            // Set axis values.
            histogram2DControl.Chart.ChartArea.AxisY.UnitMajor = axisInterval;
            histogram2DControl.Chart.ChartArea.AxisY2.UnitMajor = axisInterval;

            histogram2DControl.Chart.ChartArea.AxisY.UnitMinor = 0;
            histogram2DControl.Chart.ChartArea.AxisY2.UnitMinor = 0;

            histogram2DControl.Chart.ChartArea.AxisY.Min = 0;

            // One extra interval above QMax leaves headroom over the last segment. With QMax 90
            // and an interval of 9, the axis ends at 99.
            histogram2DControl.Chart.ChartArea.AxisY.Max = mHistogramData.QMax + axisInterval;

            histogram2DControl.Chart.ChartArea.AxisY2.Min = 0;
            // Y2 mirrors Y so both sides show the same scale.
            histogram2DControl.Chart.ChartArea.AxisY2.Max = histogram2DControl.Chart.ChartArea.AxisY.Max;

            histogram2DControl.Chart.ChartArea.AxisX.Min = 0;
            histogram2DControl.Chart.ChartArea.AxisX.Max =
                GetParameterValue(StandardRegisters.RATED_HEAD) + histogram2DControl.Chart.ChartArea.AxisX.GridMajor.Spacing;
            // Set after the interval was computed from the previous YMaximum. Moving it earlier
            // changes the grid spacing.
            mCharacteristicCurve.YMaximum = mHistogramData.QMax;
            histogram2DControl.AddCharacteristicCurve(mCharacteristicCurve.Data, string.Empty);
            histogram2DControl.Chart.ChartGroups.Group1.ChartData.SeriesList[0].FitType = FitTypeEnum.Line;
            ShowRequestPoint(histogram2DControl.Chart);
            return histogram2DControl;
        }

        /// <summary>
        /// Creates a new instance of the Histogram2DControl class and adds the necessary segments.
        /// This method is necessary, because it can be re-called several times when a parameter
        /// value on the device was changed.
        /// </summary>
        private OperationHistory2DControl CreateAndConfigureOperationHistoryControl2D()
        {
            OperationHistory2DControl operationHistory2DControl = new OperationHistory2DControl(false);

            // Set axis titles:
            operationHistory2DControl.SetXAxisTitle = HistogramConfiguration.XAxisTitleOperatingBar.DisplayText;
            operationHistory2DControl.SetYAxisTitle = HistogramConfiguration.YAxisTitleOperatingBar.DisplayText;

            operationHistory2DControl.Dock = DockStyle.Bottom;
            int width = panelChart.Width;
            int height = panelChart.Height / 2;
            operationHistory2DControl.Size = new Size(width, height);
            operationHistory2DControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left |
                                               AnchorStyles.Right;
            // Placed directly below the characteristic curve chart. This needs
            // mCharacteristicCurveControl2D to be created first.
            int posX = mCharacteristicCurveControl2D.Location.X;
            int posY = mCharacteristicCurveControl2D.Location.Y + mCharacteristicCurveControl2D.Height;
            operationHistory2DControl.Location = new Point(posX, posY);

            operationHistory2DControl.Chart.ChartArea.Inverted = false;
            operationHistory2DControl.Chart.ChartGroups.Group0.ShowOutline = true;

            panelChart.Controls.Add(operationHistory2DControl);

            // Restore the visibility of the control
            operationHistory2DControl.Visible = false;

            // Creates histogram chart.
            operationHistory2DControl.CreateChart2DHistogramCurve(mHistogramData, mJoinFirstAndSecondSegment);
            operationHistory2DControl.Chart.ChartArea.AxisX.GridMajor.Visible = false;
            operationHistory2DControl.Chart.ChartArea.AxisX.GridMinor.Visible = false;
            operationHistory2DControl.Chart.ChartArea.AxisY.GridMajor.Visible = false;
            operationHistory2DControl.Chart.ChartArea.AxisY.GridMinor.Visible = false;

            return operationHistory2DControl;
        }

        /// <summary>
        /// Makes the flow axis of the lower chart use the same units and maximum as the flow axis
        /// of the upper chart, so the bars line up under the curve.
        /// </summary>
        private void SynchronzieBothChartsLayouts()
        {
            // Synchronize the positions of the both charts on the Y axis
            mOperationHistoryControl2D.Chart.ChartArea.AxisX.UnitMajor
                 = mCharacteristicCurveControl2D.Chart.ChartArea.AxisY.UnitMajor;
            mOperationHistoryControl2D.Chart.ChartArea.AxisX.UnitMinor
                 = mCharacteristicCurveControl2D.Chart.ChartArea.AxisY.UnitMinor;
            mOperationHistoryControl2D.Chart.ChartArea.AxisX.Max
                = mCharacteristicCurveControl2D.Chart.ChartArea.AxisY.Max;

            // Synchronize the background hr colors of the both charts
            mCharacteristicCurveControl2D.Chart.BackColor = Constants.BackColorInHistogramControls;
            mOperationHistoryControl2D.Chart.BackColor = mCharacteristicCurveControl2D.Chart.BackColor;
        }

        private void ShowRequestPoint(C1Chart characteristicCurveChart)
        {
            // Only the segment at this index decides whether the request point is drawn. Which
            // flow range it covers depends on whether the first two segments were joined.
            int INDEX_OF_GREEN_SEGMENT = mJoinFirstAndSecondSegment ? 0 : 1;

            // Show the request point
            double requestPointX = GetParameterValue(StandardRegisters.RequestPointQ);
            double requestPointY = GetParameterValue(StandardRegisters.RequestPointH);
            PointF pointRequestPoint = new PointF((float)requestPointX, (float)requestPointY);

            HistogramSegment greenSegment = mHistogramData.GetHistogramSegment(INDEX_OF_GREEN_SEGMENT);

            // Only show the request point if it is inside the green segments
            if (requestPointX >= greenSegment.LeftBoundary && requestPointX <= greenSegment.RightBoundary)
            {
                // Add new series for the request point
                ChartDataSeries requestPointSeries = characteristicCurveChart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries();
                int seriesIndex = characteristicCurveChart.ChartGroups.Group1.ChartData.SeriesList.IndexOf(requestPointSeries);
                // Series and point index tie the point style and the label to this single point.
                int pointIndex = requestPointSeries.PointData.Add(pointRequestPoint);

                // Add new point style for the request point
                PointStyle pointStyleRequestPoint = characteristicCurveChart.ChartGroups.Group1.ChartData.PointStylesList.AddNewPointStyle();
                pointStyleRequestPoint.PointIndex = pointIndex;
                pointStyleRequestPoint.SeriesIndex = seriesIndex;
                pointStyleRequestPoint.Selection = PointStyleSelectionEnum.Point;
                pointStyleRequestPoint.SymbolStyle.Shape = SymbolShapeEnum.Circle;
                pointStyleRequestPoint.SymbolStyle.OutlineColor = Constants.ColorGreen;
                pointStyleRequestPoint.SymbolStyle.OutlineWidth = 2;
                pointStyleRequestPoint.SymbolStyle.Size = 10;
                pointStyleRequestPoint.SymbolStyle.Color = Color.MistyRose;

                // Get the parameters
                Parameter paramFlowRate = mManager.GetParameter(StandardRegisters.RequestPointQ);
                Parameter paramHead = mManager.GetParameter(StandardRegisters.RequestPointH);

                // Show the tooltip
                C1.Win.C1Chart.Label labelRequestPointTooltip = characteristicCurveChart.ChartLabels.LabelsCollection.AddNewLabel();
                labelRequestPointTooltip.AttachMethod = AttachMethodEnum.DataIndex;
                labelRequestPointTooltip.AttachMethodData.SeriesIndex = seriesIndex;
                // Group index 1 matches ChartGroups.Group1, where the series was added.
                labelRequestPointTooltip.AttachMethodData.GroupIndex = 1;
                labelRequestPointTooltip.AttachMethodData.PointIndex = pointIndex;
                // Set the description of the operating point, which can be changed over the device menu
                // including a line feed
                labelRequestPointTooltip.Text = Manager.GetResString(Config.DefaultResource + "LBL_ANFRAGEPUNKT_Q_H");
                labelRequestPointTooltip.Visible = true;
                labelRequestPointTooltip.Offset = 10;
                labelRequestPointTooltip.Connected = false;
                labelRequestPointTooltip.Compass = LabelCompassEnum.North;
                StringBuilder toolTipText = new StringBuilder();
                toolTipText.Append(paramHead.Name);
                toolTipText.Append(" '" + paramHead.ID + "'");
                toolTipText.Append(" = " + requestPointY);
                toolTipText.Append(Environment.NewLine);
                toolTipText.Append(paramFlowRate.Name);
                toolTipText.Append(" '" + paramFlowRate.ID + "'");
                toolTipText.Append(" = " + requestPointX);
                labelRequestPointTooltip.TooltipText = toolTipText.ToString();
            }
        }

        private void CreatePumpStatisticsControl(HistogramData histogramData)
        {
            // Removes the previous instance so reloads do not stack statistics panels.
            if (mPumpStatisticsControl != null)
            {
                Controls.Remove(mPumpStatisticsControl);
                mPumpStatisticsControl.Dispose();
            }

            // Get the total hours of operation:
            int hoursOfOperationOverall = Convert.ToInt32(Math.Round(CalculateOperationHoursFromParameter(StandardRegisters.OperationTimeTotal)));

            // Get the number of switching cycles:
            int numberSwitchingCycles = Convert.ToInt32(GetParameterValue(StandardRegisters.PumpStarts));

            // Get the parameter value for effIcon parameter from the dataset.
            Parameter effIconParameter = mManager.GetParameter(StandardRegisters.EffIcon);
            if (effIconParameter != null)
            {
                ParameterValue efficonParameteValue = mOnlineDataset.Read(effIconParameter);
                try
                {
                    // This method can throw exception while converting to boolean.
                    mIsEffIconVisible = Convert.ToBoolean(efficonParameteValue.Value);
                }
                catch (Exception e)
                {
                    string errorMessage = "Error on reading parameter value of parameter 'Eff icon'";
                    KitLogger.GetErrorLogger().Error(errorMessage, e);
                }
            }
            else
            {
                string errorMessage = "Parameter 'Eff icon' not found in dataset";
                KitLogger.GetErrorLogger().Error(errorMessage);
            }

            mPumpStatisticsControl = new PumpStatisticsControl(hoursOfOperationOverall,
                                                               histogramData, numberSwitchingCycles, mIsEffIconVisible);
            mPumpStatisticsControl.Dock = DockStyle.Right;
            Controls.Add(mPumpStatisticsControl);
            // Windows Forms docks controls from the back of the z-order to the front. This order
            // lets the status bar and the right-docked statistics panel claim their space before
            // panelChart.
            panelStatusBar.SendToBack();
            mPumpStatisticsControl.BringToFront();
            panelChart.BringToFront();
        }

        /// <summary>
        /// Return the calculated and converted hours from parameter.
        /// </summary>
        /// <param name="parameter">
        /// standard registers which identifies a parameter.
        /// </param>
        /// <returns>
        /// Return the parameter value which is converted to hours.
        /// </returns>
        private double CalculateOperationHoursFromParameter(StandardRegisters parameter)
        {
            // Any failure is reported and yields 0 hours. Callers then treat the time as zero.
            try
            {
                // Convert value to hours
                Parameter param = mManager.GetParameter(parameter);
                ParameterValue value = mOnlineDataset.Read(param);
                return value.GetDisplayValueByUnitForRemote(UNIT_HOURS_STRING);
            }
            catch (Exception e)
            {
                mKernel.OnError(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTGRAMM_ERROR_ON_READING_PARAMETER_VALUE"), ((int)parameter).ToString("X")),
                                e);
            }
            return 0;
        }

        /// <summary>
        /// Adjusts the position of the axis at both charts.
        /// </summary>
        /// <param name="characteristicCurveChart">
        /// Characteristic curve chart.
        /// </param>
        /// <param name="loadSpectrumChart">
        /// Load spectrum chart.
        /// </param>
        private void AdjustAxisPositions(C1Chart characteristicCurveChart, C1Chart loadSpectrumChart)
        {
            const int MARGIN = 10;
            characteristicCurveChart.ChartArea.Margins.Left = MARGIN;
            characteristicCurveChart.ChartArea.Margins.Right = MARGIN;
            loadSpectrumChart.ChartArea.Margins.Left = MARGIN;
            loadSpectrumChart.ChartArea.Margins.Right = MARGIN;

            // Update chart images to get the positions of YAxis.
            Image charatCurveImage = characteristicCurveChart.GetImage();
            if (charatCurveImage != null)
            {
                charatCurveImage.Dispose();
            }
            Image loadSpectrumImage = loadSpectrumChart.GetImage();
            if (loadSpectrumImage != null)
            {
                loadSpectrumImage.Dispose();
            }

            Rectangle charatCurveRectYAxis = characteristicCurveChart.ChartArea.AxisY.GetAxisRect();
            // The lower chart's X axis is compared because it sits under the upper chart's Y axis
            // (see SynchronzieBothChartsLayouts).
            Rectangle loadSpecRectYAxis = loadSpectrumChart.ChartArea.AxisX.GetAxisRect();

            // Compare axis positions. Fit both charts.
            int diff = charatCurveRectYAxis.Left - loadSpecRectYAxis.Left;
            if (diff > 0)
            {
                loadSpectrumChart.ChartArea.Margins.Left += diff;
            }
            else if (diff < 0)
            {
                characteristicCurveChart.ChartArea.Margins.Left -= diff;
            }

            diff = charatCurveRectYAxis.Right - loadSpecRectYAxis.Right;
            if (diff > 0)
            {
                characteristicCurveChart.ChartArea.Margins.Right += diff;
            }
            else if (diff < 0)
            {
                loadSpectrumChart.ChartArea.Margins.Right -= diff;
            }
        }

        /// <summary>
        /// A 3D chart is not supported by this control.
        /// </summary>
        protected override void CreateHistogram3DControl()
        {
            // Only the 2D layout is built by this control.
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        #region Implementation of PrintPageHandling.
        /// <summary>
        /// Handles the event to open up the Print Dialog.
        /// </summary>
        protected override void OnPrintClick()
        {
            try
            {
                if (printDialog.ShowDialog() == DialogResult.OK)
                {
                    printDocument.Print();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Print error: " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Saves the displayed chart to an image file of the given format. Must be implemented
        /// by derived classes.
        /// </summary>
        protected override void OnSaveAsImage(System.Drawing.Imaging.ImageFormat format, string fileName)
        {
            if (format != null)
            {
                // In 2D only the characteristic curve chart is saved, not the operation history
                // chart. The save button is re-enabled in every case.
                if (HistogramConfiguration.ChartType == ChartType.Chart2D)
                {
                    mCharacteristicCurveControl2D.SaveImage(fileName, format, GetHistogramSize());
                }
                if (HistogramConfiguration.ChartType == ChartType.Chart3D)
                {
                    mHistogram3DControl.SaveImage(fileName, format, GetHistogramSize());
                }
            }
            buttonSave.Enabled = true;
        }
        #region implements "abstract" method of basecontrol

        protected override void OnSerializeFunctionContent(ref StringBuilder sb)
        {
            // Serialize content of function "HistogramControl2"
            SerializePowerConsumptionData(ref sb);
        }

        /// <summary>
        /// Serializes power consumption data.
        /// </summary>
        /// <param name="sb">
        /// String builder which contains an complete XML Document which is used to
        /// add the histogram data.
        /// </param>
        private void SerializePowerConsumptionData(ref StringBuilder sb)
        {
            // Save power consumption chart.
            if (mPowerHistogramData != null)
            {
                // Written under the Power_consumption type, so OnDeserializeHistogramData can find
                // it again.
                SerializeHistogramData(mPowerHistogramData, HistogramType.Power_consumption, ref sb);
            }
        }
        #endregion

        #region Printing
        protected override void OnPrintPage(object sender, PrintPageEventArgs ev)
        {
            // Get upper left corner of print area.
            int x = ev.MarginBounds.Left;
            int y = ev.MarginBounds.Top;

            // Add some spacing for statistics boxes.
            int xTextBoxLocation = x + mPumpStatisticsControl.labelPumpOperation.Width + 5;

            // Draw total operating time box.
            DrawStatisticTextToGraphic(ev.Graphics, mPumpStatisticsControl.labelTotal, x, y, false);
            DrawStatisticTextToGraphic(ev.Graphics, mPumpStatisticsControl.labelTotalOperationTime, xTextBoxLocation, y, true);

            y += mPumpStatisticsControl.labelTotal.Height;

            // Draw pump operation box.
            DrawStatisticTextToGraphic(ev.Graphics, mPumpStatisticsControl.labelPumpOperation, x, y, false);
            DrawStatisticTextToGraphic(ev.Graphics, mPumpStatisticsControl.labelPumpOperationTime, xTextBoxLocation, y, true);

            y += mPumpStatisticsControl.labelPumpOperation.Height;

            // Draw pump operation box.
            DrawStatisticTextToGraphic(ev.Graphics, mPumpStatisticsControl.labelPumpStandStill, x, y, false);
            DrawStatisticTextToGraphic(ev.Graphics, mPumpStatisticsControl.labelPumpStandStillTime, xTextBoxLocation, y, true);

            y += mPumpStatisticsControl.labelPumpStandStill.Height;

            // Draw switching cycle box.
            DrawStatisticTextToGraphic(ev.Graphics, mPumpStatisticsControl.labelSwitchingCycles, x, y, false);
            // The switching cycle count is drawn with false like the labels.
            DrawStatisticTextToGraphic(ev.Graphics, mPumpStatisticsControl.labelSwitchingCyclesNumber, xTextBoxLocation, y, false);

            // Draw EffIcon.
            y = DrawEffIcon(ev, xTextBoxLocation, y);
            DrawCharts(ev, x, y);
        }

        /// <summary>
        /// Draw the drasator company logo at the top right of the printout area.
        /// </summary>
        /// <param name="ev">
        /// Print page data area.
        /// </param>
        /// <param name="y">
        /// Current print position.
        /// </param>
        /// <returns>
        /// Return the x-position of the logo.
        /// </returns>
        private int DrawDrasatorLogo(PrintPageEventArgs ev, int y)
        {
            // Draw company log at upper right corner of the printout.
            Bitmap logo = new Bitmap(mKernel.BO.CompanyLogoFile);
            // Scales the logo to the height of the statistics block while keeping its aspect ratio
            // (see ResizeImage).
            logo = (Bitmap)ResizeImage(logo, new Size(logo.Width, y - ev.MarginBounds.Top));
            Point logoWindowLocation = new Point(ev.MarginBounds.Right - logo.Width, ev.MarginBounds.Top);
            DrawImageToGraphic(ev.Graphics, logo, logoWindowLocation.X, logoWindowLocation.Y, logo.Size);
            return logoWindowLocation.X;
        }

        /// <summary>
        /// Draws the efficiency icon to the upper right of the Pump Statistic Box.
        /// </summary>
        /// <param name="ev">
        /// Print page data area.
        /// </param>
        /// <param name="xTextBoxLocation">
        /// The X position of the statistic textboxes in pixels.
        /// </param>
        /// <param name="y">
        /// The current Y position of the output in pixels.
        /// </param>
        /// <returns>
        /// Returns the Y position after the eff icon box ist printed.
        /// </returns>
        private int DrawEffIcon(PrintPageEventArgs ev, int xTextBoxLocation, int y)
        {
            y += mPumpStatisticsControl.labelSwitchingCycles.Height;
            if (mIsEffIconVisible)
            {
                int effIconLocation = GetEffIconLocationX(ev.Graphics, xTextBoxLocation);
                // The icon is square. Its side equals the height of the statistics rows, and it is
                // top-aligned with them.
                int sizeEffIcon = y - ev.MarginBounds.Top;
                DrawImageToGraphic(ev.Graphics, mPumpStatisticsControl.pictureBox1.Image,
                                   effIconLocation, ev.MarginBounds.Top, new Size(sizeEffIcon, sizeEffIcon));
            }
            return y;
        }

        /// <summary>
        /// Get the x-position for the efficiency icon.
        /// </summary>
        /// <param name="g">
        /// The print destinating graphics object.
        /// </param>
        /// <param name="xTextBoxLocation">
        /// The startpoint of the statistic text boxes in pixel.
        /// </param>
        /// <returns>
        /// Efficiency icon X position.
        /// </returns>
        private int GetEffIconLocationX(Graphics g, int xTextBoxLocation)
        {
            int maxLabelLength = (int)g.MeasureString(mPumpStatisticsControl.labelTotalOperationTime.Text,
                                                      mPumpStatisticsControl.labelTotalOperationTime.Font).Width;

            int currentLabelLength = (int)g.MeasureString(mPumpStatisticsControl.labelPumpOperationTime.Text,
                                                          mPumpStatisticsControl.labelPumpOperationTime.Font).Width;
            if (maxLabelLength < currentLabelLength)
            {
                maxLabelLength = currentLabelLength;
            }

            currentLabelLength = (int)g.MeasureString(mPumpStatisticsControl.labelPumpStandStillTime.Text,
                                                      mPumpStatisticsControl.labelPumpStandStillTime.Font).Width;
            if (maxLabelLength < currentLabelLength)
            {
                maxLabelLength = currentLabelLength;
            }

            // The icon starts 50 pixels right of the widest of the three time values, so it never
            // overlaps them.
            return xTextBoxLocation + maxLabelLength + MARGIN_STATISTICS_TO_EFFICON;
        }

        /// <summary>
        /// Draw the chart content. It will be sliced in two halfs, tha char tin the upper half and the
        /// pump operating hour line chart in the lower half. After that this two charts will be placed
        /// bellow the statistics area of print position.
        /// </summary>
        /// <param name="ev">
        /// Print page data area.
        /// </param>
        /// <param name="x">
        /// Print X position.
        /// </param>
        /// <param name="y">
        /// Prnit Y position.
        /// </param>
        private void DrawCharts(PrintPageEventArgs ev, int x, int y)
        {
            // Slice the chart area space in two halfs
            int halfWidth = ev.MarginBounds.Width;
            // y is an absolute page coordinate, but it is subtracted from the margin height. For
            // example, a height of 900 and y 250 give 325 per chart.
            int halfHeight = (ev.MarginBounds.Height - y) / 2;

            // Add some space between statistics area and charts.
            const int midSpace = 5;
            y += midSpace;

            // Draw characteristic curve chart in upper half area below statistics area.
            mCharacteristicCurveControl2D.Chart.Draw(ev.Graphics, new Rectangle(x, y, halfWidth, halfHeight));

            // Draw operation history chart in lower half area.
            y += halfHeight;
            mOperationHistoryControl2D.Chart.Draw(ev.Graphics, new Rectangle(x, y, halfWidth, halfHeight));
        }

        /// <summary>
        /// Draws a label into the graphics. It will be a text presentations of a statistic text boxes.
        /// </summary>
        /// <param name="graphics">
        /// Print destination graphics object.
        /// </param>
        /// <param name="control">
        /// Statistic textbox object from which the controls font, color and layout is used.
        /// </param>
        /// <param name="x">
        /// X-Position for the label.
        /// </param>
        /// <param name="y">
        /// Y-Position for the label.
        /// </param>
        /// <param name="showUnit">
        /// If true the unit string will displayed for the current statistic control.
        /// </param>
        private void DrawStatisticTextToGraphic(Graphics graphics, Control control, int x, int y, bool showUnit)
        {
            string text = control.Text;
            graphics.DrawString(text, control.Font, new SolidBrush(control.ForeColor), x, y);
        }

        /// <summary>
        /// Draw a images (logo or efficiency icon) to a graphics object.
        /// </summary>
        /// <param name="graphics">
        /// Print destination graphics object.
        /// </param>
        /// <param name="image">
        /// The image to print.
        /// </param>
        /// <param name="x">
        /// X-Position for the image.
        /// </param>
        /// <param name="y">
        /// Y-Position for the image.
        /// </param>
        /// <param name="size">
        /// Size to resize the image, and print it.
        /// </param>
        private void DrawImageToGraphic(Graphics graphics, Image image, int x, int y, Size size)
        {
            graphics.DrawImage(image, x, y, size.Width, size.Height);
        }

        /// <summary>
        /// Resize the image calculate the bounds of the image and scales the image to the
        /// given width and height.
        /// </summary>
        /// <param name="imgToResize">
        /// Image to resize.
        /// </param>
        /// <param name="size">
        /// New size of the image.
        /// </param>
        /// <returns>
        /// Return the new sized image.
        /// </returns>
        private static Image ResizeImage(Image imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            // The smaller scale factor keeps the aspect ratio within the target size. For example,
            // 200x100 into 200x50 gives 0.5, so the result is 100x50.
            nPercentW = ((float)size.Width / (float)sourceWidth);
            nPercentH = ((float)size.Height / (float)sourceHeight);
            if (nPercentH < nPercentW)
                nPercent = nPercentH;
            else
                nPercent = nPercentW;

            // Truncation can make a side 0 for very small factors. Bitmap rejects a width or
            // height of 0.
            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            // Calculate the bounds of image.
            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // Scale image to the calculated bounds
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return b;
        }

        #endregion

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "HistogramControl2";
            Size = new Size(280, 222);
            ResumeLayout(false);
        }
    }
}
