using System.Drawing;
using C1.Win.C1Chart;

namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// Operation history chart under the characteristic curve: one bar per pump operation class at the
    /// class's flow range, its height the class's share of the total operating time in %, coloured by the
    /// flow segment the class lies in.
    /// </summary>
    public class OperationHistory2DControl : Histogram2DControl
    {
        public OperationHistory2DControl(bool initLegend)
            : base(initLegend)
        {
        }

        /// <summary>
        /// Draws the bars; with joinFirstAndSecondSegment the segments are 0..Qopt (green), Qopt..Q(fOpt)max, rest,
        /// else 0..Qr (red), Qr..Qopt (green), Qopt..Q(fOpt)max, rest.
        /// </summary>
        public bool CreateChart2DHistogramCurve(HistogramData histogramData, bool joinFirstAndSecondSegment)
        {
            Color[] colors = joinFirstAndSecondSegment
                ? new[] { Constants.ColorGreen, Constants.ColorYellowOrange, Constants.ColorOrangeRed }
                : new[] { Constants.ColorRed, Constants.ColorGreen, Constants.ColorYellowOrange, Constants.ColorOrangeRed };

            float totalHours = 0;
            foreach (HistogramClass histClass in histogramData.PumpOperationClasses)
                totalHours += histClass.TotalOperatingTimeInHours;

            ChartGroup group = Chart.ChartGroups.Group0;
            group.ChartType = Chart2DTypeEnum.Bar;
            group.Visible = true;
            group.ChartData.SeriesList.Clear();
            for (int i = 0; i < histogramData.HistogramSegments.Count; i++)
            {
                ChartDataSeries series = group.ChartData.SeriesList.AddNewSeries();
                series.LegendEntry = false;
                series.FillStyle.Color1 = colors[i % colors.Length];
            }

            double percentMax = 0;
            foreach (HistogramClass histClass in histogramData.PumpOperationClasses)
            {
                double percent = totalHours > 0 ? histClass.TotalOperatingTimeInHours * 100.0 / totalHours : 0;
                float flow = (histClass.LeftBoundary + histClass.RightBoundary) / 2;
                int segment = histogramData.HistogramSegments.Count - 1;
                for (int i = 0; i < histogramData.HistogramSegments.Count; i++)
                {
                    if (flow <= ((HistogramSegment)histogramData.HistogramSegments[i]).RightBoundary)
                    {
                        segment = i;
                        break;
                    }
                }
                if (segment >= 0)
                    group.ChartData.SeriesList[segment].PointData.Add(new PointF(flow, (float)percent));
                if (percent > percentMax)
                    percentMax = percent;
            }

            Chart.ChartArea.AxisX.Min = 0;
            Chart.ChartArea.AxisX.Max = histogramData.QMax;
            Chart.ChartArea.AxisY.Min = 0;
            Chart.ChartArea.AxisY.Max = percentMax > 0 ? System.Math.Ceiling(percentMax / 10) * 10 : 100;
            Chart.Refresh();
            return true;
        }
    }
}
