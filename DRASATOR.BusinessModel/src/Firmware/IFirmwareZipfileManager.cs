using System.Collections.Generic;
using System.IO;

namespace DRASATOR.BusinessModel.Firmware
{
    /// <summary>The firmware zip files of a device family (implemented by the DTM library).</summary>
    public interface IFirmwareZipfileManager
    {
        string GetDeviceDescriptionFilePathByCompatibilityVersion(string compatibilityVersion);
        string GetLatestFirmwareVersion();
        IEnumerable<string> GetAvailableFirmwareVersions();
        IFirmwareZipfile GetFirmwareZipfile(string firmwareVersion);
        bool IsFirmwareVersionAvailable(string firmwareVersion);
    }

    /// <summary>One firmware zip file.</summary>
    public interface IFirmwareZipfile
    {
        string Name { get; }
        bool ContainsFile(string filename);
        FileInfo GetFile(string filename);
    }
}
