namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>Which time of the histogram data: pump operation (all operation classes) or standstill.</summary>
    public enum HistogramPumpTime
    {
        PumpOperationTime,
        PumpStandStillTime
    }

    /// <summary>Time unit field of a histogram class.</summary>
    public enum TimeType
    {
        Years,
        Months,
        Days,
        Hours
    }
}
