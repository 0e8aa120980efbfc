#region Imports

using System;
using System.Text;
using Ixmetia.DTMKit.Engine;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using System.Collections.Generic;
using System.IO;


#endregion

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    /// <summary>
    /// Manager Class for downloading the DDF_File INC_FILE HLP_FILE of the pump drive
    /// </summary>
    public class BinaryLoadManager : IBinaryload2, IBinaryload
    {
        #region Fields

        /// <summary>
        /// Stays null when built through the kernel-only constructor; the online lookups then throw
        /// a BinaryLoadException before touching it.
        /// </summary>
        private DeviceTable mDeviceTable;
        private Kernel mKernel;

        #endregion

        #region Constructors and Destructors


        /// <summary>
        /// Constructs instance of BinaryLoadManager.
        /// </summary>
        /// <param name="deviceTable">device table instance containing the information about connected devices</param>
        /// <param name="kernel">valid instance of DTMKit kernel</param>
        public BinaryLoadManager(DeviceTable deviceTable, Kernel kernel)
        {
            if (deviceTable == null)
            {
                throw new ArgumentNullException("deviceTable", "Devicetable not defined.");
            }

            mDeviceTable = deviceTable;
            // The kernel is not checked for null here, yet every lookup logs through it, so a null
            // kernel fails at the first log call.
            mKernel = kernel;
        }

        /// <summary>
        /// Constructs instance of BinaryLoadManager if downstream devices are not available or no device table exists.
        /// e.g. offline configuration - usually only few firmware files should be available
        /// </summary>
        /// <param name="kernel">valid instance of DTMKit kernel</param>
        public BinaryLoadManager(Kernel kernel)
        {
            // Only the offline methods are usable on an instance built this way, because the
            // online ones require the device table.
            mKernel = kernel;
        }        

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets path to correct binary and ddf files from firmware zipfiles according to given userId
        /// </summary>
        /// <param name="userId">user id of sub device</param>
        /// <returns>device binary containing ddf files (binaries) of device with given userId</returns>
        /// <exception cref="BinaryLoadException">if binary loading failed</exception>
        public DeviceBinary2 GetBinaryDdfData(int userId)
        {
            // Motor parameters are checked as well as the table, since the selection below reads
            // their Valid flag, HMI type and fieldbus type.
            if (mDeviceTable == null || mDeviceTable.FirmwareMotorParameters == null)
            {
                ThrowGetBinaryDdfDataException();
            }

            DeviceTableEntrySubDevice deviceTableEntry= mDeviceTable.GetDeviceTableEntryByUserId(userId);
            if (deviceTableEntry == null)
            {
                // This helper always throws, so deviceTableEntry is never null past this point.
                ThrowExceptionNoDeviceWithUserIdFound(userId);
            }

            // Non-pump-drive entries are cast to DeviceTableEntryFieldbus inside, so any other
            // module type must arrive as that subclass.
            FieldbusModuleType fieldbusType = GetFieldbusType(deviceTableEntry);

            // HMI type is None here, which makes GetFirmwareUpdateFiles choose the drive or
            // fieldbus parameter file rather than the HMI one.
            FirmwareUpdateFiles fwUpdateFiles = GetFwUpdateFilesForConnectedSubdevice(deviceTableEntry.SoftwareVersion, deviceTableEntry.BinfileVersion, deviceTableEntry.ModuleType, HMIType.None, fieldbusType, userId);
            return CreateDeviceBinary(fwUpdateFiles, deviceTableEntry.SoftwareVersion, mDeviceTable.FirmwareMotorParameters.Valid);
        }



        /// <summary>
        /// Gets path to correct HMI binary and ddf files from firmware zipfile
        /// </summary>
        /// <returns>device binary containing ddf files (binaries) of HMI</returns>
        /// <exception cref="BinaryLoadException">if binary loading failed</exception>
        public DeviceBinary2 GetBinaryDdfDataHMI()
        {
            if (mDeviceTable == null || mDeviceTable.FirmwareMotorParameters == null)
            {
                ThrowGetBinaryDdfDataException();
            }

            // The HMI entry's BusId is passed where the sub-device path passes a user id; it is
            // used only for logging and the error text.
            FirmwareUpdateFiles fwUpdateFiles = GetFwUpdateFilesForConnectedSubdevice(mDeviceTable.HmiEntry.SoftwareVersion, mDeviceTable.HmiEntry.BinfileVersion, ModuleType.HMI, mDeviceTable.FirmwareMotorParameters.HMIType, FieldbusModuleType.NoFieldbus, mDeviceTable.HmiEntry.BusId);
            return CreateDeviceBinary(fwUpdateFiles, mDeviceTable.HmiEntry.SoftwareVersion, mDeviceTable.FirmwareMotorParameters.Valid);
        }

        private FirmwareUpdateFiles GetFwUpdateFilesForConnectedSubdevice(string softwareVersion, long binfileVersion, ModuleType moduleType, HMIType hmiType, FieldbusModuleType fieldbusModuleType, int busId)
        {
            mKernel.ErrorLogger.Info(String.Format("Trying to detect and find binary ddf files in firmware zips for connected subdevice (busId={0}) with following search parameters: softwareVersion={1}, binfileVersion={2}, moduleType={3}, hmiType={4}, fieldbusModuleType={5}", busId, softwareVersion, binfileVersion, moduleType, hmiType, fieldbusModuleType));

            // check PumpDrive instances are online connected via bus
            bool online = mDeviceTable.ProtocolType == IDTMLib.DeviceInformation.DeviceProtocolType.ReelModbus;

            // The online flag comes from the table's protocol type, so an offline table searches
            // the zip set with online set to false.
            FirmwareZipfileManager firmwareZipfileManager = new FirmwareZipfileManager(PumpDriveConfig.FirmwareDirectory, PumpDriveConfig.UnpackedFirmwareDirectory, DTMLib.DeviceTypes.DeviceFamily.PumpDrive, online, PumpDriveConfig.FirmwareZipfilePrefix);
            DTMLib.Firmware.PumpDrive.FWFilesSelectionManager selectionManager = new DTMLib.Firmware.PumpDrive.FWFilesSelectionManager(firmwareZipfileManager.ListOfZipfiles, PumpDriveConfig.FirmwareDescriptionFileShortName);

            FirmwareZipfile usedZipfile;
            // Starts as null so that every failed strategy below falls through to the default-zip
            // fallback.
            DTMLib.Firmware.PumpDrive.FWFilesEntry fwFilesEntry = null;

            // detect ddf files (binaries) for sub device
            if (moduleType == ModuleType.Drive)
            {
                // When motor parameters are valid they are the only strategy tried; a miss goes
                // straight to the fallback and the bin file version alone is not retried.
                if (mDeviceTable.FirmwareMotorParameters.Valid)
                {
                    LogMotorParameters(mDeviceTable.FirmwareMotorParameters);

                    fwFilesEntry = selectionManager.GetFWFilesEntryByMotorParametersSoftwareAndBinfileVersion(mDeviceTable.FirmwareMotorParameters, softwareVersion, binfileVersion, moduleType, hmiType, fieldbusModuleType, out usedZipfile);

                    if (fwFilesEntry == null) mKernel.ErrorLogger.Info(String.Format("Could not detect and find binary ddf files by motor parameters."));
                }
                else
                {
                    mKernel.ErrorLogger.Info(String.Format("Trying to detect and find binary ddf files by bin file version {0}.", binfileVersion));
                    fwFilesEntry = selectionManager.GetFWFilesEntryByBinfileVersion(binfileVersion, moduleType, hmiType, fieldbusModuleType, out usedZipfile);
                    if (fwFilesEntry == null) mKernel.ErrorLogger.Info(String.Format("Could not detect and find binary ddf files by bin file version {0}.", binfileVersion));
                }
            }
            else
            {
                mKernel.ErrorLogger.Info(String.Format("Trying to detect and find binary ddf files by software version {0} and bin file version {1}.", softwareVersion, binfileVersion));
                fwFilesEntry = selectionManager.GetFWFilesEntryBySoftwareAndBinfileVersion(softwareVersion, binfileVersion, moduleType, hmiType, fieldbusModuleType, out usedZipfile);
                if (fwFilesEntry == null) mKernel.ErrorLogger.Info(String.Format("Could not detect and find binary ddf files by software version {0} and bin file version {1}.", softwareVersion, binfileVersion));
            }

            // if downstream devices not found or not available - offline configuration
            if (fwFilesEntry == null)
            {
                mKernel.ErrorLogger.Info(String.Format("Trying to detect and find binary ddf files by loading default files from zip file {0}.", "xxx-0.0.0.zip"));
                // Fallback: the default entry of the 0.0.0 zip is used when no version-based match
                // was found.
                FirmwareZipfile zipfile = firmwareZipfileManager.GetReelZeroZipfile();
                if (zipfile != null)
                {
                    FileInfo fwDescriptionFile = zipfile.GetFile(PumpDriveConfig.FirmwareDescriptionFileShortName);

                    // FullName is read without a null check, so a zip lacking the description file
                    // throws here instead of reaching the BinaryLoadException below.
                    fwFilesEntry = selectionManager.LoadFWFilesInformationAndReturnDefaultEntry(fwDescriptionFile.FullName);

                    if (fwFilesEntry == null)
                    {
                        mKernel.ErrorLogger.Error(String.Format("Could not detect and find binary ddf files in zip file {0}.", "xxx-0.0.0.zip"));
                    }
                    else
                    {
                        // usedZipfile is only reassigned on success, so the file lookup later uses
                        // the zip that actually supplied the entry.
                        usedZipfile = zipfile;
                    }
                }

                // everything is hopeless - throw exception
                if (fwFilesEntry == null)
                {                    
                    mKernel.ErrorLogger.Error(String.Format("Could not detect and find binary ddf files in any zip file. This should never happen. At least in xxx-0.0.0.zip must be found the files."));
                    // Always throws, so fwFilesEntry is non-null from here on.
                    ThrowBinaryLoadExceptionForConnectedDevice(moduleType, busId, softwareVersion, binfileVersion);
                }
            }
            
            // Wrapped in a one-element array because GetFirmwareUpdateFiles only ever reads the
            // first entry.
            FirmwareUpdateFiles firmwareFiles = GetFirmwareUpdateFiles(new DTMLib.Firmware.PumpDrive.FWFilesEntry[] { fwFilesEntry }, usedZipfile, mDeviceTable.FirmwareMotorParameters, hmiType, fieldbusModuleType);

            if (firmwareFiles != null && usedZipfile != null)
            {
                mKernel.ErrorLogger.Info(String.Format("Successfully detected binary ddf files in zip file {0} for subdevice with busId={1}.", usedZipfile.Name, busId));
            }

            return firmwareFiles;
        }

        private void LogMotorParameters(DTMLib.Firmware.PumpDrive.MotorParameters firmwareMotorParameters)
        {
            string motorParameters = "Trying to find binary ddf files by motor parameters from device table. Searching with the following motor parameter ids and values:";
            foreach (DRASATOR.IDTMLib.DeviceInformation.MotorParameter motorParameter in firmwareMotorParameters.MotorParameterCollection)
            {
                // Builds one line per search, e.g. " id=3/value=1.5 id=7/value=400", so a failed
                // match can be traced from the log.
                motorParameters += " id=" + motorParameter.InternalId.ToString() + "/value=" + motorParameter.ScaledValue.ToString();
            }

            mKernel.ErrorLogger.Info(motorParameters);
        }

        /// <summary>
        /// Gets path to correct binary and ddf files from firmware zipfiles for offline HMI configuration.
        /// No connection to drive components necessary.
        /// </summary>
        /// <param name="internalHmiType">internal hmi type of connected HMI terminal</param>
        /// <param name="internalFieldbusType">internal fieldbus type of connected HMI terminal</param>
        /// <param name="hmiType">selected HMI terminal type in offline configurator</param>
        /// <param name="motorParameterCollection">motor parameter collection within device nameplate</param>
        /// <returns>device binary containing ddf files (binaries) of HMI</returns>
        /// <exception cref="BinaryLoadException">if no firmware files available or motor parameters defined in device table and zip don't match</exception>
        public DeviceBinary2 GetBinaryDdfDataHMIOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, HMIType hmiType, List<IDTMLib.DeviceInformation.MotorParameter> motorParameterCollection)
        {
            string softwareVersion = string.Empty;
            // The HMI's own fieldbus selection is passed as NoFieldbus; internalFieldbusType instead
            // travels inside the selection parameters.
            FirmwareUpdateFiles fwUpdateFiles = this.GetFwUpdateFilesOffline(internalHmiType, internalFieldbusType, motorParameterCollection, hmiType, FieldbusModuleType.NoFieldbus, ModuleType.HMI, out softwareVersion);

            // Always passes true for loadedViaMotorParameters, because offline selection is done
            // only by motor parameters.
            return this.CreateDeviceBinary(fwUpdateFiles, softwareVersion, true);
        }

        /// <summary>
        /// Gets path to correct binary and ddf files from firmware zipfiles for offline Pump Drive configuration.
        /// No connection to drive components necessary.        
        /// </summary>
        /// <param name="internalHmiType">internal hmi type</param>
        /// <param name="internalFieldbusType">internal fieldbus type</param>
        /// <param name="fieldbusType">fieldbus type on upper layer</param>
        /// <param name="motorParameterCollection">motor parameter collection within device nameplate</param>
        /// <param name="moduleType">Type of module</param>
        /// <returns>device binary containing ddf files (binaries) of the module</returns>
        public DeviceBinary2 GetBinaryDdfDataOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType,  FieldbusModuleType fieldbusType, List<IDTMLib.DeviceInformation.MotorParameter> motorParameterCollection, ModuleType moduleType)
        {
            string softwareVersion = string.Empty;
            FirmwareUpdateFiles fwUpdateFiles = this.GetFwUpdateFilesOffline(internalHmiType, internalFieldbusType, motorParameterCollection, HMIType.None, fieldbusType, moduleType, out softwareVersion);

            return this.CreateDeviceBinary(fwUpdateFiles, softwareVersion, true);
        }

        private FirmwareUpdateFiles GetFwUpdateFilesOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, List<IDTMLib.DeviceInformation.MotorParameter> motorParameterCollection, HMIType hmiType, FieldbusModuleType fieldbusType, ModuleType moduleType, out string softwareVersion)
        {
            softwareVersion = string.Empty;

            // The offline path always uses the newest zip; unlike the online path there is no
            // fallback to the 0.0.0 zip.
            FirmwareZipfile zipfile = this.GetLatestZipfile();

            DTMLib.Firmware.PumpDrive.MotorParameters fileSelectionParameters = this.CreateFileSelectionParametersOffline(internalHmiType, internalFieldbusType, motorParameterCollection);
            DTMLib.Firmware.PumpDrive.FWFilesEntry[] result = this.GetFwFilesEntries(zipfile, fileSelectionParameters);

            if (result != null && result.Length > 0)
            {
                // The software version is the BIN file name without its extension, taken from the
                // first matching entry only.
                softwareVersion = DTMLib.Firmware.PumpDrive.FWFilesSelectionManager.RemoveFileExtension(result[0].GetFile(moduleType, hmiType, fieldbusType, DTMLib.Firmware.PumpDrive.FirmwareFileType.Firmware));
            }
            else
            {
                // Always throws, so the GetFirmwareUpdateFiles call below is only reached with a
                // non-empty result.
                this.ThrowBinaryLoadExceptionForLatestZipfile(zipfile.Version, moduleType);
            }

            return this.GetFirmwareUpdateFiles(result, zipfile, fileSelectionParameters, hmiType, fieldbusType);
        }

        /// <summary>
        /// gets latest firmware update files from files
        /// </summary>
        /// <returns>FirmwareZipfile containing latest firmware update files</returns>
        private  FirmwareZipfile GetLatestZipfile()
        {
            // Built with online set to true, even though this serves offline configuration.
            return new FirmwareZipfileManager(PumpDriveConfig.FirmwareDirectory, PumpDriveConfig.UnpackedFirmwareDirectory, DTMLib.DeviceTypes.DeviceFamily.PumpDrive, true, PumpDriveConfig.FirmwareZipfilePrefix).LatestFirmwareZipfile;
        }

        /// <summary>
        /// creates motor parameter object containing the motor parameters from device table and nameplate information
        /// </summary>
        /// <param name="internalHmiType">internal hmi type</param>
        /// <param name="internalFieldbusType">internal fieldbus type</param>
        /// <param name="motorParameterCollection">motor parameter collection within device nameplate</param>
        /// <returns>motor parameter object containing all necessary device information</returns>
        private DTMLib.Firmware.PumpDrive.MotorParameters CreateFileSelectionParametersOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, List<IDTMLib.DeviceInformation.MotorParameter> motorParameterCollection)
        {
            return new DTMLib.Firmware.PumpDrive.MotorParameters(motorParameterCollection)
            {
                HMIType = internalHmiType,
                FieldbusType = internalFieldbusType
            };
        }

        /// <summary>
        /// gets firmware files entries based on given motor parameters
        /// </summary>
        /// <param name="firmwareZipfile">firmware zipfile containing all necessary files</param>
        /// <param name="motorParameters">motor parameters defining device capabilities</param>
        /// <returns>array of firmware file entries of equipment which matches with given motor parameters</returns>
        private DTMLib.Firmware.PumpDrive.FWFilesEntry[] GetFwFilesEntries(FirmwareZipfile firmwareZipfile, DTMLib.Firmware.PumpDrive.MotorParameters motorParameters)
        {
            // GetFile is called only for its side effect of making the description file available
            // on disk; its return value is discarded.
            if (!File.Exists(PumpDriveConfig.UnpackedFirmwareDescriptionFile))
            {
                firmwareZipfile.GetFile(PumpDriveConfig.FirmwareDescriptionFileShortName);
            }

            DTMLib.Firmware.PumpDrive.FWFilesSelectionManager selectionManager = new DTMLib.Firmware.PumpDrive.FWFilesSelectionManager(firmwareZipfile, PumpDriveConfig.FirmwareDescriptionFileShortName);

            return selectionManager.GetFWFilesEntriesByMotorParameters(motorParameters);
        }

        /// <summary>
        /// Creates DeviceBinary instance from given input parameters.
        /// </summary>
        /// <param name="fwUpdateFiles">Filenames to be included in device binary.</param>
        /// <param name="softwareVersion">Software version of device.</param>
        /// <param name="loadedViaMotorParameters">Set true when entry for firmware download selection has been found.</param>
        /// <returns>Device binary containing the content of the given files.</returns>
        private DeviceBinary2 CreateDeviceBinary(FirmwareUpdateFiles fwUpdateFiles, string softwareVersion, bool loadedViaMotorParameters)
        {
            long binfileVersion;
            string binfileString = "";
            try
            {
                // The version is parsed from the BIN file name, so a name without digits ends up
                // as a FormatException and is rethrown as a BinaryLoadException.
                binfileString = DTMLib.Firmware.PumpDrive.FWFilesSelectionManager.GetBinfileVersion(fwUpdateFiles.FilepathBin.Name);
                // An overflow from Convert.ToInt64 is not caught here and leaves as an
                // OverflowException.
                binfileVersion = Convert.ToInt64(binfileString);
            }
            catch (FormatException e)
            {
                throw new DRASATOR.IDTMLib.Exceptions.BinaryLoadException(String.Format("Can't extract valid binfile version from '{0}' file. Extracted version value: '{1}'.",
                    fwUpdateFiles.FilepathBin.Name, binfileString), e);
            }       

            DeviceBinary2 result = new DeviceBinary2(binfileVersion, softwareVersion, loadedViaMotorParameters);
            result.ParameterFile = ReadBinaryFile(fwUpdateFiles.FilepathBin.FullName);

            // The help file is optional, since Backup_Restore_Single and non-HMI selections leave
            // it null; parameter and unit files are read unconditionally.
            if (fwUpdateFiles.FilepathHelp != null && fwUpdateFiles.FilepathHelp.Exists)
            {
                result.HelpFile = ReadBinaryFile(fwUpdateFiles.FilepathHelp.FullName);               
            }
            
            result.UnitFile = ReadBinaryFile(fwUpdateFiles.FilepathUnit.FullName);

            LogDetectedBinaryFiles(result, fwUpdateFiles);

            return result;
        }

        private void LogDetectedBinaryFiles(DeviceBinary2 deviceBinary, FirmwareUpdateFiles fwUpdateFiles)
        {
            StringBuilder logLine = new StringBuilder();

            logLine.Append(String.Format("The following ddf files have been identified within zip file for bin file version {0} and will be used:", deviceBinary.BinfileVersion));

            if (fwUpdateFiles.FilepathBin != null) { logLine.Append(Environment.NewLine); logLine.Append(String.Format("Bin file={0}", fwUpdateFiles.FilepathBin.FullName)); }
            if (fwUpdateFiles.FilepathHelp != null) { logLine.Append(Environment.NewLine); logLine.Append(String.Format("Help file={0}", fwUpdateFiles.FilepathHelp.FullName)); }
            if (fwUpdateFiles.FilepathUnit != null) { logLine.Append(Environment.NewLine); logLine.Append(String.Format("Unit file={0}", fwUpdateFiles.FilepathUnit.FullName)); }

            mKernel.ErrorLogger.Info(logLine.ToString());
        }

        /// <summary>
        /// Throws exception if no device table object exists.
        /// </summary>
        private void ThrowGetBinaryDdfDataException()
        {
            throw new IDTMLib.Exceptions.BinaryLoadException("Can't get mapping table information for firmware files selection. Device table or motor parameters of device table not available.");
        }        

        private FieldbusModuleType GetFieldbusType(DeviceTableEntrySubDevice entry)
        {
            if (entry.ModuleType == ModuleType.Drive)
            {
                return FieldbusModuleType.NoFieldbus;
            }
            else if (((DeviceTableEntryFieldbus)entry).FieldbusType == FieldbusModuleType.BacnetMsTp)
            {
                return FieldbusModuleType.BacnetMsTp;
            }
            else
            {
                return FieldbusModuleType.Modbus;
            }
        }

        /// <summary>
        /// throws exception that no device was found with given userId
        /// </summary>
        /// <param name="userId">user id</param>
        private void ThrowExceptionNoDeviceWithUserIdFound(int userId)
        {
            throw new DRASATOR.IDTMLib.Exceptions.BinaryLoadException(String.Format("Couldn't get devicebinary. No device with user-id '{0}' found in device table.",
                    userId));
        }

        /// <summary>
        /// gets path to firmware update files
        /// </summary>
        /// <param name="fwFilesEntries">firmware files entry</param>
        /// <param name="firmwareZipfile">firmware zipfile</param>
        /// <param name="motorParameters">motor parameters</param>
        /// <param name="hmiType">hmi type</param>
        /// <param name="fieldbusType">fieldbus type</param>
        /// <returns>valid firmware update files if firmware files entries are valid</returns>
        /// <exception cref="BinaryLoadException">if parameter file specified in FWFilesEntry is null or empty or if file is not existing in zipfile. Also thrown if help file specified in FWFilesEntry is null or empty or if file is not existing in zipfile.</exception>
        private FirmwareUpdateFiles GetFirmwareUpdateFiles(DTMLib.Firmware.PumpDrive.FWFilesEntry[] fwFilesEntries, FirmwareZipfile firmwareZipfile, DTMLib.Firmware.PumpDrive.MotorParameters motorParameters, HMIType hmiType, FieldbusModuleType fieldbusType)
        {
            if (fwFilesEntries != null && fwFilesEntries.Length > 0 && fwFilesEntries[0] != null)
            {
                DRASATOR.DTMLib.Firmware.PumpDrive.FirmwareFiles firmwareFiles = fwFilesEntries[0].GetFirmwareFiles(motorParameters.HMIType, motorParameters.FieldbusType);
                FileInfo parameterFile = null;
                FileInfo helpFile = null;
                // The unit file always comes from a fixed configured path, not from the zip, and
                // its existence is not checked before it is read.
                FileInfo unitFile = new FileInfo(PumpDriveConfig.UnitFile);

                string parameterFileShortName = "";
                string helpFileShortName = "";

                // HMI type None means a drive or fieldbus module: the fieldbus type picks
                // between the drive and fieldbus parameter files.
                if (hmiType == HMIType.None)
                {
                    if (fieldbusType == FieldbusModuleType.NoFieldbus)
                    {
                        parameterFileShortName = firmwareFiles.DriveParameterFile;
                    }
                    else
                    {
                        parameterFileShortName = firmwareFiles.FieldbusParameterFile;
                    }

                    // This name is only used when IsHmiHelpFileExpected returns true, which with
                    // hmiType None depends on motorParameters.HMIType alone.
                    helpFileShortName = firmwareFiles.HMIHelpFile;
                }
                else
                {
                    if (hmiType == HMIType.Backup_Restore_Single)
                    {
                        helpFileShortName = "";
                    }
                    else
                    {
                        helpFileShortName = firmwareFiles.HMIHelpFile;
                    }

                    parameterFileShortName = firmwareFiles.HMIParameterFile;
                }

                if (parameterFileShortName == null || parameterFileShortName.Length == 0)
                {
                    throw new IDTMLib.Exceptions.BinaryLoadException("No parameter file specified.");
                }

                if (!firmwareZipfile.ContainsFile(parameterFileShortName))
                {
                    throw new IDTMLib.Exceptions.BinaryLoadException(String.Format("Parameter file '{0}' doesn't exists in zipfile.", parameterFileShortName));
                }

                parameterFile = firmwareZipfile.GetFile(parameterFileShortName);

                // The help file is required only when neither the selected HMI type nor the
                // selection parameters' one is Backup_Restore_Single and the latter is a real HMI
                // type; otherwise it stays null.
                if (IsHmiHelpFileExpected(motorParameters, hmiType))
                {
                    if (helpFileShortName == null || helpFileShortName.Length == 0)
                    {
                        throw new IDTMLib.Exceptions.BinaryLoadException("No help file specified.");
                    }

                    if (!firmwareZipfile.ContainsFile(helpFileShortName))
                    {
                        throw new IDTMLib.Exceptions.BinaryLoadException(String.Format("Help file '{0}' doesn't exists in zipfile.", helpFileShortName));
                    }

                    helpFile = firmwareZipfile.GetFile(helpFileShortName);
                }

                return new FirmwareUpdateFiles(parameterFile, helpFile, unitFile);
            }

            ThrowBinaryLoadException();
            // Never reached; it only satisfies the compiler because the helper above always
            // throws.
            return null;
        }

        /// <summary>
        /// throws binary load exception if no firmware files entry is available
        /// </summary>
        private void ThrowBinaryLoadException()
        {
            throw new DRASATOR.IDTMLib.Exceptions.BinaryLoadException(String.Format(this.mKernel.Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_TEXT_ThrowBinaryLoadException"), PumpDriveConfig.UnpackedFirmwareDescriptionFile));
        }        

        private void ThrowBinaryLoadExceptionForConnectedDevice(ModuleType moduleType, int busId, string softwareVersion, long binfileVersion)
        {
            throw new DRASATOR.IDTMLib.Exceptions.BinaryLoadException(String.Format(this.mKernel.Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_TEXT_ThrowBinaryLoadExceptionForConnectedDevice"), moduleType, busId, softwareVersion, binfileVersion));
        }

        private void ThrowBinaryLoadExceptionForLatestZipfile(string zipfileVersion, ModuleType moduleType)
        {
            throw new DRASATOR.IDTMLib.Exceptions.BinaryLoadException(String.Format(this.mKernel.Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_TEXT_ThrowBinaryLoadExceptionForLatestZipfile"), zipfileVersion, moduleType, PumpDriveConfig.UnpackedFirmwareDescriptionFile));
        }

        private bool IsHmiHelpFileExpected(DTMLib.Firmware.PumpDrive.MotorParameters motorParameters, HMIType hmiType)
        {
            // A selected Backup_Restore_Single terminal has no help file, whatever the HMI type
            // stored in the motor parameters.
            return hmiType != HMIType.Backup_Restore_Single && motorParameters.HMIType != HMIType.Backup_Restore_Single && motorParameters.HMIType != HMIType.None;
        } 

        /// <summary>
        /// reads given file as binary data - file as byte[]
        /// </summary>
        /// <param name="fnm">filename of file to read</param>
        /// <returns>byte array containing file data</returns>
        public static byte[] ReadBinaryFile(String fnm)
        {
            // Reads the whole file into memory; the cast to int limits it to files under 2 GB.
            BinaryReader binReader = new BinaryReader(new StreamReader(fnm).BaseStream);           
            byte[] result = binReader.ReadBytes((int)binReader.BaseStream.Length);
            // Close is skipped if ReadBytes throws, which leaves the file handle open until it is
            // finalized.
            binReader.Close();
            return result;
        }

        /// <summary>
        /// Not supported anymore since Comm DTM 2.2.
        /// </summary>
        /// <param name="userId">User id of device.</param>
        /// <returns>Paths to binary files associated with device according to user id.</returns>
        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.", false)]
        DeviceBinary IBinaryload.GetBinaryDdfData(int userId)
        {
            throw new NotSupportedException("Not supported anymore since Comm DTM 2.2.");
        }

        /// <summary>
        /// Not supported anymore since Comm DTM 2.2.
        /// </summary>
        /// <returns>BinaryFiles Paths to HMI files</returns>
        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.", false)]
        DeviceBinary IBinaryload.GetBinaryDdfDataHMI()
        {
            throw new NotSupportedException("Not supported anymore since Comm DTM 2.2.");
        }

        /// <summary>
        /// Not supported anymore since Comm DTM 2.2.
        /// </summary>
        /// <param name="internalHmiType">internal hmi type of connected HMI terminal</param>
        /// <param name="internalFieldbusType">internal fieldbus type of connected HMI terminal</param>
        /// <param name="hmiType">selected HMI terminal type in offline configurator</param>
        /// <returns>device binary containing ddf files (binaries) of HMI</returns>
        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.", false)]
        DeviceBinary IBinaryload.GetBinaryDdfDataHMIOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, HMIType hmiType)
        {
            throw new NotSupportedException("Not supported anymore since Comm DTM 2.2.");
        }

        /// <summary>
        /// Not supported anymore since Comm DTM 2.2.
        /// </summary>
        /// <param name="internalHmiType">internal hmi type</param>
        /// <param name="internalFieldbusType">internal fieldbus type</param>
        /// <param name="fieldbusModuleType">fieldbus type on upper layer</param>
        /// <returns>device binary containing ddf files (binaries) of the device</returns>
        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.", false)]
        DeviceBinary IBinaryload.GetBinaryDdfDataOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, FieldbusModuleType fieldbusModuleType)
        {
            throw new NotSupportedException("Not supported anymore since Comm DTM 2.2.");
        }

        #endregion
    }
}
