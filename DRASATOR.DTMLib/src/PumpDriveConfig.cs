using DRASATOR.DTMLib.Firmware;
using Ixmetia.DTMKit.Trace;
using Ixmetia.Common.Localization;
using System;
using System.IO;
using System.Xml;
using String = System.String;
using Registry = Ixmetia.DTMKit.Util.Registry;

namespace DRASATOR.DTMLib
{
    /// <summary>
    /// Every member is static and recomputes its value on each access; only the location and name
    /// rules live here, and no file is read until a caller uses the path.
    /// </summary>
    public class PumpDriveConfig
    {
		/// <summary>
		/// Read value from DtmConfigFile.
		/// </summary>
		/// <param name="xPath">XML path with "attribute" selector.</param>
		/// <returns>attribute value</returns>
		private static string ReadXmlAttributeFromDtmConfig(string xPath)
		{
			// Any failure (missing file, unreadable XML, bad XPath) is swallowed, so callers
			// cannot tell an error apart from an absent attribute; both yield "".
			try
			{
				var configXml = new XmlDocument();
				// The configuration file is loaded again on every call, so edits to it take effect
				// at the next property read without a restart.
				configXml.Load(DtmConfigFile);
				XmlNode node = configXml.SelectSingleNode(xPath);
				if (node != null)
				{
					// For an attribute selector the node value is the attribute text; an attribute
					// that exists but is empty also returns "" and so falls back to the default.
					return node.Value;
				}
			}
			catch (Exception)
			{ }
			return "";
		}

		#region static DTM Information
		public static string DTMName
        {
            get
            {
				// An empty result means the file, node or attribute is missing or blank; the
				// built-in name is used in all those cases.
				string configName = ReadXmlAttributeFromDtmConfig("//DTMInfo/Name/@fullDtmName");
				if (string.IsNullOrEmpty(configName))
					return "DRASATOR PumpDrive DTM";
				else
					return configName;
            }
        }

        public static string DTMTypeDescription
        {
            get
            {
				// Same fallback rule as DTMName, with its own default.
				string configName = ReadXmlAttributeFromDtmConfig("//DTMInfo/Name/@dtmTypeDescription");
				if (string.IsNullOrEmpty(configName))
					return "PumpDrive";
				else
					return configName;
            }
        }
		#endregion

        /// <summary>
        /// Necessary dtm configuration file
        /// </summary>
        public static string DtmConfigFile
        {
            get
            {
                return Path.Combine(DataDirectory, "DTMConfig.xml");
            }
        }

        /// <summary>
        /// Necessary XML functions definition file
        /// </summary>
        public static FileInfo FunctionsFile
        {
            get
            {
                return new FileInfo(Path.Combine(DataDirectory, "functions.xml"));
            }
        }

        /// <summary>
        /// Necessary localized parameters file
        /// </summary>
        public static string LocalizedParametersFile
        {
            get
            {
                return Path.Combine(DataDirectory, "LocalizedParameters.xml");
            }
        }

        /// <summary>
        /// Necessary XSD schema file for LocalizedParameters.xml
        /// </summary>
        public static string LocalizedParemetersSchemaFile
        {
            get
            {
                return Path.Combine(DataDirectory, "LocalizedParameters.xsd");
            }
        }

        /// <summary>
        /// Necessary Unit file for FDT
        /// </summary>
        public static string UnitFile
        {
            get
            {
                return Path.Combine(DataDirectory, "unit.rrf");
            }
        }

        /// <summary>
        /// Style sheet for documentation
        /// </summary>
        public static string XSLDocumentationFile
        {
            get
            {
                return Path.Combine(DataDirectory, "DTMDocumentationStyle.xsl");
            }
        }

        /// <summary>
        /// Style sheet for comparison
        /// </summary>
        public static string XSLParameterComparisonFile
        {
            get
            {
                return Path.Combine(DataDirectory, "ParameterComparison.xsl");
            }
        }

        /// <summary>
        /// Installation directory of the DTM
        /// </summary>
        public static string InstallDirectory
        {
            get
            {
                // All data, firmware, flash and manual paths below derive from this registry
                // value, so a change to the key name moves every one of them.
                return Config.Registry.GetString("FDT", "InstallPathPumpDrive2");
            }
        }

        /// <summary>
        /// Directory for application data
        /// </summary>
        public static string DataDirectory
        {
            get
            {
                // Example: an install path of "C:\Pump" gives "C:\Pump\Data", and DtmConfigFile
                // becomes "C:\Pump\Data\DTMConfig.xml".
                return Path.Combine(InstallDirectory, "Data");
            }
        }

