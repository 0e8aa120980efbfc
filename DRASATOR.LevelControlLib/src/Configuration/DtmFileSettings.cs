using System;
using System.IO;
using Ixmetia.Common.Localization;

namespace DRASATOR.LevelControlLib.Configuration
{
    /// <summary>
    /// File and folder locations for one DTM. Each property builds a new FileInfo or DirectoryInfo,
    /// so cached Exists state never carries over between calls.
    /// </summary>
    public class DtmFileSettings
    {
        #region Class-Internal
        private string mDataPath = "";
        private string mDtmName = "";
        private string mFilenameFunctionXml = "";
        private string mInstallPath = "";
        private string mFirmwareDirectory = "";
        private readonly string mVendor;
        #endregion

        /// <summary>
        /// This skips all validation of the public constructor. Only firmwareDirectory and dtmName
        /// are set; the install and data paths stay empty.
        /// </summary>
        public static DtmFileSettings CreateDtmFileSettingsForFirmwareUpdater(string firmwareDirectory, string dtmName)
        {
            return new DtmFileSettings(firmwareDirectory, dtmName);
        }

        /// <summary>
        /// Initializes a new instance of the DtmFileSettings class.
        /// </summary>
        /// <param name="firmwareDirectory"></param>
        /// <param name="dtmName"></param>
        private DtmFileSettings(string firmwareDirectory, string dtmName)
        {
            mFirmwareDirectory = firmwareDirectory;
            mInstallPath = "";
            // The vendor is always the library default here, so DTMAssemblyFile uses Config.Vendor
            // for instances built by the factory.
            mVendor = DTMLib.Config.Vendor;
            mDataPath = "";
            mDtmName = dtmName;
            mFilenameFunctionXml = "";
        }

