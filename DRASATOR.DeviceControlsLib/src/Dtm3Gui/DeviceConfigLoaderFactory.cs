using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Loader;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui
{
    /// <summary>
    /// Builds the loader of the device config (DeviceConfig.xml) in the firmware zipfile that
    /// matches the parameter manager's compatibility version, from the GUI's firmware directories.
    /// </summary>
    public static class DeviceConfigLoaderFactory
    {
        /// <summary>
        /// Without a matching firmware zipfile the version is null and the loader has no content
        /// (DeviceConfigLoader logs a warning); this does not throw.
        /// </summary>
        public static DeviceConfigLoader Create(IDtmGuiManagerNew dtmGuiManager, IParameterManager parameterManager)
        {
            var config = dtmGuiManager.GuiConfigurations;
            var firmwareZipfile = dtmGuiManager.FirmwareZipFileManager.GetFirmwareZipfileByCompatibilityVersion(parameterManager.CompatibilityVersion);
            return new DeviceConfigLoader(config.FirmwareDirectory, config.UnpackedFirmwareDirectory, config.FirmwareZipfilePrefix, firmwareZipfile?.Version);
        }
    }
}