        /// <summary>
        /// Directory where firmware files are stored
        /// </summary>
        public static string FirmwareDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "Firmware");
            }
        }

        /// <summary>
        /// Firmware zip file prefix
        /// </summary>
        public static string FirmwareZipfilePrefix
        {
            get
            {
                return "PumpDrive";
            }
        }

        /// <summary>
        /// DRASATOR logo picture path
        /// </summary>
        public static string DRASATORLogoPath
        {
            get
            {
                return Path.Combine(DataDirectory, "logo.ico");
            }
        }

        /// <summary>
        /// Directory where firmware files are stored at unpacking. 
        /// </summary>
        public static string UnpackedFirmwareDirectory
        {
            get
            {
                // Unpacked firmware goes under the per-user TEMP folder, not the install
                // directory; Path.Combine throws if TEMP is not set.
                return Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "DRASATOR\\PD\\Firmware");
            }
        }

        /// <summary>
        /// Firmware description file path while unpacking.
        /// </summary>
        public static string UnpackedFirmwareDescriptionFile
        {
            get
            {
                // Combines the unpack directory with "versions.txt", so both properties must agree
                // with what the unpacking code writes.
                return Path.Combine(UnpackedFirmwareDirectory, FirmwareDescriptionFileShortName);
            }
        }

        /// <summary>
        /// Directory where parameter description samples are stored at unpacking.
        /// </summary>
        public static string UnpackedParameterDescriptionDirectory
        {
            get
            {
                // Kept separate from the firmware unpack folder under the same TEMP root.
                return Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "DRASATOR\\ParameterDescription\\PumpDrive");
            }
        }

        /// <summary>
        /// XML file description file path while unpacking.
        /// </summary>
        public static FileInfo XMLDeviceDescriptionFile
        {
            get
            {
                return new FileInfo(Path.Combine(PumpDriveConfig.UnpackedParameterDescriptionDirectory, "Default.xml"));
            }
        }

        /// <summary>
        /// Firmware description file name without any directory information.
        /// </summary>
        public static string FirmwareDescriptionFileShortName
        {
            get
            {
                return "versions.txt";
            }
        }

        /// <summary>
        /// Version information
        /// </summary>
        public static string Version
        {
            get
            {
                return Config.Registry.GetString("FDT", "VersionNumberPumpDrive2");
            }
        }

        /// <summary>
        /// Release date of the DTM
        /// </summary>
        public static DateTime VersionDate
        {
            get
            {
                // The current time is the fallback when the registry value is empty or cannot be
                // parsed, so the reported release date can change between calls.
                DateTime version = DateTime.Now;
                string versionDate = Config.Registry.GetString("FDT", "VersionDatePumpDrive2");

                try
                {
                    // Only an exact empty string skips parsing; a null value reaches
                    // Convert.ToDateTime, which returns DateTime.MinValue for null rather than
                    // throwing.
                    if (versionDate != string.Empty)
                    {
                        // Parsing uses the current culture, so the same stored text can give
                        // different dates or fail on machines with different regional settings.
                        version = Convert.ToDateTime(versionDate);
                    }
                }
                catch (Exception e)
                {
                    // A parse failure is logged and swallowed; the caller still gets the current
                    // time.
                    KitLogger.GetErrorLogger().Error(string.Empty, e);
                }
                return version;
            }
        }

        /// <summary>
        /// This property could be used to store a default resource string.
        /// Default resource is used if there is no resource defined for a property.
        /// Use this default resource in the GetParameterResource method to set the resource of all PPIds.
        /// The resource must be in the following scheme:
        /// ResourceName|Language|Default
        /// This resource can be used for all languages that it is not defined for a specific PPID and language.
        /// So it is possible to state a resource with wordings in english
        /// This resource is only used for designer property grids e.g. FDT is using this resource and showing a english wording
        /// for all languages that are not defined. But user interfaces in DTM of course can read all desired languages with their individual resource
        /// entries.
        /// </summary>
        public static string DefaultResource
        {
            get
            {
                // Follows the ResourceName|Language|Default scheme described above, with the
                // trailing default part left empty.
                return "DRASATOR.DTMLib|Resource|";
            }
        }

        /// <summary>
        /// Flash DTM directory
        /// </summary>
        public static string FlashDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "Flash");
            }
        }

        /// <summary>
        /// Path for manual of Flash
        /// </summary>
        /// <param name="localization">current language</param>
        /// <returns>path to manual</returns>
        public static string GetManual(ILocalizationManager localization)
        {
            // The file name uses the full culture name, e.g. "de-DE" gives "Manual-de-DE.pdf"; no
            // check is made that the file exists, and a null localization manager throws.
            return Path.Combine(DataDirectory, "Manual-" + localization.CurrentCulture.Name + ".pdf");
        }

        /// <summary>
        /// DRASATOR logo ICON
        /// </summary>
        public static string DRASATORLogoIconFile
        {
            get
            {
                // Points at the same "logo.ico" as DRASATORLogoPath; changing one without the other
                // makes the two differ.
                return Path.Combine(DataDirectory, "logo.ico");
            }
        }

        /// <summary>
        /// Style sheet for printing
        /// </summary>
        public static string XSLPrintStyleFile
        {
            get
            {
                return Path.Combine(DataDirectory, "DTMPrintStyle.xsl");
            }
        }

        /// <summary>
        /// Information about firmware flash.
        /// </summary>
        public static DTMFirmware FirmwareInformation
        {
            get
            {
                // A new instance is created on each access, so callers never share or mutate one
                // object through this property.
                return new DTMFirmwareStandard(16252928L, false, true, 16711679u);
            }
        }
        /// <summary>
        /// Text to display in the device picture page.
        /// It is strongly recommended that the text contains
        /// the version of the used generator to create the DTM. 
        /// </summary>
        public static string DeviceTypeInfoText
        {
            get
            {
                //Get Version of DTM Generator
                string genVer = Config.Registry.GetString("FDT", "GeneratorVersionPumpDrive2");
                // If the registry value is missing, the text ends with an empty version, e.g. "DTM
                // was generated with DTM Generator ."
                return String.Format("DTM was generated with DTM Generator {0}.", genVer);
            }
        }
    }
}
