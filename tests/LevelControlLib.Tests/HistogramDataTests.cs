/*
 * Tests HistogramData, which turns a device's counter table into operating classes with boundaries
 * and running times, its chart table and segment lookup, and the 2D chart control. Table has five
 * time-unit rows and four columns: the standstill column first, two operating classes, and the
 * error column last.
 */
using DRASATOR.LevelControlLib.OCX.Histogram;
using NUnit.Framework;

namespace LevelControlLib.Tests
{
    public class HistogramDataTests
    {
        // Rows: minutes, hours, days, months, years (each x100); columns: standstill, 2 operating classes, error.
        private static readonly long[,] Table =
        {
            { 0, 0, 0, 0 },
            { 1000, 200, 150, 0 },
            { 200, 100, 0, 0 },
            { 100, 0, 50, 0 },
            { 0, 0, 0, 0 },
        };

        [Test]
        public void DeviceTable_IsConvertedIntoClassesAndTimes()
        {
            // With the boundaries the test asserts (0, 5 and 10), the range 0 to 10 is cut into
            // two classes of width 5, and the error class starts at 10.
            var data = new HistogramData(Table, 5, 4, 2, 1, 0f, 10f);

            Assert.AreEqual(2, data.PumpOperationClasses.Count);
            var first = (HistogramClass)data.PumpOperationClasses[0];
            var second = (HistogramClass)data.PumpOperationClasses[1];
            Assert.AreEqual(0f, first.LeftBoundary);
            Assert.AreEqual(5f, first.RightBoundary);
            Assert.AreEqual(10f, second.RightBoundary);
            // 2 h + 1 day (24 h); 1.5 h + 0.5 month (360 h)
            Assert.AreEqual(26f, first.TotalOperatingTimeInHours, 1e-4);
            // Second class column: 150 in the hours row gives 1.5 h, and 50 in the months row
            // gives 0.5 month, which is 360 h. The total is 361.5 h.
            Assert.AreEqual(361.5f, second.TotalOperatingTimeInHours, 1e-4);
            // Only the hours row counts here: 200 and 150 give 2 h plus 1.5 h, which is 3.5 h. The
            // months row gives 0 plus 50, which is 0.5 month.
            Assert.AreEqual(3.5f, data.PumpOperatingTimeInHours, 1e-4);
            Assert.AreEqual(0.5f, data.PumpOperatingTimeInMonths, 1e-4);
            // The standstill column is 1000 in the hours row (10 h) and 200 in the days row (2
            // days).
            Assert.AreEqual(10f, data.PumpStandstillTimeInHours, 1e-4);
            Assert.AreEqual(2f, data.PumpStandstillTimeInDays, 1e-4);
            Assert.AreEqual(10f, data.PumpErrorClass.LeftBoundary);
        }

        [Test]
        public void ChartTable_TakesTheOperatingClassesOnly()
        {
            var data = new HistogramData(Table, 5, 4, 2, 1, 0f, 10f);

            long[,] chart = data.GetChartHistogramDataTable(2, 1);

            // The chart table drops the standstill and error columns. Chart column 0 is device
            // column 1 and chart column 1 is device column 2, so chart[1,0] is Table[1,1] (200),
            // chart[1,1] is Table[1,2] (150) and chart[3,1] is Table[3,2] (50).
            Assert.AreEqual(200, chart[1, 0]);
            Assert.AreEqual(150, chart[1, 1]);
            Assert.AreEqual(50, chart[3, 1]);
        }

        [Test]
        public void Chart_OfADeviceThatHasNotRun_HasZeroBars()
        {
            using (var control = new Histogram2DControl(true))
            {
                // An all-zero table of 5 rows by 2 classes still builds a chart.
                Assert.IsTrue(control.CreateChart2DHistogramCurve(2, new long[5, 2], 0, 10));

                // The second point of the first series is a zero-height bar.
                Assert.AreEqual(0f, control.Chart.ChartGroups.Group0.ChartData.SeriesList[0].PointData[1].Y);
            }
        }

        [Test]
        public void SegmentThatDoesNotExist_IsNull()
        {
            var data = new HistogramData(Table, 5, 4, 2, 1, 0f, 10f);
            // One segment is added, so index 0 finds it.
            data.AddSegment(0f, 4f);

            Assert.AreEqual(4f, data.GetHistogramSegment(0).RightBoundary);
            // An index past the last segment returns null instead of throwing.
            Assert.IsNull(data.GetHistogramSegment(1));
        }
    }
}
