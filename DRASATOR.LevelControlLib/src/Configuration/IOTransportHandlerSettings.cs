/*
 * Locates the transport handler assembly in the CommDTM install directory.
 */
namespace DRASATOR.LevelControlLib.Configuration
{
    public class IOTransportHandlerSettings : DRASATOR.DTMLib.Configuration.IOTransportHandlerSettings
    {
        public IOTransportHandlerSettings()
        {
        }

        public override string AssemblyPathAndFile
        {
            get
            {
                // Plain concatenation adds no separator, so InstallPath must end with one.
                return ConfigurationManagerBase.DTMConfigurationCommDTM.InstallPath + AssemblyName;
            }
        }
    }
}
