/*
 * A firmware workstep that downloads a binary file through FirmwareManager: a unit, help or
 * parameter binary, chosen by the workstep id. It also decides whether the file is newer, older or
 * the same as what the device reports, along one of three routes. LevelControl devices, and the CC
 * device with pump-drive insourcing, compare a parameter-file version with the device table's
 * parameter set. Unit and help steps take their state from the worksteps 0x80 and 0x40. Every
 * other step compares a number in the file name with the device table's BinfileVersion. Download
 * exceptions go to the workflow as information and yield false.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DRASATOR.CommDTM.OCX.FirmwareControls;
using DRASATOR.CommDTM.PumpControl.Firmware;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.CommDTM.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.IDTMLib.Firmware;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.Firmware.Worksteps
{
    public class WorkstepBinary : WorkstepUpdateWithFile
	{
        public WorkstepBinary(ILocalizationManager localization, Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, Channel channel,
                              SerialNumber serialNumber, int busId, string description, string filterExtension)
            : base(localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description, filterExtension)
		{
            
		}

        /// <summary>
        /// Only the standard-HMI comparison reads this. If it is unset or missing on disk, that
        /// route reports FileIsOlder.
        /// </summary>
        private FileInfo mDeviceDescriptionFile;

        public FileInfo DeviceDescriptionFile
        {
            get { return mDeviceDescriptionFile; }
            set { mDeviceDescriptionFile = value; }
        }

        private bool mDoReset;

        public bool DoReset
        {
            get { return mDoReset; }
            set { mDoReset = value; }
        }

		protected override bool OnExecute()
		{
		    try
		    {
		        // 16 (0x10) is the unit binary and 32 (0x20) is the help binary; any other id
		        // downloads a parameter binary.
		        switch (WorkstepID)
		        {
		            case 16:
		                return FirmwareManager.StartDownloadBinary(BinaryFileType.Unit, BusId, SerialNumber, Description, Filename, DeviceId, false, FirmwareVersion);
		            case 32:
		                return FirmwareManager.StartDownloadBinary(BinaryFileType.Help, BusId, SerialNumber, Description, Filename, DeviceId, false, FirmwareVersion);
		            default:
		                // Only the Parameter download passes DoReset; the other two always pass false.
		                return FirmwareManager.StartDownloadBinary(BinaryFileType.Parameter, BusId, SerialNumber, Description, Filename, DeviceId, DoReset, FirmwareVersion);
		        }
		    }
		    catch (Exception ex)
		    {
		        // The exception message goes to the workflow with the flag true, and the step
		        // reports failure.
		        mWorkflow.OnInformation(ex.Message, true);
		    }
		    return false;
		}

		protected override UpToDateState OnGetFileUpToDateState(out string fileversion)
		{
			// Stays empty unless a comparison route fills it.
			fileversion = "";

		    DeviceFamily deviceType = FirmwareManager.GetDeviceFamily(DeviceTable);
            bool pdCommOverCc = FirmwareManager.IsPumpDriveInsourcing(DeviceTable);
            // Bus id 247 marks the CC device here; with pump-drive insourcing it is compared like
            // a LevelControl device.
            bool isCC = BusId == 247;

            if (deviceType == DeviceFamily.LevelControl || (pdCommOverCc && isCC))
                return GetFileUpToDateStateStandardHmi(Filename, out fileversion);

		    // Unit and help binaries (0x10, 0x20) are not versioned by themselves: they
		    // count as up to date only if the steps 0x80 and 0x40 both are. If either step is
		    // missing, they count as older.
		    if (0x20 == WorkstepID || 0x10 == WorkstepID)
            {
                // SearchWorkstep's result is null here when the step is absent or is not a
                // WorkstepUpdateWithFile.
                var workStepFirmwarePm = mWorkflow.RootWorkstep.SearchWorkstep(0x80) as WorkstepUpdateWithFile;
                var workStepFirmwareHmi = mWorkflow.RootWorkstep.SearchWorkstep(0x40) as WorkstepUpdateWithFile;

                if (workStepFirmwarePm != null && workStepFirmwareHmi != null)
                {
                    if (workStepFirmwarePm.UpToDateState == UpToDateState.FileIsUpToDate &&
                        workStepFirmwareHmi.UpToDateState == UpToDateState.FileIsUpToDate)
                    {
                        return UpToDateState.FileIsUpToDate;
                    }
                    else
                    {
                        return UpToDateState.FileIsOlder;
                    }
                }
                return UpToDateState.FileIsOlder;
            }

            return GetFileUpToDateStateInternal(Filename, out fileversion);
        }

        protected override string WorkstepDescription
        {
            get
            {
                return "[Firmware Update, Workstep Binary] ";
            }
        }

        protected override string CompareOperationDescription
        {
            get
            {
                return "binary";
            }
        }

        /// <summary>
        /// Without a device table entry for BusId, the result is FileIsOlder and fileversion stays
        /// empty. Example: a file version of 12 against an entry of 10 gives FileIsNewer. A file
        /// name without a readable version gives -1, which is older than any non-negative entry.
        /// </summary>
        private UpToDateState GetFileUpToDateStateInternal(string filename, out string fileversion)
        {
            fileversion = "";
            var upToDateState = UpToDateState.FileIsOlder;

            LogFileIsUpToDateFileToCheck(filename);

            DeviceTableEntry entry = DeviceTable.GetDeviceTableEntryByCanId(BusId);
            if (entry != null)
            {
                long version = GetBinFileVersion(filename);
                fileversion = version.ToString(CultureInfo.InvariantCulture);

                LogFileIsUpToDateComparisonVersions(version.ToString(fileversion), entry.BinfileVersion.ToString());

                if (entry.BinfileVersion == version)
                {
                    upToDateState = UpToDateState.FileIsUpToDate;
                }
                else if (version > entry.BinfileVersion)
                {
                    upToDateState = UpToDateState.FileIsNewer;
                }
                else
                {
                    upToDateState = UpToDateState.FileIsOlder;
                }
            }

            LogFileIsUpToDateResult(upToDateState);

            return upToDateState;
        }

        /// <summary>
        /// All three must hold for a comparison to run: the description file exists, the parameter
        /// file info is valid, and the bus id has an HMI device table entry. Otherwise, or when
        /// parsing a version throws, the exception is logged and the result stays FileIsOlder.
        /// </summary>
        private UpToDateState GetFileUpToDateStateStandardHmi(string filename, out string fileversion)
        {
            fileversion = "";
            UpToDateState upToDateState = UpToDateState.FileIsOlder;

            LogFileIsUpToDateFileToCheck(filename);

            if (DeviceDescriptionFile != null && DeviceDescriptionFile.Exists)
            {
                ParameterfileInfo info = FirmwareConfigurationFiles.GetParameterFileInfo(filename, DeviceDescriptionFile.FullName, null);
                if (info.Valid)
                {
                    DeviceTableEntryHmi entry = DeviceTable.GetDeviceTableEntryByCanId(BusId) as DeviceTableEntryHmi;

                    if (entry != null)
                    {
                        try
                        {
                            const int minmajorparmetersetdigits = 4;
                            // The device's parameter set is padded so its minor part has at least
                            // four digits before it is compared as a Version. Example: "1.2"
                            // becomes "1.2000", which is major 1, minor 2000.
                            Version deviceVersion = new Version(GetNormalizedParameterSet(entry.ParameterSet, minmajorparmetersetdigits));
                            Version fileVersion = new Version(info.Version);
                            fileversion = fileVersion.ToString();

                            LogFileIsUpToDateComparisonVersions(fileVersion.ToString(), deviceVersion.ToString());

                            if (fileVersion == deviceVersion)
                            {
                                upToDateState = UpToDateState.FileIsUpToDate;
                            }
                            else if (fileVersion > deviceVersion)
                            {
                                upToDateState = UpToDateState.FileIsNewer;
                            }
                            else
                            {
                                upToDateState = UpToDateState.FileIsOlder;
                            }
                        }
                        catch (Exception ex)
                        {
                            mKitErrorLogger.Error("Check binary files are up-to-date failed", ex);
                        }
                    }
                }
            }

            LogFileIsUpToDateResult(upToDateState);

            return upToDateState;
        }

        /// <summary>
        /// Only a value with exactly one dot is padded; "1.2.3" and "5" come back unchanged. The
        /// undotted "5" then makes the Version constructor throw, which the caller catches.
        /// </summary>
        private string GetNormalizedParameterSet(string parameterSet, int decimalPlaces)
        {
            if (parameterSet.IndexOf(".", StringComparison.Ordinal) >= 0)
            {
                string [] split = parameterSet.Split('.');
                if (split.Length == 2)
                    return string.Format("{0}.{1}", split[0], split[1].PadRight(decimalPlaces, '0'));
            }

            return parameterSet;
        }

    
        #region Public Functions
        public long GetBinFileVersion(string filename)
        {
            try
            {
                int lastindexofsuffix = filename.LastIndexOf(@"\");
                int lastindexofpoint = filename.LastIndexOf(@".");
                string fulllbinfilenmane = filename.Substring(lastindexofsuffix + 1, (lastindexofpoint - lastindexofsuffix - 1));
                int lastindesofv = fulllbinfilenmane.LastIndexOf("v");
                return Convert.ToInt64(fulllbinfilenmane.Substring(lastindesofv + 1));
            }
            catch (Exception)
            {
                return -1;
            }
        }
        #endregion
	}
}
