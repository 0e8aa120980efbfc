/*
 * Implements IEasyKitFunctions by turning variable names into native parameter ids and types and
 * forwarding the calls to the static EasyKitAPI. The constructor finds report.xml in the newest
 * firmware zip under the install path's Data\Firmware folder and builds an EasyKitParameterMapper
 * from it; it throws if the file cannot be found or loaded. An mConnected flag, set by Connect and
 * cleared by Disconnect, decides whether Read and Write are allowed to run.
 */
using System;
using System.IO;
using System.Xml;
using DRASATOR.EasyKit.Configuration;
using DRASATOR.EasyKit.ParameterMapper;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.EasyKit.Communication
{
    public class EasyKitCommunicationManager : IEasyKitFunctions
    {
        /// <summary>
        /// Holds only the result of the last Connect or Disconnect made through this object; the
        /// native handle inside EasyKitAPI is static.
        /// </summary>
        bool mConnected;
        ConfigurationManager mConfigurationManager;
        EasyKitParameterMapper mEasyKitParameterMapper;
        KitLogger mLogger;

        /// <summary>
        /// Constructor of EasyKitCommunicationManager
        /// </summary>
        /// <param name="configurationManager"></param>
        public EasyKitCommunicationManager (ConfigurationManager configurationManager, KitLogger logger)
        {
            this.mConfigurationManager = configurationManager;
            this.mLogger = logger;

            // Called from the constructor, so a missing or unreadable mapping file makes
            // construction throw.
            InitializeEasyKitParameterMapper();
        }

        /// <summary>
        /// Initialize easykitparamapper and read easykit parameter mapping
        /// file 'report.xml'.
        /// </summary>
        private void InitializeEasyKitParameterMapper()
        {
            XmlDocument reportXmlDoc = ReadEasykitParameterMappingDocument();
            mEasyKitParameterMapper = new EasyKitParameterMapper(reportXmlDoc);
        }

        /// <summary>
        /// Read easyket parameter mapping document, described in 
        /// easykit report document ('report.xml').
        /// </summary>
        /// <returns>Easykit report xml file.</returns>
        private XmlDocument ReadEasykitParameterMappingDocument()
        {
            string installPath = mConfigurationManager.GetInstallPath(EasyKitConfig.EASYKIT_DEVICE_ID, "");
            // Null comes back when no firmware zip exists or when the lookup threw; the exception
            // is logged inside and then swallowed.
            FileInfo reportXmlFileInfo = GetLatestReportXmlFromFirmwareDir(Path.Combine(installPath, "Data\\Firmware"));

            if (reportXmlFileInfo == null)
            {
                throw new Exception("No easykit mapping file found.");
            }

            try
            {
                XmlDocument reportXmlDoc = new XmlDocument();
                reportXmlDoc.Load(reportXmlFileInfo.FullName);
                return reportXmlDoc;
            }
            catch (Exception)
            {
                // The load exception is replaced, and only the file path reaches the caller.
                throw new Exception(String.Format("Can't read easykit mapping file '{0}'.", reportXmlFileInfo.FullName));
            }
        }

        private FileInfo GetLatestReportXmlFromFirmwareDir(string firmwarePath)
        {
            try
            {
                // Zip contents are extracted under %TEMP%\DRASATOR\Firmware\EasyKit. If TEMP is
                // unset, Path.Combine throws, and the error is logged here.
                var tempPath = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "DRASATOR\\Firmware\\EasyKit");
                // The cast expects the settings for this device id to be DtmSettingsNewDeviceType;
                // any other type throws InvalidCastException, which the catch below logs, and null
                // is returned.
                var config = (DtmSettingsNewDeviceType)mConfigurationManager.LoadDtmSettings(EasyKitConfig.EASYKIT_DEVICE_ID, "");
                var firmwareZipfileProxy = new DRASATOR.DTMLib.Firmware.FirmwareZipfileManager(firmwarePath, tempPath, config.FirmwareZipfilePrefix);
                var latestFirmwareZip = firmwareZipfileProxy.LatestFirmwareZipfile;
                // Returns the report.xml entry from the newest zip; with no zip the code falls
                // through to return null.
                if (latestFirmwareZip != null) return latestFirmwareZip.GetFile(EasyKitConfig.EASYKIT_REPORT_XML_FILE);
            }
            catch (Exception exc)
            {
                var message = "Error while trying to get report.xml file from firmware directory.";
                mLogger.Error(message, exc);
            }

            return null;
        }

        #region Implementing of IEasyKitFunctions

        public bool Ping (string comport)
        {
            // Ping opens a real connection and leaves it open, setting mConnected just as Connect
            // does.
            return this.Connect(comport);
        }

        public bool Connect(string comport)
        {
            return  mConnected = EasyKitAPI.Connect(comport);
        }

        public bool Disconnect()
        {
            // Cleared before the native call, so later reads and writes are refused even if the
            // disconnect fails.
            mConnected = false;
            return EasyKitAPI.Disconnect();
        }

        public bool Read(string mapToVariable, ref string value)
        {
            if (mConnected)
            {
                EasyKitParameterMappingEntry readMapping = mEasyKitParameterMapper.GetEasykitParameterMappingEntry(mapToVariable);
                // An unknown variable name returns false without a native call or a log entry.
                // Convert.ToUInt16 throws for an identifier that is not numeric or is above 65535,
                // and that exception reaches the caller.
                return readMapping != null && EasyKitAPI.Read(Convert.ToUInt16(readMapping.Identifier), readMapping.ParameterType, ref value);
            }
            else
            {
                KitLogger.GetErrorLogger().Error("Execution of a read command not possible, cause no connection to interface available.");
                return false;
            }
        }

        public bool Write(string mapToVariable, string value)
        {
            if (mConnected)
            {
                EasyKitParameterMappingEntry writeMapping = mEasyKitParameterMapper.GetEasykitParameterMappingEntry(mapToVariable);
                // Same lookup and id conversion as Read, with the same exceptions.
                return writeMapping != null && EasyKitAPI.Write(Convert.ToUInt16(writeMapping.Identifier), writeMapping.ParameterType, value);
            }
            else
            {
                KitLogger.GetErrorLogger().Error("Execution of a write command not possible, cause no connection to interface available.");
                return false;
            }
        }
        #endregion
    }
}