        #region Construction
        /// <summary>
        /// Initializes a new instance of the DtmFileSettings class. For description of parameter see comment below.
        /// </summary>
        ///<param name="installPath">Installation path of the DTM.</param>
        ///<param name="vendor">Name of the manufacturer.</param>
        /// <param name="dtmName">Name of the DTM (e.g. LevelControl or PumpDrive)</param>
        /// <param name="filenameFunctionXml">Filename of the XML file which contain the definition of function DLL's. If empty the DtmFileSettings
        /// use the default name: functions.xml.</param>
        public DtmFileSettings(string installPath,
                               string vendor,
                               string dtmName, 
                               string filenameFunctionXml)
        {
            // Checks run in order: installPath, then dtmName, then filenameFunctionXml. The vendor
            // is not validated.
            if (installPath == null || installPath.Length == 0)
            {
                throw new ArgumentException("Installpath not specified.", "installPath");
            }
            mInstallPath = installPath;
            mVendor = vendor;
            mDataPath = System.IO.Path.Combine(installPath, "Data");

            if (dtmName == null ||
               dtmName.Length == 0)
            {
                throw new ArgumentException("Name of dtm not specified.", "dtmName");
            }
            mDtmName = dtmName;
            // Null is rejected, but an empty name is allowed and selects functions.xml in
            // FunctionsFile.
            if (filenameFunctionXml == null)
            {
                throw new ArgumentNullException("filenameFunctionXml");
            }
            mFilenameFunctionXml = filenameFunctionXml;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Get the file handle for the bin file for the IO-Board.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo BinFile
        {
            get
            {
                // Fixed name independent of the DTM. The old-board alias LevelIO.bin sits in the
                // same folder.
                return new FileInfo(Path.Combine(UnpackedFirmwareDirectory.FullName, @"default.bin"));
            }
        }
        /// <summary>
        /// Old device didn't worked with default.bin because first version of Level10-Motherboards could program only limited
        /// file name of 8 character length. A later version of hmisimu fixed this.
        /// </summary>
        public FileInfo BinFileAlias
        {
            get
            {
                return new FileInfo(Path.Combine(UnpackedFirmwareDirectory.FullName, @"LevelIO.bin"));
            }
        }
        /// <summary>
        /// Get the file handle for the assembly DLL.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo DTMAssemblyFile
        {
            get
            {
                // Only spaces are removed, and only from the DTM name. Example: vendor "V" and
                // name "Level Control" give "V.LevelControlDTM.dll" in the install path.
                return new FileInfo(Path.Combine(mInstallPath, string.Format("{0}.{1}DTM.dll", mVendor, mDtmName.Replace(" ", ""))));
            }
        }
        /// <summary>
        /// Get the file handle for the firmware file for the IO-Board.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo FirmwareFile
        {
            get
            {
                return new FileInfo(Path.Combine(UnpackedFirmwareDirectory.FullName, @"default.mhx"));
            }
        }
        /// <summary>
        /// Old device didn't worked with default.bin because first version of Level10-Motherboards could program only limited
        /// file name of 8 character length. A later version of hmisimu fixed this.
        /// </summary>
        public FileInfo FirmwareFileAlias
        {
            get
            {
                return new FileInfo(Path.Combine(UnpackedFirmwareDirectory.FullName, @"LevelIO.mhx"));
            }
        }
        /// <summary>
        /// Get the file handle for the functions file. If the functions file name is empty the default file (name=functions.xml) is used
        /// otherwise the specified file is returned.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo FunctionsFile
        {
            get 
            {
                if (mFilenameFunctionXml.Length == 0)
                {
                    return new FileInfo(Path.Combine(mDataPath, @"functions.xml"));
                }
                return new FileInfo(Path.Combine(mDataPath, mFilenameFunctionXml));
            }
        }
        /// <summary>
        /// Get the file handle for the bin file for the HMI processor.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo HMIBinFile
        {
            get
            {
                return new FileInfo(Path.Combine(UnpackedFirmwareDirectory.FullName, @"LevelHMI.bin"));
            }
        }
        /// <summary>
        /// Get the file handle for the firmware file for the HMI processor.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo HMIFirmwareFile
        {
            get
            {
                return new FileInfo(Path.Combine(UnpackedFirmwareDirectory.FullName, @"LevelHMI.mhx"));
            }
        }
        public string HMISimulatorBinFile
        {
            get
            {
                return "Default32.bin";
            }
        }
        public string HMISimulatorDllFile
        {
            get
            {
                return "hmisimu.dll";
            }
        }
        /// <summary>
        /// Get the file handle for the icon file. This icon file is a company itcon and displayed in the upper left corner
        /// of the DTM.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo DRASATORLogoIconFile
        {
            get
            {
                return new FileInfo(Path.Combine(mDataPath, @"logo.ico"));
            }
        }
        /// <summary>
        /// Get the file handle for the gif file which is displayed at the right hand side of the ServiceTool GUI.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo CompanyLogoFile
        {
            get
            {
                return new FileInfo(Path.Combine(mDataPath, @"logo.gif"));
            }
        }
        /// <summary>
        /// Get the file handle for the log4net configuration file.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo Log4netConfigFile
        {
            get
            {
                return new FileInfo(Path.Combine(mDataPath, "log4net.xml"));
            }
        }
        /// <summary>
        /// Get the file handle for the manual.
        /// </summary>
        /// <param name="localization">Localization manager. Determines the language of which
        /// manual is taken.</param>
        /// <returns>File handle pointing to the localized manual. If no localized exists the
        /// default (german) manual is used. So the returned file handle definiately points
        /// to an existing manual.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// <para>
        /// The actual culture is determined from the service tool kits localization manager.
        /// </para>
        /// <para>
        /// The manuals have a file name that contains the culture: For example Manual-de.pdf
        /// points to the german manual. If no manual for the current culture exists the Manual-de.pdf
        /// is taken instead.
        /// </para>
        /// </remarks>
        public FileInfo GetManualFile(ILocalizationManager localization)
        {
            // Example: culture "en-US" gives Data\Manual-en-US.pdf. Only this culture file is
            // checked; Manual-de.pdf is returned without a check.
            string pdfFilename = Path.Combine(mDataPath, string.Format("Manual-{0}.pdf", localization.CurrentCulture.Name));
            if (!File.Exists(pdfFilename))
            {
                pdfFilename = Path.Combine(mDataPath, "Manual-de.pdf");
            }
            return new FileInfo(pdfFilename);
        }
        /// <summary>
        /// Get the directory hande for the firmware directory.
        /// </summary>
        /// <returns>Directory handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file directory instace.
        /// </remarks>
        public DirectoryInfo FirmwareDirectory
        {
            get
            {
                // An explicit directory from the factory wins. The public constructor leaves it
                // empty, so Data\Firmware is used.
                if (string.IsNullOrEmpty(mFirmwareDirectory))
                {
                    return new DirectoryInfo(Path.Combine(mDataPath, "Firmware"));
                }
                else
                {
                    return new DirectoryInfo(mFirmwareDirectory);
                }
            }
        }
        public DirectoryInfo UnpackedFirmwareDirectory
        {
            get
            {
                // Spaces in the DTM name are kept here, unlike in DTMAssemblyFile. Example: "Level
                // Control" gives %TEMP%\DRASATOR\Firmware\Level Control. If TEMP is unset,
                // Path.Combine throws.
                return new DirectoryInfo(Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), @"DRASATOR\Firmware\" + mDtmName));
            }
        }
        public DirectoryInfo UnpackedParameterDescriptionDirectory
        {
            get
            {
                return new DirectoryInfo(Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), @"DRASATOR\ParameterDescription\" + mDtmName));
            }
        }
        /// <summary>
        /// Get the directory handle for the directorie which contains additional files to the DTM extensions.
        /// </summary>
        /// <returns>Directory handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public DirectoryInfo DtmFunctionsDirectory
        {
            get
            {
                return new DirectoryInfo(Path.Combine(mDataPath, "DtmFunctions"));
            }
        }
        /// <summary>
        /// Get the file handle for the parameter description XML for the IO Board.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo XMLDeviceDescriptionFile
        {
            get
            {
                // Uses the fixed name default.xml rather than a name passed in, unlike
                // DTMConfig.XMLDeviceDescriptionFile.
                return new FileInfo(Path.Combine(UnpackedParameterDescriptionDirectory.FullName, @"default.xml"));
            }
        }
        /// <summary>
        /// Get the file handle for the parameter description XML for the IO Board according to its name.
        /// Old device didn't worked with default.xml because first version of Xtool could only use limited file name length. A later version of Xtool fixed this.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo XMLDeviceDescriptionFileAlias
        {
            get
            {
                return new FileInfo(Path.Combine(UnpackedParameterDescriptionDirectory.FullName, @"levelio.xml"));
            }
        }
        /// <summary>
        /// Get the file handle for the XSL file for translation of XML into XML documentation.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo XSLDocumentationFile
        {
            get
            {
                return new FileInfo(Path.Combine(mDataPath, @"DTMDocumentationStyle.xsl"));
            }
        }
        /// <summary>
        /// Get the file handle for the XSL file for translation of XML into comparison report.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo XSLParameterComparisonFile
        {
            get
            {
                return new FileInfo(Path.Combine(mDataPath, @"ParameterComparison.xsl"));
            }
        }
        /// <summary>
        /// Get the file handle for the XSL file for translation of XML into print style.
        /// </summary>
        /// <returns>File handle.</returns>
        /// <remarks>
        /// Every call of this method creates a new file info instace.
        /// </remarks>
        public FileInfo XSLPrintStyleFile
        {
            get
            {
                return new FileInfo(Path.Combine(mDataPath, @"DTMPrintStyle.xsl"));
            }
        }
        /// <summary>
        /// Not in use!!
        /// </summary>
        public FileInfo DevicePictureFile
        {
            get
            {
                return new FileInfo(Path.Combine(mDataPath, @"DevicePicture.gif"));
            }
        }
        /// <summary>
        /// Deprecated, use now TabbedView ServiceTool GUI.
        /// </summary>
        public FileInfo TabbedViewFile
        {
            get
            {
                return new FileInfo(Path.Combine(mDataPath, @"TabbedView.xml"));
            }
        }

        #endregion
    }
}
