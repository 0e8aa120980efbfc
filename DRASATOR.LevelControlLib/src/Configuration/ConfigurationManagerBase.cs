/*
 * Turns XML configuration files and registry entries into the settings objects a DTM needs to talk
 * to a device and to update its firmware. The CommDTMConfig document, the firmware update
 * document, the product-id mapping and the installed-DTM table are instance state. The protected
 * Initialize…, Load… and BuildOverview… methods fill that state, and it has to be in place before
 * any settings are requested. Generated DTMs are described by their own Data\DTMConfig.xml, which
 * LoadDtmSettingsForGeneratedDtm turns into serial-driver, firmware, parameter, device and
 * DTM-information parts. Built-in DTMs come from the static KnownDevices table through
 * LoadDtmSettingsOfKnownDtm. Serial-driver and firmware values are layered so later sources
 * override earlier ones, and ids pass through GetMappedDeviceId before any table lookup.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Xml;
using Ixmetia.DTMKit.Trace; 
using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine;


using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Communication;

using Microsoft.Win32;
using log4net;
 

namespace DRASATOR.LevelControlLib.Configuration
{
    /// <summary>
    /// Base class for all ConfigurationManagers. It encapsulates all logic that
    /// is common to handle configuration information for DRASATOR Standard DTMs.
    /// </summary>
    public abstract class ConfigurationManagerBase : IConfigurationManager
    {
        #region private local vars
        /// <summary>
        /// GetDeviceAddress returns this value only while IsHartDtmInstantiated is true, so that
        /// flag must be set before generated DTM settings are loaded for the address to come out as
        /// 0.
        /// </summary>
        private const int HART_ADDRESS_DEFAULT = 0;   // HART devices are always addressed with short address = 0. Long address = 247 (0xF7)
        /// <summary>
        /// Indicates whether device DTMs of this client have already been logged to the log file.
        /// </summary>
        private static bool mDeviceDtmsLogged = false;
        /// <summary>
        /// Indicates whether a HART DTM instance has been generated. This is needed before
        /// a HART command is sent, because HART commands contain the long address of a device (short address unknown)
        /// </summary>
        private bool mIsHartDtmInstantiated = false;  

        /// <summary>
        /// Parsed CommDTMConfig document, null until LoadCommDtmConfig runs. Serial driver settings
        /// read their transport handlers, firmware update settings and default values from here.
        /// While it is null and no DTM config document is passed, only the library defaults come
        /// back.
        /// </summary>
        private XmlDocument mXmlDocumentCommDtmConfig = null;
        /// <summary>
        /// Parsed firmware update document, null until LoadFirmwareUpdateConfig runs.
        /// UpdateFirmwareInformation skips its overrides while it is null, but
        /// LoadDtmSettingsNewDeviceType and GetDevicename read it without a null check.
        /// </summary>
        protected XmlDocument mXmlDocumentFirmwareUpdateConfig = null;

        /// <summary>
        /// Path handed to XmlDocument.Load by LoadCommDtmConfig, so a derived class has to set it
        /// before that call.
        /// </summary>
        protected string mCommDtmConfigfile = "";
        /// <summary>
        /// Maps product ids of generated DTMs to a device id, that corresponds
        /// e.g. to the subset of dtm update tool. Used for getting a
        /// device id back, a maintenance for switches can now address
        /// such a subset.
        /// </summary>
        private Hashtable mProductIdMappingTable = new Hashtable();
        /// <summary>
        /// Newly added DTMInstallInfo have to be added here.
        /// </summary>
        protected Hashtable mDtmInstallInfoInstalledDtms = new Hashtable();
        /// <summary>
        /// Default serial driver settings that are used e.g. to get
        /// default retry number in case of communication errors.
        /// </summary>
        protected DRASATOR.DTMLib.Configuration.SerialDriverSettings mSerialDriverDefaultSettings;
        /// <summary>
        /// This file contains all dtm specific or general firmware information
        /// that is needed when downloading firmware.
        /// </summary>
        protected string mFirmwareUpdateConfigfile = "";
        /// <summary>Logger holder</summary>
        protected static ILog mLogger = LogManager.GetLogger(Kernel.ErrorLoggerName);

        #endregion

        #region abstract methods

        /// <summary>Child classes have to overwrite this method to handle specific DTM settings</summary>
        protected abstract DtmFileSettings OnLoadDtmFileSettings(string installPath, string vendor, string dtmName, string functionFilename);
        /// <summary>Child classes have to overwrite this method to handle specific DTM settings</summary>
        protected abstract DtmFileSettings OnLoadDtmFileSettings(string installPath, XmlDocument xmlDocumentDtmConfig);
        /// <summary>Child classes have to overwrite this method to handle specific DTM settings</summary>
        protected abstract PumpDriveSettings OnGetPumpDriveSettings();
        /// <summary>Child classes have to overwrite this method to handle specific DTM settings</summary>
        /// <param name="deviceId">Is the device id</param>
        /// <param name="productId">Is the productId</param>
        protected abstract DtmSettings DoLoadDtmSettings(int deviceId, string productId);
        /// <summary>Child classes have to overwrite this method to handle specific DTM settings</summary>
        /// <param name="deviceId">Is the device id</param>
        /// <param name="productId">Is the productId</param>
        protected abstract bool DoCheckIsDtmInstalled(int deviceId, string productId);
        /// <summary>Child classes have to overwrite this method to handle specific DTM settings</summary>
        /// <param name="deviceId">Is the device id</param>
        /// <param name="productId">Is the productId</param>
        protected abstract bool DoCheckIsNewDeviceType(int deviceId, string productId);

        #endregion

        #region public properties

        /// <summary>Handler for Localization</summary>
        public Ixmetia.Common.Localization.ILocalizationManager Localization { get; set; }

        #endregion public properties

        #region base methods

        /// <summary>
        /// Validates before storing, so on a null, empty or nonexistent path the previous value of
        /// mFirmwareUpdateConfigfile is kept and the exception reaches the caller. Only the path is
        /// stored here; LoadFirmwareUpdateConfig parses the file later.
        /// </summary>
        protected void InitializeFirmwareUpdateConfigFile(string firmwareUpdateConfigfile)
        {
            // Check if the file exists
            if (firmwareUpdateConfigfile == null || firmwareUpdateConfigfile.Length == 0)
                throw new ArgumentException("FirmwareUpdateConfigfile not specified.", "firmwareUpdateConfigfile");


            if (!File.Exists(firmwareUpdateConfigfile)) 
                throw new FileNotFoundException("FirmwareUpdateConfigfile does not exist.");

            mFirmwareUpdateConfigfile = firmwareUpdateConfigfile;
        }

        /// <summary>
        /// A DTM counts as generated when its install folder holds Data\DTMConfig.xml containing a
        /// DTMInfo element under a Setup element anywhere in the document. When no install path is
        /// known, the empty string makes the path relative, so the check then looks at
        /// Data\DTMConfig.xml below the current directory.
        /// </summary>
        protected bool IsGeneratedDtm(int deviceId, string productId)
        {
            // Load configuration
            string dtmConfigfile = Path.Combine(GetInstallPath(deviceId, productId) ?? "", @"Data\DTMConfig.xml");
            if (File.Exists(dtmConfigfile))
            {
                XmlDocument xmlDocumentDtmConfig = LoadXmlDocumentDtmConfig(dtmConfigfile);
                // LoadXmlDocumentDtmConfig either returns a document or throws, so a malformed
                // file surfaces as an XmlException rather than as false.
                if (xmlDocumentDtmConfig != null)
                    return (xmlDocumentDtmConfig.SelectSingleNode(@"//Setup/DTMInfo") != null);
            }

            return false;
        }

        /// <summary>
        /// Builds every settings part from one DTM config file, and the order matters. Serial
        /// driver settings come first because firmware information copies wait times and processor
        /// addresses from them. Firmware information comes before the device because the sub-device
        /// embeds it. The high-level flag is read before the DTM information because it chooses the
        /// fallback bus category.
        /// </summary>
        private DtmSettingsDtmGenerator LoadDtmSettingsFromConfigfile(int deviceId, string dtmConfigfile)
        {
            if (dtmConfigfile == null || dtmConfigfile.Length == 0)
                throw new ArgumentException("DtmConfigfile not specified.", "dtmConfigfile");
            if (!File.Exists(dtmConfigfile)) 
                throw new FileNotFoundException("DtmConfigfile doesn't exist.", dtmConfigfile);

            // Load configuration files
            XmlDocument xmlDocumentDtmConfig = LoadXmlDocumentDtmConfig(dtmConfigfile);

            // Both the shared CommDTMConfig and this DTM's document are passed. The DTM's own
            // SerialDriverConfig therefore overrides the CommDTMConfig default values, and the
            // device-specific sections of the CommDTMConfig are not consulted.
            DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings = LoadSerialDriverSettings(deviceId,
                                                                                                          mXmlDocumentCommDtmConfig, xmlDocumentDtmConfig);
            DTMFirmwareStandard firmwareInformation = LoadFirmwareInformationSettings(deviceId, xmlDocumentDtmConfig, serialDriverSettings);
            ParameterSettings parameterSettings = LoadParameterSettings(xmlDocumentDtmConfig);
            DRASATORDevice drasatorDevice = LoadDRASATORDevice(xmlDocumentDtmConfig, firmwareInformation);
            bool dtmHasHighLevelProtocol = LoadDtmHasHighLevelProtocol(xmlDocumentDtmConfig);
            DTMInformation dtmInformation = LoadDtmInformation(xmlDocumentDtmConfig, deviceId, dtmHasHighLevelProtocol);
            string dtmLongName = GetDtmLongName(xmlDocumentDtmConfig);

            DtmSettingsDtmGenerator dtmSettings = new DtmSettingsDtmGenerator(serialDriverSettings, firmwareInformation, parameterSettings,
                                                                               drasatorDevice, dtmInformation, new FileInfo(dtmConfigfile), dtmLongName,
                                                                              dtmHasHighLevelProtocol);
            // The long name is used both as a constructor argument and as the device name. The
            // device type is parsed again from the hex deviceID attribute rather than taken from
            // the deviceId parameter.
            dtmSettings.SetDevicename(dtmLongName);
            dtmSettings.SetDeviceType(GetDeviceTypeId(xmlDocumentDtmConfig));

            return dtmSettings;
        }

        /// <summary>
        /// An absent isHighLevel attribute, which comes back as a null bool?, counts as false; the
        /// parser is called with failure assertion off.
        /// </summary>
        private bool LoadDtmHasHighLevelProtocol(XmlDocument xmlDocumentDtmConfig)
        {
            string xpath = @"//DTMInfo/Communication/@isHighLevel";
            bool? ignoreCase = XmlDocumentParser.LoadXmlBoolValue(xmlDocumentDtmConfig, xpath, false);
            return (ignoreCase.HasValue ? ignoreCase.Value : false);
        }

        /// <summary>
        /// Optional value, read with failure assertion off; the result ends up in
        /// DtmSettings.FirmwareZipfilePrefix.
        /// </summary>
        private static string LoadFirmwareZipfilePrefix(XmlDocument xmlDocumentDtmConfig)
        {
            string xpath = @"DRASATOR/DTMGeneration/FirmwareFiles/@prefix";
            return XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, xpath, false);
        }

        /// <summary>
        /// Read by GetDeviceAddress at the moment a generated DTM's device object is built, so
        /// changing it afterwards does not alter settings already loaded.
        /// </summary>
        public bool IsHartDtmInstantiated
        {
            get { return mIsHartDtmInstantiated; }
            set { mIsHartDtmInstantiated = value; }
        }

        /// <summary>
        /// Writes one Info line per installed DTM in fixed-width columns: name padded to 50, hex
        /// device id and generated flag padded to 15 each, then the install path. PadRight never
        /// truncates, so a description longer than 50 characters pushes the later columns to the
        /// right. Device id 26 is written as 1A.
        /// </summary>
        private void LogInstalledDtms()
        {
            // Log DTM information to file. Column widths for DTM name and device id.
            int dtmNameWidth = 50;
            int dtmIdWidth = 15;

            mLogger.Info("Installed DTMs");
            mLogger.Info("--------------");
            mLogger.Info(string.Format("{0}{1}{2}{3}", "DTM".PadRight(dtmNameWidth), "DeviceId".PadRight(dtmIdWidth), "IsGenerated".PadRight(dtmIdWidth), "Installpath"));
            
            foreach (DtmInstallInfo dtmInstallInfo in mDtmInstallInfoInstalledDtms.Values)
            {
                // With an empty product id, IsGeneratedDtm resolves the DTM by its device id
                // alone, which is the key the entry is stored under.
                bool isGeneratedDtm = this.IsGeneratedDtm(dtmInstallInfo.DeviceId, "");
                mLogger.Info(string.Format("{0}{1}{2}{3}", dtmInstallInfo.DeviceTypeDescription.PadRight(dtmNameWidth), dtmInstallInfo.DeviceId.ToString("X").PadRight(dtmIdWidth), (isGeneratedDtm ? "yes" : "no").PadRight(dtmIdWidth),
                    dtmInstallInfo.InstallPath));
            }
            mLogger.Info("--------------");
        }

        private string GetDevicename(int deviceId, XmlDocument xmlDocumentFirmwareUpdateConfig)
        {
            string xpath = string.Format("DRASATOR/devices/device[@id='{0:X}']/name", deviceId);
            XmlNode deviceNameNode = xmlDocumentFirmwareUpdateConfig.SelectSingleNode(xpath);
            return deviceNameNode.InnerText;
        }

        /// <summary>
        /// The mandatory deviceID attribute is read as hex: "0x1A" has its prefix stripped and
        /// gives 26, and a bare "1A" gives the same.
        /// </summary>
        private int GetDeviceTypeId(XmlDocument xmlDocumentDtmConfig)
        {
            string id = XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, @"DRASATOR/Setup/DeviceInfo/Device/@deviceID", assertOnFail: true);
            //Convert the hex id to integer
            return Convert.ToInt32(id.Replace("0x", ""), 16);
        }

        /// <summary>
        /// The document argument is not used. The result depends only on the HART flag: 0 when it
        /// is set, 247 otherwise.
        /// </summary>
        private int GetDeviceAddress(XmlDocument xmlDocumentDtmConfig)
        {
            // DTMs using a HART protocol always use the address 0, because the long address of the device (address 247) doesn't have to be sent.
            if (mIsHartDtmInstantiated)
                return HART_ADDRESS_DEFAULT;
            else
                return 0xF7;
        }

        /// <summary>
        /// Every DTM keeps its config at this fixed relative path below its install folder; an
        /// empty install path yields just the relative path.
        /// </summary>
        private string GetDtmConfigFile(string installPath)
        {
            return Path.Combine(installPath, @"Data\DTMConfig.xml");
        }

        /// <summary>
        /// Keeps only the file name of the mandatory Manual source attribute and drops any folder,
        /// so docs\Manual.pdf gives Manual.pdf.
        /// </summary>
        private string GetFilenameManual(XmlDocument xmlDocumentDtmConfig)
        {
            string xpath = @"DRASATOR/DTMGeneration/Manual/@source";
            return (new FileInfo(XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, xpath, assertOnFail: true))).Name;
        }

        /// <summary>
        /// Fallback for callers that know only a product id. It acts only when deviceId is -1 and
        /// the product id is non-empty, and assigns a device type when the upper-cased product id
        /// contains one of the known identification strings. The HMI string is tested first, so a
        /// product id containing both it and the LevelControl string maps to LevelControlHMI. Any
        /// other input, including -1 without a match, is returned unchanged.
        /// </summary>
        private int GetMappedDeviceIdOldDtms(int deviceId, string productId)
        {
            if (deviceId == -1 && productId != null && productId.Length > 0)
            {
                if (productId.ToUpper().IndexOf(DeviceIdentifications.HMIDeviceId.ToUpper()) != -1)
                    deviceId = (int)DeviceTypesId.LevelControlHMI;
                else if (productId.ToUpper().IndexOf(DeviceIdentifications.LevelControlDeviceId.ToUpper()) != -1)
                    deviceId = (int)DeviceTypesId.LevelControl;
                else if (productId.ToUpper().IndexOf(DeviceIdentifications.BoosterControlBasicDeviceId.ToUpper()) != -1)
                    deviceId = (int)DeviceTypesId.BoosterControlBasic;
            }

            return deviceId;
        }

        /// <summary>
        /// DateTime.Parse uses the current culture, so the date attribute has to be written in a
        /// form that culture accepts; otherwise a FormatException ends the settings load.
        /// </summary>
        private DateTime GetDtmVersionDate(XmlDocument xmlDocumentDtmConfig)
        {
            string xpath = @"DRASATOR/Setup/DTMInfo/Version/@date";
            return DateTime.Parse(XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, xpath, assertOnFail: true));
        }

        /// <summary>
        /// Mandatory attribute; the text is stored as the version string without any parsing.
        /// </summary>
        private string GetDtmVersionNumber(XmlDocument xmlDocumentDtmConfig)
        {
            string xpath = @"DRASATOR/Setup/DTMInfo/Version/@number";
            return XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, xpath, assertOnFail: true);
        }

        /// <summary>
        /// Return the install path of the DTM that is addressed by the given deviceId or productId.
        /// </summary>
        public string GetInstallPath(int deviceId, string productId)
        {
            // The ids are mapped first, so a product id listed in the registry mapping takes
            // precedence over the passed device id. An id without an installed entry gives an
            // empty string, not null.
            int mappedDeviceId = GetMappedDeviceId(deviceId, productId);
            if (mDtmInstallInfoInstalledDtms.ContainsKey(mappedDeviceId))
                return ((DtmInstallInfo)mDtmInstallInfoInstalledDtms[mappedDeviceId]).InstallPath;
            else
                return "";
        }

        /// <summary>
        /// Returns a fresh document on each call. XmlDocument.Load throws on a nonexistent file or
        /// malformed XML, so callers never receive null.
        /// </summary>
        private XmlDocument LoadXmlDocumentDtmConfig(string dtmConfigfile)
        {
            XmlDocument xmlDocumentDtmConfig = new XmlDocument();
            xmlDocumentDtmConfig.Load(dtmConfigfile);
            return xmlDocumentDtmConfig;
        }

        /// <summary>
        /// Resolves the install path from the ids and expects the DTM config at Data\DTMConfig.xml
        /// below it; an unknown id leaves the relative path Data\DTMConfig.xml.
        /// </summary>
        protected DtmSettings LoadDtmSettingsForGeneratedDtm(int deviceId, string productId)
        {
            string installPath = GetInstallPath(deviceId, productId);
            string dtmConfigfile = GetDtmConfigFile(installPath);

            return LoadDtmSettingsForGeneratedDtm(deviceId, installPath, dtmConfigfile);
        }
            
        /// <summary>
        /// Combines the generator-derived settings with the file settings from the derived class's
        /// OnLoadDtmFileSettings hook. The config file is parsed here for the file settings and the
        /// zip prefix, and again inside LoadDtmSettingsFromConfigfile. Because this first Load runs
        /// before that method's existence check, a nonexistent file throws FileNotFoundException
        /// from XmlDocument.Load.
        /// </summary>
        protected DtmSettings LoadDtmSettingsForGeneratedDtm(int deviceId, string installPath, string dtmConfigfile)
        {
            XmlDocument xmlDocumentDtmConfig = LoadXmlDocumentDtmConfig(dtmConfigfile);

            DtmFileSettings dtmFileSettings = LoadDtmFileSettings(installPath, xmlDocumentDtmConfig);

            DtmSettingsDtmGenerator dtmSettingsDtmGenerator = LoadDtmSettingsFromConfigfile(deviceId, dtmConfigfile);

            // The generator settings are repacked into a DtmSettings with an empty description and
            // the given install path. Device name and type are copied across afterwards because
            // this constructor call does not receive them.
            DtmSettings dtmSettings = new DtmSettings(
                dtmSettingsDtmGenerator.SerialDriverSettings, dtmSettingsDtmGenerator.FirmwareInformation, dtmSettingsDtmGenerator.ParameterSettings,
                dtmSettingsDtmGenerator.DRASATORDevice, dtmSettingsDtmGenerator.DTMInformation, dtmSettingsDtmGenerator.DTMConfigFile, "", installPath,
                dtmFileSettings, dtmSettingsDtmGenerator.IsHighLevelProtocolRequired);

            dtmSettings.SetDevicename(dtmSettingsDtmGenerator.DeviceName);

            dtmSettings.SetDeviceType(dtmSettingsDtmGenerator.DeviceTypeId);

            dtmSettings.FirmwareZipfilePrefix = LoadFirmwareZipfilePrefix(xmlDocumentDtmConfig);

            return dtmSettings;
        }

        /// <summary>
        /// Applies overrides to a firmware object in rising priority. Serial driver settings come
        /// first, then the firmware update config entry for this device, and finally the HMI flag
        /// derived from the device id. For example, a baseAddress element in the firmware update
        /// config replaces both the DTM config's value and one set through processorBaseAddress in
        /// the serial driver settings.
        /// </summary>
        private void UpdateFirmwareInformation(int deviceId, DTMFirmwareStandard firmwareInformation, DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings)
        {
            if (serialDriverSettings != null)
            {
                // Update servicedtm specific settings
                firmwareInformation.WaitSecondsAfterFWUpdate = serialDriverSettings.WaitSecondsAfterFWUpdate;
                // Both wait times are copied whenever serial settings are given, even if those
                // still hold library defaults, so whatever the firmware object held before is
                // replaced.
                firmwareInformation.WaitSecondsAfterFWStopCmd = serialDriverSettings.WaitSecondsAfterFWStopCmd;
                // A base address of -1 is treated as unset and leaves the firmware's value alone.
                // The end address uses a separate changed flag instead.
                if (serialDriverSettings.ProcessorBaseAddress != -1)
                    firmwareInformation.ProcessorBaseAddress = serialDriverSettings.ProcessorBaseAddress;
                if (serialDriverSettings.ProcessorEndAddressHasChanged)
                    firmwareInformation.ProcessorEndAddress = serialDriverSettings.ProcessorEndAddress;
            }

            // Update client specific settings, Override values of CommDTMConfig.xml
            if (mXmlDocumentFirmwareUpdateConfig != null)
            {
                // Device entries are matched on the id in upper-case hex without prefix; 26
                // selects device[@id='1A'].
                string xpath = string.Format("DRASATOR/devices/device[@id='{0:X}']", deviceId);
                XmlNode deviceNode = mXmlDocumentFirmwareUpdateConfig.SelectSingleNode(xpath);
                if (deviceNode != null)
                {
                    XmlNode isS2RecordDirectModeNode = deviceNode.SelectSingleNode("isS2RecordDirectMode");
                    // bool.Parse accepts only true or false in any letter case and throws
                    // FormatException on other text such as yes.
                    if (isS2RecordDirectModeNode != null)
                        firmwareInformation.IsS2RecordDirectMode = bool.Parse(isS2RecordDirectModeNode.InnerText);
                }

                // GetProcessorBaseAddress repeats the device lookup and returns an empty string
                // when there is no entry or no baseAddress element, which leaves the address
                // unchanged. Either 0x100 or 100 parses to 256.
                string processorBaseAddress = GetProcessorBaseAddress(deviceId, mXmlDocumentFirmwareUpdateConfig);
                if (processorBaseAddress.Length > 0)
                    firmwareInformation.ProcessorBaseAddress = Convert.ToInt64(processorBaseAddress, 16);
            }

            // Only LevelControlHMI and HebeanlageAdvancedHMI count as HMI here.
            firmwareInformation.IsHMI = CheckIsHMI(deviceId);
        }

        private bool CheckIsHMI(int deviceId)
        {
            if (deviceId == (int)DeviceTypesId.LevelControlHMI || deviceId == (int)DeviceTypesId.HebeanlageAdvancedHMI)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Replaces the shared document on each call. mCommDtmConfigfile must be set beforehand,
        /// and this should run before LoadDefaultSerialDriverSettings and any settings load, which
        /// otherwise see a null document.
        /// </summary>
        protected void LoadCommDtmConfig()
        {
            mXmlDocumentCommDtmConfig = new XmlDocument();
            mXmlDocumentCommDtmConfig.Load(mCommDtmConfigfile);
        }

        /// <summary>
        /// Parses the path stored by InitializeFirmwareUpdateConfigFile. If called before that, the
        /// path is still empty and XmlDocument.Load throws.
        /// </summary>
        protected void LoadFirmwareUpdateConfig()
        {
            // Load configuration
            mXmlDocumentFirmwareUpdateConfig = new XmlDocument();
            mXmlDocumentFirmwareUpdateConfig.Load(mFirmwareUpdateConfigfile);
        }

        /// <summary>
        /// Uses device id -1, which formats as FFFFFFFF in the XPath. Unless a SerialDriverConfig
        /// carries that device attribute, the section without a device attribute supplies the
        /// defaults.
        /// </summary>
        protected void LoadDefaultSerialDriverSettings()
        {
            mSerialDriverDefaultSettings = LoadSerialDriverSettings(-1, mXmlDocumentCommDtmConfig);
        }

        /// <summary>
        /// Loads the DTM file settings, which are handled by the child classes.
        /// </summary>
        private DtmFileSettings LoadDtmFileSettings(string installPath, XmlDocument xmlDocumentDtmConfig)
        {
            // DTM File settings:
            return OnLoadDtmFileSettings(installPath, xmlDocumentDtmConfig);
        }

        /// <summary>
        /// Builds the FDT information record with a single device type. That device type copies the
        /// DTM's version data, takes its info text from the DTM assembly on disk, and takes its bus
        /// categories from the config or the fallback. Vendor, version number and date have to be
        /// readable, and an unparsable date throws.
        /// </summary>
        private DTMInformation LoadDtmInformation(XmlDocument xmlDocumentDtmConfig, int deviceId, bool dtmHasHighLevelProtocol)
        {
            // DTM version information --> name, vendor, version (number), date
            DTMInformation dtmInfo = new DTMInformation();

            string dtmName = GetDtmDisplayName(xmlDocumentDtmConfig);
            dtmInfo.VersionInformation.name = dtmName;
            dtmInfo.VersionInformation.vendor = GetVendor(xmlDocumentDtmConfig);
            dtmInfo.VersionInformation.version = GetDtmVersionNumber(xmlDocumentDtmConfig);
            dtmInfo.VersionInformation.Date = GetDtmVersionDate(xmlDocumentDtmConfig);

            DTMDeviceType dtmDeviceType = new DTMDeviceType();
            // The info text is produced by opening the DTM assembly through reflection. The
            // assembly file name derived from vendor and long name must match the installed file
            // for the version lines to carry values.
            dtmDeviceType.Info = GetDeviceTypeInfoText(xmlDocumentDtmConfig, deviceId);
            dtmDeviceType.LanguageIDs = new int[] { 1131 };
            dtmDeviceType.VersionInformation = dtmInfo.VersionInformation.Copy();
            // The high-level flag only matters when the config yields no usable bus category.
            dtmDeviceType.BusCategories = GetSupportedBusCategories(xmlDocumentDtmConfig, dtmHasHighLevelProtocol);
            
            dtmInfo.DtmDeviceTypes = new DTMDeviceType[] { dtmDeviceType };
            return dtmInfo;
        }

        /// <summary>
        /// Retrieve device type information, that is shown in the DeviceType Dialog.
        /// The following information is shown: 
        ///     - DTM vesion number (if available)
        ///     - DTMGenerator version number
        /// </summary>
        /// <param name="filepathDtmAssembly"></param>
        /// <returns>string builder object containing device type information</returns>
        private string GetDeviceTypeInfoText(string filepathDtmAssembly)
        {
            // Produces up to two lines. The first is "v" plus the assembly's product version, when
            // one is available. The second is always written, with nothing after the DTMGenerator
            // text when the generator version cannot be found.
            StringBuilder strBuilder = new StringBuilder();

            string dtmVersionNumber = GetInformationalVersion(filepathDtmAssembly);
            if (!String.IsNullOrEmpty(dtmVersionNumber))
            {
                strBuilder.AppendFormat("v{0}", dtmVersionNumber);
                strBuilder.AppendLine();
            }

            string dtmGeneratorVersion = GetDtmGeneratorVersionOfGeneratedDtm(filepathDtmAssembly);
            strBuilder.AppendFormat("Generated with DTMGenerator {0}", dtmGeneratorVersion);
            
            return strBuilder.ToString();
        }

        /// <summary>
        /// A nonexistent file gives an empty string, so the version line is left out.
        /// ProductVersion comes from the file's version resource and can itself be null, which
        /// IsNullOrEmpty also skips.
        /// </summary>
        private static string GetInformationalVersion(string assemblyFilePath)
        {
            if (File.Exists(assemblyFilePath))
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assemblyFilePath);
                return fvi.ProductVersion;
            }
            return String.Empty;
        }

        /// <summary>
        /// Expects a comma-separated product string whose fifth field is a key and a value
        /// separated by a colon; for "A,B,C,D,Key: V" the result is "V". Fewer than five fields, or
        /// no colon in the fifth, give an empty string. A value containing further colons is cut at
        /// the next one.
        /// </summary>
        private string GetDtmGeneratorVersionOfGeneratedDtm(string filepathDtmAssembly)
        {
            string productInfo = GetAssemblyProductInfo(filepathDtmAssembly);
            if (!String.IsNullOrEmpty(productInfo))
            {
                string[] infos = productInfo.Split(',');
                if (infos.Length >= 5)
                {
                    string[] versionInfo = infos[4].Split(':');
                    if (versionInfo.Length >= 2)
                        return versionInfo[1].Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// Starts from the device id, not a path: the id is resolved to an install folder and
        /// combined with the assembly file name.
        /// </summary>
        private string GetDeviceTypeInfoText(XmlDocument xmlDocumentDtmConfig, int deviceId)
        {
            string filepathDtmAssembly = GetFilepathDtmAssembly(xmlDocumentDtmConfig, deviceId);
            return GetDeviceTypeInfoText(filepathDtmAssembly);
        }

        /// <summary>
        /// An empty product id means the install folder is found by device id alone. An unknown id
        /// leaves only the bare assembly file name, which File.Exists then resolves against the
        /// current directory.
        /// </summary>
        private string GetFilepathDtmAssembly(XmlDocument xmlDocumentDtmConfig, int deviceId)
        {
            string dtmAssemblyFilename = GetFilenameDtmAssembly(xmlDocumentDtmConfig);
            return Path.Combine(GetInstallPath(deviceId, ""), dtmAssemblyFilename);
        }

        /// <summary>
        /// Assembly name convention: vendor, a dot, the long name with spaces removed, then
        /// DTM.dll. Vendor V with long name Pump Unit gives V.PumpUnitDTM.dll.
        /// </summary>
        private string GetFilenameDtmAssembly(XmlDocument xmlDocumentDtmConfig)
        {
            string vendor = GetVendor(xmlDocumentDtmConfig);
            string productName = GetDtmLongName(xmlDocumentDtmConfig);
            return String.Format("{0}.{1}DTM.dll", vendor, productName.Replace(" ", ""));
        }

        /// <summary>
        /// Assembly.LoadFrom loads the DTM into the running process, where it stays loaded. Only
        /// the first AssemblyProductAttribute found is used, and a nonexistent file or absent
        /// attribute gives an empty string.
        /// </summary>
        private string GetAssemblyProductInfo(string filepathDtmAssembly)
        {
            if (File.Exists(filepathDtmAssembly))
            {
                Assembly dtmAssembly = Assembly.LoadFrom(filepathDtmAssembly);
                Object[] attrs = dtmAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true);
                if (attrs.Length > 0)
                {
                    AssemblyProductAttribute productAttribute = attrs[0] as AssemblyProductAttribute;
                    if (productAttribute != null)
                        return productAttribute.Product;
                }
            }

            return "";
        }

        /// <summary>
        /// A displayName attribute that is present is used even when empty. Only an absent
        /// attribute builds the fallback "&lt;vendor&gt; &lt;long name&gt; DTM".
        /// </summary>
        protected string GetDtmDisplayName(XmlDocument xmlDocumentDtmConfig)
        {
            string xpath = @"//DTMInfo/Name/@displayName";
            XmlNode displayNameNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            if (displayNameNode == null)
                return string.Format("{0} {1} DTM", this.GetVendor(xmlDocumentDtmConfig), this.GetDtmLongName(xmlDocumentDtmConfig));

            return displayNameNode.Value == null ? "" : displayNameNode.Value;
        }

        /// <summary>
        /// Unlike the display name, an empty vendor attribute counts as absent and falls back to
        /// the library-wide vendor setting.
        /// </summary>
        protected string GetVendor(XmlDocument xmlDocumentDtmConfig)
        {
            string xpath = @"//DTMInfo/Name/@vendor";
            XmlNode displayNameNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            if (displayNameNode != null && displayNameNode.Value != null && displayNameNode.Value.Length > 0)
                return displayNameNode.Value;

            return DRASATOR.DTMLib.Config.Vendor;
        }

        /// <summary>
        /// Reads each BusCategory child as a uuid and name pair and creates the category with true.
        /// Config problems do not stop the load. An empty uuid shows a modal error box and skips
        /// that entry, and a BusCategories element without children shows another box naming the
        /// XPath. No BusCategories element at all shows nothing. Both boxes read their texts
        /// through Localization, which therefore must be assigned, and each uuid must parse as a
        /// Guid.
        /// </summary>
        private BusCategory[] GetSupportedBusCategories(XmlDocument xmlDocumentDtmConfig, bool dtmHasHighLevelProtocol)
        {
            ArrayList busCategories = new ArrayList();

            string xpath = @"DRASATOR/Setup/DTMInfo/BusCategories";
            XmlNode busCategoriesNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            if (busCategoriesNode != null)
            {
                XmlNodeList busCategoryNodes = busCategoriesNode.SelectNodes("BusCategory");
                if (busCategoryNodes != null && busCategoryNodes.Count > 0)
                {
                    foreach (XmlNode busCategoryNode in busCategoryNodes)
                    {
                        string busCategoryUuidString = busCategoryNode.Attributes["uuid"].Value;
                        if (busCategoryUuidString == null || busCategoryUuidString.Length < 1)
                        {
                            string message = Localization.GetResString(Config.DefaultResource + "ERR_TITLE_DTMCONFIGFILE");
                            MessageBox.Show(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_DTMCONFIGFILE_MISSING_BUS_UUID"), message,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                        string busCategoryName = busCategoryNode.Attributes["name"].Value;
                        BusCategory busCategory = new BusCategory(new Guid(busCategoryUuidString), true, busCategoryName);
                        busCategories.Add(busCategory);
                    }
                }
                else
                {
                    string message = Localization.GetResString(Config.DefaultResource + "ERR_TITLE_DTMCONFIGFILE");
                    MessageBox.Show(String.Format(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_DTMCONFIGFILE_MISSING_BUSCATEGORY_ENTRY"), xpath), message,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // When the config lists no usable bus category, the DRASATOR service protocol category
            // is used. The high-level flag picks the variant, so the DTM never reports an empty
            // category list.
            if (busCategories.Count == 0)
            {
                UseDrasatorServiceProtocolAsDefaultBusCategory(dtmHasHighLevelProtocol, ref busCategories);
            }
            return (BusCategory[])busCategories.ToArray(typeof(BusCategory));
        }

        /// <summary>
        /// Adds exactly one category: DTMLib.FDT.BusCategory(true) when the high-level flag is set,
        /// otherwise FDT.BusCategory(true) from the imported namespaces.
        /// </summary>
        private void UseDrasatorServiceProtocolAsDefaultBusCategory(bool dtmHasHighLevelProtocol, ref ArrayList busCategories)
        {
            BusCategory busCategory = null;
            if (dtmHasHighLevelProtocol)
                busCategory = DRASATOR.DTMLib.FDT.BusCategory(true);
            else
                busCategory = FDT.BusCategory(true);
            busCategories.Add(busCategory);
        }

        /// <summary>
        /// Requires a Firmware element under Setup/DeviceInfo/Device. Its attributes are optional
        /// and default to isHMI false, withCRC false and base address 0. Boolean attributes must
        /// read true or false, and addresses are hex, so 100 and 0x100 both mean 256. The result
        /// then passes through UpdateFirmwareInformation, which may replace the base address and
        /// always recomputes IsHMI from the device id.
        /// </summary>
        private DTMFirmwareStandard LoadFirmwareInformationSettings(int deviceId, XmlDocument xmlDocumentDtmConfig, DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings)
        {
            string xpath = @"DRASATOR/Setup/DeviceInfo/Device/Firmware";

            XmlNode firmwareNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);

            bool isHMI = false;
            XmlAttribute isHMIAttribute = firmwareNode.Attributes["isHMI"];
            if (isHMIAttribute != null)
                isHMI = bool.Parse(isHMIAttribute.Value);

            bool withCRC = false;
            XmlAttribute withCRCAttribute = firmwareNode.Attributes["withCRC"];
            if (withCRCAttribute != null)
                withCRC = bool.Parse(withCRCAttribute.Value);

            long processorBaseAddress = 0;
            XmlAttribute processorBaseAddressAttribute = firmwareNode.Attributes["ProcessorBaseAddress"];
            if (processorBaseAddressAttribute != null)
                processorBaseAddress = Convert.ToInt64(processorBaseAddressAttribute.Value, 16);
            
            DTMFirmwareStandard firmwareInformation = new DTMFirmwareStandard(processorBaseAddress, isHMI, withCRC); 

            uint processorEndAddress = 0;
            XmlAttribute processorEndAddressAttribute = firmwareNode.Attributes["ProcessorEndAddress"];
            // The end address is set only when the attribute exists; otherwise the constructor's
            // value stays. Serial driver settings can still replace it afterwards.
            if (processorEndAddressAttribute != null)
            {
                processorEndAddress = Convert.ToUInt32(processorEndAddressAttribute.Value, 16);
                firmwareInformation.ProcessorEndAddress = processorEndAddress;
            }

            UpdateFirmwareInformation(deviceId, firmwareInformation, serialDriverSettings);
            return firmwareInformation;
        }

        /// <summary>
        /// Returns the raw baseAddress text of the device entry, or an empty string when the entry
        /// or the element is absent; the caller decides how to parse it.
        /// </summary>
        private string GetProcessorBaseAddress(int deviceId, XmlDocument xmlDocumentFirmwareUpdateConfig)
        {
            string xpath = string.Format("DRASATOR/devices/device[@id='{0:X}']", deviceId);
            XmlNode deviceNode = xmlDocumentFirmwareUpdateConfig.SelectSingleNode(xpath);
            if (deviceNode != null)
            {
                XmlNode processorBaseAddressNode = deviceNode.SelectSingleNode("baseAddress");
                if (processorBaseAddressNode != null)
                    return processorBaseAddressNode.InnerText;
            }
            return "";
        }

        /// <summary>
        /// Builds firmware data for a device type without a DTM purely from the firmware update
        /// config. The device entry and its hex baseAddress element are required. CRC is always on
        /// and HMI always off. Only the firmware-update wait time comes from the serial settings,
        /// while the file names and the direct-mode flag come from optional child elements.
        /// </summary>
        private DTMFirmwareStandard LoadFirmwareInformationSettingsNewDeviceType(int deviceId, XmlDocument xmlDocumentFirmwareUpdateConfig, DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings)
        {
            string xpath = string.Format("DRASATOR/devices/device[@id='{0:X}']", deviceId);
            XmlNode deviceNode = xmlDocumentFirmwareUpdateConfig.SelectSingleNode(xpath);

            long processorBaseAddress = Convert.ToInt64(deviceNode.SelectSingleNode("baseAddress").InnerText, 16);
            bool isHMI = false;
            bool withCRC = true;
            DTMFirmwareStandard firmwareInformation = new DTMFirmwareStandard(processorBaseAddress, isHMI, withCRC);

            // Update servicedtm specific settings
            firmwareInformation.WaitSecondsAfterFWUpdate = serialDriverSettings.WaitSecondsAfterFWUpdate;

            XmlNode firmwareFileNode = deviceNode.SelectSingleNode("firmwareFile");
            if (firmwareFileNode != null)
                firmwareInformation.FirmwareFilename = firmwareFileNode.InnerText;

            XmlNode parameterFileNode = deviceNode.SelectSingleNode("binaryFile");
            if (parameterFileNode != null)
                firmwareInformation.ParameterFilename = parameterFileNode.InnerText;

            XmlNode isS2RecordDirectModeNode = deviceNode.SelectSingleNode("isS2RecordDirectMode");
            if (isS2RecordDirectModeNode != null)
                firmwareInformation.IsS2RecordDirectMode = string.Compare(isS2RecordDirectModeNode.InnerText, "true", true) == 0;

            return firmwareInformation;
        }

        /// <summary>
        /// Builds a one-sub-device description in the LevelControl family. The long name serves as
        /// both type name and long name, and the device type is parsed from the hex deviceID
        /// attribute. The address comes from the HART flag as it is at call time. Product id is
        /// mandatory; product-id identification, family and product names and CRC mode are
        /// optional.
        /// </summary>
        private DRASATORDevice LoadDRASATORDevice(XmlDocument xmlDocumentDtmConfig, DTMFirmwareStandard firmwareInformation)
        {
            string typeName = GetDtmLongName(xmlDocumentDtmConfig);
            string longName = GetDtmLongName(xmlDocumentDtmConfig);

            int deviceType = GetDeviceTypeId(xmlDocumentDtmConfig);
            int deviceAddress = GetDeviceAddress(xmlDocumentDtmConfig);
            string productId = GetProductId(xmlDocumentDtmConfig);

            // Absent means product-id identification stays off.
            bool? checkAlsoProductIdForIdentification = XmlDocumentParser.LoadXmlBoolValue(xmlDocumentDtmConfig, @"//DeviceInfo/Device/@checkAlsoProductIdForIdentification", false);
            bool isCheckProductIdForIdentificationActive = checkAlsoProductIdForIdentification.HasValue ? checkAlsoProductIdForIdentification.Value : false;
            
            string deviceFamilyName = XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, @"//DeviceInfo/Device/@deviceFamilyName", false);
            string deviceProductName = XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, @"//DeviceInfo/Device/@deviceProductName", false);
            // Hart DTMs always have device address 0. Otherwise
            // the long address is addressed, which is always 247.
            DeviceAddress address = new DeviceAddress(deviceAddress);
            DRASATORSubDevice subdevice = new DRASATORSubDevice(typeName, longName, (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)deviceType, address, 0, firmwareInformation, true, productId, isCheckProductIdForIdentificationActive);
            // A CRC mode is applied only when the config names one that parses; otherwise the
            // sub-device keeps what its constructor chose.
            CRCEnum? crcCalcMode = GetCrcCalcMode(xmlDocumentDtmConfig);
            if (crcCalcMode.HasValue)
                subdevice.SetCrcCalcMode(crcCalcMode.Value);
            return new DRASATORDevice(DeviceFamily.LevelControl, new DRASATORSubDevice[] { subdevice }, deviceFamilyName, deviceProductName);
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and also accepts numeric text, so "1" yields a CRCEnum
        /// value even if no member has that number. Parse errors are swallowed and give null, the
        /// same result as an absent attribute.
        /// </summary>
        private CRCEnum? GetCrcCalcMode(XmlDocument xmlDocumentDtmConfig)
        {
            string crcCalcModeString = XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, @"//DeviceInfo/Device/@crcMode", assertOnFail: false);
            if (crcCalcModeString.Length > 0)
            {
                try
                {
                    return (CRCEnum)Enum.Parse(typeof(CRCEnum), crcCalcModeString);
                }
                catch (Exception) { }
            }
            return null;
        }

        /// <summary>
        /// Mandatory attribute; the parser is called with assertOnFail set.
        /// </summary>
        private string GetProductId(XmlDocument xmlDocumentDtmConfig)
        {
            return XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, @"//DeviceInfo/Device/@productID", true);
        }

        /// <summary>
        /// The long name feeds the device name, the assembly file name and the display-name
        /// fallback, which is why it is read with assertOnFail set.
        /// </summary>
        protected string GetDtmLongName(XmlDocument xmlDocumentDtmConfig)
        {
            string xpath = @"//DTMInfo/Name/@long";
            return XmlDocumentParser.LoadXmlStringValue(xmlDocumentDtmConfig, xpath, true);
        }

        /// <summary>
        /// Every setting is optional and defaults to 0 or false. Integers use int.Parse, and the
        /// clock, encryption and auto-scaling flags use bool.Parse, so malformed text throws
        /// FormatException. The two dependency flags instead compare against on, ignoring case, so
        /// any other text means false.
        /// </summary>
        private ParameterSettings LoadParameterSettings(XmlDocument xmlDocumentDtmConfig)
        {
            // ResetAfterChange
            string xpath = @"DRASATOR/Config/ResetAfterChange/@value";
            XmlNode resetAfterChangeNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            int resetAfterChangeValue = 0;
            if (resetAfterChangeNode != null)
                resetAfterChangeValue = int.Parse(resetAfterChangeNode.Value);

            // OfflineDependencies
            xpath = @"DRASATOR/Config/OfflineDependencies/@value";
            XmlNode onlineDependenciesNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            bool onlineDependenciesValue = false;
            if (onlineDependenciesNode != null)
                onlineDependenciesValue = string.Compare(onlineDependenciesNode.Value, "on", true) == 0;

            // OnlineDependencies
            xpath = @"DRASATOR/Config/OnlineDependencies/@value";
            XmlNode offlineDependenciesNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            bool offlineDependenciesValue = false;
            if (offlineDependenciesNode != null)
                offlineDependenciesValue = string.Compare(offlineDependenciesNode.Value, "on", true) == 0;

            xpath = @"DRASATOR/Config/WaitBeforeReloadData/@value";
            XmlNode waitBeforeReloadDataNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            int waitBeforeReloadDataValue = 0;
            if (waitBeforeReloadDataNode != null)
                waitBeforeReloadDataValue = int.Parse(waitBeforeReloadDataNode.Value);


            // ClockAvailability
            xpath = @"DRASATOR/Config/ClockAvailability/@value";
            XmlNode clockAvailabilityNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            bool clockAvailabilityValue = false;
            if (clockAvailabilityNode != null)
                clockAvailabilityValue = bool.Parse(clockAvailabilityNode.Value);

            // EncryptionActivated
            xpath = @"DRASATOR/Config/EncryptionActivated/@value";
            XmlNode encryptionActivatedNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            bool encryptionActivatedValue = false;
            if (encryptionActivatedNode != null)
                encryptionActivatedValue = bool.Parse(encryptionActivatedNode.Value);

            // AutoScaling
            xpath = @"DRASATOR/Config/AutoScaling/@value";
            XmlNode autoScalingNode = xmlDocumentDtmConfig.SelectSingleNode(xpath);
            bool autoScalingToAbsoluteValue = false;
            if (autoScalingNode != null)
                autoScalingToAbsoluteValue = bool.Parse(autoScalingNode.Value);
            
            // ParameterSettings takes its values by position, so the argument order here decides
            // which value lands in which setting; keep it aligned with the constructor when adding
            // a value.
            return new ParameterSettings( resetAfterChangeValue, waitBeforeReloadDataValue, clockAvailabilityValue,
                                            onlineDependenciesValue, offlineDependenciesValue,
                                             encryptionActivatedValue, autoScalingToAbsoluteValue);
        }

        /// <summary>
        /// Loads serial driver settings by using default values (given in DRASATOR.DTMLib)
        /// or the default values given in the dtm configuration file or if 
        /// available the settings given by the device configuration.
        /// </summary>
        /// <param name="deviceId">Specifies the current device configuration</param>
        /// <param name="xmlDocumentCommDtmConfig">The comm dtm device configuration</param>
        /// <returns>SerialDriverSettings, Configuration settings</returns>
        private DRASATOR.DTMLib.Configuration.SerialDriverSettings LoadSerialDriverSettings(
            int deviceId, XmlDocument xmlDocumentCommDtmConfig)
        {
            return LoadSerialDriverSettings(deviceId, xmlDocumentCommDtmConfig, null);
        }

        /// <summary>
        /// Layers settings onto a new object, with later steps overriding earlier ones. The order
        /// is library defaults, then CommDTMConfig transport handlers, firmware update settings and
        /// DefaultValues, then one device section. Without a DTM config document that section is
        /// the CommDTMConfig SerialDriverConfig whose device attribute equals the hex id, so id 26
        /// looks for device='1A'. With a document it is the DTM's own SerialDriverConfig. If both
        /// documents are null, the defaults come back unchanged.
        /// </summary>
        private DRASATOR.DTMLib.Configuration.SerialDriverSettings LoadSerialDriverSettings(
            int deviceId, XmlDocument xmlDocumentCommDtmConfig, XmlDocument xmlDocumentDtmConfig)
        {
            DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings = new DRASATOR.DTMLib.Configuration.SerialDriverSettings();

            if (xmlDocumentCommDtmConfig != null || xmlDocumentDtmConfig != null)
            {
                if (xmlDocumentCommDtmConfig != null)
                {
                    // Transport handlers are appended to the freshly created settings object, so
                    // they do not accumulate across loads.
                    XmlNode transportHandlersNode = xmlDocumentCommDtmConfig.SelectSingleNode(@"DRASATOR/Config/TransportHandlers");
                    LoadIOTransportHandlerSettings(transportHandlersNode, serialDriverSettings);
                    LoadFirmwareUpdateSettings(xmlDocumentCommDtmConfig, serialDriverSettings);
                    XmlNode xmlNodeDefaultSettings = xmlDocumentCommDtmConfig.SelectSingleNode(@"DRASATOR/Config/DefaultValues");
                    LoadSerialDriverSettings(xmlNodeDefaultSettings, serialDriverSettings);
                    if (xmlDocumentDtmConfig == null)
                    {
                        string commDtmConfigXpath = String.Format(@"DRASATOR/Config/SerialDriverConfig[@device='{0:X}']", deviceId);
                        XmlNode xmlNodeDeviceSpecific = xmlDocumentCommDtmConfig.SelectSingleNode(commDtmConfigXpath);
                        // The generic section without a device attribute is used only when no
                        // section names this id, so a device section replaces the generic one
                        // instead of being layered on top of it.
                        if (xmlNodeDeviceSpecific == null)
                        {
                            string SERIAL_DRIVER_CONFIG_NODE_COMM_XPATH = @"DRASATOR/Config/SerialDriverConfig[not(@device)]";
                            xmlNodeDeviceSpecific = xmlDocumentCommDtmConfig.SelectSingleNode(SERIAL_DRIVER_CONFIG_NODE_COMM_XPATH);
                        }

                        LoadSerialDriverSettings(xmlNodeDeviceSpecific, serialDriverSettings);
                    }
                }

                // Applied last, so values in the DTM's own file override the CommDTMConfig
                // defaults.
                if (xmlDocumentDtmConfig != null)
                {
                    string dtmConfigXpath = @"DRASATOR/Setup/DeviceInfo/Device/SerialDriverConfig";
                    XmlNode xmlNodeDeviceSpecific = xmlDocumentDtmConfig.SelectSingleNode(dtmConfigXpath);
                    LoadSerialDriverSettings(xmlNodeDeviceSpecific, serialDriverSettings);
                }
            }

            return serialDriverSettings;
        }

        /// <summary>
        /// Of all attributes on FirmwareUpdateSettings, only enableKeepParameterValues is acted on.
        /// Other attributes are ignored, and an absent element leaves the default.
        /// </summary>
        private void LoadFirmwareUpdateSettings(XmlNode xmlDocumentCommDtmConfig, DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings)
        {
            XmlNode xmlNodeFirmwareUpdateSettings = xmlDocumentCommDtmConfig.SelectSingleNode(@"DRASATOR/Config/FirmwareUpdateSettings");
            if (xmlNodeFirmwareUpdateSettings != null)
            {
                XmlAttributeCollection xmlAttributeCollection = xmlNodeFirmwareUpdateSettings.Attributes;
                if (xmlAttributeCollection != null && xmlAttributeCollection.Count > 0)
                {
                    foreach (XmlAttribute xmlAttribute in xmlAttributeCollection)
                    {
                        string xmlName = xmlAttribute.Name;
                        if (xmlName != null && xmlName == "enableKeepParameterValues")
                        {
                            serialDriverSettings.FirmwareUpdateSettings.EnableKeepParameterValues = Util.AttrToBool(xmlNodeFirmwareUpdateSettings, "enableKeepParameterValues");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates one transport handler entry per child of TransportHandlers. fullName, assembly
        /// and uniqueName are filled from non-empty attributes, and the driver from a Driver child
        /// element. Other attribute names are ignored, and an absent TransportHandlers node is only
        /// logged at Info level.
        /// </summary>
        private void LoadIOTransportHandlerSettings(XmlNode xmlNodeTransportHandlers, DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings)
        {
            if (xmlNodeTransportHandlers != null)
            {
                foreach (XmlNode xmlNodeTransportHandler in xmlNodeTransportHandlers)
                {
                    IOTransportHandlerSettings settings = new IOTransportHandlerSettings();
                    XmlAttributeCollection xmlAttributeCollection = xmlNodeTransportHandler.Attributes;
                    if (xmlAttributeCollection != null && xmlAttributeCollection.Count > 0)
                    {
                        foreach (XmlAttribute xmlAttribute in xmlAttributeCollection)
                        {
                            // Empty attribute values leave the corresponding property as the new
                            // settings object created it.
                            string attributeValue = Util.Attr(xmlNodeTransportHandler, xmlAttribute.Name);
                            if (attributeValue != null && attributeValue != string.Empty)
                            {
                                string xmlName = xmlAttribute.Name;
                                if (xmlName != null)
                                {
                                    switch (xmlName)
                                    {
                                        case "fullName":
                                            settings.FullName = attributeValue;
                                            break;
                                        case "assembly":
                                            settings.AssemblyName = attributeValue;
                                            break;
                                        case "uniqueName":
                                            settings.UniqueName = attributeValue;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    const string driverElement = "Driver";
                    XmlNode xmlNodeDriver = xmlNodeTransportHandler.SelectSingleNode(driverElement);
                    LoadDriverTypeSettings(xmlNodeDriver, settings);

                    serialDriverSettings.IOTransportHandlers.Add(settings);
                }
            }
            else
                // Fine because not all DTMs do have a default value node.
                KitLogger.GetErrorLogger().Info("No TransportHandlers node found in CommDTMConfig.xml.");
        }

        /// <summary>
        /// Maps the type attribute, matched case-sensitively, to a driver type; only NAMEDPIPE also
        /// reads a name attribute. An unrecognised type is set to NONE and reported in a modal box
        /// whose texts come from Localization. An absent or empty type attribute leaves the driver
        /// type as the settings object was created.
        /// </summary>
        private void LoadDriverTypeSettings(XmlNode xmlNodeDriver, IOTransportHandlerSettings ioTransportHandlerSettings)
        {
            if (xmlNodeDriver != null)
            {
                string driverType = Util.Attr(xmlNodeDriver, "type");
                if (driverType != null && driverType.Length > 0)
                {
                    switch (driverType)
                    {
                        case "NAMEDPIPE":
                            ioTransportHandlerSettings.DriverType = DeviceDriverType.NAMEDPIPE;
                            ioTransportHandlerSettings.NamedPipeName = Util.Attr(xmlNodeDriver, "name");
                            break;
                        case "RS232":
                            ioTransportHandlerSettings.DriverType = DeviceDriverType.RS232;
                            break;
                        case "OPC":
                            ioTransportHandlerSettings.DriverType = DeviceDriverType.OPC;
                            break;
                        case "EASYKIT":
                            ioTransportHandlerSettings.DriverType = DeviceDriverType.EASYKIT;
                            break;
                        default:
                            ioTransportHandlerSettings.DriverType = DeviceDriverType.NONE;
                            string message = Localization.GetResString(Config.DefaultResource + "ERR_TITLE_UNKNOWN_DRIVER_TYPE");
                            MessageBox.Show(string.Format(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_UNKNOWN_DRIVER_TYPE"), driverType), message,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                    }
                }
            }
            else
                // Fine because not all DTMs do have a default value node.
                KitLogger.GetErrorLogger().Info("No driver settings node found in CommDTMConfig.xml.");
        }

        /// <summary>
        /// Copies recognised, non-empty attributes onto the settings, matching names exactly and
        /// case-sensitively as spelled in the switch. The device attribute only selects the section
        /// and is skipped, unknown names are ignored, and a null node changes nothing. Each call
        /// overwrites only the attributes present, so calling it for successive nodes gives the
        /// layering used above.
        /// </summary>
        private void LoadSerialDriverSettings(XmlNode xmlNodeValues, DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings)
        {
            XmlAttributeCollection xmlAttributeCollection = xmlNodeValues != null ? xmlNodeValues.Attributes : null;
            if (xmlAttributeCollection != null && xmlAttributeCollection.Count > 0)
            {
                foreach (XmlAttribute xmlAttribute in xmlAttributeCollection)
                {
                    string attributeValue = Util.Attr(xmlNodeValues, xmlAttribute.Name);
                    // Empty attribute text is skipped, so an empty attribute in a later section
                    // does not wipe a value set by an earlier one.
                    if (attributeValue != null && attributeValue != string.Empty)
                    {
                        string xmlName = xmlAttribute.Name;
                        if (xmlName != null)
                        {
                            switch (xmlName)
                            {
                                case "device":
                                    break;
                                case "maxNumberOfRetries":
                                    serialDriverSettings.MaxNumberOfRetries = Util.AttrToInt(xmlNodeValues, "maxNumberOfRetries");
                                    break;
                                case "maxSecondsToWait":
                                    serialDriverSettings.MaxSecondsToWait = Util.AttrToInt(xmlNodeValues, "maxSecondsToWait");
                                    break;
                                case "waitSecondsAfterFWUpdate":
                                    serialDriverSettings.WaitSecondsAfterFWUpdate = Util.AttrToInt(xmlNodeValues, "waitSecondsAfterFWUpdate");
                                    break;
                                case "waitSecondsAfterFWStopCmd":
                                    serialDriverSettings.WaitSecondsAfterFWStopCmd = Util.AttrToInt(xmlNodeValues, "waitSecondsAfterFWStopCmd");
                                    break;
                                case "minDelayBetweenRequests":
                                    serialDriverSettings.MinDelayBetweenRequests = Util.AttrToInt(xmlNodeValues, "minDelayBetweenRequests");
                                    break;
                                case "waitSecondsAfterPollACKFWUpdate":
                                    serialDriverSettings.WaitSecondsAfterPollACKFWUpdate = Util.AttrToInt(xmlNodeValues, "waitSecondsAfterPollACKFWUpdate");
                                    break;
                                case "rs232TimeoutBetweenRetries":
                                    serialDriverSettings.RS232TimeoutBetweenRetries = Util.AttrToInt(xmlNodeValues, "rs232TimeoutBetweenRetries");
                                    break;
                                case "rs232MaxTimeoutOfAllRetries":
                                    serialDriverSettings.RS232MaxTimeoutOfAllRetries = Util.AttrToInt(xmlNodeValues, "rs232MaxTimeoutOfAllRetries");
                                    break;
                                // processorBaseAddress and processorEndAddress are read as hex;
                                // the other values are read as decimal integers.
                                case "processorBaseAddress":
                                    serialDriverSettings.ProcessorBaseAddress = Util.AttrToIntHex(xmlNodeValues, "processorBaseAddress");
                                    break;
                                case "baudRate":
                                    serialDriverSettings.BaudRate = Util.AttrToInt(xmlNodeValues, "baudRate");
                                    break;
                                case "firmwareDownlaodPaketSize":
                                    serialDriverSettings.FirmwareDownloadPacketSize = Util.AttrToInt(xmlNodeValues, "firmwareDownlaodPaketSize");
                                    break;
                                case "processorEndAddress":
                                    serialDriverSettings.ProcessorEndAddress = Convert.ToUInt32(Util.AttrToIntHex(xmlNodeValues, "processorEndAddress"));
                                    break;
                                case "maxNumberOfUnacknowledgedRequests":
                                    serialDriverSettings.MaxNumberOfUnacknowledgedRequests = Util.AttrToInt(xmlNodeValues, "maxNumberOfUnacknowledgedRequests");
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region IConfigurationManager Members

        /// <summary>
        /// Returns a new array on each call, ordered by Hashtable enumeration rather than
        /// insertion; changing it does not affect the table.
        /// </summary>
        public DtmInstallInfo[] GetDtmInstallInfoInstalledDtms()
        {
            return (DtmInstallInfo[])(new ArrayList(mDtmInstallInfoInstalledDtms.Values)).ToArray(typeof(DtmInstallInfo));
        }

        /// <summary>
        /// Builds settings for a device without a DTM from the CommDTMConfig and the firmware
        /// update config alone. The device id is used as given, without GetMappedDeviceId, and
        /// productId is not read. Both documents must be loaded, and the firmware update config
        /// must hold an entry for the id with baseAddress and name elements. The device type is
        /// always NewDeviceType and the high-level argument false.
        /// </summary>
        public DtmSettingsNewDeviceType LoadDtmSettingsNewDeviceType(int deviceId, string productId)
        {
            DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings =
                LoadSerialDriverSettings(deviceId, mXmlDocumentCommDtmConfig);

            DTMFirmwareStandard firmwareInformation = LoadFirmwareInformationSettingsNewDeviceType(deviceId, mXmlDocumentFirmwareUpdateConfig, serialDriverSettings);

            DtmSettingsNewDeviceType dtmSettingsNewDeviceType = new DtmSettingsNewDeviceType(serialDriverSettings, firmwareInformation, false);
            dtmSettingsNewDeviceType.SetDevicename(GetDevicename(deviceId, mXmlDocumentFirmwareUpdateConfig));
            dtmSettingsNewDeviceType.SetDeviceType((int)DeviceTypesId.NewDeviceType);

            return dtmSettingsNewDeviceType;
        }

        /// <summary>
        /// Null until LoadDefaultSerialDriverSettings has run.
        /// </summary>
        public DRASATOR.DTMLib.Configuration.SerialDriverSettings SerialDriverDefaultSettings
        {
            get { return mSerialDriverDefaultSettings; }
        }

        /// <summary>
        /// Device ids read from device should be mapped to device ids used in the dtm protocol contract.
        /// 
        /// This function needs to be overwritten by a DTMs client to map the device ids according to the dtm protocol contract.
        /// Device ids are unique inside a DTM. Hence there is usually no need to map the device id, when using a formal identification
        /// routine and when device ids are different in all applications.
        /// Since mappings are needed only when using a maintenance device or legacy devices, DeviceIdentifications class is implemented
        /// in devices. DeviceIdentifications emcompasses mapping needs only for matching devices.
        /// Using an informal identification routine, e.g. by using product id, but using different device type ids in different applications,
        /// also the product id has to be mapped.
        /// Also take care that information retrieved from a device can be e.g. device type or device identification, which have to be mapped
        /// differently.
        /// Information could also be a device address, which should be converted to HexString in case of DRASATOR devices.
        /// While sending, these information have also to be mapped.
        /// </summary>
        /// <param name="deviceId">device id of device or dtm, which has to be mapped</param>
        /// <param name="productId">according to productId of device, which is used to determine a device type. May also be used to determine the file.</param>
        /// <returns>device type used in the dtm protocol contract</returns>
        public int GetMappedDeviceId(int deviceId, string productId)
        {
            // The registry product-id table wins: a known product id returns its mapped id
            // whatever deviceId is, and the Hashtable lookup is case-sensitive. Otherwise the
            // substring mapping applies, and it changes only deviceId -1. An unknown product id
            // with deviceId 26 returns 26.
            if (productId != null && productId.Length > 0)
            {
                if (mProductIdMappingTable.ContainsKey(productId))
                    return (int) mProductIdMappingTable[productId];
            }

            return GetMappedDeviceIdOldDtms(deviceId, productId);
        }

        /// <summary>
        /// Public entry that reads only the CommDTMConfig, using the SerialDriverConfig section for
        /// this id or the generic one.
        /// </summary>
        public DRASATOR.DTMLib.Configuration.SerialDriverSettings LoadSerialDriverSettings(int deviceId)
        {
            return LoadSerialDriverSettings(deviceId, mXmlDocumentCommDtmConfig);
        }

        /// <summary>
        /// Return pump drive settings if applicable otherwise return null.
        /// </summary>
        /// <returns></returns>
        PumpDriveSettings IConfigurationManager.GetPumpDriveSettings()
        {
            // Explicit interface implementation, so it is reachable only through an
            // IConfigurationManager reference; the derived class decides whether null is returned.
            return OnGetPumpDriveSettings();
        }

        /// <summary>
        /// Returns a DtmSettings object that contains information about the path to a DTM as well as the according protocol etc.
        /// </summary>		
        /// <param name="deviceId">Device Id of the DTM specified in the DTMInfoXml.xml</param>
        /// <param name="productId">optional: productId</param>
        /// <returns>DtmSettings for the specified device, containing path information to the according DTM files, if installed, otherwise null.</returns>
        public DtmSettings LoadDtmSettings(int deviceId, string productId)
        {
            // Forwards to the derived class as is; any id mapping is left to DoLoadDtmSettings.
            return DoLoadDtmSettings(deviceId, productId);
        }

        /// <summary>
        /// Checks if a DTM with the specified deviceId is installed.
        /// </summary>
        /// <returns>returns true if installed, false if not</returns>
        public bool CheckIsDtmInstalled(int deviceId, string productId)
        {
            // Pure delegation; the installed check itself lives in DoCheckIsDtmInstalled.
            return DoCheckIsDtmInstalled(deviceId, productId);
        }

        /// <summary>
        /// Checks if a deviceId is used by a new device type, which does not have a DTM.
        /// </summary>
        /// <param name="deviceId">Device Id of the DTM specified in the DTMInfoXml.xml</param>
        /// <param name="productId">optional: productId</param>
        /// <returns>true, if device type is new.</returns>
        public bool CheckIsNewDeviceType(int deviceId, string productId)
        {
            return DoCheckIsNewDeviceType(deviceId, productId);
        }

        #endregion

        #region class KnownDevices

        /// <summary>
        /// All devices known to the ConfigurationManager defined as class members,
        /// to be logically grouped here.
        /// Static datamebers are initialized by their name as string and
        /// DTMConfig instances.
        /// In addition DRASATORDevices are available as class members of type DRASATORDevice.
        /// </summary>
        protected class KnownDevices
        {
            //*******************************************************************

            #region CommDTM

            private const string CommDTMName = "CommDTM"; // no mapped device id needed, because only one commDtm installed
            private const string CommDTMTypeDescription = "Comm DTM";
            // DTM File names
            private const string CommDTMBinFileName = "";
            private const string CommDTMFirmwareFileName = "";
            private const string CommDTMXMLDeviceDescriptionFileName = "";
            private const string CommDTMFunctionsFileName = "";

            // DTM Info (from InformationManager.cs)
            private static string CommDTMInstallPath = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "InstallPathCommDTM");
            /// <summary>
            /// Install path, date and version are read from the registry once, when KnownDevices is
            /// first used, and stay fixed for the rest of the process.
            /// </summary>
            private static string CommDTMVersionDate = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionDateCommDTM");
            private static string CommDTMVersionNumber = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionNumberCommDTM");

            /// <summary>
            /// Builds a new information object on every get. The comm DTM advertises two bus
            /// categories, both created with false, while each device DTM below advertises one
            /// category created with true.
            /// </summary>
            internal static Ixmetia.DTMKit.FDT.DTMInformation DTMInfoCommDTM
            {
                get
                {
                    Ixmetia.DTMKit.FDT.DTMInformation t_DTMInfo = new Ixmetia.DTMKit.FDT.DTMInformation();
 
                    t_DTMInfo.VersionInformation.name = "DRASATOR Communication DTM";
                    t_DTMInfo.VersionInformation.vendor = DRASATOR.DTMLib.Config.Vendor;
                    t_DTMInfo.VersionInformation.version = CommDTMVersionNumber;

                    // DateTime.Now is kept whenever the registry date text cannot be converted,
                    // since the exception is discarded; the same pattern repeats in every
                    // information property below.
                    DateTime t_Date = DateTime.Now;
                    try
                    {
                        t_Date = System.Convert.ToDateTime(CommDTMVersionDate);
                    }
                    catch (Exception e)
                    { ; }
                    t_DTMInfo.VersionInformation.Date = t_Date;

                    DTMDeviceType t_DTMDeviceType = new DTMDeviceType();
                    t_DTMDeviceType.LanguageIDs = new int[] { 1131 };
                    t_DTMDeviceType.VersionInformation = t_DTMInfo.VersionInformation.Copy();
                    t_DTMDeviceType.BusCategories = new Ixmetia.DTMKit.FDT.BusCategory[]{
                                                                    FDT.BusCategory(false), //HART Bus
                                                                    DRASATOR.DTMLib.FDT.BusCategory(false)};  //DRASATOR low-level, middle-level or high-level protocol
                    t_DTMInfo.DtmDeviceTypes = new DTMDeviceType[1];
                    t_DTMInfo.DtmDeviceTypes[0] = t_DTMDeviceType;
                    return t_DTMInfo; 
                }
            }

            #endregion

            //*******************************************************************




            #region LevelControl

            private const string LevelControlName = "LevelControl";
            private const string LevelControlTypeDescription = "Level Control";

            // Device type information (from DRASATORDevices.cs)
            private const short mNUMBER_OF_SUBDEVICES = 1;
            internal static short NUMBER_OF_SUBDEVICES { get { return mNUMBER_OF_SUBDEVICES; } }
            /// <summary>
            /// The comm DTM's sub-device has type id -1, address 0 and no firmware object.
            /// </summary>
            internal static DRASATORDevice COMMDTM = new DRASATORDevice(DeviceFamily.LevelControl,
                                                                new DRASATORSubDevice[] { new DRASATORSubDevice("comm-dtm", "Service-Interface", (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)(-1), new DeviceAddress(0), 0, null, true) });
            /// <summary>
            /// The device entries share one shape: a single sub-device at address 247 with a
            /// firmware object built from a base address, isHMI false and withCRC true, in the same
            /// argument order LoadFirmwareInformationSettings uses.
            /// </summary>
            internal static DRASATORDevice LEVELCONTROLDTM = new DRASATORDevice(DeviceFamily.LevelControl,
                                                                new DRASATORSubDevice[] {new DRASATORSubDevice(LevelControlName, LevelControlName, (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)DeviceTypesId.LevelControl, new DeviceAddress(247), 0, new DTMFirmwareStandard(0xFC0000, false, true), true)});
            
            // DTM Info (from InformationManager.cs)
            private static string LevelControlInstallPath = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "InstallPathLevelControlDTM");
            private static string LevelControlVersionDate = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionDateLevelControlDTM");
            private static string LevelControlVersionNumber = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionNumberLevelControlDTM");

            // DTM File names
            private const string FunctionsFileName = "Functions.xml";
            private const string LevelControlBinFileName = "Default.bin";
            private const string LevelControlFirmwareFileName = "Default.mhx";
            private const string LevelControlXMLDeviceDescriptionFileName = "default.xml";
            private const string LevelControlDTMAssemblyFileName = ""; //support for generated LevelControl

            internal static Ixmetia.DTMKit.FDT.DTMInformation DTMInfoLevelControlDTM
            {
                get
                {
                    Ixmetia.DTMKit.FDT.DTMInformation t_DTMInfo = new Ixmetia.DTMKit.FDT.DTMInformation();
 
                    t_DTMInfo.VersionInformation.name = "DRASATOR LevelControl DTM";
                    t_DTMInfo.VersionInformation.vendor = DRASATOR.DTMLib.Config.Vendor;
                    t_DTMInfo.VersionInformation.version = LevelControlVersionNumber;

                    DateTime t_Date = DateTime.Now;
                    try
                    {
                        t_Date = System.Convert.ToDateTime(LevelControlVersionDate);
                    }
                    catch (Exception e)
                    { ; }
                    t_DTMInfo.VersionInformation.Date = t_Date;

                    DTMDeviceType t_DTMDeviceType = new DTMDeviceType();
                    t_DTMDeviceType.LanguageIDs = new int[] { 1131 };
                    t_DTMDeviceType.VersionInformation = t_DTMInfo.VersionInformation.Copy();
                    t_DTMDeviceType.BusCategories = new Ixmetia.DTMKit.FDT.BusCategory[]{
                                                                    FDT.BusCategory(true)}; //DRASATOR low-level, middle-level or high-level protocol
                    t_DTMInfo.DtmDeviceTypes = new DTMDeviceType[1];
                    t_DTMInfo.DtmDeviceTypes[0] = t_DTMDeviceType;
                    
                    return t_DTMInfo;
                }
            }

            /// <summary>
            /// Static field initialisers run in textual order, so LEVELCONTROLDTM and the registry
            /// strings read by the information getter must stay declared above this line; moved
            /// below, they would still be null when this config is built. The getter runs once
            /// here, and the object it returns is kept in the config.
            /// </summary>
            private static DTMConfigLevelControl mLevelControlDTM = new DTMConfigLevelControl(LevelControlName, DeviceIdentifications.LevelControlDeviceId, DeviceTypesId.LevelControl,
                                                                        LevelControlTypeDescription,
                                                                         LevelControlInstallPath, LEVELCONTROLDTM, DTMInfoLevelControlDTM, LevelControlBinFileName, LevelControlFirmwareFileName, LevelControlXMLDeviceDescriptionFileName,
                                                                         FunctionsFileName, LevelControlDTMAssemblyFileName
                                                                        );
            internal static DTMConfigLevelControl LevelControlDTM { get { return mLevelControlDTM; } }

            #endregion LevelControl

            //*******************************************************************

            #region BoosterControl Advanced

            private const string BoosterControlAdvancedDTMName = "BoosterControlAdvanced";
            private const string BoosterControlAdvancedTypeDescription = "BoosterControl Advanced";
            // DTM File names
            private const string BoosterControlAdvancedDTMBinFileName = "Default.bin";
            private const string BoosterControlAdvancedDTMFirmwareFileName = "Default.mhx";
            private const string BoosterControlAdvancedDTMXMLDeviceDescriptionFileName = "Default.xml";
            private const string BoosterControlAdvancedDTMAssemblyFileName = "DRASATOR.BoosterControlAdvancedDTM.dll";

            // DTM Info (from InformationManager.cs)
            private static string BoosterControlAdvancedDTMInstallPath = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "InstallPathBoosterControlAdvancedDTM");
            private static string BoosterControlAdvancedDTMVersionDate = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionDateBoosterControlAdvancedDTM");
            private static string BoosterControlAdvancedDTMVersionNumber = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionNumberBoosterControlAdvancedDTM");

            internal static DRASATORDevice BOOSTERCONTROL_ADVANCED_DTM = new DRASATORDevice(DeviceFamily.LevelControl,
                                                                    new DRASATORSubDevice[] { new DRASATORSubDevice(BoosterControlAdvancedDTMName, BoosterControlAdvancedDTMName, (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)DeviceTypesId.BoosterControlAdvanced, new DeviceAddress(247), 0, new DTMFirmwareStandard(0xFC0000, false, true), true) });

            internal static Ixmetia.DTMKit.FDT.DTMInformation DTMInfoBoosterControlAdvancedDTM
            {
                get
                {
                    Ixmetia.DTMKit.FDT.DTMInformation t_DTMInfo = new Ixmetia.DTMKit.FDT.DTMInformation();

                    t_DTMInfo.VersionInformation.name = "DRASATOR Booster Control Advanced DTM";
                    t_DTMInfo.VersionInformation.vendor = DRASATOR.DTMLib.Config.Vendor;
                    t_DTMInfo.VersionInformation.version = BoosterControlAdvancedDTMVersionNumber;

                    DateTime t_Date = DateTime.Now;
                    try
                    {
                        t_Date = System.Convert.ToDateTime(BoosterControlAdvancedDTMVersionDate);
                    }
                    catch (Exception e)
                    { ; }
                    t_DTMInfo.VersionInformation.Date = t_Date;

                    DTMDeviceType t_DTMDeviceType = new DTMDeviceType();
                    t_DTMDeviceType.LanguageIDs = new int[] { 1131 };
                    t_DTMDeviceType.VersionInformation = t_DTMInfo.VersionInformation.Copy();
                    t_DTMDeviceType.BusCategories = new Ixmetia.DTMKit.FDT.BusCategory[]{
                                                                    FDT.BusCategory(true)}; //DRASATOR low-level, middle-level or high-level protocol
                    t_DTMInfo.DtmDeviceTypes = new DTMDeviceType[1];
                    t_DTMInfo.DtmDeviceTypes[0] = t_DTMDeviceType;
                    
                    return t_DTMInfo;
                }
            }


            /// <summary>
            /// Uses plain DTMConfig, as do the booster, pump-meter and Basic 2 entries; only the
            /// LevelControl and HebeanlageAdvanced entries use DTMConfigLevelControl.
            /// </summary>
            private static DTMConfig mBoosterAdvancedControlDTM = new DTMConfig(BoosterControlAdvancedDTMName, DeviceIdentifications.BoosterControlAdvancedDeviceId, DeviceTypesId.BoosterControlAdvanced,
                                                                    BoosterControlAdvancedTypeDescription,
                                                                    BoosterControlAdvancedDTMInstallPath, BOOSTERCONTROL_ADVANCED_DTM, DTMInfoBoosterControlAdvancedDTM, BoosterControlAdvancedDTMBinFileName, BoosterControlAdvancedDTMFirmwareFileName, BoosterControlAdvancedDTMXMLDeviceDescriptionFileName,
                                                                    FunctionsFileName, BoosterControlAdvancedDTMAssemblyFileName
                                                                );

            internal static DTMConfig BoosterAdvancedControlDTM { get { return mBoosterAdvancedControlDTM; } }
        #endregion BoosterControl Advanced

            //*******************************************************************

            #region BoosterControl Basic

            private const string BoosterControlBasicDTMName = "BoosterControlBasic";
            private const string BoosterControlBasicTypeDescription = "BoosterControl Basic";
            // DTM File names
            private const string BoosterControlBasicDTMBinFileName = "Default.bin";
            private const string BoosterControlBasicDTMFirmwareFileName = "Default.mhx";
            private const string BoosterControlBasicDTMXMLDeviceDescriptionFileName = "default.xml";
            private const string BoosterControlBasicDTMAssemblyFileName = "DRASATOR.BoosterControlBasicDTM.dll";

            // DTM Info (from InformationManager.cs)
            private static string BoosterControlBasicDTMInstallPath = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "InstallPathBoosterControlBasicDTM");
            private static string BoosterControlBasicDTMVersionDate = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionDateBoosterControlBasicDTM");
            private static string BoosterControlBasicDTMVersionNumber = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionNumberBoosterControlBasicDTM");

            /// <summary>
            /// BoosterControlBasic is also the type GetMappedDeviceIdOldDtms assigns from a product
            /// id, the only booster handled there.
            /// </summary>
            internal static DRASATORDevice BOOSTERCONTROL_BASIC_DTM =  new DRASATORDevice(DeviceFamily.LevelControl,
                                                                    new DRASATORSubDevice[] { new DRASATORSubDevice(BoosterControlBasicDTMName, BoosterControlBasicDTMName, (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)DeviceTypesId.BoosterControlBasic, new DeviceAddress(247), 0, new DTMFirmwareStandard(0xFF0000, false, true), true) });

            internal static Ixmetia.DTMKit.FDT.DTMInformation DTMInfoBoosterControlBasicDTM
            {
                get
                {
                    Ixmetia.DTMKit.FDT.DTMInformation t_DTMInfo = new Ixmetia.DTMKit.FDT.DTMInformation();

                    t_DTMInfo.VersionInformation.name = "DRASATOR Booster Control Basic DTM";
                    t_DTMInfo.VersionInformation.vendor = DRASATOR.DTMLib.Config.Vendor;
                    t_DTMInfo.VersionInformation.version = BoosterControlBasicDTMVersionNumber;

                    DateTime t_Date = DateTime.Now;
                    try
                    {
                        t_Date = System.Convert.ToDateTime(BoosterControlBasicDTMVersionDate);
                    }
                    catch (Exception e)
                    { ; }
                    t_DTMInfo.VersionInformation.Date = t_Date;

                    DTMDeviceType t_DTMDeviceType = new DTMDeviceType();
                    t_DTMDeviceType.LanguageIDs = new int[] { 1131 };
                    t_DTMDeviceType.VersionInformation = t_DTMInfo.VersionInformation.Copy();
                    t_DTMDeviceType.BusCategories = new Ixmetia.DTMKit.FDT.BusCategory[]{
                                                                    FDT.BusCategory(true)}; //DRASATOR low-level, middle-level or high-level protocol
                    t_DTMInfo.DtmDeviceTypes = new DTMDeviceType[1];
                    t_DTMInfo.DtmDeviceTypes[0] = t_DTMDeviceType;
                    
                    return t_DTMInfo;
                }
            }



            private static DTMConfig mBoosterBasicControlDTM = new DTMConfig(BoosterControlBasicDTMName, DeviceIdentifications.BoosterControlBasicDeviceId, DeviceTypesId.BoosterControlBasic,
                                                                    BoosterControlBasicTypeDescription,
                                                                    BoosterControlBasicDTMInstallPath, BOOSTERCONTROL_BASIC_DTM, DTMInfoBoosterControlBasicDTM, BoosterControlBasicDTMBinFileName, BoosterControlBasicDTMFirmwareFileName, BoosterControlBasicDTMXMLDeviceDescriptionFileName,
                                                                    FunctionsFileName, BoosterControlBasicDTMAssemblyFileName
                                                                );

            internal static DTMConfig BoosterBasicControlDTM { get { return mBoosterBasicControlDTM; } }
        #endregion BoosterControl Basic

            //*******************************************************************

            #region MFPump

            private const string MFPumpDTMName = "Microchem";
            private const string MFPumpDTMTypeDescription = "Microchem";
            // DTM File names
            private const string MFPumpDTMBinFileName = "Default.bin";
            private const string MFPumpDTMFirmwareFileName = "Default.mhx";
            private const string MFPumpDTMXMLDeviceDescriptionFileName = "Default.xml";
            private const string MFPumpDTMAssemblyFileName = ""; //support for generated MFPump Dtm

            // DTM Info (from InformationManager.cs)
            private static string MFPumpDTMInstallPath = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "InstallPathMicrochemDTM");
            private static string MFPumpDTMVersionDate = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionDateMFPumpDTM");
            private static string MFPumpDTMVersionNumber = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionNumberMFPumpDTM");

            internal static DRASATORDevice MF_PUMP_DTM = new DRASATORDevice(DeviceFamily.LevelControl,
                                                                    new DRASATORSubDevice[] { new DRASATORSubDevice(MFPumpDTMName, MFPumpDTMName, (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)DeviceTypesId.MFPump, new DeviceAddress(247), 0, new DTMFirmwareStandard(0xFC0000, false, true), true) });

            internal static Ixmetia.DTMKit.FDT.DTMInformation DTMInfoMFPumpDTM
            {
                get
                {
                    Ixmetia.DTMKit.FDT.DTMInformation t_DTMInfo = new Ixmetia.DTMKit.FDT.DTMInformation();

                    t_DTMInfo.VersionInformation.name = "DRASATOR Microchem DTM";
                    t_DTMInfo.VersionInformation.vendor = DRASATOR.DTMLib.Config.Vendor;
                    t_DTMInfo.VersionInformation.version = MFPumpDTMVersionNumber;

                    DateTime t_Date = DateTime.Now;
                    try
                    {
                        t_Date = System.Convert.ToDateTime(MFPumpDTMVersionDate);
                    }
                    catch (Exception e)
                    { ; }
                    t_DTMInfo.VersionInformation.Date = t_Date;

                    DTMDeviceType t_DTMDeviceType = new DTMDeviceType();
                    t_DTMDeviceType.LanguageIDs = new int[] { 1131 };
                    t_DTMDeviceType.VersionInformation = t_DTMInfo.VersionInformation.Copy();
                    t_DTMDeviceType.BusCategories = new Ixmetia.DTMKit.FDT.BusCategory[]{
                                                                    FDT.BusCategory(true)}; //DRASATOR low-level, middle-level or high-level protocol
                    t_DTMInfo.DtmDeviceTypes = new DTMDeviceType[1];
                    t_DTMInfo.DtmDeviceTypes[0] = t_DTMDeviceType;

                    return t_DTMInfo;
                }
            }

            private static DTMConfig mMFPumpControlDTM = new DTMConfig(MFPumpDTMName, DeviceIdentifications.MFPumpDTM, DeviceTypesId.MFPump,
                                                                    MFPumpDTMTypeDescription,
                                                                    MFPumpDTMInstallPath, MF_PUMP_DTM, DTMInfoMFPumpDTM, MFPumpDTMBinFileName, MFPumpDTMFirmwareFileName, MFPumpDTMXMLDeviceDescriptionFileName,
                                                                    FunctionsFileName, MFPumpDTMAssemblyFileName // Functions.xml
                                                                );

            internal static DTMConfig MFPumpControlDTM { get { return mMFPumpControlDTM; } }

        #endregion MFPump

            //*******************************************************************

            #region Hebeanlage Advanced

            private const string HebeanlageAdvancedName = "HebeanlageAdvanced";
            private const string HebeanlageAdvancedTypeDescription = "Hebeanlage Advanced";
            // DTM File names
            private const string HebeanlageAdvancedBinFileName = "Default.bin";
            private const string HebeanlageAdvancedFirmwareFileName = "Default.mhx";
            private const string HebeanlageAdvancedXMLDeviceDescriptionFileName = "default.xml";
            private const string HebeanlageAdvancedDTMAssemblyFileName = ""; //support for generated HebeanlageAdvanced

            // DTM Info (from InformationManager.cs)
            private static string HebeanlageAdvancedInstallPath = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "InstallPathHebeanlageAdvancedDTM");
            private static string HebeanlageAdvancedVersionDate = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionDateHebeanlageAdvancedDTM");
            private static string HebeanlageAdvancedVersionNumber = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionNumberHebeanlageAdvancedDTM");

            internal static DRASATORDevice HEBEANLAGE_DTM = new DRASATORDevice(DeviceFamily.LevelControl,
                                                                 new DRASATORSubDevice[] { new DRASATORSubDevice(HebeanlageAdvancedName, HebeanlageAdvancedName, (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)DeviceTypesId.HebeanlageAdvanced, new DeviceAddress(247), 0, new DTMFirmwareStandard(0xFC0000, false, true), true) });
            
            internal static Ixmetia.DTMKit.FDT.DTMInformation DTMHebeanlageAdvancedDTM
            {
                get
                {
                    Ixmetia.DTMKit.FDT.DTMInformation t_DTMInfo = new Ixmetia.DTMKit.FDT.DTMInformation();

                    t_DTMInfo.VersionInformation.name = "DRASATOR LC Advanced Hebeanlage DTM";
                    t_DTMInfo.VersionInformation.vendor = DRASATOR.DTMLib.Config.Vendor;
                    t_DTMInfo.VersionInformation.version = HebeanlageAdvancedVersionNumber;

                    DateTime t_Date = DateTime.Now;
                    try
                    {
                        t_Date = System.Convert.ToDateTime(HebeanlageAdvancedVersionDate);
                    }
                    catch (Exception e)
                    { ; }
                    t_DTMInfo.VersionInformation.Date = t_Date;

                    DTMDeviceType t_DTMDeviceType = new DTMDeviceType();
                    t_DTMDeviceType.LanguageIDs = new int[] { 1131 };
                    t_DTMDeviceType.VersionInformation = t_DTMInfo.VersionInformation.Copy();
                    t_DTMDeviceType.BusCategories = new Ixmetia.DTMKit.FDT.BusCategory[]{
                                                                    FDT.BusCategory(true)}; //DRASATOR low-level, middle-level or high-level protocol
                    t_DTMInfo.DtmDeviceTypes = new DTMDeviceType[1];
                    t_DTMInfo.DtmDeviceTypes[0] = t_DTMDeviceType;

                    return t_DTMInfo;
                }
            }

            private static DTMConfigLevelControl mHebeanlageAdvancedDTM = new DTMConfigLevelControl(HebeanlageAdvancedName, DeviceIdentifications.HebeanlageAdvancedDTMId,
                                                                        DeviceTypesId.HebeanlageAdvanced,
                                                                        HebeanlageAdvancedTypeDescription,
                                                                        HebeanlageAdvancedInstallPath, HEBEANLAGE_DTM, DTMHebeanlageAdvancedDTM, HebeanlageAdvancedBinFileName, HebeanlageAdvancedFirmwareFileName, HebeanlageAdvancedXMLDeviceDescriptionFileName,
                                                                        FunctionsFileName, HebeanlageAdvancedDTMAssemblyFileName // Functions.xml
                                                               );
            internal static DTMConfigLevelControl HebeanlageAdvancedDTM { get { return mHebeanlageAdvancedDTM; } }
            #endregion Hebeanlage Advanced

            //*******************************************************************

            #region Pumpensensor

            private const string PumpensensorDTMName = "PumpMeter";
            private const string PumpensensorDTMTypeDescription = "PumpMeter";
            // DTM File names
            private const string PumpensensorDTMBinFileName = "Default.bin";
            private const string PumpensensorDTMFirmwareFileName = "Default.mhx";
            private const string PumpensensorDTMXMLDeviceDescriptionFileName = "default.xml";
            private const string PumpensensorDTMAssemblyFileName = ""; //technical support for generated Pumpensensor

            // DTM Info (from InformationManager.cs)
            private static string PumpensensorDTMInstallPath = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "InstallPathPumpensensorDTM");
            private static string PumpensensorDTMVersionDate = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionDatePumpensensorDTM");
            private static string PumpensensorDTMVersionNumber = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionNumberPumpensensorDTM");

            /// <summary>
            /// Each base address here is only a starting value; UpdateFirmwareInformation may
            /// replace it from the serial settings or the firmware update config.
            /// </summary>
            internal static DRASATORDevice PUMPENSENSOR_DTM = new DRASATORDevice(DeviceFamily.LevelControl, new DRASATORSubDevice[] { new DRASATORSubDevice(PumpensensorDTMName, PumpensensorDTMName, (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)DeviceTypesId.Pumpensensor, new DeviceAddress(247), 0, new DTMFirmwareStandard(0xFD0000, false, true), true) });
            
            internal static Ixmetia.DTMKit.FDT.DTMInformation DTMInfoPumpensensorDTM
            {
                get
                {
                    Ixmetia.DTMKit.FDT.DTMInformation t_DTMInfo = new Ixmetia.DTMKit.FDT.DTMInformation();

                    t_DTMInfo.VersionInformation.name = "DRASATOR PumpMeter DTM";
                    t_DTMInfo.VersionInformation.vendor = DRASATOR.DTMLib.Config.Vendor;
                    t_DTMInfo.VersionInformation.version = PumpensensorDTMVersionNumber;

                    DateTime t_Date = DateTime.Now;
                    try
                    {
                        t_Date = System.Convert.ToDateTime(PumpensensorDTMVersionDate);
                    }
                    catch (Exception e)
                    { ; }
                    t_DTMInfo.VersionInformation.Date = t_Date;

                    DTMDeviceType t_DTMDeviceType = new DTMDeviceType();
                    t_DTMDeviceType.LanguageIDs = new int[] { 1131 };
                    t_DTMDeviceType.VersionInformation = t_DTMInfo.VersionInformation.Copy();
                    t_DTMDeviceType.BusCategories = new Ixmetia.DTMKit.FDT.BusCategory[]{
                                                                    FDT.BusCategory(true)}; //DRASATOR low-level, middle-level or high-level protocol
                    t_DTMInfo.DtmDeviceTypes = new DTMDeviceType[1];
                    t_DTMInfo.DtmDeviceTypes[0] = t_DTMDeviceType;

                    return t_DTMInfo;
                }
            }

            private static DTMConfig mPumpensensorDTM = new DTMConfig(PumpensensorDTMName, DeviceIdentifications.PumpensensorDeviceId, DeviceTypesId.Pumpensensor,
                                                                    PumpensensorDTMTypeDescription,
                                                                    PumpensensorDTMInstallPath, PUMPENSENSOR_DTM, DTMInfoPumpensensorDTM, PumpensensorDTMBinFileName, PumpensensorDTMFirmwareFileName, PumpensensorDTMXMLDeviceDescriptionFileName,
                                                                    FunctionsFileName, PumpensensorDTMAssemblyFileName// "Functions.xml"
                                                                );
            internal static DTMConfig PumpensensorDTM { get { return mPumpensensorDTM; } }

		#endregion Pumpensensor
        
        //*******************************************************************
        
        #region CommDTM

            private static DTMConfigCommDTM mCommDTM = new DTMConfigCommDTM(CommDTMName, "", DeviceTypesId.Unknown,
                                                                    CommDTMTypeDescription,
                                                                    CommDTMInstallPath, COMMDTM, DTMInfoCommDTM, CommDTMBinFileName, CommDTMFirmwareFileName, CommDTMXMLDeviceDescriptionFileName, CommDTMFunctionsFileName
                                                                );
            /// <summary>
            /// Backs the static CommDTMConfigFile and FirmwareUpdateConfigFile properties and is
            /// registered under DeviceTypesId.Unknown.
            /// </summary>
            internal static DTMConfigCommDTM CommDTM { get { return mCommDTM; } }


            #endregion

            //*******************************************************************

            #region LevelControlBasic2

            private const string LevelControlBasic2DTMName = "LevelControlBasic2";
            private const string LevelControlBasic2TypeDescription = "LevelControl Basic 2";
            private const string LevelControlBasic2DTMBinFileName = "Default.bin";
            private const string LevelControlBasic2DTMFirmwareFileName = "Default.mhx";
            private const string LevelControlBasic2DTMXMLDeviceDescriptionFileName = "default.xml";
            /// <summary>
            /// The only entry with its own functions file name; the other device entries share
            /// Functions.xml and the comm DTM has none.
            /// </summary>
            private const string LevelControlBasic2DTMFunctionsFileName = "LevelControlBasic2-Functions.xml";
            private const string LevelControlBasic2DTMAssemblyFileName = ""; //technical support for generated LevelControlBasic-2

            private static string LevelControlBasic2DTMInstallPath = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "InstallPathLevelControlBasic2DTM");
            private static string LevelControlBasic2DTMVersionDate = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionDateLevelControlBasic2DTM");
            private static string LevelControlBasic2DTMVersionNumber = DRASATOR.DTMLib.Config.Registry.GetString("FDT", "VersionNumberLevelControlBasic2DTM");

            internal static DRASATORDevice LEVELCONTROLBASIC2DTM = new DRASATORDevice(DeviceFamily.LevelControl, new DRASATORSubDevice[] { new DRASATORSubDevice(LevelControlBasic2DTMName, LevelControlBasic2DTMName, (DRASATOR.DTMLib.DeviceTypes.DeviceTypesId)DeviceTypesId.LevelControlBasic2, new DeviceAddress(247), 0, new DTMFirmwareStandard(0xFD0000, false, true), true) });

            internal static Ixmetia.DTMKit.FDT.DTMInformation DTMInfoLevelControlBasic2DTM
            {
                get
                {
                    Ixmetia.DTMKit.FDT.DTMInformation t_DTMInfo = new Ixmetia.DTMKit.FDT.DTMInformation();

                    t_DTMInfo.VersionInformation.name = "DRASATOR LevelControl Basic 2 DTM";
                    t_DTMInfo.VersionInformation.vendor = DRASATOR.DTMLib.Config.Vendor;
                    t_DTMInfo.VersionInformation.version = LevelControlBasic2DTMVersionNumber;


                    DateTime t_Date = DateTime.Now;
                    try
                    {
                        t_Date = System.Convert.ToDateTime(LevelControlBasic2DTMVersionDate);
                    }
                    catch (Exception e)
                    { ; }
                    t_DTMInfo.VersionInformation.Date = t_Date;

                    DTMDeviceType t_DTMDeviceType = new DTMDeviceType();
                    t_DTMDeviceType.LanguageIDs = new int[] { 1131 };
                    t_DTMDeviceType.VersionInformation = t_DTMInfo.VersionInformation.Copy();
                    t_DTMDeviceType.BusCategories = new Ixmetia.DTMKit.FDT.BusCategory[]{
                                                                    FDT.BusCategory(true)}; //DRASATOR low-level, middle-level or high-level protocol
                    t_DTMInfo.DtmDeviceTypes = new DTMDeviceType[1];
                    t_DTMInfo.DtmDeviceTypes[0] = t_DTMDeviceType;

                    return t_DTMInfo;
                }
            }

            private static DTMConfig mLevelControlBasic2DTM = new DTMConfig(LevelControlBasic2DTMName, DeviceIdentifications.LevelControlBasic2DeviceId, DeviceTypesId.LevelControlBasic2,
                                                                    LevelControlBasic2TypeDescription, LevelControlBasic2DTMInstallPath, LEVELCONTROLBASIC2DTM, DTMInfoLevelControlBasic2DTM, LevelControlBasic2DTMBinFileName, LevelControlBasic2DTMFirmwareFileName,
                                                                    LevelControlBasic2DTMXMLDeviceDescriptionFileName, LevelControlBasic2DTMFunctionsFileName, LevelControlBasic2DTMAssemblyFileName
                                                                );
            internal static DTMConfig LevelControlBasic2DTM { get { return mLevelControlBasic2DTM; } }
        //*******************************************************************

        #endregion LevelControlBasic2

        #region class ctor

            static KnownDevices()
            {
                // Hashtable.Add throws on a duplicate key. In a static constructor that surfaces
                // as TypeInitializationException on the first use of KnownDevices. LevelControlHMI shares the
                // LevelControl configuration, and HebeanlageAdvancedHMI shares the HebeanlageAdvanced
                // configuration.
                mDTMConfigurations.Add((int)DeviceTypesId.Unknown, mCommDTM);
                // Keys are boxed int values, and Hashtable treats a boxed enum and a boxed int as
                // different keys, which is why GetDTMConfigForDeviceTypesId takes an int.
                // mDTMConfigurations is declared further down, which works because all static
                // field initialisers finish before this constructor body runs.
                mDTMConfigurations.Add((int)DeviceTypesId.LevelControl, mLevelControlDTM);
                mDTMConfigurations.Add((int)DeviceTypesId.LevelControlHMI, mLevelControlDTM);
                mDTMConfigurations.Add((int)DeviceTypesId.BoosterControlBasic, mBoosterBasicControlDTM);
                mDTMConfigurations.Add((int)DeviceTypesId.BoosterControlAdvanced, mBoosterAdvancedControlDTM);
                mDTMConfigurations.Add((int)DeviceTypesId.MFPump, mMFPumpControlDTM);
                mDTMConfigurations.Add((int)DeviceTypesId.HebeanlageAdvanced, mHebeanlageAdvancedDTM);
                mDTMConfigurations.Add((int)DeviceTypesId.HebeanlageAdvancedHMI, mHebeanlageAdvancedDTM);
                mDTMConfigurations.Add((int)DeviceTypesId.Pumpensensor, mPumpensensorDTM);
                mDTMConfigurations.Add((int)DeviceTypesId.LevelControlBasic2, mLevelControlBasic2DTM);
            }
            #endregion ctor

            #region class Members

            /*
             * Device Id of a DTM as a key.
             */
            private static Hashtable mDTMConfigurations = new Hashtable();

            #endregion class Members

            #region class methods
            /// <summary>
            /// Returns the device ids of all known DTMs that are installed.
            /// </summary>
            internal static int[] GetDeviceIDsOfInstalledDtms()
            {
                // Copies the keys before iterating and keeps only ids whose config has a non-empty
                // install path, so only DTMs found in the registry are returned. LevelControl and
                // LevelControlHMI both appear when their shared path is set.
                ArrayList deviceIds = new ArrayList();
                foreach (int deviceId in new ArrayList(mDTMConfigurations.Keys))
                {
                    if (!deviceIds.Contains(deviceId))
                    {
                        // The as-cast gives null for any entry that is not a DTMConfig; such an
                        // entry is logged as an error and left out.
                        DTMConfig dtmConfig = mDTMConfigurations[deviceId] as DTMConfig;
                        if (dtmConfig == null)
                            mLogger.Error("No dtmConfig object available!");
                        else if (dtmConfig.InstallPath.Length > 0) 
                            deviceIds.Add(deviceId);
                    }
                }

                // Provide empty array if there is no device id, instead of null.
                // This prevents null check.
                // Note, deviceId of CommDTM is -1
                if (deviceIds.Count == 0)
                    return (new int[0]);
                else
                    return (int[])deviceIds.ToArray(typeof(int));
            }

            /// <summary>
            /// Returns DTMConfig of DTM.
            /// </summary>
            /// <returns>DTMConfig or null if no config found for specified deviceId</returns>
            public static DTMConfig GetDTMConfigForDeviceTypesId(int deviceID)
            {
                // Unknown ids give null. The id has to be mapped beforehand, because no mapping
                // happens here.
                return mDTMConfigurations.ContainsKey(deviceID) ? mDTMConfigurations[deviceID] as DTMConfig : null;
            }

        #endregion class methods

        }

        #endregion

        #region public static props

        /// <summary>
        /// Indicates whether all configuration files needed exist.
        /// </summary>
        public static bool ConfigurationFilesExist
        {
            // Checks both files named by the comm DTM entry. Reading this property runs the
            // KnownDevices static initialisation, including its registry reads, on first use.
            get { return (File.Exists(CommDTMConfigFile) && File.Exists(FirmwareUpdateConfigFile)); }
        }

        public static string CommDTMConfigFile
        {
            get
            { return KnownDevices.CommDTM.ConfigFile; }
        }

        public static DTMConfigCommDTM DTMConfigurationCommDTM
        {
            get
            {
                return KnownDevices.CommDTM;
            }
        }

        public static string FirmwareUpdateConfigFile
        {
            get
            { return KnownDevices.CommDTM.FirmwareUpdateConfigFile; }
        }

        /// <summary>
        /// Maps the ids first, so a product id from the registry table can make a device known even
        /// when the raw device id is not in KnownDevices.
        /// </summary>
        protected bool CheckIsDeviceTypeKnownInCommDTM(int deviceId, string productId)
        {
            if (KnownDevices.GetDTMConfigForDeviceTypesId(GetMappedDeviceId(deviceId, productId)) != null)
                return true;
            else
                return false; 
        }

        /// <summary>
        /// Returns a DtmSettings object that contains information about the path to a DTM as well as the according protocol etc.
        /// </summary>		
        /// <param name="dtm">IDtm object for which DtmSettings is to be retrieved.</param>
        /// <returns>DtmSettings for the specified dtm, containing path information to the according DTM files.</returns>
        public DtmSettings LoadDtmSettings(Jigfdt.Fdt100.IDtm dtm)
        {
            int deviceType = -1;
              
            // The device type comes from the DTM object's runtime type. -1 means none was found
            // and gives null; otherwise settings load with an empty product id, so only the device
            // id counts.
            deviceType = DTMBO.DeviceID(dtm.GetType());
            if (deviceType != -1)
            {
                return LoadDtmSettings(deviceType, "");
            }
            return null;
        }

        /// <summary>
        /// Builds a sorted overview of DTMs installed.
        /// DTMs generated first, then device DTMs.
        /// </summary>
        protected void BuildOverviewOfInstalledDtms()
        {
            // Read informations about installed DTMs:
            BuildOverviewOfGeneratedInstalledDtms();
            // Generated DTMs are registered first, and the known-DTM pass skips ids already
            // present, so a generated DTM wins over a built-in entry with the same id.
            BuildOverviewOfKnownInstalledDtms();
            // mDeviceDtmsLogged is static, so the installed list is logged once per process even
            // when several managers build their overviews.
            if (!mDeviceDtmsLogged)
            {
                LogInstalledDtms();
                mDeviceDtmsLogged = true;
            }
        }

        protected void BuildOverviewOfGeneratedInstalledDtms()
        {
            // Reads from HKEY_LOCAL_MACHINE. When the FDT key or its DEVICE_MAPPING subkey is
            // absent, no generated DTMs and no product-id mappings are recorded.
            RegistryKey registryKeyFDT = Registry.LocalMachine.OpenSubKey(@"Software\DRASATOR\FDT");
            if (registryKeyFDT != null)
            {
                RegistryKey registryKeyDeviceMapping = registryKeyFDT.OpenSubKey(@"DEVICE_MAPPING");
                if (registryKeyDeviceMapping != null)
                {
                    // Calling this a second time on the same instance re-adds every product id,
                    // and Hashtable.Add throws ArgumentException on the repeat.
                    BuildProductIdMappingTable(registryKeyDeviceMapping);

                    BuildDeviceIdMappingTable(registryKeyFDT, registryKeyDeviceMapping);

                    // Only DEVICE_MAPPING is closed here; the product-id subkey is closed inside
                    // BuildProductIdMappingTable.
                    registryKeyDeviceMapping.Close();
                }
            }
        }

        private void BuildDeviceIdMappingTable(RegistryKey registryKeyFDT, RegistryKey registryKeyDeviceMapping)
        {
            // Each value under DEVICE_MAPPING has a hex device id as its name and a type
            // description as its data. The description with spaces removed forms the install-path
            // value name, so Pump Unit gives InstallPathPumpUnitDTM, read from the FDT key. The
            // value name 0x1A gives device id 26, and an absent install-path value leaves the path
            // null.
            foreach (string deviceIdString in registryKeyDeviceMapping.GetValueNames())
            {
                if (!mDtmInstallInfoInstalledDtms.ContainsKey(deviceIdString))
                {
                    string deviceTypeDescription = (string)registryKeyDeviceMapping.GetValue(deviceIdString);
                    string dtmInstallPathKey = string.Format("InstallPath{0}DTM", deviceTypeDescription.Replace(" ", ""));

                    string installPath = (string)registryKeyFDT.GetValue(dtmInstallPathKey);
                    int deviceId = Convert.ToInt32(deviceIdString.Replace("0x", ""), 16);
                    // Hashtable.Add throws ArgumentException when two value names parse to the
                    // same id, for example 0x1A and 1A.
                    mDtmInstallInfoInstalledDtms.Add(deviceId, new DtmInstallInfo(deviceId, installPath, deviceTypeDescription));
                }
            }
        }

        private void BuildProductIdMappingTable(RegistryKey registryKeyDeviceMapping)
        {
            //
            // Build ProductId to DeviceId Mapping
            //
            RegistryKey registryKeyProductIdMapping = registryKeyDeviceMapping.OpenSubKey("PRODUCT_ID_MAPPING");
            if (registryKeyProductIdMapping != null)
            {
                // Each value name is a product id and its data a hex device id. GetMappedDeviceId
                // later uses the pair, so the product id overrides whatever device id a caller
                // passes.
                foreach (string productId in registryKeyProductIdMapping.GetValueNames())
                {
                    int deviceId = Convert.ToInt32(((string)registryKeyProductIdMapping.GetValue(productId)).Replace("0x", ""), 16);
                    mProductIdMappingTable.Add(productId, deviceId);
                }
                registryKeyProductIdMapping.Close();
            }
        }

        private void BuildOverviewOfKnownInstalledDtms()
        {
            int[] deviceIDsOfInstalledDtms = KnownDevices.GetDeviceIDsOfInstalledDtms();
            foreach (int deviceId in deviceIDsOfInstalledDtms)
            {
                if (!mDtmInstallInfoInstalledDtms.ContainsKey(deviceId))
                {
                    DTMConfig dtmConfig = KnownDevices.GetDTMConfigForDeviceTypesId(deviceId);
                    string deviceTypeDescription = dtmConfig.DeviceTypeDescription;
                    string installPath = dtmConfig.InstallPath;
                    // Only ids above 0 with a non-empty install path are recorded, which leaves
                    // out the comm DTM entry.
                    if (deviceId > 0 && installPath.Length > 0)
                    {
                        mDtmInstallInfoInstalledDtms.Add(deviceId, new DtmInstallInfo(deviceId, installPath, deviceTypeDescription));
                    }
                }
            }
        }

        /// <summary>
        /// Only the first sub-device's firmware is used, and the cast requires it to be a
        /// DTMFirmwareStandard.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.DTMFirmwareStandard LoadDtmFirmwareForKnownDtm(int deviceId, DTMConfig dtmConfig, DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings)
        {
            // Load configurations
            // Those are read from corresponding device DTMs, clients do not have to change those settings

            // Copy firmware info from dtmConfig, because we change wait seconds after update and stop command.
            DTMFirmwareStandard firmwareInformation = ((DTMFirmwareStandard)dtmConfig.DRASATORDevice.SubDevices[0].Firmware).Copy();

            UpdateFirmwareInformation(deviceId, firmwareInformation, serialDriverSettings);

            return firmwareInformation;
        }

        protected DtmSettings LoadDtmSettingsOfKnownDtm(int deviceId, DTMConfig dtmConfig)
        {
            // Convenience overload that takes the config file, install path, functions file and
            // first sub-device type name from the known-DTM entry and always loads parameter
            // settings.
            return LoadDtmSettingsOfKnownDtm(deviceId, dtmConfig, dtmConfig.DTMConfigFile, dtmConfig.InstallPath, dtmConfig.FunctionsFile, dtmConfig.DRASATORDevice.SubDevices[0].TypeName, true);
        }

        /// <summary>
        /// Assembles settings for a built-in DTM. Serial settings come from the CommDTMConfig, and
        /// firmware is an overridden copy of the entry's firmware. Parameter settings come from the
        /// DTM config only when loadParameterSettings is true, otherwise from the parameterless
        /// ParameterSettings constructor. The device object and DTM information are taken from the
        /// entry with no copy made here, and the high-level flag is always false.
        /// </summary>
        protected DtmSettings LoadDtmSettingsOfKnownDtm(int deviceId, DTMConfig dtmConfig, string dtmConfigFile, string installPath, string functionFile, string dtmName, bool loadParameterSettings)
        {
            // When loadParameterSettings is false the DTM config file is never opened and need not
            // exist, though its path still goes into the result.
            XmlDocument xmlDocumentDtmConfig = null;
            // Load dtm config file, if necessary
            if (loadParameterSettings)
                xmlDocumentDtmConfig = LoadXmlDocumentDtmConfig(dtmConfigFile);

            // No DTM config document is passed, so the CommDTMConfig device section for this id
            // applies, even when the DTM's own file was loaded above.
            DRASATOR.DTMLib.Configuration.SerialDriverSettings serialDriverSettings = LoadSerialDriverSettings(deviceId, mXmlDocumentCommDtmConfig);

            DTMFirmwareStandard firmwareInformation = LoadDtmFirmwareForKnownDtm(deviceId, dtmConfig, serialDriverSettings);

            ParameterSettings parameterSettings = new ParameterSettings();
            if (xmlDocumentDtmConfig != null)
                parameterSettings = LoadParameterSettings(xmlDocumentDtmConfig);

            DRASATORDevice drasatorDevice = dtmConfig.DRASATORDevice;

            DTMInformation dtmInformation = dtmConfig.DTMInfo;

            // The hook receives the vendor from the library setting and only the file-name part of
            // the functions file, so Data\Functions.xml arrives as Functions.xml.
            DtmFileSettings dtmFileSettings = OnLoadDtmFileSettings(installPath, DRASATOR.DTMLib.Config.Vendor, dtmName, new FileInfo(functionFile).Name);
            int deviceType = (int)dtmConfig.DRASATORDevice.SubDevices[0].DeviceTypesId;
            string deviceTypeDescription = dtmConfig.DeviceTypeDescription;
            DtmSettings dtmSettings = new DtmSettings(serialDriverSettings, firmwareInformation, parameterSettings, drasatorDevice, dtmInformation, new FileInfo(dtmConfigFile), deviceTypeDescription, installPath, dtmFileSettings, false);
            // Unlike generated DTMs, which take the long name from DTMConfig.xml, a built-in DTM
            // gets its entry's type description as the device name.
            dtmSettings.SetDevicename(deviceTypeDescription);
            dtmSettings.SetDeviceType(deviceType);

            return dtmSettings;
        }

        #endregion public static props
    }
}
