/*
 * Shows a level histogram in panelChart as either a 2D chart with a characteristic curve or a 3D
 * chart. Each create method hides the chart state info, removes and disposes the previous chart of
 * its kind, builds a new one that fills the panel, sets its axis titles from
 * HistogramConfiguration and loads data from mHistogramData. Print and image export go to the
 * chart that matches the configured ChartType, so the matching create method must have run first.
 */
using System.Windows.Forms;

using Ixmetia.DTMKit.Localisation;

using DRASATOR.DTMLib;

using DRASATOR.IDTMLib.DtmFunctions.Histogram;

using DRASATOR.LevelControlLib.OCX.Histogram;

namespace DRASATOR.LevelControlLib.OCX
{
    public class HistogramControl : HistogramBaseControl
    {
        private Histogram3DControl mHistogram3DControl;
        private Histogram2DControl mHistogram2DControl; 
        protected override HistogramType HistogramType
        {
            get
            {
                return HistogramType.LevelHistogram;
            }
        }

        protected override int FunctionID
        {
            get
            {
                return 1005;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        protected override void CreateHistogram2DControl()
        {
            // we are tired to set the basicloadpoint to invisible for each new measurement, so we will do it here
            SetChartStateInfoVisiblity(false);

            // The old chart is removed from the panel before it is disposed, so the panel never
            // holds a disposed control. On the first call the field is null and this step is
            // skipped.
            if (mHistogram2DControl != null)
            {
                panelChart.Controls.Remove(mHistogram2DControl);
                mHistogram2DControl.Dispose();
            }

            mHistogram2DControl = new Histogram2DControl(true);

            // The 2D chart takes its X title from the configured Y axis title and its Y title from
            // the configured X axis title.
            mHistogram2DControl.SetXAxisTitle = HistogramConfiguration.YAxisTitle.DisplayText;
            mHistogram2DControl.SetYAxisTitle = HistogramConfiguration.XAxisTitle.DisplayText;

            mHistogram2DControl.Dock = DockStyle.Fill;

            panelChart.Controls.Add(mHistogram2DControl);

            // This runs before the curve is created because the next call passes
            // mCharacteristicCurve.
            InitCharacteristicCurve();

            mHistogram2DControl.CreateChart2DCharacteristicCurve(
                mCharacteristicCurve,
                Manager.GetResString(Config.DefaultResource + "LBL_HISTOGRAM_2D_CHART_CHARACTERISTIC_CURVE_TEXT"));

            // The table covers NumberOfOperatingClasses classes, counted from
            // IndexOfFirstOperatingPumpClass.
            long[,] chartHistogramDataTable =
                mHistogramData.GetChartHistogramDataTable(mHistogramData.NumberOfOperatingClasses,
                                                          HistogramConfiguration.IndexOfFirstOperatingPumpClass);

            mHistogram2DControl.CreateChart2DHistogramCurve(
                mHistogramData.NumberOfOperatingClasses,
                chartHistogramDataTable,
                GetParameterValue(StandardRegisters.OperationTimeTotal),
                GetParameterValue(StandardRegisters.PumpReleased));
        }

        protected override void CreateHistogram3DControl()
        {
            // we are tired to set the basicloadpoint to invisible for each new measurement, so we will do it here
            SetChartStateInfoVisiblity(false);

            if (mHistogram3DControl != null)
            {
                panelChart.Controls.Remove(mHistogram3DControl);
                mHistogram3DControl.Dispose();
            }

            mHistogram3DControl = new Histogram3DControl();

            mHistogram3DControl.SetXAxisTitle = HistogramConfiguration.XAxisTitle.DisplayText;
            mHistogram3DControl.SetYAxisTitle = HistogramConfiguration.YAxisTitle.DisplayText;
            mHistogram3DControl.SetZAxisTitle = HistogramConfiguration.ZAxisTitle.DisplayText;

            mHistogram3DControl.Dock = DockStyle.Fill;

            panelChart.Controls.Add(mHistogram3DControl);

            // Unlike the 2D chart, which uses only the operating classes, this one receives the
            // table of all classes with the maximum of each dimension.
            mHistogram3DControl.CreateChart3DLayoutWithData(mHistogramData.FirstDimensionMax,
                                                            mHistogramData.SecondOrRestDimensionMax,
                                                            mHistogramData.DataTableAllClasses);
        }


        protected override void OnPrintClick()
        {
            // The two checks are independent, so a ChartType that is neither 2D nor 3D prints
            // nothing.
            if (HistogramConfiguration.ChartType == ChartType.Chart2D)
                mHistogram2DControl.Print();

            if (HistogramConfiguration.ChartType == ChartType.Chart3D)
                mHistogram3DControl.Print();
        }

        protected override void OnSaveAsImage(System.Drawing.Imaging.ImageFormat format, string fileName)
        {
            // Both chart types are saved at the size returned by GetHistogramSize.
            if (HistogramConfiguration.ChartType == ChartType.Chart2D)
                mHistogram2DControl.SaveImage(fileName, format, GetHistogramSize());

            if (HistogramConfiguration.ChartType == ChartType.Chart3D)
                mHistogram3DControl.SaveImage(fileName, format, GetHistogramSize());
        }
    }
}
