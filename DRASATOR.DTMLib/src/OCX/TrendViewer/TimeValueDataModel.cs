/*
 * Immutable pair of a timestamp and a value, one plotted point of a trend series.
 */
using System;

namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    public class TimeValueDataModel
    {
        public TimeValueDataModel(DateTime dateTime, double value)
        {
            DateTime = dateTime;
            Value = value;
        }

        public DateTime DateTime { get; }
        public double Value { get; }
    }
}
