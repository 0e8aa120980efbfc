namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    using System;
    /// <summary>
    /// Class for data point of curve
    /// </summary>
    internal class CurveDataPoint
    {
        /// <summary>
        /// Holds one sample with the curve it belongs to; all three values are fixed at
        /// construction and never change afterwards.
        /// </summary>
        internal CurveDataPoint(TrendCurve curve, DateTime timeStamp, double value)
        {
            Curve = curve;
            TimeStamp = timeStamp;
            Value = value;
        }

        /// <summary>
        /// Curve which belongs to the data point
        /// </summary>
        internal TrendCurve Curve { get; }

        /// <summary>
        /// Time stamp of the data point
        /// </summary>
        internal DateTime TimeStamp { get; }

        /// <summary>
        /// Y-Value of the datapoint
        /// </summary>
        internal double Value { get; }
    }
}
