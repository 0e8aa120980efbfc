/*
 * Holds the identity and file names of one installed DTM and derives its paths on demand.
 * Install-based files sit under InstallPath\Data, while unpacked firmware, bin and
 * device-description files sit in per-name folders under the TEMP environment variable. Every path
 * property recomputes from the stored fields at each read, so changing InstallPath moves all
 * install-based paths at once.
 */
namespace DRASATOR.LevelControlLib.Configuration
{
    public class DTMConfig
    {
        #region Private Members
        private string mBinFileName;
        private string mDeviceTypeDescription;
        private string mDeviceIdentification;
        private DeviceTypesId mDeviceTypeID;
        private Ixmetia.DTMKit.FDT.DTMInformation mDTMInfo;
        private string mFirmwareFileName;
        private string mFunctionsFileName;

        private string mInstallPath;
        private DRASATOR.DTMLib.DeviceTypes.DRASATORDevice mDRASATORDevice;
        private string mName;
        private string mXMLDDFile;
        private string mDTMAssemblyFileName;
        #endregion

        #region Public Properties

        /// <summary>
        /// Derived classes can replace the information object; any caller can still edit the object
        /// this getter returns.
        /// </summary>
        public Ixmetia.DTMKit.FDT.DTMInformation DTMInfo
        {
            get { return mDTMInfo; }
            protected set { mDTMInfo = value; }
        }

        public string DeviceIdentification
        {
            get { return mDeviceIdentification; }
        }

        public string DeviceTypeDescription
        {
            get { return mDeviceTypeDescription; }
        }

        public DeviceTypesId DeviceTypeID
        {
            get { return mDeviceTypeID; }
        }

        /// <summary>
        /// Settable after construction; DataDirectory and DTMAssemblyFile read it on every access,
        /// so a new value takes effect immediately.
        /// </summary>
        public string InstallPath
        {
            get { return mInstallPath; }
            set { mInstallPath = value; }
        }

        public DRASATOR.DTMLib.DeviceTypes.DRASATORDevice DRASATORDevice
        {
            get { return mDRASATORDevice; }
        }

