/*
 * Decides whether a firmware file should go to the device and starts that download.
 * OnGetFileUpToDateState chooses one of two comparisons. LevelControl devices, and the CC device
 * at bus id 247 under pump-drive insourcing, compare dotted Version values from the firmware
 * settings or the mhx file with the HMI device table entry. All other devices compare the first
 * letter and the trailing ddmmyy date of the file name with the device's software version string.
 * Both comparisons start from FileIsOlder and end by logging the result, while OnExecute hands the
 * IsHmi flag to the firmware manager.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.OCX.FirmwareControls;
using DRASATOR.CommDTM.PumpControl.Firmware;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.Firmware.Worksteps
{
    /// <summary>
    /// Downloads a firmware file to an HMI or non-HMI device and compares the file and device
    /// versions to decide whether it is needed.
    /// </summary>
    public class WorkstepFirmware : WorkstepUpdateWithFile
	{
        /// <summary>
        /// Only isHmi is kept here; every other argument goes to the base workstep.
        /// </summary>
        public WorkstepFirmware(ILocalizationManager localization, Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, Channel channel,
                              SerialNumber serialNumber, int busId, string description, string filterExtension, bool isHmi)
            : base(localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description, filterExtension)
		{
            mIsHmi = isHmi;
        }

        #region Properties
        /// <summary>
        /// OnExecute reads this field at call time, so a later change through IsHmi takes effect
        /// for the download.
        /// </summary>
        private bool mIsHmi;

        public bool IsHmi
        {
            get { return mIsHmi; }
            set { mIsHmi = value; }
        }
        #endregion

		protected override bool OnExecute()
		{
		    // A failing download is reported to the workflow through OnInformation and turns into
		    // false instead of propagating.
		    try
		    {
		        return FirmwareManager.StartDownloadFirmware(BusId, SerialNumber, Description, Filename, mIsHmi, DeviceId, FirmwareVersion);
		    }
		    catch (Exception ex)
		    {
		        mWorkflow.OnInformation(ex.Message, true);
		    }
		    return false;
		}

		protected override UpToDateState OnGetFileUpToDateState(out string fileversion)
		{
		    DeviceFamily deviceType = FirmwareManager.GetDeviceFamily(DeviceTable);
		    bool pdCommOverCc = FirmwareManager.IsPumpDriveInsourcing(DeviceTable);
		    // Bus id 247 marks the CC device here; with pump-drive insourcing it is compared the
		    // HMI way even if the family is not LevelControl.
		    bool isCC = BusId == 247;

            if (deviceType == DeviceFamily.LevelControl || (pdCommOverCc && isCC))
                return GetUpToDateStandardHmi(Filename, out fileversion);

            // Every other case compares the version encoded in the file name with the device's
            // software version string.
            return GetFileUpToDateStateReel(Filename, out fileversion);
		}

        protected override string WorkstepDescription
        {
            get
            {
                return "[Firmware Update, Workstep Firmware] ";
            }
        }

        protected override string CompareOperationDescription
        {
            get
            {
                return "firmware";
            }
        }

        /// <summary>
        /// Without a device table entry for BusId the result stays FileIsOlder and fileversion
        /// stays empty.
        /// </summary>
        private UpToDateState GetFileUpToDateStateReel(string filename, out string fileversion)
        {
            fileversion = "";
            var upToDateState = UpToDateState.FileIsOlder;

            LogFileIsUpToDateFileToCheck(filename);

            DeviceTableEntry entry = DeviceTable.GetDeviceTableEntryByCanId(BusId);
            if (entry != null)
            {
                // A device in boot-load mode always takes the file, whatever the versions are.
                if (entry.IsInBootloadMode)
                {
                    upToDateState = UpToDateState.FileIsNewer;
                }
                else
                {
                    // The file's version is its bare file name, so the name itself has to carry
                    // the type letter and the date.
                    string softwareVersionFile = GetSoftwareVersion(filename);
                    fileversion = softwareVersionFile;

                    string softwareVersionDevice = entry.SoftwareVersion;

                    LogFileIsUpToDateComparisonVersions(softwareVersionFile, softwareVersionDevice);

                    upToDateState = CompareSoftwareVersion(softwareVersionFile, softwareVersionDevice);
                }
            }

            LogFileIsUpToDateResult(upToDateState);

            return upToDateState;
        }

        /// <summary>
        /// Only versions whose first letter matches (case ignored) are compared, by the date in
        /// their last 6 characters. A type mismatch or an unreadable date gives FileIsOlder.
        /// </summary>
        public UpToDateState CompareSoftwareVersion(string softwareVersionFile, string softwareVersionDevice)
        {
            if (HasSameFirmwareType(softwareVersionFile, softwareVersionDevice))
            {
                // For example, file "A120521" against device "a010421" has the same type A, and
                // the dates are 12 May and 1 April of the same year, so the result is FileIsNewer.
                DateTime device = GetSofwareVersionDate(softwareVersionDevice);
                DateTime file = GetSofwareVersionDate(softwareVersionFile);

                // DateTime.MinValue is the failure marker; if either date is unreadable, the code
                // falls through to FileIsOlder.
                if (device != DateTime.MinValue && file != DateTime.MinValue)
                {
                    if (file == device)
                    {
                        return UpToDateState.FileIsUpToDate;
                    }
                    else if (file > device)
                    {
                        return UpToDateState.FileIsNewer;
                    }
                    else
                    {
                        return UpToDateState.FileIsOlder;
                    }
                }
            }

            return UpToDateState.FileIsOlder;
        }

        /// <summary>
        /// The last 6 characters are read as ddmmyy, e.g. "X050321" gives day 5, month 3, year 21,
        /// with the two-digit year expanded by the invariant calendar. Any failure gives DateTime.MinValue.
        /// </summary>
        private DateTime GetSofwareVersionDate(string softwareVersion)
        {
            // This is only reached after HasSameFirmwareType has seen two non-null, non-empty
            // strings, so the Length check is enough here.
            if (softwareVersion.Length >= 6)
            {
                string dateAsString = softwareVersion.Substring(softwareVersion.Length - 6);
                try
                {
                    // Non-digit text makes Convert throw, and an impossible date such as "320121"
                    // makes the DateTime constructor throw; both are swallowed.
                    int day = Convert.ToInt32(dateAsString.Substring(0, 2));
                    int month = Convert.ToInt32(dateAsString.Substring(2, 2));
                    int year = Convert.ToInt32(dateAsString.Substring(4, 2));
                    return new DateTime(CultureInfo.InvariantCulture.Calendar.ToFourDigitYear(year), month, day);
                }
                catch (Exception) { }
            }
            return DateTime.MinValue;
        }

        private bool HasSameFirmwareType(string softwareVersionFile, string softwareVersionDevice)
        {
            if (softwareVersionFile != null 
                && softwareVersionFile.Length > 0
                && softwareVersionDevice != null
                && softwareVersionDevice.Length > 0)
            {
                // Only the first character is compared after upper-casing, so "a..." and "A..."
                // count as the same firmware type.
                return softwareVersionFile[0].ToString().ToUpper().Equals(softwareVersionDevice[0].ToString().ToUpper());
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the file name without directory or extension, e.g. C:\fw\A120521.mhx gives
        /// "A120521"; on failure it returns "".
        /// </summary>
        public string GetSoftwareVersion(string filename)
        {
            try
            {
                // With no backslash the start is 0; with no dot the length becomes negative, e.g.
                // "A120521" gives -1-(-1)-1 = -1, Substring throws and "" is returned.
                int lastindexofsuffix = filename.LastIndexOf(@"\");
                int lastindexofpoint = filename.LastIndexOf(@".");
                return filename.Substring(lastindexofsuffix + 1, (lastindexofpoint - lastindexofsuffix - 1));
            }
            catch (Exception)
            {
                return "";
            }
        }

      
        /// <summary>
        /// If the file is missing or the entry is not an HMI entry, the result stays FileIsOlder
        /// and the file is not logged. An exception is logged and leaves the state reached so far.
        /// </summary>
        public UpToDateState GetUpToDateStandardHmi(string filename, out string fileversion)
        {
            fileversion = "";
            UpToDateState ersult = UpToDateState.FileIsOlder;

            try
            {
                if (File.Exists (filename))
                {
                    LogFileIsUpToDateFileToCheck(filename);

                    var entry = DeviceTable.GetDeviceTableEntryByCanId(BusId) as DeviceTableEntryHmi;
                    if (entry != null)
                    {
                        if (entry.IsInBootloadMode)
                        {
                            ersult = UpToDateState.FileIsNewer;
                        }
                        else if (IsSelectedFromOpenFileDialog == true)
                        {
                            ersult = UpToDateState.FileIsNewer;
                        }
                        else
                        {
                            // With an empty FirmwareVersion this is 0.0, so a device with any
                            // higher version makes the file count as older.
                            Version fileversionFromFile = GetFirmwareversionFile(filename, entry);
                            Version devicefirmwareversion = GetFirmwareVersionOnDevice(entry);

                            fileversion = fileversionFromFile.ToString();
                            // The device side is logged as its raw string, before normalization.
                            LogFileIsUpToDateComparisonVersions(fileversionFromFile.ToString(), entry.FirmwareVersion);

                            Version normalizedfileversion = GetNormalizedVersion(fileversionFromFile);
                            Version normalizeddevicefirmwareversion = GetNormalizedVersion(devicefirmwareversion);

                            //Equal
                            if (normalizedfileversion == normalizeddevicefirmwareversion)
                            {
                                ersult = UpToDateState.FileIsUpToDate;
                            }
                                //fileversion >= deviceversion
                            else if (normalizedfileversion >= normalizeddevicefirmwareversion)
                            {
                                // Equality is handled above, so the >= acts as > here; the last
                                // branch covers the smaller file version.
                                ersult = UpToDateState.FileIsNewer;
                            }
                            else if (normalizedfileversion < normalizeddevicefirmwareversion)
                            {
                                ersult = UpToDateState.FileIsOlder;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mKitErrorLogger.Error("Check firmware files are up-to-date failed", ex);
            }

            LogFileIsUpToDateResult(ersult);

            return ersult;
        }

        private static Version GetFirmwareVersionOnDevice(DeviceTableEntryHmi entry)
        {
            // A null or non-numeric dotted string makes the Version constructor throw, which
            // GetUpToDateStandardHmi catches and logs.
            return new Version(entry.FirmwareVersion);
        }

        private static Version GetNormalizedVersion(Version version)
        {
            int major = version.Major;
            int minor = version.Minor == -1 ? 0 : version.Minor;
            int build = version.Build == -1 ? 0 : version.Build;
            int revision = version.Revision == -1 ? 0 : version.Revision;

            return new Version(major, minor, build, revision);
        }

        /// <summary>
        /// The version comes from the firmware settings when they define one, otherwise from the
        /// file's own info. Without FirmwareVersion, or if neither source is valid, it is 0.0.
        /// </summary>
        private Version GetFirmwareversionFile(string filename, DeviceTableEntryHmi entry)
        {
            // The parameterless Version is 0.0, which is the result when no source gives a
            // version.
            var version = new Version();
            if (string.IsNullOrEmpty(FirmwareVersion) == false)
            {
                // The loader is built for the selected FirmwareVersion and looks up the settings
                // by the device type code of the entry.
                FirmwareFilesSettings settings =
                    ((FirmwareWorkflow)Workflow).CreateDeviceConfigLoader(false, FirmwareVersion).
                        LoadFirmwareFilesSettings(entry.DeviceTypeCode);
                if (settings != null && settings.IsFirmwareVersionDefined)
                {
                    version = new Version(settings.FirmwareVersion);
                }
                else
                {
                    // The mhx file's own info is read only when the settings define no firmware
                    // version, so a settings version takes priority over the file.
                    FWFileInfo fwFile = FirmwareConfigurationFiles.ReadMhxInfos(filename);
                    if (fwFile.Valid)
                    {
                        version = fwFile.VersionInfo;
                    }
                }
            }
            return version;
        }
	}
}
