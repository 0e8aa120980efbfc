/*
 * Builds a fixed-layout statistics panel in code. The constructor stacks four caption and value
 * label rows, then places the efficiency picture below them. Times are built from the histogram
 * data's year, month, day and hour fields through FormatTime.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// Statistics box beside the operation history: total operating hours, pump operation and standstill
    /// time from the histogram data, the number of switching cycles and the efficiency icon.
    /// </summary>
    public class PumpStatisticsControl : UserControl
    {
        public Label labelTotal, labelTotalOperationTime;
        public Label labelPumpOperation, labelPumpOperationTime;
        public Label labelPumpStandStill, labelPumpStandStillTime;
        public Label labelSwitchingCycles, labelSwitchingCyclesNumber;
        public PictureBox pictureBox1;

        public PumpStatisticsControl(int hoursOfOperationOverall, HistogramData histogramData, int numberSwitchingCycles, bool isEffIconVisible)
        {
            // y is the top of the next row; captions sit at x = 5, values at x = 130, and each row
            // moves y down by the caption's Height.
            int y = 5;
            labelTotal = AddLabel("Total operating time:", 5, y);
            // Shows whole hours as given, so 1234 becomes "1234 h".
            labelTotalOperationTime = AddLabel(hoursOfOperationOverall + " h", 130, y);
            y += labelTotal.Height;
            labelPumpOperation = AddLabel("Pump operation:", 5, y);
            labelPumpOperationTime = AddLabel(FormatTime(histogramData.PumpOperatingTimeInYears, histogramData.PumpOperatingTimeInMonths,
                histogramData.PumpOperatingTimeInDays, histogramData.PumpOperatingTimeInHours), 130, y);
            y += labelPumpOperation.Height;
            labelPumpStandStill = AddLabel("Pump standstill:", 5, y);
            labelPumpStandStillTime = AddLabel(FormatTime(histogramData.PumpStandstillTimeInYears, histogramData.PumpStandstillTimeInMonths,
                histogramData.PumpStandstillTimeInDays, histogramData.PumpStandstillTimeInHours), 130, y);
            y += labelPumpStandStill.Height;
            labelSwitchingCycles = AddLabel("Switching cycles:", 5, y);
            labelSwitchingCyclesNumber = AddLabel(numberSwitchingCycles.ToString(), 130, y);
            y += labelSwitchingCycles.Height;

            // The efficiency icon has no image file here: a blank placeholder.
            pictureBox1 = new PictureBox { Image = new Bitmap(48, 48), Location = new Point(5, y + 5), Size = new Size(48, 48), Visible = isEffIconVisible };
            // The picture is added even when isEffIconVisible is false, so callers can show it
            // later through pictureBox1.
            Controls.Add(pictureBox1);
            // Only the width is set here; the height is left as it is.
            Width = 260;
        }

        private static string FormatTime(float years, float months, float days, float hours)
        {
            // Each value gets at most two decimals with trailing zeros dropped, in the current
            // culture, so 1, 2.5, 0 and 3.456 give "1 y 2.5 m 0 d 3.46 h".
            return string.Format("{0:0.##} y {1:0.##} m {2:0.##} d {3:0.##} h", years, months, days, hours);
        }

        private Label AddLabel(string text, int x, int y)
        {
            Label label = new Label { Text = text, Location = new Point(x, y), AutoSize = true };
            Controls.Add(label);
            return label;
        }
    }
}
