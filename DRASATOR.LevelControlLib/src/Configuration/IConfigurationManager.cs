/*
 * Contract for loading DTM and serial driver settings and for reporting whether DTMs are
 * installed. Most lookups take a device ID together with a product ID. Serial driver settings are
 * looked up by device ID alone, and the pump drive settings and the installed-DTM list take no
 * key.
 */
using DRASATOR.DTMLib.Configuration;

namespace DRASATOR.LevelControlLib.Configuration
{
    /// <summary>
    /// This interface is responsible for storing and retrieving configuration details.
    /// </summary>
    public interface IConfigurationManager
    {
        DtmSettings LoadDtmSettings(int deviceId, string productId);
        bool CheckIsDtmInstalled(int deviceId, string productId);
        bool CheckIsNewDeviceType(int deviceId, string productId);
        DtmInstallInfo[] GetDtmInstallInfoInstalledDtms();

        SerialDriverSettings SerialDriverDefaultSettings { get; }
        int GetMappedDeviceId(int deviceId, string productId);

        DtmSettingsNewDeviceType LoadDtmSettingsNewDeviceType(int deviceId, string productId);

        SerialDriverSettings LoadSerialDriverSettings(int deviceId);
        PumpDriveSettings GetPumpDriveSettings();
    }
}
