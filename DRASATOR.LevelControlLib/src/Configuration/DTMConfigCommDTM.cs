/*
 * DTM configuration variant whose vendor comes from an optional CommDTMConfig.xml in the data
 * directory. The constructor reads the vendor, writes it into the DTM information and its first
 * device type and, when it differs from the library's default vendor, substitutes it into both DTM
 * names. After construction, EnableReadingConfigFiles(false) makes ConfigFile and
 * FirmwareUpdateConfigFile return empty strings.
 */
using DRASATOR.DTMLib;
using System.IO;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Util;

namespace DRASATOR.LevelControlLib.Configuration
{
    public class DTMConfigCommDTM : DTMConfig
    {
        #region Class-Internal

        private bool mEnableReadingConfigFiles = true;
        #endregion
        /// <summary>
        /// mEnableReadingConfigFiles is still true while this runs, since it can only be changed
        /// afterwards, so GetVendor always looks for the config file.
        /// </summary>
        public DTMConfigCommDTM(string name,
                              string id,
                              DeviceTypesId devTypeId,
                              string deviceTypeDescription,
                              string path,
                              DRASATOR.DTMLib.DeviceTypes.DRASATORDevice dev,
                              DTMInformation dtmInfo,
                              string binFileName,
                              string firmwareFileName,
                              string xmlDeviceDesc,
                              string functionsfileName)
            : base(name, id, devTypeId, deviceTypeDescription, path, dev, dtmInfo, binFileName, firmwareFileName, xmlDeviceDesc, functionsfileName, string.Empty)
        {
            var vendor = GetVendor();
            DTMInfo.VersionInformation.vendor = vendor;
            // Only the first device type entry is updated; DtmDeviceTypes needs at least one entry
            // or the indexing throws.
            DTMInfo.DtmDeviceTypes[0].VersionInformation.vendor = vendor;

            if (!DTMInfo.VersionInformation.vendor.Equals(DRASATOR.DTMLib.Config.Vendor))
            {
                // Replace swaps every occurrence of the default vendor text in the name; a name
                // without it stays unchanged.
                var dtmName = DTMInfo.VersionInformation.name.Replace(DRASATOR.DTMLib.Config.Vendor, DTMInfo.VersionInformation.vendor);
                DTMInfo.VersionInformation.name = dtmName;
                DTMInfo.DtmDeviceTypes[0].VersionInformation.name = dtmName;
            }
        }

        private string GetVendor()
        {
            // If the file or its Vendor name attribute is absent, the library's default vendor is
            // returned.
            if (File.Exists(ConfigFile))
            {
                string xPath = "//Vendor/@name";
                var parser = new XmlParser(ConfigFile);
                if (parser.ContainsElement(xPath))
                {
                    return parser.GetStringValue(xPath);
                }
            }
            return DRASATOR.DTMLib.Config.Vendor;
        }

        public void EnableReadingConfigFiles(bool enable)
        {
            mEnableReadingConfigFiles = enable;
        }

        public string LocalizationDirectory
        {
            get
            {
                return DataDirectory;
            }
        }
        public string ConfigFile
        {
            get
            {
                if (mEnableReadingConfigFiles)
                {
                    return System.IO.Path.Combine(DataDirectory, "CommDTMConfig.xml");
                }
                return "";
            }
        }
        public string FirmwareUpdateConfigFile
        {
            get
            {
                if (mEnableReadingConfigFiles)
                {
                    return System.IO.Path.Combine(DataDirectory, "FirmwareUpdateConfig.xml");
                }
                return "";
            }
        }
        public string SchemasDirectory
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "Schemas");
            }
        }
      
    }
}