        public string DataDirectory
        {
            get
            {
                // Example: InstallPath Tool gives Tool\Data; a null InstallPath makes Path.Combine
                // throw ArgumentNullException.
                return System.IO.Path.Combine(mInstallPath, "Data");
            }
        }
        public string FirmwareDirectory
        {
            get
            {
                // Nested under DataDirectory, so it also follows InstallPath, e.g.
                // Tool\Data\Firmware.
                return System.IO.Path.Combine(DataDirectory, "Firmware");

            }
        }
        public string UnpackedFirmwareDirectory
        {
            get
            {
                // Built from the TEMP environment variable, not InstallPath, and separated per DTM
                // by mName; BinFile and FirmwareFile resolve inside it. If TEMP is unset,
                // GetEnvironmentVariable returns null and Path.Combine throws.
                return System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), @"DRASATOR\Firmware\" + mName);
            }
        }
        public string BinFileShortName
        {
            get
            {
                return mBinFileName;

            }
        }
        /// <summary>
        /// Joins the unpacked directory with the bin file name given to the constructor; whether
        /// the file exists is not checked.
        /// </summary>
        public string BinFile
        {
            get
            {
                return System.IO.Path.Combine(UnpackedFirmwareDirectory, mBinFileName);
            }
        }
        /// <summary>
        /// Fixed names, independent of the constructor arguments.
        /// </summary>
        public string HMISimulatorBinFileShortName
        {
            get
            {
                return "Default32.bin";

            }
        }
        public string HMISimulatorDllFileShortName
        {
            get
            {
                return "hmisimu.dll";

            }
        }
        public string FirmwareFileShortName
        {
            get
            {
                return mFirmwareFileName;

            }
        }
        public string FirmwareFile
        {
            get
            {
                return System.IO.Path.Combine(UnpackedFirmwareDirectory, mFirmwareFileName);
            }
        }
        /// <summary>
        /// Unlike BinFile and FirmwareFile, the functions file is taken from DataDirectory, not
        /// from the TEMP folders.
        /// </summary>
        public string FunctionsFile
        {
            get { return System.IO.Path.Combine(DataDirectory, mFunctionsFileName); }
        }
        /// <summary>
        /// Returns the same path as DRASATORLogoPath.
        /// </summary>
        public string DRASATORLogoIconFile
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "logo.ico");
            }
        }
        public string XMLDeviceDescriptionFileShortName
        {
            get { return mXMLDDFile; }
        }
        /// <summary>
        /// Resolved in the unpacked parameter description folder, a sibling of the unpacked
        /// firmware folder under TEMP and also named by mName.
        /// </summary>
        public string XMLDeviceDescriptionFile
        {
            get
            {
                return System.IO.Path.Combine(this.UnpackedParameterDescriptionDirectory, XMLDeviceDescriptionFileShortName);
            }
        }

        public string UnpackedParameterDescriptionDirectory
        {
            get
            {
                return System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), @"DRASATOR\ParameterDescription\" + mName);
            }
        }
        public string XSLDocumentationFile
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "DTMDocumentationStyle.xsl");
            }
        }
        public string XSLParameterComparisonFile
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "ParameterComparison.xsl");
            }
        }
        public string Log4netConfigFile
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "log4net.xml");
            }
        }
        public string DTMConfigFile
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "DTMConfig.xml");

            }
        }
        public string DRASATORLogoPath
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "logo.ico");
            }
        }
        public string TabbedViewFile
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "TabbedView.xml");
            }
        }
        public string XSLPrintStyleFile
        {
            get
            {
                return System.IO.Path.Combine(DataDirectory, "DTMPrintStyle.xsl");
            }
        }
        /// <summary>
        /// Fixed resource prefix strings returned as is; nothing in this class parses them.
        /// </summary>
        public string DefaultResource
        {
            get
            {
                return "DRASATOR.DTMLib|Resource|";
            }
        }
        public string DefaultIconResource
        {
            get
            {
                return "DRASATOR.DTMLib|OCX.Icons|";
            }
        }
        /// <summary>
        /// Combined with InstallPath directly, not with DataDirectory.
        /// </summary>
        public string DTMAssemblyFile
        {
            get
            {
                return System.IO.Path.Combine(InstallPath, mDTMAssemblyFileName );
            } 
        }
        public string DTMAssemblyFileName
        {
            get
            {
                return mDTMAssemblyFileName;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds a culture-specific manual name without checking that the file exists. Example:
        /// mName Level and culture de-DE give ServiceTool_Level_2.0_Manual_de-DE.pdf inside
        /// DataDirectory.
        /// </summary>
        public string GetManualFile(Ixmetia.Common.Localization.ILocalizationManager localization)
        {
            return System.IO.Path.Combine(DataDirectory, "ServiceTool_" + mName + "_2.0_Manual_" + localization.CurrentCulture.Name + ".pdf" );
        }

        #endregion

        /// <summary>
        /// Stores every argument unchanged; none is checked for null or empty.
        /// </summary>
        public DTMConfig(string name,
                         string deviceIdentification,
                         DeviceTypesId devTypeId,
                         string deviceTypeDescription,
                         string path,
                         DRASATOR.DTMLib.DeviceTypes.DRASATORDevice dev,
                         Ixmetia.DTMKit.FDT.DTMInformation dtmInfo,
                         string binFileName,
                         string firmwareFileName,
                         string xmlDeviceDesc,
                         string functionsfileName,
                         string assemblyFileName)
        {
            mName = name;
            mDeviceIdentification = deviceIdentification;
            mDeviceTypeID = devTypeId;
            mDeviceTypeDescription = deviceTypeDescription;

            mInstallPath = path;
            mDRASATORDevice = dev;

            mBinFileName = binFileName;
            mFirmwareFileName = firmwareFileName;
            mXMLDDFile = xmlDeviceDesc;
            mFunctionsFileName = functionsfileName;
            mDTMInfo = dtmInfo;
            mDTMAssemblyFileName = assemblyFileName;
        }
    }
}
