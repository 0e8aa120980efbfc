/*
 * Factory contracts for device downloaders: the base interface builds a downloader from a device
 * name, variant and subvariant, and the derived interface adds an overload that takes only a
 * downloader name.
 */
using DRASATOR.DlStKit.IBaseLib.Steps;
using DRASATOR.DlStKit.IBaseLib.Constants;

namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// Summary of IDeviceDownloaderFactory.
    /// </summary>
    public interface IDeviceDownloaderFactory
    {
        IDeviceDownloader CreateDeviceDownloader(
            string strDeviceName,
            string strVariant,
            string strSubVariant);
    }

    public interface IDeviceDownloaderFactory2 : IDeviceDownloaderFactory
    {
        IDeviceDownloader CreateDeviceDownloader(string strDownloaderName);
    }
}
