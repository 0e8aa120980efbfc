/*
 * Delegate raised when a histogram data upload ends, carrying the loader, a success flag and the
 * data.
 */
namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    public delegate void UploadCompleteHistogramDataEventHandler(DeviceDataLoader deviceDataLoader, bool success, HistogramData histogramData);
}
