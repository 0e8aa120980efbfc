/*
 * Exposes firmware updates as a remoting object by layering a synchronous, whole-device API over
 * an IFirmwareManagerServiceM. Update walks every module of the main device, UpdateModule walks
 * every device file the config loader lists for a module type, and UpdateFile handles one file by
 * its DTM file index. Results are combined with AND, so any single failure gives false. A single
 * file update resolves the file name, skips the transfer when the module already reports the same
 * version, takes the file from the channel's firmware zip, and blocks on an AutoResetEvent until
 * the asynchronous update reports back.
 */
using System;
using System.Linq;

using Ixmetia.IDTMKitRemote;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.XML;
using DRASATOR.DTMLib.Firmware.ServiceM;

using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.IDTMKitRemote.Exceptions.FirmwareUpdate;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    /// <summary>
    /// Remote version of CommDTM-FirmwareManagerServiceM.
    /// </summary>
    public class RemoteFirmwareManagerServiceM : Ixmetia.Common.Remoting.RemotingObject, DRASATOR.IDTMLib.Firmware.IFirmwareUpdaterServiceM
    {
        readonly IChannelCommDtm mChannel;
        readonly IKernel mKernel;
        public IFirmwareManagerServiceM FirmwareManagerServiceM { get; private set; }

        public RemoteFirmwareManagerServiceM(IChannelCommDtm channel, IKernel kernel, IFirmwareManagerServiceM firmwareManager)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            if (kernel == null)
                throw new ArgumentNullException("kernel");

            if (firmwareManager == null)
                throw new ArgumentNullException("firmwareManager");

            mChannel = channel;
            mKernel = kernel;

            this.FirmwareManagerServiceM = firmwareManager;
        }

        /// <summary>
        /// This constructor builds the default ServiceM firmware manager on the same channel and
        /// kernel.
        /// </summary>
        public RemoteFirmwareManagerServiceM(IChannelCommDtm channel, IKernel kernel)
            : this(channel, kernel, new FirmwareManagerServiceM(channel, kernel))
        {
        }

        public string GetDeviceConfigXml(int deviceId, string firmwareVersion)
        {
            string config = string.Empty;
            // A null loader makes the method return an empty string, while a loader without a
            // config file throws instead.
            var loader = FirmwareManagerServiceM.GetDeviceConfigLoaderCommDtm(deviceId, firmwareVersion);
            if (loader != null)
            {
                var configFile = loader.GetDeviceConfigFile();
                if (configFile != null)
                {
                    config = Util.ReadXML(configFile.FullName);
                }
                else
                {
                    throw new GeneralFirmwareUpdateException(String.Format("DeviceConfig file for deviceid '{0}' and firmwareversion '{1}' could'n be loaded successfully.", deviceId, firmwareVersion));
                }
            }

            return config;
        }

        public bool Update(DRASATOR.IDTMLib.DeviceInformation.IDeviceMain mainDevice, string firmwareVersion)
        {
            if (mainDevice == null)
                throw new ArgumentNullException("mainDevice");

            if (String.IsNullOrEmpty(firmwareVersion))
                throw new ArgumentNullException("firmwareVersion");

            bool result = false;
            var modules = mainDevice.Modules;
            // A device with null or no modules yields false, even though no update failed.
            if (modules != null && modules.Length > 0)
            {
                result = true;
                foreach (var module in modules)
                {
                    // The &= operator keeps calling UpdateModule for later modules after one
                    // fails; an exception from any module still ends the loop.
                    result &= this.UpdateModule(mainDevice, firmwareVersion, module.DeviceType);
                }
            }

            return result;
        }

        public bool UpdateModule(DRASATOR.IDTMLib.DeviceInformation.IDeviceMain mainDevice, string firmwareVersion, int moduleType)
        {
            if (mainDevice == null)
                throw new ArgumentNullException("mainDevice");

            if (String.IsNullOrEmpty(firmwareVersion))
                throw new ArgumentNullException("firmwareVersion");

            // Module types below 1 are rejected before any loader is created.
            if (moduleType < 1)
                throw new ArgumentNullException("moduleType");

            bool result = false;
            var loader = FirmwareManagerServiceM.GetDeviceConfigLoaderCommDtm(firmwareVersion);
            if (loader != null)
            {
                // Each listed file is updated only by its DTM file index, so UpdateFileInternal
                // loads that file's info again and resolves its name itself.
                var modules = loader.LoadDeviceFileInfos(moduleType);
                if (modules != null && modules.Length > 0)
                {
                    result = true;
                    foreach (DeviceFileInfo deviceFile in modules)
                    {
                        result &= this.UpdateFile(mainDevice, firmwareVersion, deviceFile.DTMFileIndex);
                    }
                }
            }

            return result;
        }



        /// <summary>
        /// Update the file with the index 'dtmFileIndex'. Which file, with which in the device content stored version, and with which version will be updated, will be decided on the basis by the 'DeviceConfig.xml'.
        /// </summary>
        public bool UpdateFile(DRASATOR.IDTMLib.DeviceInformation.IDeviceMain mainDevice, string firmwareVersion, int dtmFileIndex, string filename)
        {
            // An explicit file name forces a transfer even when the module reports the same
            // version, because the version check only runs when filename is null.
            if (String.IsNullOrEmpty(filename))
                throw new ArgumentNullException("filename");

            return this.UpdateFileInternal(mainDevice, firmwareVersion, dtmFileIndex, filename);
        }

        public bool UpdateFile(DRASATOR.IDTMLib.DeviceInformation.IDeviceMain mainDevice, string firmwareVersion, int dtmFileIndex) 
        {
            return this.UpdateFileInternal(mainDevice, firmwareVersion, dtmFileIndex);
        }

        private bool UpdateFileInternal(DRASATOR.IDTMLib.DeviceInformation.IDeviceMain mainDevice, string firmwareVersion, int dtmFileIndex, string filename = null)
        {
            if (mainDevice == null)
                throw new ArgumentNullException("mainDevice");

            if (String.IsNullOrEmpty(firmwareVersion))
                throw new ArgumentNullException("firmwareVersion");

            // DTM file indexes start at 1; zero and negative values are rejected.
            if (dtmFileIndex < 1)
                throw new ArgumentException("dtmFileIndex");

            // If the main device has no module at this index, the method returns false without
            // loading any config.
            var module = mainDevice.GetModule(dtmFileIndex);
            if (module != null)
            {
                var deviceFileInfo = this.FirmwareManagerServiceM.GetDeviceConfigLoaderCommDtm(firmwareVersion).LoadDeviceFileInfo(dtmFileIndex);
                if (deviceFileInfo != null)
                {
                    // Without an explicit name but with mapping, the file name is looked up from
                    // the device content id that the module currently reports; a missing mapping
                    // throws KeyNotFoundException.
                    if ((filename == null) && (deviceFileInfo.IsFileMappingSupported))
                    {
                        deviceFileInfo.Filename = this.GetMappedFilename(deviceFileInfo, module);
                    }

                    // The comparison is ordinal, so for example "1.2" and "1.20" count as
                    // different and the file is sent again.
                    bool isSameVersionDeviceContentExisting = filename == null && this.AreFileVersionsEqual(deviceFileInfo.FileVersion, module.GetFileVersion(deviceFileInfo.DTMFileIndex));

                    if (filename != null || !isSameVersionDeviceContentExisting)
                    {
                        // The event turns the callback-based update into a blocking call; it
                        // starts unsignalled and the callback sets it.
                        var autoResetEventForUpdate = new System.Threading.AutoResetEvent(false);
                        bool isUpdateSucceeded = false;

                        if (!string.IsNullOrEmpty(filename))
                            deviceFileInfo.Filename = filename;

                        deviceFileInfo.FilenamePath = GetUnzippedFile(deviceFileInfo, firmwareVersion);
                        // WaitOne is reached only when UpdateFileAsync returns true; a false
                        // return skips the wait and returns isUpdateSucceeded, which is still
                        // false unless the callback has already run.
                        if (this.FirmwareManagerServiceM.UpdateFileAsync(mainDevice, deviceFileInfo, firmwareVersion, (updateSucceeded, devFileInfo) =>
                        {
                            isUpdateSucceeded = updateSucceeded;
                            autoResetEventForUpdate.Set();
                        }))
                        {
                            // WaitOne has no timeout, so the call blocks until the callback sets
                            // the event.
                            autoResetEventForUpdate.WaitOne();
                        }

                        return isUpdateSucceeded;
                    }
                    else
                    {
                        // When the module already has the same version, the method counts this as
                        // success without any transfer.
                        return true;
                    }
                }
                else
                {
                    string message = String.Format("DeviceFileInfo with search criteria: moduleType '{0}', fileName '{1}', dtmFileIndex '{2}' couldn't be found.", module.DeviceType, filename, dtmFileIndex);
                    mKernel.Logging.LogError(message);

                    // The error is logged through the kernel before the exception reaches the
                    // caller.
                    throw new GeneralFirmwareUpdateException(message);
                }
            }

            return false;
        }

        private string GetMappedFilename(DeviceFileInfo deviceFileInfo, DRASATOR.IDTMLib.DeviceInformation.IModule module)
        {
            string deviceContentId = module.GetDeviceContent(deviceFileInfo.DTMFileIndex);
            // The file name comes from the first mapping entry whose device content id equals the
            // module's, compared by string equality.
            var entry = deviceFileInfo.DeviceContentMapInfo.MappingEntries.FirstOrDefault(entry1 => entry1.DeviceContentId == deviceContentId);

            if (entry != null)
            {
                return entry.FileName;
            }
            else
            {
                throw new System.Collections.Generic.KeyNotFoundException(String.Format("Can't find filename to device contentId '{0}'.", deviceContentId));
            }
        }

        private System.IO.FileInfo GetUnzippedFile(DeviceFileInfo deviceFileInfo, string firmwareVersion)
        {
            var firmwareZipfile = this.GetFirmwareZipfile(firmwareVersion);
            // The file is taken from the zip file of the requested firmware version; a missing
            // file throws FileNotFoundException naming that file.
            if (firmwareZipfile.ContainsFile(deviceFileInfo.Filename))
            {
                return firmwareZipfile.GetFile(deviceFileInfo.Filename);
            }
            else
            {
                throw new System.IO.FileNotFoundException(String.Format("Can't find file '{0}' in firmware zip file '{1}'.", deviceFileInfo.Filename, firmwareZipfile.Name), deviceFileInfo.Filename);
            }
        }

        public bool UpdateDeviceTable()
        {
            return mChannel.UpdateDeviceTable();
        }

        #region Helper Functions
        private bool AreFileVersionsEqual(string fileVersionToUpdate, string fileVersionConnected)
        {
            if (string.CompareOrdinal(fileVersionToUpdate, fileVersionConnected) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private DRASATOR.BusinessModel.Firmware.IFirmwareZipfile GetFirmwareZipfile(string firmwareVersion)
        {
            // Both a missing zip file manager and an unavailable version end in
            // FileNotFoundException.
            var firmwareZipfileManager = this.mChannel.GetFirmwareZipfileManager();
            if (firmwareZipfileManager != null)
            {
                if (firmwareZipfileManager.IsFirmwareVersionAvailable(firmwareVersion))
                {
                    return firmwareZipfileManager.GetFirmwareZipfile(firmwareVersion);
                }
            }
            throw new System.IO.FileNotFoundException(String.Format("Can't find firmware zip file for firmwareversion '{0}'.", firmwareVersion));
        }

        #endregion
    }
}
