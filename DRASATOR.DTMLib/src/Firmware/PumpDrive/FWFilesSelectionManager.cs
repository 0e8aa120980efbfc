/*
 * Selects the firmware file set for a pump drive from semicolon-separated versions files stored
 * inside firmware zip files. The zip files are sorted once at construction, highest first. Every
 * search walks them in that order, re-reads each zip's versions file from disk, and stops at the
 * first zip that yields a match. Each parsed line pairs a firmware file entry with up to four
 * scaled motor parameters. Lookups match by software and binfile versions taken from file names,
 * by motor parameters, or by both. Each load overwrites the column-layout flag and the default
 * entry, so both reflect the last file read, including one read during a search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
    public class FWFilesSelectionManager
    {
        /// <summary>
        /// Column order of a versions file line; each member's numeric value is its index in a full
        /// 30-column line. Lines with any other column count lack the ParameterIdCurrent/Current
        /// pair, and GetColumnValueString shifts the later columns down by two.
        /// </summary>
        enum VersionsFileColumn
        {
            ParameterIdRotationSpeed,
            RotationSpeed,
            ParameterIdCosPi,
            CosPi,
            ParameterIdCapacity,
            Capacity,
            ParameterIdCurrent,
            Current,
            Hersteller,
            Polzahl,
            AntriebFirmware,
            AntriebParameter,
            BedienteilBasicFirmware,
            BedienteilBasicParameter,
            BedienteilBasicHilfe,
            BedienteilBasicEinheiten,
            BedienteilAdvancedFirmware,
            BedienteilAdvancedParameter,
            BedienteilAdvancedHilfe,
            BedienteilAdvancedEinheiten,
            LONFirmware,
            LONParameter,
            BedienteilBasicHilfeLON,
            BedienteilAdvancedHilfeLON,
            ProfibusFirmware,
            ProfibusParameter,
            BedienteilBasicHilfeProfibus,
            BedienteilAdvancedHilfeProfibus,
            DoppelPumpenModulFirmware,
            DoppelPumpenModulParameter
        }

        /// <summary>
        /// Name of the versions file that LoadFWFilesInformationFromZip looks up inside each zip
        /// file.
        /// </summary>
        private readonly string mVersionsTextFileShortName;

        /// <summary>
        /// Scale for motor parameter index 0 to 3, multiplied into the parsed value to get the
        /// integer RawValue; for example a CosPi of 0.85 at index 1 becomes 85, and a Current of
        /// 12.3 at index 3 becomes 123.
        /// </summary>
        private double[] mMotorParameterFactors = new double[] { 1, 100, 100, 10 };
        private const int mMaxMotorParametersCount = 4;

        /// <summary>
        /// Zip files in descending sort order; searches stop at the first one with a match, so
        /// earlier elements take precedence.
        /// </summary>
        private readonly List<FirmwareZipfile> mZipfiles;

        /// <summary>
        /// True when the first line of the last loaded versions file had exactly 30 columns;
        /// GetColumnValueString and ExtractParameterEntry read it for every later line of that
        /// file. An empty file leaves the previous value in place.
        /// </summary>
        private bool mHasAllColumns = true;
        /// <summary>
        /// Entry from the last line starting with ';' in the most recently loaded file, or null if
        /// it had none; any load, including one made during a search, replaces it.
        /// </summary>
        private FWFilesEntry mDefaultFirmwareFilesEntry = null;

        /// <summary>
        /// Passed to MotorParameters.AreMotorParametersEqual for every motor-parameter comparison;
        /// it can only be set from outside.
        /// </summary>
        public bool CompareMotorParametersByScaledValueOnly { private get; set; }

        /// <summary>
        /// Copies the array before sorting, so the caller's array keeps its order;
        /// FirmwareZipfile's own ordering decides which zip is searched first.
        /// </summary>
        public FWFilesSelectionManager(FirmwareZipfile[] zipfiles, string versionsTextFileShortName)
        {
            mVersionsTextFileShortName = versionsTextFileShortName;
            // An empty array is rejected as well as null, so every search below walks at least one
            // zip.
            if (zipfiles == null || zipfiles.Length == 0)
            {
                throw new ArgumentNullException("zipfiles", 
                    "No zip files specified. Zip file detection is not possible. Zip files collection may not be null or empty.");
            }

            List<FirmwareZipfile> sortedZipfileList = new List<FirmwareZipfile>(zipfiles);
            // Sort gives ascending order as FirmwareZipfile defines it; the reverse puts the
            // highest first.
            sortedZipfileList.Sort();
            sortedZipfileList.Reverse();

            mZipfiles = sortedZipfileList; // latest zip file is at first element now
        }

        /// <summary>
        /// Wraps the single zip file into a one-element array and defers to the array constructor.
        /// </summary>
        public FWFilesSelectionManager(FirmwareZipfile zipfile, string versionsTextFileShortName)
            : this(new[] { zipfile }, versionsTextFileShortName)
        {
        }

        /// <summary>
        /// Parses the given versions file and returns its default entry, which is the last line
        /// starting with ';', or null if there is none; the parsed selection entries are discarded.
        /// </summary>
        public FWFilesEntry LoadFWFilesInformationAndReturnDefaultEntry(string filePathVersionsFile)
        {
            LoadFWFilesInformation(filePathVersionsFile);

            return mDefaultFirmwareFilesEntry;
        }

        /// <summary>
        /// Parses a versions file line by line into selection entries in file order. The first line
        /// fixes the column layout for the whole file and is also parsed as data like any other
        /// line. Lines beginning with ';' (empty first column, so no rotation-speed id) become the
        /// default entry instead of a selection entry. Parse errors surface as
        /// FWFilesSelectionException naming the line number, and the reader is closed in the
        /// finally block.
        /// </summary>
        public List<FWFilesSelectionEntry> LoadFWFilesInformation(string filePathVersionsFile)
        {
            var linenumber = 0;
            StreamReader sr = null;
            // Cleared first so that a file without a ';' line keeps no default left over from an
            // earlier load.
            mDefaultFirmwareFilesEntry = null;
            var result = new List<FWFilesSelectionEntry>();
            try
            {
                sr = new StreamReader(File.Open(filePathVersionsFile, FileMode.Open));
                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    ++linenumber;
                    if (linenumber == 1)
                    {
                        var columns = line.Split(';');
                        // Exactly 30 columns means the full layout; any other count is treated as
                        // the layout without the Current pair.
                        mHasAllColumns = columns.Length == 30;
                    }
                    if (line.StartsWith(";"))
                    {
                        mDefaultFirmwareFilesEntry = ExtractFirmwareFilesEntry(line, linenumber);
                    }
                    else
                    {
                        FWFilesEntry firmwareFilesEntry = ExtractFirmwareFilesEntry(line, linenumber);
                        MotorParametersEntry parameterEntry = ExtractParameterEntry(line, linenumber);
                        result.Add(new FWFilesSelectionEntry(firmwareFilesEntry, parameterEntry));
                    }
                }
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            return result;
        }

        /// <summary>
        /// Returns the first entry that GetFWFilesEntries finds for the versions, or null if
        /// nothing matches; for a drive the result is narrowed by motor parameters. The out zip is
        /// the zip the version match came from, or null.
        /// </summary>
        public FWFilesEntry GetFWFilesEntryByMotorParametersSoftwareAndBinfileVersion(
            MotorParameters motorParameters, string softwareVersion, long binfileVersion, ModuleType moduleType, HMIType hmiType,
            FieldbusModuleType fieldbusModuleType, out FirmwareZipfile zipFileWhereFwFilesEntriesFound)
        {
            if (motorParameters == null)
            {
                throw new ArgumentNullException("motorParameters");
            }
            if (string.IsNullOrEmpty(softwareVersion))
            {
                throw new ArgumentNullException("softwareVersion");
            }

            var fwFilesEntries = GetFWFilesEntries(motorParameters, softwareVersion, binfileVersion, moduleType, hmiType,
                fieldbusModuleType, out zipFileWhereFwFilesEntriesFound);
            // GetFWFilesEntries returns null instead of an empty array, so a non-null result has
            // at least one element.
            if (fwFilesEntries == null || fwFilesEntries[0] == null)
            {
                return null;
            }

            return fwFilesEntries[0];
        }

        /// <summary>
        /// Same lookup without motor parameters: with motorParameters null, GetFWFilesEntries
        /// returns every version match of the first matching zip, and the first of them is taken.
        /// </summary>
        public FWFilesEntry GetFWFilesEntryBySoftwareAndBinfileVersion(
            string softwareVersion, long binfileVersion, ModuleType moduleType, HMIType hmiType,
            FieldbusModuleType fieldbusModuleType, out FirmwareZipfile zipFileWhereFwFilesEntriesFound)
        {
            if (string.IsNullOrEmpty(softwareVersion))
            {
                throw new ArgumentNullException("softwareVersion");
            }

            var fwFilesEntries = GetFWFilesEntries(null, softwareVersion, binfileVersion, moduleType, hmiType,
                fieldbusModuleType, out zipFileWhereFwFilesEntriesFound);
            if (fwFilesEntries != null && fwFilesEntries.Length>0)
            {
                return fwFilesEntries[0];
            }

            return null;
        }

        /// <summary>
        /// Searches by motor parameters alone. With no versions given, GetFWFilesEntries walks the
        /// zips and returns the matching entries of the first zip that has any, or null.
        /// </summary>
        public FWFilesEntry[] GetFWFilesEntriesByMotorParameters(MotorParameters motorParameters)
        {
            if (motorParameters == null)
            {
                throw new ArgumentNullException("motorParameters");
            }

            FirmwareZipfile unused = null;
            return GetFWFilesEntries(motorParameters, null, null, null, null, null, out unused);
        }
        
        /// <summary>
        /// softwareVersion is not checked here. A null value sends GetFWFilesEntries to the
        /// motor-parameter-only search and ignores binfileVersion and the three types. An empty
        /// string matches by binfile version alone.
        /// </summary>
        public FWFilesEntry[] GetFWFilesEntriesByMotorParametersSoftwareAndBinfileVersion(
            MotorParameters motorParameters, string softwareVersion, long binfileVersion, ModuleType moduleType,
            HMIType hmiType, FieldbusModuleType fieldbusModuleType, out FirmwareZipfile zipFileWhereFwFilesEntriesFound)
        {
            if (motorParameters == null)
            {
                throw new ArgumentNullException("motorParameters");
            }
            return GetFWFilesEntries(motorParameters, softwareVersion, binfileVersion, moduleType, hmiType, fieldbusModuleType,
                out zipFileWhereFwFilesEntriesFound);
        }

        /// <summary>
        /// Chooses between two searches. When both versions are given, entries are matched by
        /// version in the first zip that has any and, for a drive with motor parameters, filtered
        /// by those parameters. Otherwise every zip is searched by motor parameters alone. An empty
        /// result becomes null.
        /// </summary>
        private FWFilesEntry[] GetFWFilesEntries(
            MotorParameters motorParameters, string softwareVersion, long? binfileVersion, ModuleType? moduleType, HMIType? hmiType,
            FieldbusModuleType? fieldbusModuleType, out FirmwareZipfile zipFileWhereFwFilesEntriesFound)
        {
            zipFileWhereFwFilesEntriesFound = null;
            var fwFilesEntries = new List<FWFilesEntry>();

            // The three type arguments are cast from nullable in this branch, so a caller passing
            // versions must pass all three; the public callers pass null types only together with
            // a null software version.
            if (softwareVersion != null && binfileVersion != null)
            {
                var fwFilesSelectionEntries = FindFwFilesSelectionEntriesWithinZipfiles(
                    softwareVersion, (long) binfileVersion, (ModuleType) moduleType, (HMIType) hmiType,
                    (FieldbusModuleType) fieldbusModuleType, out zipFileWhereFwFilesEntriesFound);

                // FindFwFilesSelectionEntriesWithinZipfiles returns an empty list rather than null
                // when no zip matches, so this test alone does not mean a match was found.
                if (fwFilesSelectionEntries != null)
                {
                    // For the drive (DPM200) the candidates found by version are narrowed further by motor
                    // parameters, when they are given.
                    if (moduleType == ModuleType.Drive && motorParameters != null)
                    {
                        // search for matching parameters
                        fwFilesEntries = GetFwFilesEntriesWithMatchingMotorParameters(fwFilesSelectionEntries, motorParameters);
                        // The fallback applies only when the version search found candidates; it
                        // is logged at info level, and the drive lookup then still yields a
                        // result.
                        if (fwFilesEntries.Count == 0 &&
                            fwFilesSelectionEntries.Count > 0)
                        {
                            KitLogger.GetErrorLogger()
                                .Info(string.Format("No firmware file entry for Motorparameters '{0}' found in zipfile '{1}'.", 
                                motorParameters, zipFileWhereFwFilesEntriesFound));
                            fwFilesEntries.Add(fwFilesSelectionEntries[0].FWFilesEntry); // return first entry found, even if parameters are not identical
                        }
                    }
                    else if (fwFilesSelectionEntries.Count > 0)
                    {
                        // For other modules, or a drive searched without motor parameters, every
                        // version match is returned without looking at motor parameters.
                        return ExtractFwFilesEntries(fwFilesSelectionEntries).ToArray();
                    }
                }
            }
            else
            {
                // Zips are tried in descending order; the first zip with any motor-parameter match
                // wins, and later zips are not read.
                foreach (FirmwareZipfile zipfile in mZipfiles)
                {
                    // The loop runs at least once because the constructor rejects an empty zip
                    // list, so a null motorParameters throws before any later file is read.
                    if (motorParameters == null)
                    {
                        throw new ArgumentNullException("motorParameters");
                    }

                    List<FWFilesSelectionEntry> fwFilesSelectionEntries =
                        LoadFWFilesInformationFromZip(zipfile);

                    fwFilesEntries = GetFwFilesEntriesWithMatchingMotorParameters(fwFilesSelectionEntries,
                        motorParameters);

                    if (fwFilesEntries.Count > 0)
                    {
                        zipFileWhereFwFilesEntriesFound = zipfile;
                        break;
                    }
                }
                if (fwFilesEntries.Count == 0)
                {
                    LogMotorParameterNotFoundInfo(motorParameters);
                }
            }

            if (fwFilesEntries.Count == 0)
            {
                return null;
            }

            return fwFilesEntries.ToArray();
        }

        /// <summary>
        /// Writes the searched motor parameters to the error logger at info level as repeated
        /// 'id;scaledValue;' pairs; a null collection logs an empty list.
        /// </summary>
        private static void LogMotorParameterNotFoundInfo(MotorParameters motorParameters)
        {
            var logString = "";
            if (motorParameters != null && motorParameters.MotorParameterCollection != null)
            {
                foreach (MotorParameter motorParameter in motorParameters.MotorParameterCollection)
                {
                    logString = logString + motorParameter.InternalId + ";" + motorParameter.ScaledValue + ";";
                }
            }
            KitLogger.GetErrorLogger().Info(string.Format("Couldn't find the firmware files entry in 'versions.txt' matches the motor identification '{0}'",
                logString));
        }

        /// <summary>
        /// Keeps the file order of the selection entries and returns each entry whose parameter
        /// collection equals the searched one under the current comparison mode; an empty list
        /// means no match.
        /// </summary>
        private List<FWFilesEntry> GetFwFilesEntriesWithMatchingMotorParameters(
            List<FWFilesSelectionEntry> fwFilesSelectionEntries, MotorParameters motorParameters)
        {
            List<FWFilesEntry> fwFilesEntries = new List<FWFilesEntry>();

            foreach (FWFilesSelectionEntry fwFilesSelectionEntry in fwFilesSelectionEntries)
            {
                MotorParametersEntry motorParametersEntry = fwFilesSelectionEntry.MotorParametersEntry;
                if (MotorParameters.AreMotorParametersEqual(motorParameters.MotorParameterCollection,
                    motorParametersEntry.MotorParameterCollection, CompareMotorParametersByScaledValueOnly))
                {
                    fwFilesEntries.Add(fwFilesSelectionEntry.FWFilesEntry);
                }
            }

            return fwFilesEntries;
        }

        /// <summary>
        /// Returns just the firmware file entries, in the same order.
        /// </summary>
        private List<FWFilesEntry> ExtractFwFilesEntries(
            List<FWFilesSelectionEntry> fwFilesSelectionEntries)
        {
            List<FWFilesEntry> fwFilesEntries = new List<FWFilesEntry>();

            foreach (FWFilesSelectionEntry fwFilesSelectionEntry in fwFilesSelectionEntries)
            {
                fwFilesEntries.Add(fwFilesSelectionEntry.FWFilesEntry);
            }

            return fwFilesEntries;
        }

        /// <summary>
        /// Compares, with case, the six-character version cut from the file names, unlike
        /// IsSoftwareVersionInEntry, which compares the whole firmware file name without its
        /// extension and ignores case. A null or empty version gives false.
        /// </summary>
        private bool MatchSoftwareVersion(string softwareVersion, FWFilesEntry fwFilesEntry)
        {
            if (softwareVersion != null && softwareVersion.Length > 0)
            {
                string advancedHmiVersion = GetSoftwareVersion(fwFilesEntry.AdvancedHMIFirmwareFile);
                string basicHmiVersion = GetSoftwareVersion(fwFilesEntry.BasicHMIFirmwareFile);
                string dpmVersion = GetSoftwareVersion(fwFilesEntry.DpmFirmwareFile);

                // Matches if the version equals that of the advanced HMI, basic HMI or DPM
                // firmware file of the entry; each file name given must be at least six
                // characters long.
                if (softwareVersion.Equals(advancedHmiVersion)
                    || softwareVersion.Equals(basicHmiVersion)
                    || softwareVersion.Equals(dpmVersion))
                {
                    return true;
                }
            }

            return false;
        }

        private string GetSoftwareVersion(string hmiFilename)
        {
            // An empty column names no file and so has no software version.
            if (hmiFilename.Length == 0)
            {
                return string.Empty;
            }
            // Example: 'HMI_A01234.hex' has its last dot at index 10, so Substring(4, 6) gives
            // 'A01234'.
            int extensionStartIndex = hmiFilename.LastIndexOf('.');
            if(extensionStartIndex == -1)
            {
                // The software version is the six characters just before the extension, or the
                // last six characters if there is no extension. Other names shorter than six
                // characters make Substring throw.
                return hmiFilename.Substring(hmiFilename.Length-6, 6);
            }
            else
            {
                // A dot before index 6 makes the start index negative, and Substring throws.
                return hmiFilename.Substring(extensionStartIndex - 6, 6);
            }
        }

        /// <summary>
        /// Reads each zip's versions file in order until an entry matches through
        /// MatchSoftwareVersion. A zip without the versions file makes
        /// LoadFWFilesInformationFromZip throw before later zips are tried.
        /// </summary>
        public bool ContainsSoftwareVersion(string softwareVersion)
        {
            foreach (FirmwareZipfile zipfile in mZipfiles)
            {
                List<FWFilesSelectionEntry> fwFilesSelectionEntries = LoadFWFilesInformationFromZip(zipfile);

                foreach (FWFilesSelectionEntry fwFilesSelectionEntry in fwFilesSelectionEntries)
                {
                    if (MatchSoftwareVersion(softwareVersion, fwFilesSelectionEntry.FWFilesEntry))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads up to four id/value pairs from columns 0 to 7 into motor parameters, skipping
        /// pairs whose id column is empty. ParameterIndex is the pair number, which also selects
        /// the factor. The parse depends on mHasAllColumns having been set from the file's first
        /// line.
        /// </summary>
        private MotorParametersEntry ExtractParameterEntry(string line,
            int linenumber)
        {
            try
            {
                List<MotorParameter> motorParameters = new List<MotorParameter>();

                string[] columns = line.Split(';');

                for (uint i = 0; i < 4 * 2; i = i + 2)
                {
                    // In the short layout, columns 6 and 7 already hold Hersteller and Polzahl, so
                    // the Current pair is not read.
                    if (i >= 6 && mHasAllColumns == false)
                    {
                        break;
                    }

                    if (string.IsNullOrEmpty(columns[i]) == false)
                    {
                        // Convert.ToInt32 uses the current culture; a non-numeric id throws and is
                        // rewrapped below with the line number.
                        int parameterId = Convert.ToInt32(columns[i]);
                        double convertedParameterValue = 0;

                        string convertedParameterValueString = columns[i + 1];
                        if (string.IsNullOrEmpty(convertedParameterValueString) == false)
                        { 
                            // Both ',' and '.' become the current culture's decimal separator, so
                            // '0,85' and '0.85' both read as 0.85; an empty value column leaves 0.
                            convertedParameterValueString = convertedParameterValueString
                                .Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                            convertedParameterValueString = convertedParameterValueString
                                .Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                            convertedParameterValue = Convert.ToDouble(convertedParameterValueString);
                        }
                        uint parameterIndex = i / 2;
                        double factor = mMotorParameterFactors[parameterIndex];
                        // Convert.ToInt64 rounds to the nearest integer, with halves going to
                        // even, so a scaled value such as 12.3 times 10 lands on 123 even when the
                        // product is not exact.
                        Int64 rawValueLong = Convert.ToInt64(convertedParameterValue * factor);
                        MotorParameter motorParameter = new MotorParameter()
                        {
                            InternalId = parameterId,
                            RawValue = rawValueLong,
                            Factor = factor,
                            ParameterIndex = parameterIndex
                        };
                        motorParameters.Add(motorParameter);
                    }
                }

                return new MotorParametersEntry(motorParameters);
            }
            catch (Exception e)
            {
                throw new FWFilesSelectionException(
                    string.Format("Couldn't extract firmware files information in line '{0}'.", linenumber), e);
            }
        }

        /// <summary>
        /// Builds the firmware file entry from the file-name columns after the motor parameters.
        /// Each column is read through GetColumnValueString, so both layouts map to the same
        /// fields. The Polzahl column is not read. Any index or conversion error is rewrapped with
        /// the line number.
        /// </summary>
        private FWFilesEntry ExtractFirmwareFilesEntry(string line, int linenumber)
        {
            try
            {
                string[] columns = line.Split(';');

                FWFilesEntry fwFilesEntry = new FWFilesEntry(hasFieldbusColumns: true)
                {
                    Manufacturer = GetColumnValueString(columns, VersionsFileColumn.Hersteller),
                    DriveFirmwareFile = GetColumnValueString(columns, VersionsFileColumn.AntriebFirmware),
                    DriveParameterFile = GetColumnValueString(columns, VersionsFileColumn.AntriebParameter),
                    BasicHMIFirmwareFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilBasicFirmware),
                    BasicHMIParameterFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilBasicParameter),
                    BasicHMIHelpFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilBasicHilfe),
                    BasicHMIUnitFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilBasicEinheiten),
                    AdvancedHMIFirmwareFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilAdvancedFirmware),
                    AdvancedHMIParameterFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilAdvancedParameter),
                    AdvancedHMIHelpFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilAdvancedHilfe),
                    AdvancedHMIUnitFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilAdvancedEinheiten),
                    LONFirmwareFile = GetColumnValueString(columns, VersionsFileColumn.LONFirmware),
                    LONParameterFile = GetColumnValueString(columns, VersionsFileColumn.LONParameter),
                    AdvancedHMILONHelpFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilAdvancedHilfeLON),
                    BasicHMILONHelpFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilBasicHilfeLON),
                    ProfibusFirmwareFile = GetColumnValueString(columns, VersionsFileColumn.ProfibusFirmware),
                    ProfibusParameterFile = GetColumnValueString(columns, VersionsFileColumn.ProfibusParameter),
                    AdvancedHMIProfibusHelpFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilAdvancedHilfeProfibus),
                    BasicHMIProfibusHelpFile = GetColumnValueString(columns, VersionsFileColumn.BedienteilBasicHilfeProfibus),
                    DpmFirmwareFile = GetColumnValueString(columns, VersionsFileColumn.DoppelPumpenModulFirmware),
                    DpmParameterFile = GetColumnValueString(columns, VersionsFileColumn.DoppelPumpenModulParameter)
                };   
                return fwFilesEntry;
            }
            catch (Exception e)
            {
                throw new FWFilesSelectionException(
                    string.Format("Couldn't extract parameter information in line '{0}'.", linenumber), e);
            }
        }

        /// <summary>
        /// Maps a column to its index in the current layout. In the short layout every column after
        /// Capacity sits two places earlier: Hersteller (8) is read from index 6 and
        /// DoppelPumpenModulParameter (29) from index 27. A line with too few columns throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string GetColumnValueString(string[] columns, VersionsFileColumn versionFileColumn)
        {
            if (mHasAllColumns == false && (int)versionFileColumn > (int)VersionsFileColumn.Capacity)
            {
                return columns[(int) versionFileColumn - 2];
            }
            return columns[(int)versionFileColumn];
        }

        /// <summary>
        /// Parses the column with Convert.ToInt32 under the current culture; an empty column throws
        /// FormatException.
        /// </summary>
        private int GetColumnValueInt(string[] columns, VersionsFileColumn versionFileColumn)
        {
            return Convert.ToInt32(GetColumnValueString(columns, versionFileColumn));
        }

        /// <summary>
        /// Applies the same ',' and '.' normalization as ExtractParameterEntry before parsing with
        /// the current culture.
        /// </summary>
        private double GetColumnValueDouble(string[] columns, VersionsFileColumn versionFileColumn)
        {
            return Convert.ToDouble(GetColumnValueString(columns, versionFileColumn)
                .Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                .Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));
        }

        /// <summary>
        /// Returns the parameter layout of the first entry matching both versions: the ids, indexes
        /// and factors of its motor parameters, without their RawValue. No match gives an empty
        /// MotorParameters. Errors are logged and rethrown.
        /// </summary>
        public MotorParameters GetMotorParameters(string softwareVersion, long? binfileVersion, ModuleType moduleType,
            HMIType hmiType, FieldbusModuleType fieldbusModulType)
        {
            if (string.IsNullOrEmpty(softwareVersion))
            {
                throw new ArgumentNullException("softwareVersion");
            }
            if (binfileVersion == null)
            {
                throw new ArgumentNullException("binfileVersion");
            }
            // A binfile version of -1 is refused before any zip is read.
            if (binfileVersion == new long?(-1L))
            {
                throw new ArgumentException("binfileVersion can not be -1");
            }
            var motorParameters = new MotorParameters();

            try
            {
                FWFilesSelectionEntry fwFilesSelectionEntry = null;

                fwFilesSelectionEntry = FindFwFilesSelectionEntryWithinZipfiles(
                    softwareVersion, (long) binfileVersion, moduleType, hmiType, fieldbusModulType);

                if (fwFilesSelectionEntry != null)
                {
                    foreach (var motorParameter in fwFilesSelectionEntry.MotorParametersEntry.MotorParameterCollection)
                    {
                    var motorParameterCopy = new MotorParameter()
                    {
                        InternalId = motorParameter.InternalId,
                        ParameterIndex = motorParameter.ParameterIndex,
                        Factor = motorParameter.Factor
                    };
                    motorParameters.MotorParameterCollection.Add(motorParameterCopy);
                    }
                }
            }
            catch (Exception e)
            {
                var logErrorMessage =
                    string.Format("Error on trying to get motor parameters for software version={0} and bin file version={1}",
                    softwareVersion, binfileVersion);
                KitLogger.GetErrorLogger().Error(logErrorMessage, e);
                throw;
            }

            return motorParameters;
        }

        /// <summary>
        /// Overload for callers that do not need to know which zip matched.
        /// </summary>
        private FWFilesSelectionEntry FindFwFilesSelectionEntryWithinZipfiles(
            string softwareVersion, long binfileVersion, ModuleType moduleType, HMIType hmiType,
            FieldbusModuleType fieldbusModulType)
        {
            FirmwareZipfile unused = null;
            return FindFwFilesSelectionEntryWithinZipfiles(
                softwareVersion, binfileVersion, moduleType, hmiType, fieldbusModulType, out unused);
        }

        /// <summary>
        /// Returns the first matching entry, in file order, from the first zip that has any match,
        /// or null.
        /// </summary>
        private FWFilesSelectionEntry FindFwFilesSelectionEntryWithinZipfiles(
            string softwareVersion, long binfileVersion, ModuleType moduleType, HMIType hmiType,
            FieldbusModuleType fieldbusModulType, out FirmwareZipfile firmwareZipfileWhereSoftwareAndBinfileVersionFound)
        {
            var fwFilesSelectionEntries = FindFwFilesSelectionEntriesWithinZipfiles(
                softwareVersion, binfileVersion, moduleType, hmiType, fieldbusModulType,
                out firmwareZipfileWhereSoftwareAndBinfileVersionFound);

            if (fwFilesSelectionEntries != null && fwFilesSelectionEntries.Count > 0)
            {
                return fwFilesSelectionEntries[0];
            }

            return null;
        }

        /// <summary>
        /// Walks the zips in order, parsing each versions file, and returns all matches from the
        /// first zip that has any, setting the out zip to it. With a non-empty software version an
        /// entry must match both versions for the given module, HMI and fieldbus type; otherwise
        /// only the binfile version is checked. If no zip matches, the out zip stays null and the
        /// empty list from the last zip is returned.
        /// </summary>
        private List<FWFilesSelectionEntry> FindFwFilesSelectionEntriesWithinZipfiles(
            string softwareVersion, long binfileVersion, ModuleType moduleType, HMIType hmiType,
            FieldbusModuleType fieldbusModulType, out FirmwareZipfile firmwareZipfileWhereSoftwareAndBinfileVersionFound)
        {
            firmwareZipfileWhereSoftwareAndBinfileVersionFound = null;
            List<FWFilesSelectionEntry> matchingFwFilesSelectionEntries = null;
            foreach (FirmwareZipfile zipfile in mZipfiles)
            {
                List<FWFilesSelectionEntry> fwFilesSelectionEntries = LoadFWFilesInformationFromZip(zipfile);

                if (string.IsNullOrEmpty(softwareVersion) == false)
                {
                    matchingFwFilesSelectionEntries = fwFilesSelectionEntries.FindAll(
                        fwFilesSelectionEntry => IsSoftwareVersionInEntry(fwFilesSelectionEntry, softwareVersion,
                            moduleType, hmiType, fieldbusModulType)
                        && IsBinfileVersionInEntry(fwFilesSelectionEntry, binfileVersion, moduleType, hmiType,
                            fieldbusModulType));
                }
                else
                {
                    matchingFwFilesSelectionEntries = fwFilesSelectionEntries.FindAll(
                        fwFilesSelectionEntry => IsBinfileVersionInEntry(fwFilesSelectionEntry, binfileVersion,
                            moduleType, hmiType, fieldbusModulType));
                }
                if (matchingFwFilesSelectionEntries != null && matchingFwFilesSelectionEntries.Count > 0)
                {
                    firmwareZipfileWhereSoftwareAndBinfileVersionFound = zipfile;
                    break;
                }
            }

            return matchingFwFilesSelectionEntries;
        }

        /// <summary>
        /// Throws FWFilesSelectionException naming the zip version when the versions file is
        /// missing. Otherwise it parses the file at the FileInfo's full path, which also replaces
        /// the default entry and the layout flag.
        /// </summary>
        private List<FWFilesSelectionEntry> LoadFWFilesInformationFromZip(FirmwareZipfile zipfile)
        {
            if (zipfile.ContainsFile(mVersionsTextFileShortName) == false)
            {
                throw new FWFilesSelectionException(
                    string.Format("Versionsfile '{0}' doesn't exist in zip file. Zip file version={1}.",
                    mVersionsTextFileShortName, zipfile.Version));
            }
            FileInfo fileInfo = zipfile.GetFile(mVersionsTextFileShortName);
            return LoadFWFilesInformation(fileInfo.FullName);
        }

        /// <summary>
        /// Compares the selected module's whole firmware file name, minus its extension, with the
        /// software version, ignoring case: 'A01234.HEX' matches 'a01234'.
        /// </summary>
        private bool IsSoftwareVersionInEntry(FWFilesSelectionEntry fwFilesSelectionEntry, string softwareVersion,
            ModuleType moduleType, HMIType hmiType, FieldbusModuleType fieldbusModulType)
        {
            return softwareVersion.ToLower() == GetSoftwareVersionFromFilesEntry(fwFilesSelectionEntry, moduleType, hmiType,
                       fieldbusModulType).ToLower();
        }

        private string GetSoftwareVersionFromFilesEntry(FWFilesSelectionEntry fwFilesSelectionEntry,
            ModuleType moduleType, HMIType hmiType, FieldbusModuleType fieldbusModulType)
        {
            return RemoveFileExtension(fwFilesSelectionEntry.FWFilesEntry.GetFile(moduleType, hmiType, fieldbusModulType, FirmwareFileType.Firmware));
        }

        /// <summary>
        /// Compares the decimal text of binfileVersion with the characters after the last 'v' of
        /// the DDF file name, as strings: 12 matches 'pump_v12.ddf' but not 'pump_v012.ddf'.
        /// </summary>
        private bool IsBinfileVersionInEntry(FWFilesSelectionEntry fwFilesSelectionEntry, long binfileVersion,
            ModuleType moduleType, HMIType hmiType, FieldbusModuleType fieldbusModulType)
        {
            return Convert.ToString(binfileVersion) ==
                   GetBinfileVersion(fwFilesSelectionEntry.FWFilesEntry.GetFile(moduleType, hmiType, fieldbusModulType, FirmwareFileType.Ddf));
        }

        /// <summary>
        /// Walks backward from just before the last dot, or from the end if there is none, and
        /// collects characters until a lowercase 'v'. Example: 'pump_v305.ddf' has its dot at index
        /// 9, so indexes 8, 7 and 6 give '305', and index 5 is the 'v'. Without any 'v' the whole
        /// name before the extension is returned; an uppercase 'V' does not stop the walk, and an
        /// empty name gives an empty string.
        /// </summary>
        public static string GetBinfileVersion(string ddfFileName)
        {
            string result = string.Empty;
            int extensionStartIndex = ddfFileName.LastIndexOf('.');
            int testIndex = ddfFileName.Length - 1;
            if (extensionStartIndex != -1)
            {
                testIndex = extensionStartIndex - 1;
            }
            while (testIndex >= 0)
            {
                string testChar = ddfFileName.Substring(testIndex, 1);
                if (testChar == "v")
                {
                    break;
                }
                result = result.Insert(0, ddfFileName.Substring(testIndex, 1));
                testIndex--;
            }
            return result;
        }

        /// <summary>
        /// Cuts at the last dot only, so 'a.b.hex' gives 'a.b'; a name without a dot is returned
        /// unchanged.
        /// </summary>
        public static string RemoveFileExtension(string softwareVersion)
        {
            int extensionStartIndex = softwareVersion.LastIndexOf('.');
            if (extensionStartIndex == -1)
            {
                return softwareVersion;
            }
            return softwareVersion.Remove(extensionStartIndex);
        }

        /// <summary>
        /// Matches by binfile version alone, because a null software version skips the software
        /// check, and returns the first entry of the first matching zip, or null.
        /// </summary>
        public FWFilesEntry GetFWFilesEntryByBinfileVersion(long binfileVersion, ModuleType moduleType, HMIType hmiType,
            FieldbusModuleType fieldbusModuleType, out FirmwareZipfile zipFileWhereFwFilesEntriesFound)
        {
            var fwFilesSelectionEntry = FindFwFilesSelectionEntryWithinZipfiles(null, binfileVersion,
                moduleType, hmiType, fieldbusModuleType, out zipFileWhereFwFilesEntriesFound);

            if (fwFilesSelectionEntry != null)
            {
                return fwFilesSelectionEntry.FWFilesEntry;
            }

            return null;
        }
    }
}
