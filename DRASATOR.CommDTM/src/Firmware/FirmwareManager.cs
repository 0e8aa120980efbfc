/*
 * Selects and runs firmware and binary updates for the devices behind a communication channel. The
 * static factory chooses a concrete manager from the channel's device table (protocol, HMI flag
 * and device id). Each update combines configuration settings, the versioned firmware zip files
 * and a device-table entry into firmware information, which the job factory turns into jobs for
 * the shared JobManager. The IFirmwareUpdater entry points resolve the file, queue the jobs and
 * then block on mAREvent until the job manager reports completion. mIsRemoteUpdate stops those
 * completions from also reaching FirmwareUpdateFinished, while local completions are forwarded
 * there. Family and insourcing checks always read the channel's device table, not the device
 * passed in.
 */
using System;
using System.IO;
using System.Threading;

using DRASATOR.CommDTM.ServiceM.Firmware;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.CommDTM.PumpControl.Firmware;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.IDTMLib.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKitRemote.Exceptions.FirmwareUpdate;
using ParameterSettings = Ixmetia.DTMKit.Configuration.ParameterSettings;
using FirmwareJob = DRASATOR.DTMLib.Firmware.FirmwareJob;

namespace DRASATOR.CommDTM.Firmware
{
    //*********************************************************
    public abstract partial class FirmwareManager : RemotingObject, IDisposable, IFirmwareUpdater2, IFirmwareUpdater
    {
        /// <summary>
        /// Device id compared against the channel's device table and against the caller's id in
        /// GetFirmwareXML; on an HMI table it marks the pump drive family and, through
        /// IsPumpDriveInsourcing, the insourced case.
        /// </summary>
        private const int PumpDriveDeviceId = 131074;
        /// <summary>
        /// For this bus address GetDeviceTableEntry never looks a device up by serial number; it
        /// goes straight to the lookup by CAN id.
        /// </summary>
        private const int LocalBusAddress = 247;

        /// <summary>
        /// Taken from the channel in the constructor; every DTM settings, serial driver settings
        /// and pump drive settings lookup in this class goes through it.
        /// </summary>
        LevelControlLib.Configuration.IConfigurationManager ConfigurationManager { get; set; }

        //-----------------------------------------------------
        public static object CreateFirmwareManager(IChannelCommDtm channel, IKernel kernel)
        {
            // The chosen type is created by reflection with (channel, kernel), so every type
            // GetFirmwareManagerType can return needs a public constructor taking exactly those
            // two arguments.
            Type type = GetFirmwareManagerType(channel);
            if (type == null)
            {
                // The device table is read again here only to name the family in the exception
                // message.
                DRASATOR.DTMLib.Communication.DeviceTableBase deviceTable = (DRASATOR.DTMLib.Communication.DeviceTableBase)channel.GetDeviceTable();
                DeviceFamily deviceFamily = GetDeviceFamily(deviceTable);
                throw (new Exception(string.Format("Can't create firmwaremanager for deviceFamily '{0}'.", deviceFamily)));
            }

            return (Activator.CreateInstance(type, new object[] { channel, kernel }));

        }

        /// <summary>
        /// Protocol decides first: ServiceM always maps to RemoteFirmwareManagerServiceM, whatever
        /// the family. Otherwise, a table without HMI is PumpDrive and not insourced, so it gets
        /// FirmwareManagerPumpDrive. An HMI table with id PumpDriveDeviceId is an insourced pump
        /// drive and gets FirmwareManagerPumpControl, like any LevelControl table.
        /// </summary>
        public static Type GetFirmwareManagerType(IChannelCommDtm channel)
        {
            DRASATOR.DTMLib.Communication.DeviceTableBase deviceTable = (DRASATOR.DTMLib.Communication.DeviceTableBase)channel.GetDeviceTable();
            if(deviceTable.ProtocolType == DeviceProtocolType.ServiceM)
            {
                return typeof(RemoteFirmwareManagerServiceM);
            }
            else
            {
                DeviceFamily deviceFamily = GetDeviceFamily(deviceTable);
                bool isPumpDriveInsourcing = IsPumpDriveInsourcing(deviceTable);

                if (deviceFamily == DeviceFamily.PumpDrive && !isPumpDriveInsourcing)
                {
                    return typeof(FirmwareManagerPumpDrive);
                }
                else if (deviceFamily == DeviceFamily.LevelControl || (deviceFamily == DeviceFamily.PumpDrive && isPumpDriveInsourcing))
                {
                    return typeof(FirmwareManagerPumpControl);
                }
            }
            // Null only for a family that is neither PumpDrive nor LevelControl.
            // CreateFirmwareManager turns that into an exception.
            return (null);
        }
        //-----------------------------------------------------

        public void CopyDelegates(FirmwareManager source)
        {
            // Adds each subscriber of the source's FirmwareUpdateFinished and Info events to this
            // instance, so a new manager keeps the listeners of the one it replaces. The source
            // keeps its own subscriptions. A delegate that is already subscribed here is added a
            // second time and will then be called twice per event.
            if (source != null)
            {
                if (source.FirmwareUpdateFinished != null)
                {
                    Delegate[] list = source.FirmwareUpdateFinished.GetInvocationList();
                    if (list.Length > 0)
                    {
                        // Casting each entry to the event's delegate type is valid because the
                        // invocation list comes from that same event.
                        foreach (JobManager.FirmwareDownloadFinishedDelegate d in list)
                        {
                            this.FirmwareUpdateFinished += d;
                        }
                    }
                }
                if (source.Info != null)
                {
                    Delegate[] list = source.Info.GetInvocationList();
                    if (list.Length > 0)
                    {
                        foreach (InfoEventhandler d in list)
                        {
                            this.Info += d;
                        }
                    }
                }
            }
        }
            
        //-----------------------------------------------------
        protected JobManager JobManager
        {
            get { return (mJobManager); }
        }
        //-----------------------------------------------------

        //-----------------------------------------------------
        public bool IsFirmwareUpdateRunning
        {
            // Reports the job manager's state, so it is true for local updates too, not only for
            // the blocking IFirmwareUpdater calls.
            get { return (mJobManager.IsRunning); }
        }

        public void CancelFirmwareUpdate()
        {
            // Cancellation is left entirely to the job manager. In this class mAREvent is set only
            // by FirmwareDownloadRemotingFinishedEventhandler, so a blocked remote update resumes
            // only when the job manager raises its finished event.
            mJobManager.Cancel(null, true);
        }
        //-----------------------------------------------------

        //-----------------------------------------------------
        public static bool IsPumpDriveInsourcing(DRASATOR.DTMLib.Communication.DeviceTableBase deviceTable)
        {
            // Both conditions are needed: id PumpDriveDeviceId without an HMI is not insourcing.
            // An HMI table with id -1 is also false here, even though GetDeviceFamily calls it
            // PumpDrive, so that table takes the plain pump drive path.
            return deviceTable.HmiExists && deviceTable.GetDeviceId() == PumpDriveDeviceId;
        }

        /// <summary>
        /// The same "plain pump drive" test is written out inline in several methods below; this
        /// static form takes a DeviceTable instead.
        /// </summary>
        public static bool IsPumpDriveReel(DeviceTable deviceTable)
        {
            return GetDeviceFamily(deviceTable) == DeviceFamily.PumpDrive && !IsPumpDriveInsourcing(deviceTable);
        }

        /// <summary>
        /// The result depends only on the HMI flag and the device id. For example, HMI with id
        /// 131074 gives PumpDrive, HMI with id 5 gives LevelControl, and no HMI with any id gives
        /// PumpDrive.
        /// </summary>
        public static DeviceFamily GetDeviceFamily(DRASATOR.DTMLib.Communication.DeviceTableBase deviceTable)
        {
            if (deviceTable.HmiExists)
            {
                // A device id of -1 on an HMI device is treated as a pump drive, like
                // PumpDriveDeviceId. Any other id with an HMI means LevelControl. Without an HMI
                // the device is always PumpDrive.
                if (deviceTable.GetDeviceId() == PumpDriveDeviceId || deviceTable.GetDeviceId() == -1)
                {
                    return DeviceFamily.PumpDrive;
                }
                return DeviceFamily.LevelControl;
            }
            return DeviceFamily.PumpDrive;
        }
        //-----------------------------------------------------
            
        private IChannelCommDtm mChannel;
        /// <summary>
        /// Shared by every update path. The constructor subscribes
        /// FirmwareDownloadFinishedEventhandler for the manager's whole lifetime, and Dispose
        /// removes it.
        /// </summary>
        private JobManager mJobManager;
        /// <summary>
        /// Builds the job arrays handed to mJobManager; the constructor relays its Info events
        /// through this manager.
        /// </summary>
        private FirmwareJobFactory mFirmwareJobFactory;

        /// <summary>
        /// Starts unsignalled and resets automatically, so one Set releases one WaitOne in
        /// UpdateBinary or UpdateFirmware and leaves the event closed again for the next update.
        /// </summary>
        protected AutoResetEvent mAREvent = new AutoResetEvent(false);
        /// <summary>
        /// Written by the remoting handler before it signals mAREvent and read by the waiting
        /// thread after WaitOne returns. Each remote update first resets it to false.
        /// </summary>
        private bool mUpdateSucceeded;
        /// <summary>
        /// True while an IFirmwareUpdater update runs; FirmwareDownloadFinishedEventhandler then
        /// holds back FirmwareUpdateFinished. The finally blocks clear it.
        /// </summary>
        private bool mIsRemoteUpdate;

        /// <summary>
        /// Used for logging; GetFirmwareXML and GetPumpDriveDDFName cast it to KernelCommDtm, which
        /// throws InvalidCastException for any other kernel type.
        /// </summary>
        protected IKernel mKernel;

        //-----------------------------------------------------
        protected FirmwareManager(IChannelCommDtm channel, IKernel kernel, JobManager jobManager, FirmwareJobFactory firmwareJobFactory)
        {
            // jobManager and firmwareJobFactory must not be null: subscribing to their events
            // would throw NullReferenceException.
            ConfigurationManager = channel.ConfigurationManager;
            mChannel = channel;
            mKernel = kernel;
            mJobManager = jobManager;
            // This subscription stays for the manager's lifetime. Remote updates add a second,
            // temporary handler next to it.
            mJobManager.FirmwareDownloadFinishedEvent += FirmwareDownloadFinishedEventhandler;
            mFirmwareJobFactory = firmwareJobFactory;
            mFirmwareJobFactory.Info += InfoEventhandler;
        }
        //-----------------------------------------------------

        //-----------------------------------------------------
        protected FirmwareJobFactory FirmwareJobFactory
        {
            get { return (mFirmwareJobFactory); }
        }

        /// <summary>
        /// Relays a factory message unchanged, but with this manager as the sender.
        /// </summary>
        private void InfoEventhandler(object sender, InfoEventArgs e)
        {
            OnInfo(e.Message, e.IsError, e.DisplayAsOnError);
        }

        /// <summary>
        /// Removes itself first, so a later job completion cannot overwrite mUpdateSucceeded. The
        /// result is stored before Set, so the thread released from WaitOne reads the current
        /// value.
        /// </summary>
        private void FirmwareDownloadRemotingFinishedEventhandler(FirmwareJob fwJob, bool successful)
        {
            mJobManager.FirmwareDownloadFinishedEvent -= FirmwareDownloadRemotingFinishedEventhandler;
            mUpdateSucceeded = successful;
            mAREvent.Set();
        }

        /// <summary>
        /// During a remote update the completion goes only to the waiting IFirmwareUpdater call.
        /// Otherwise it is passed on with the same job and success flag.
        /// </summary>
        private void FirmwareDownloadFinishedEventhandler(FirmwareJob fwjob, bool successful)
        {
            if (!mIsRemoteUpdate && FirmwareUpdateFinished != null)
            {
                FirmwareUpdateFinished(fwjob, successful);
            }
        }

        public event JobManager.FirmwareDownloadFinishedDelegate FirmwareUpdateFinished;
        public event InfoEventhandler Info;

        /// <summary>
        /// Virtual so subclasses can intercept messages; the null check keeps it quiet when nobody
        /// listens.
        /// </summary>
        protected virtual void OnInfo(string message, bool isError, bool displayAsOnError)
        {
            if (Info != null)
            {
                Info(this, new InfoEventArgs(message, isError, displayAsOnError));
            }
        }

        /// <summary>
        /// Read from the channel on every access and cast; a table that is not a DeviceTable throws
        /// InvalidCastException.
        /// </summary>
        protected DeviceTable DeviceTable
        {
            get { return ((DeviceTable)mChannel.GetDeviceTable()); }
        }
        //-----------------------------------------------------

        //-----------------------------------------------------
        public bool StartDownloadFirmware(int 	 busId,
                                          SerialNumber serialNumber,
                                          string description,
                                          string firmwareFilename,
                                          bool isSystemHmi,
                                          int deviceId,
                                          string version)
        {
            // A missing entry (null) is not rejected: GetDeviceId then falls back to the table's
            // device id, and family checks never read the entry, so settings are still found by
            // the table's id.
            IDevice2 entry = GetDeviceTableEntry(busId, serialNumber, deviceId);
            // Loads firmware information, sets the full file name on it and overrides its IsHMI
            // flag with isSystemHmi.
            DTMFirmware firmwareInformation = GetFirmwareInformation(entry, firmwareFilename, isSystemHmi, version);

            LogInfo(firmwareInformation, busId);

            // Packet size comes from the serial driver settings for the entry's device id and is
            // passed to the job factory unchanged.
            int downloadPacketSize = GetFirmwareDownloadPacketSize(entry);
            FirmwareJob[] firmwareJobs = mFirmwareJobFactory.CreateFirmwareJobsForFirmwareUpdate(busId,
                                                                                                 serialNumber,
                                                                                                 description,
                                                                                                 firmwareInformation,
                                                                                                 downloadPacketSize);
            // The return value is whatever SendFirmwareJobs reports. The remote callers wait for
            // completion only when it is true.
            return mJobManager.SendFirmwareJobs(firmwareJobs);
        }

        private void LogInfo(DTMFirmware firmwareInformation, int busId)
        {
            // Only standard (non pump drive) firmware information is logged, prefixed with the bus
            // id.
            DTMFirmwareStandard firmwareInfoStandard = firmwareInformation as DTMFirmwareStandard;
            if (firmwareInfoStandard != null)
            {
                mKernel.Logging.LogInfo("BusId: " + busId + ", " + firmwareInfoStandard.ToString());
            }
        }

        private int GetFirmwareDownloadPacketSize(IDevice2 entry)
        {
            var serialDriverSettings = LoadSerialDriverSettings(entry);
            return serialDriverSettings.FirmwareDownloadPacketSize;
        }

        /// <summary>
        /// Lookup by serial number is tried only off the local bus and with a usable number; a miss
        /// there falls back to the CAN id. Example: busId 247 with a serial number goes straight to
        /// the CAN id lookup for 247. busId 5 whose serial number matches no entry ends with the
        /// CAN id lookup for 5.
        /// </summary>
        private IDevice2 GetDeviceTableEntry(int busId, SerialNumber serialNumber, int deviceId)
        {
            DeviceTableEntry entry = null;
            if (busId != LocalBusAddress &&
                serialNumber != null && serialNumber.IsNumberAvailable)
            {
                entry = DeviceTable.GetDeviceTableEntryBySerialNumber(serialNumber);
            }

            if (entry == null)
            {
                entry = DeviceTable.GetDeviceTableEntryByCanId(busId);
            }
                    
            if (entry != null)
            {
                DeviceTableEntryHmi hmiEntry = entry as DeviceTableEntryHmi;
                if (hmiEntry != null)
                {                                
                    // The caller's deviceId is written into the clone, not into the entry taken
                    // from the table.
                    DeviceTableEntryHmi hmi = (DeviceTableEntryHmi)hmiEntry.Clone();
                    hmi.DeviceId = deviceId;
                    return hmi;
                }
                else
                {
                    return (IDevice2)entry;
                }
            }
            // Null when neither lookup matches; the callers carry on with the table's device id.
            return null;
        }

        private DTMFirmware LoadFirmwareInformation(IDeviceHmi4 device, string version)
        {
            // Only reached for devices that are not a plain pump drive (GetFirmwareInformation
            // checks that first), so dtmSettings is normally present. CreateDeviceConfigLoader
            // also accepts null.
            DtmSettings dtmSettings = GetDtmSettings(device);
            IDeviceConfigLoaderCommDtm deviceConfigLoader = CreateDeviceConfigLoader(dtmSettings, version);

            DTMFirmwareStandard firmwareInfo = deviceConfigLoader.LoadFirmwareInformation(device.DeviceTypeCode, null);
            if (firmwareInfo != null)
            {
                FirmwareTimings firmwareTimings = deviceConfigLoader.LoadFirmwareTimings(device.DeviceTypeCode);
                // Timings from the device configuration win only when they are present and marked
                // as specified. Example: timings that specify WaitSecondsAfterFWUpdate but not
                // WaitSecondsAfterFWStopCmd keep the first value and take only the stop-command
                // wait from the serial driver settings.
                if (firmwareTimings == null || firmwareTimings.WaitSecondsAfterFWUpdateSpecified == false)
                {
                    firmwareInfo.WaitSecondsAfterFWUpdate = dtmSettings.SerialDriverSettings.WaitSecondsAfterFWUpdate;
                }
                if (firmwareTimings == null || firmwareTimings.WaitSecondsAfterFWStopCmdSpecified == false)
                {
                    firmwareInfo.WaitSecondsAfterFWStopCmd = dtmSettings.SerialDriverSettings.WaitSecondsAfterFWStopCmd;
                }
                return firmwareInfo;
            }
            // Without a loader result the firmware information stored in the DTM settings is used,
            // with no timing adjustment.
            return dtmSettings.FirmwareInformation;
        }

        private IDeviceConfigLoaderCommDtm CreateDeviceConfigLoader(DtmSettings dtmSettings, string firmwareVersion)
        {
            // The loader is bound to the firmware and unpack directories, the zip prefix and the
            // requested version; with no settings a default loader is built.
            if (dtmSettings != null)
            {
                return new DeviceConfigLoader(dtmSettings.DtmFileSettings.FirmwareDirectory.FullName,
                                              dtmSettings.DtmFileSettings.UnpackedFirmwareDirectory.FullName,
                                              dtmSettings.FirmwareZipfilePrefix,
                                              firmwareVersion);
            }
            return new DeviceConfigLoader();
        }
        //-----------------------------------------------------

        //-----------------------------------------------------
        protected bool SendFirmwareJob(FirmwareJob firmwareJob)
        {
            // Wraps one job in an array so subclasses can use the same SendFirmwareJobs call as
            // the multi-job paths.
            FirmwareJob[] firmwareJobs = new FirmwareJob[] { firmwareJob };
            return mJobManager.SendFirmwareJobs(firmwareJobs);
        }
        //-----------------------------------------------------

        //-----------------------------------------------------
        public bool StartDownloadBinary(BinaryFileType binaryFileType,
                                        int 	       busId,
                                        SerialNumber   serialNumber,
                                        string         description,
                                        string         binaryFilename,
                                        int            deviceId,
                                        bool 	       doReset,
                                        string version)
        {
            // Same flow as StartDownloadFirmware, but without the HMI override or packet size.
            // Instead, a reset wait time is passed on when doReset is set.
            IDevice2 entry = GetDeviceTableEntry(busId, serialNumber, deviceId);
            DTMFirmware firmwareInformation = GetFirmwareInformation(entry, binaryFilename, version);
            LogInfo(firmwareInformation, busId);

            // Zero when no reset is requested, so the job factory gets no reset delay.
            int waitSecondsAfterReset = GetWaitSecondsAfterReset(entry, doReset);
            FirmwareJob[] firmwareJobs = mFirmwareJobFactory.CreateFirmwareJobsForBinaryUpdate(binaryFileType,
                                                                                               busId,
                                                                                               serialNumber,
                                                                                               description,
                                                                                               firmwareInformation,
                                                                                               doReset,
                                                                                               waitSecondsAfterReset);
            return mJobManager.SendFirmwareJobs(firmwareJobs);           
        }

        private int GetWaitSecondsAfterReset(IDevice2 device, bool doReset)
        {
            if (doReset)
            {
                ParameterSettings parameterSettings = GetParameterSettings(device);
                return parameterSettings.ResetAfterChangeVal;
            }
            return 0;
        }

        /// <summary>
        /// A plain pump drive has no DTM settings, so it gets fixed parameter settings built here.
        /// All other devices read them from their DTM settings.
        /// </summary>
        private ParameterSettings GetParameterSettings(IDevice2 device)
        {
            if (GetDeviceFamily(device) == DeviceFamily.PumpDrive && !IsPumpDriveInsourcing(device))
            {
                return new ParameterSettings(10, 10, false, false, false, false, false);
            }
            return GetDtmSettings(device).ParameterSettings;
        }
        //-----------------------------------------------------
                
        //-----------------------------------------------------
        bool IFirmwareUpdater.UpdateBinary(IDevice2 device, BinaryFileType binaryFileType, string version, string filename)
        {
            // Flow: mark the update as remote, resolve and check the file, check the binary type,
            // run the OnPrepareUpdate hook, subscribe, queue the jobs, block until completion,
            // then run OnAfterUpdate. A GeneralFirmwareUpdateException passes through unchanged, a
            // System.IO.FileNotFoundException becomes FirmwareFileNotFoundException, and anything
            // else is wrapped with its full ToString text in GeneralFirmwareUpdateException.
            try
            {
                // Set before validation; if validation throws, the finally block clears it again.
                mIsRemoteUpdate = true;
                mUpdateSucceeded = false;

                string fullFileName = GetFullFilename(device, false, version, filename);
                if (!File.Exists(fullFileName))
                {
                    throw new FirmwareFileNotFoundException(string.Format("File '{0}' to update the binary not found.", fullFileName));
                }

                if (!IsBinaryTypePossible(device, binaryFileType))
                {
                    throw new BinaryTypeNotPossibleException(string.Format("Device with the busId '{0}' doesn't support the binaryFileType '{1}'.", device.BusId, binaryFileType.ToString()));
                }

                int busId = device.BusId;
                int deviceId = GetDeviceId(device);
                // The device's raw serial number is wrapped in a new SerialNumber for the lookup
                // and the jobs.
                SerialNumber serialNumber = new SerialNumber(device.SerialNumber); ;

                if (OnPrepareUpdate(busId, serialNumber, false))
                {
                    // Subscribe before queueing the jobs so a quick completion cannot fire before
                    // the handler is attached. The handler removes itself, and the finally block
                    // removes it when the update ends without its completion.
                    mJobManager.FirmwareDownloadFinishedEvent += FirmwareDownloadRemotingFinishedEventhandler;

                    // LevelControl and insourced pump drives are reset after a binary download; a
                    // plain pump drive is not.
                    bool doReset = CheckDoReset(device);
                    if (StartDownloadBinary(binaryFileType, busId, serialNumber, "", fullFileName, deviceId, doReset, version))
                    {
                        // Blocks the calling thread until the remoting handler signals.
                        // OnAfterUpdate runs whether or not the download succeeded, and its return
                        // value is ignored.
                        mAREvent.WaitOne();
                        OnAfterUpdate(device, busId, serialNumber, false);
                        return (mUpdateSucceeded);
                    }
                }
            }
            catch (GeneralFirmwareUpdateException)
            {
                throw;
            }
            catch (FileNotFoundException ex)
            {
                throw new FirmwareFileNotFoundException(ex.Message);
            }
            catch (Exception ex)
            {
                throw new GeneralFirmwareUpdateException(ex.ToString());
            }
            finally
            {
                // Removing a handler that already removed itself, or was never added, does
                // nothing. Clearing the flag lets later local completions reach
                // FirmwareUpdateFinished again.
                mJobManager.FirmwareDownloadFinishedEvent -= FirmwareDownloadRemotingFinishedEventhandler;
                mIsRemoteUpdate = false;
            }
            // Reached when OnPrepareUpdate or StartDownloadBinary returns false; nothing was
            // waited for.
            return false;
        }

        /// <summary>
        /// Always returns false; nothing is downloaded.
        /// </summary>
        bool IFirmwareUpdater.UpdateBinaryByFile(IDevice2 device, BinaryFileType binaryFileType, string fullfilename)
        {
            //Not needed in CommDTM
            return false;
        }

        private bool CheckDoReset(IDevice2 device)
        {
            DeviceFamily deviceFamily = GetDeviceFamily(device);
            bool isPumpDriveInsourcing = IsPumpDriveInsourcing(device);

            // Both checks read the channel's device table, so the passed device does not change
            // the outcome.
            if (deviceFamily == DeviceFamily.LevelControl || isPumpDriveInsourcing)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parameter binaries are accepted for every device. Any other type is accepted only for an
        /// HMI device whose table is a plain (not insourced) pump drive. Example: an HMI device on
        /// a LevelControl table asking for a non-Parameter type gets false, and UpdateBinary throws
        /// BinaryTypeNotPossibleException.
        /// </summary>
        private bool IsBinaryTypePossible(IDevice2 device, BinaryFileType binaryFileType)
        {
            if (device.IsHmi)
            {
                DeviceFamily deviceFamily = GetDeviceFamily(device);
                bool isPumpDriveInsourcing = IsPumpDriveInsourcing(device);

                if (deviceFamily == DeviceFamily.PumpDrive && !isPumpDriveInsourcing)
                {
                    return true;
                }
                else if (binaryFileType == BinaryFileType.Parameter)
                {
                    return true;
                }
            }
            else if (binaryFileType == BinaryFileType.Parameter)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hook run after the wait in both update paths; the base accepts everything, and the
        /// callers ignore the result.
        /// </summary>
        protected virtual bool OnAfterUpdate(IDevice2 device, int busId, SerialNumber serialNumber, bool isFirmwareUpdate)
        {
            return true;
        }
        //-----------------------------------------------------
                
        //-----------------------------------------------------
        bool IFirmwareUpdater.UpdateFirmware(IDevice2 device, string version, string filename)
        {
            // Unlike UpdateBinary, the flags are set only after the file exists, and there is no
            // binary type check. Exceptions are translated the same way, and the finally block
            // still clears mIsRemoteUpdate.
            try
            {
                string fullFileName = GetFullFilename(device, true, version, filename);
                if (!File.Exists(fullFileName))
                {
                    throw new FirmwareFileNotFoundException(string.Format("File '{0}' to update the firmware not found.", fullFileName));
                }
                mIsRemoteUpdate = true;
                mUpdateSucceeded = false;

                int busId = device.BusId;
                int deviceId = GetDeviceId(device);
                SerialNumber serialNumber = new SerialNumber(device.SerialNumber);
                // Loads firmware information once just to read its IsHMI flag.
                // StartDownloadFirmware loads it again and writes this flag back into it.
                bool isSystemHmi = IsSystemHmi(device, fullFileName, version);
                if (OnPrepareUpdate(busId, serialNumber, true))
                {
                    // Subscribed before the jobs are queued, as in UpdateBinary, and removed again
                    // by the handler or the finally block.
                    mJobManager.FirmwareDownloadFinishedEvent += FirmwareDownloadRemotingFinishedEventhandler;
                    if (StartDownloadFirmware(busId, serialNumber, "", fullFileName, isSystemHmi, deviceId, version))
                    {
                        mAREvent.WaitOne();
                        OnAfterUpdate(device, busId, serialNumber, true);
                        return (mUpdateSucceeded);
                    }
                }
            }
            catch (GeneralFirmwareUpdateException)
            {                
                throw;
            }
            catch (FileNotFoundException ex)
            {
                throw new FirmwareFileNotFoundException(ex.Message);
            }
            catch (Exception ex)
            {
                throw new GeneralFirmwareUpdateException(ex.ToString());
            }
            finally
            {
                mJobManager.FirmwareDownloadFinishedEvent -= FirmwareDownloadRemotingFinishedEventhandler;
                mIsRemoteUpdate = false;
            }
            // Reached when OnPrepareUpdate or StartDownloadFirmware returns false.
            return false;
        }

        /// <summary>
        /// Always returns false; nothing is downloaded.
        /// </summary>
        bool IFirmwareUpdater.UpdateFirmwareByFile(IDevice2 device, string fullfilename)
        {
            return false;
        }
        //-----------------------------------------------------
                
        //-----------------------------------------------------
        string IFirmwareUpdater.GetFirmwareDirectory(IDevice2 device)
        {
            // Only translates exceptions: GeneralFirmwareUpdateException passes through, and any
            // other is wrapped with its ToString text.
            try
            {
                return (GetFirmwareDirectory(device));
            }
            catch (GeneralFirmwareUpdateException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new GeneralFirmwareUpdateException(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a zip manager from the same directories, family, plain-pump-drive flag and prefix
        /// that GetFullFilename uses, so the versions listed here are the ones GetFullFilename
        /// accepts.
        /// </summary>
        string[] IFirmwareUpdater.GetFirmwareVersions(IDevice2 device)
        {
            try
            {
                string firmwareDirectory = GetFirmwareDirectory(device);
                string unzipDirectory = GetUnzipDirectory(device);
                DeviceFamily deviceFamily = GetDeviceFamily(device);
                bool isPumpDriveInsourcing = IsPumpDriveInsourcing(device);
                bool isPumpDriveReel = deviceFamily == DeviceFamily.PumpDrive && !isPumpDriveInsourcing;
                string firmwareZipfilePrefix = GetFirmwareZipfilePrefix(device);

                FirmwareZipfileManager firmwareZipfileManager = new FirmwareZipfileManager(firmwareDirectory,
                                                                                           unzipDirectory,
                                                                                           deviceFamily,
                                                                                           isPumpDriveReel,
                                                                                           firmwareZipfilePrefix);
                return firmwareZipfileManager.FirmwareVersions;
            }
            catch (GeneralFirmwareUpdateException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new GeneralFirmwareUpdateException(ex.ToString());
            }
        }

        /// <summary>
        /// Base hook always allows the update. A false result ends UpdateBinary or UpdateFirmware
        /// with false before any handler is subscribed or any job is queued.
        /// </summary>
        protected virtual bool OnPrepareUpdate(int busId, SerialNumber serialNumber, bool isFirmwareUpdate)
        {
            return true;
        }

        private bool IsSystemHmi(IDevice2 device, string fullfilename, string version)
        {
            DTMFirmwareStandard firmwareInfo = GetFirmwareInformation(device, fullfilename, version) as DTMFirmwareStandard;
            return firmwareInfo != null && firmwareInfo.IsHMI;
        }

        /// <summary>
        /// Checks that the version exists, then resolves the path in its zip. An explicit filename
        /// must be inside that zip. An empty one is chosen from the device configuration: first the
        /// loader's file for the device type code, then the HMI file for a system HMI, or else the
        /// main file name followed by its alias.
        /// </summary>
        private string GetFullFilename(IDevice2 device, bool isfirmwareUpdate, string version, string filename)
        {
            string firmwareDirectory = GetFirmwareDirectory(device);
            string unzipDirectory = GetUnzipDirectory(device);
            DeviceFamily deviceFamily = GetDeviceFamily(device);
            bool isPumpDriveInsourcing = IsPumpDriveInsourcing(device);
            bool isPumpDriveReel = deviceFamily == DeviceFamily.PumpDrive && !isPumpDriveInsourcing;
            string firmwareZipfilePrefix = GetFirmwareZipfilePrefix(device);

            FirmwareZipfileManager firmwareZipfileManager = new FirmwareZipfileManager(firmwareDirectory,
                                                                                        unzipDirectory,
                                                                                        deviceFamily,
                                                                                        isPumpDriveReel,
                                                                                        firmwareZipfilePrefix);

            if (!firmwareZipfileManager.IsVersionAvailable(version))
            {
                string deviceName;
                if (deviceFamily == DeviceFamily.PumpDrive)
                {
                    deviceName = "Pumpdrive";
                }
                else
                {
                    // Names the device by the HMI entry's id in hexadecimal; for example, id 255
                    // is shown as "FF".
                    deviceName = DeviceTable.HmiEntry.DeviceId.ToString("X");
                }

                throw new FirmwareVersionNotAvailableException(string.Format("Firmware version '{0}' is not available for the device '{1}'.", version, deviceName));
            }

            FirmwareZipfile firmwareZipfile = firmwareZipfileManager.GetFirmwareZipfile(version);

            if (filename == null || filename.Length == 0)
            {
                // Applies to the whole PumpDrive family, insourced devices included: without an
                // explicit name it throws before any lookup.
                if(deviceFamily == DeviceFamily.PumpDrive)
                {
                    throw new FirmwareFileNotDefinedException(string.Format("File for {0} update was not specified.", isfirmwareUpdate ? "firmware" : "binary"));
                }
                else
                {
                    DtmSettings dtmSettings = GetDtmSettings(device);
                    IDeviceConfigLoaderCommDtm deviceConfigLoader = CreateDeviceConfigLoader(dtmSettings, version);
                    // Here the HMI flag comes from the firmware information in the DTM settings,
                    // not from the loader; a non-standard information object throws
                    // InvalidCastException.
                    bool isSystemHmi = ((DTMFirmwareStandard)dtmSettings.FirmwareInformation).IsHMI;

                    if (isfirmwareUpdate)
                    {
                        // The device must implement IDeviceHmi4 here, or the cast throws; the
                        // callers wrap that in GeneralFirmwareUpdateException.
                        FileInfo fileInfo = deviceConfigLoader.LoadMhxFile(firmwareZipfile, ((IDeviceHmi4) device).DeviceTypeCode);
                        if (fileInfo == null)
                        {
                            // A system HMI looks only for the HMI firmware file and does not fall
                            // back to the main file or its alias. Example: a non-HMI zip without
                            // FirmwareFile but with FirmwareFileAlias resolves to the alias.
                            if (isSystemHmi)
                            {
                                if (firmwareZipfile.ContainsFile(dtmSettings.DtmFileSettings.HMIFirmwareFile.Name))
                                {
                                    fileInfo = firmwareZipfile.GetFile(dtmSettings.DtmFileSettings.HMIFirmwareFile.Name);
                                }
                            }
                            else if (firmwareZipfile.ContainsFile(dtmSettings.DtmFileSettings.FirmwareFile.Name))
                            {
                                fileInfo = firmwareZipfile.GetFile(dtmSettings.DtmFileSettings.FirmwareFile.Name);
                            }
                            else if (firmwareZipfile.ContainsFile(dtmSettings.DtmFileSettings.FirmwareFileAlias.Name))
                            {
                                fileInfo = firmwareZipfile.GetFile(dtmSettings.DtmFileSettings.FirmwareFileAlias.Name);
                            }

                            if (fileInfo == null)
                            {
                                throw new FirmwareFileNotFoundException("Can't get firmware file.");
                            }
                        }
                        return fileInfo.FullName;
                    }
                    else
                    {
                        // Same choice as for firmware, but using the bin files: the loader first,
                        // then HMIBinFile for a system HMI, or BinFile and then BinFileAlias.
                        FileInfo fileInfo = deviceConfigLoader.LoadBinFile(firmwareZipfile, ((IDeviceHmi4) device).DeviceTypeCode);
                        if (fileInfo == null)
                        {
                            if (isSystemHmi)
                            {
                                if (firmwareZipfile.ContainsFile(dtmSettings.DtmFileSettings.HMIBinFile.Name))
                                {
                                    fileInfo = firmwareZipfile.GetFile(dtmSettings.DtmFileSettings.HMIBinFile.Name);
                                }
                            }
                            else if (firmwareZipfile.ContainsFile(dtmSettings.DtmFileSettings.BinFile.Name))
                            {
                                fileInfo = firmwareZipfile.GetFile(dtmSettings.DtmFileSettings.BinFile.Name);
                            }
                            else if (firmwareZipfile.ContainsFile(dtmSettings.DtmFileSettings.BinFileAlias.Name))
                            {
                                fileInfo = firmwareZipfile.GetFile(dtmSettings.DtmFileSettings.BinFileAlias.Name);
                            }

                            if (fileInfo == null)
                            {
                                throw new FirmwareFileNotFoundException("Can't get bin file.");
                            }
                        }
                        return fileInfo.FullName;
                    }
                }
            }
            else
            {
                // An explicit name is looked up only in the zip for the requested version, never
                // in other versions.
                if (!firmwareZipfile.ContainsFile(filename))
                {
                    throw new FirmwareFileNotFoundException(string.Format("Couldn't found file '{0}' in zipfile with the version {1}.", filename, version));
                }
                return firmwareZipfile.GetFile(filename).FullName;
            }
        }

        private DtmSettings GetDtmSettings(IDevice2 device)
        {
            DeviceFamily deviceFamily = GetDeviceFamily(device);
            bool isPumpDriveInsourcing = IsPumpDriveInsourcing(device);

            // Family and insourcing come from the channel's table, so the result is null for a
            // plain pump drive.
            return GetDtmSettings(device, deviceFamily, isPumpDriveInsourcing);
        }

        /// <summary>
        /// A plain pump drive unpacks into the static pump drive configuration directory; every
        /// other device uses the unpacked directory from its DTM settings.
        /// </summary>
        private string GetUnzipDirectory(IDevice2 device)
        {
            if (GetDeviceFamily(device) == DeviceFamily.PumpDrive && !IsPumpDriveInsourcing(device))
            {
                return DTMLib.PumpDriveConfig.UnpackedFirmwareDirectory;
            }
            else
            {
                return GetDtmSettings(device).DtmFileSettings.UnpackedFirmwareDirectory.FullName;
            }
        }

        private string GetFirmwareDirectory(IDevice2 device)
        {
            // For a plain pump drive the directory comes from the configuration manager's pump
            // drive settings, a different source from the one GetUnzipDirectory uses.
            if (GetDeviceFamily(device) == DeviceFamily.PumpDrive && !IsPumpDriveInsourcing(device))
            {
                return ConfigurationManager.GetPumpDriveSettings().FirmwareDirectory;
            }
            else
            {
                return GetDtmSettings(device).DtmFileSettings.FirmwareDirectory.FullName;
            }
        }

        /// <summary>
        /// The caller's isSystemHmi replaces whatever IsHMI the loaded information carried. Pump
        /// drive information has no such flag and is returned as it is.
        /// </summary>
        private DTMFirmware GetFirmwareInformation(IDevice2 device, string fullFilename, bool isSystemHmi, string version)
        {
            DTMFirmware firmwareInformation = GetFirmwareInformation(device, fullFilename, version);
            DTMFirmwareStandard firmwareInformationStandard = firmwareInformation as DTMFirmwareStandard;
            if (firmwareInformationStandard != null)
            {
                firmwareInformationStandard.IsHMI = isSystemHmi;
            }
            return firmwareInformation;
        }

        /// <summary>
        /// Pump drive information gets the same full path in its parameter, firmware, help and unit
        /// fields, and standard information in its firmware and parameter file names. A null or
        /// unknown information object throws.
        /// </summary>
        private void AssignFilenamesToFirmwareInformation(DTMFirmware firmwareInformation, string fullFilename)
        {
            DTMFirmwareStandard standard = firmwareInformation as DTMFirmwareStandard;
            if (standard == null)
            {
                DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware pdInfo = firmwareInformation as DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware;
                if (pdInfo != null)
                {
                    pdInfo.ParameterFile = fullFilename;
                    pdInfo.FirmwareFile = fullFilename;
                    pdInfo.HelpFile = fullFilename;
                    pdInfo.UnitFile = fullFilename;
                    return;
                }
                throw new Exception("No valid firmware information type.");
            }
            standard.FirmwareFilename = fullFilename;
            standard.ParameterFilename = fullFilename;
        }

        // A device's family and insourcing follow the device table it belongs to.
        private DeviceFamily GetDeviceFamily(IDevice2 device)
        {
            return GetDeviceFamily(DeviceTable);
        }

        private bool IsPumpDriveInsourcing(IDevice2 device)
        {
            return IsPumpDriveInsourcing(DeviceTable);
        }

        // An HMI entry carries its own device id (GetDeviceTableEntry may have set it); other entries use the table's.
        private int GetDeviceId(IDevice2 device)
        {
            IDeviceHmi4 hmi = device as IDeviceHmi4;
            return hmi != null ? hmi.DeviceId : DeviceTable.GetDeviceId();
        }

        private DtmSettings GetDtmSettings(IDevice2 device, DeviceFamily deviceFamily, bool isPumpDriveInsourcing)
        {
            // A plain pump drive has no DTM settings: it uses the pump drive settings.
            if (deviceFamily == DeviceFamily.PumpDrive && !isPumpDriveInsourcing)
            {
                return null;
            }
            IDeviceHmi hmi = device as IDeviceHmi;
            // Non-HMI devices are looked up with an empty product id; GetDeviceId falls back to
            // the table's id when device is null or not HMI.
            return ConfigurationManager.LoadDtmSettings(GetDeviceId(device), hmi != null ? hmi.ProductId : "");
        }

        private DRASATOR.DTMLib.Configuration.SerialDriverSettings LoadSerialDriverSettings(IDevice2 device)
        {
            // Keyed only by device id; an HMI entry from GetDeviceTableEntry carries the caller's
            // deviceId here.
            return ConfigurationManager.LoadSerialDriverSettings(GetDeviceId(device));
        }

        /// <summary>
        /// Source by case: a plain pump drive gets a new, empty pump drive information object; an
        /// IDeviceHmi4 device goes through the device configuration loader; anything else, null
        /// included, takes the information from its DTM settings. In every case the full filename
        /// is then assigned.
        /// </summary>
        private DTMFirmware GetFirmwareInformation(IDevice2 device, string fullFilename, string version)
        {
            DTMFirmware firmwareInformation;
            if (GetDeviceFamily(device) == DeviceFamily.PumpDrive && !IsPumpDriveInsourcing(device))
            {
                firmwareInformation = new DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware();
            }
            else if (device is IDeviceHmi4)
            {
                firmwareInformation = LoadFirmwareInformation((IDeviceHmi4)device, version);
            }
            else
            {
                firmwareInformation = GetDtmSettings(device).FirmwareInformation;
            }
            AssignFilenamesToFirmwareInformation(firmwareInformation, fullFilename);
            return firmwareInformation;
        }

        private string GetFirmwareZipfilePrefix(IDevice2 device)
        {
            string firmwareZipfilePrefix = "";
            // The whole PumpDrive family, insourced devices included, uses the pump drive prefix.
            // Others use the prefix from their DTM settings, or "" when there are none.
            if (GetDeviceFamily(device) == DeviceFamily.PumpDrive)
            {
                firmwareZipfilePrefix = DTMLib.PumpDriveConfig.FirmwareZipfilePrefix;
            }
            else
            {
                DtmSettings dtmSettings = GetDtmSettings(device);
                if (dtmSettings != null)
                {
                    firmwareZipfilePrefix = dtmSettings.FirmwareZipfilePrefix;
                }
            }
            return firmwareZipfilePrefix;
        }
        //-----------------------------------------------------

        public void Dispose()
        {
            // Removes both job manager handlers and the factory relay. Removing a handler that is
            // already gone does nothing, so a second call changes nothing.
            if(mFirmwareJobFactory != null)
            {
                mFirmwareJobFactory.Info -= InfoEventhandler;
            }
            if(mJobManager != null)
            {
                mJobManager.FirmwareDownloadFinishedEvent -= FirmwareDownloadRemotingFinishedEventhandler;
                mJobManager.FirmwareDownloadFinishedEvent -= FirmwareDownloadFinishedEventhandler;
            }
        }

        /// <summary>
        /// Chooses by the given device id, not by the channel's table. PumpDriveDeviceId reads the
        /// fixed pump drive description file from the pump drive zip. Any other id needs DTM
        /// settings, or DtmSettingsNotAvailableException is thrown, and then tries the description
        /// file and its alias. The result is "" when no description file is found.
        /// </summary>
        string IFirmwareUpdater2.GetFirmwareXML(int deviceId, string version)
        {
            string firmwareDescriptionXML = "";

            DtmSettings dtmSettings = null;
            FileInfo firmwareDescriptionFileInfo = null;
            FirmwareZipfile firmwareZipfile = null;

            if (deviceId == PumpDriveDeviceId)
            {
                // An unknown version throws FirmwareVersionNotAvailableException from
                // GetFirmwareZipfile instead of returning null.
                firmwareZipfile = GetFirmwareZipfilePumpDrive((KernelCommDtm) mKernel, version);

                if (firmwareZipfile != null)
                {
                    firmwareDescriptionFileInfo = firmwareZipfile.GetFile(DTMLib.PumpDriveConfig.XMLDeviceDescriptionFile.Name);
                }
            }
            else
            {
                // Settings are loaded with an empty product id, as for a non-HMI device.
                dtmSettings = ConfigurationManager.LoadDtmSettings(deviceId, "");

                if (dtmSettings != null)
                {
                    firmwareZipfile = GetFirmwareZipfilePumpControl(version, dtmSettings);

                    if (firmwareZipfile != null)
                    {
                        if(firmwareZipfile.ContainsFile(dtmSettings.DtmFileSettings.XMLDeviceDescriptionFile.Name))
                        {
                            firmwareDescriptionFileInfo = firmwareZipfile.GetFile(dtmSettings.DtmFileSettings.XMLDeviceDescriptionFile.Name);
                        }
                        else if(firmwareZipfile.ContainsFile(dtmSettings.DtmFileSettings.XMLDeviceDescriptionFileAlias.Name))
                        {
                            firmwareDescriptionFileInfo = firmwareZipfile.GetFile(dtmSettings.DtmFileSettings.XMLDeviceDescriptionFileAlias.Name);
                        }
                    }
                }
                else
                {
                    throw new DtmSettingsNotAvailableException(string.Format("Settings for DTM with deviceid '{0}' are not available.", deviceId));
                }
            }

            if (firmwareDescriptionFileInfo != null)
            {
                firmwareDescriptionXML = Util.ReadXML(firmwareDescriptionFileInfo.FullName);
            }
            
            return firmwareDescriptionXML;
        }

        /// <summary>
        /// Looks up the pump drive zip for the version and matches motor parameters in the order
        /// speed, cos phi, capacity, current, comparing scaled values only. The DriveParameterFile
        /// of each match is appended, and ";" follows every entry when there is more than one
        /// match. Example: matches "a" and "b" give "a;b;", a single match "a" gives "a", and no
        /// match gives "".
        /// </summary>
        string IFirmwareUpdater2.GetPumpDriveDDFName(string version, double capacity, double cospi, double current, int rotationSpeed)
        {
            string firmwareDescriptionXML = "";
            FirmwareZipfile firmwareZipfile = GetFirmwareZipfilePumpDrive((KernelCommDtm) mKernel, version);

            if (firmwareZipfile != null)
            {
                DRASATOR.DTMLib.Firmware.PumpDrive.MotorParameters motorParameters = new DRASATOR.DTMLib.Firmware.PumpDrive.MotorParameters();
                motorParameters.MotorParameterCollection.Add(new MotorParameter(rotationSpeed));
                motorParameters.MotorParameterCollection.Add(new MotorParameter(cospi));
                motorParameters.MotorParameterCollection.Add(new MotorParameter(capacity));
                motorParameters.MotorParameterCollection.Add(new MotorParameter(current));

                DRASATOR.DTMLib.Firmware.PumpDrive.FWFilesEntry[] fwFilesEntry = new DRASATOR.DTMLib.Firmware.PumpDrive.FWFilesSelectionManager(firmwareZipfile, DTMLib.PumpDriveConfig.FirmwareDescriptionFileShortName)
                {
                    CompareMotorParametersByScaledValueOnly = true
                }.GetFWFilesEntriesByMotorParameters(motorParameters);
                if (fwFilesEntry != null)
                {
                    foreach (DRASATOR.DTMLib.Firmware.PumpDrive.FWFilesEntry entry in fwFilesEntry)
                    {
                        firmwareDescriptionXML += entry.DriveParameterFile;

                        if (fwFilesEntry.Length > 1)
                        {
                            firmwareDescriptionXML += ";";
                        }
                    }
                }
            }

            return firmwareDescriptionXML;
        }

        /// <summary>
        /// Uses the firmware directory, unpack directory and zip prefix from the DTM settings; the
        /// settings must not be null.
        /// </summary>
        private static FirmwareZipfile GetFirmwareZipfilePumpControl(string zipVersion, DtmSettings dtmSettings)
        {
            return GetFirmwareZipfile(dtmSettings.DtmFileSettings.FirmwareDirectory.FullName,
                                      dtmSettings.DtmFileSettings.UnpackedFirmwareDirectory.FullName,
                                      dtmSettings.FirmwareZipfilePrefix,
                                      zipVersion);
        }

        /// <summary>
        /// Reads all three locations from the kernel configuration's pump drive settings rather
        /// than from PumpDriveConfig.
        /// </summary>
        private static FirmwareZipfile GetFirmwareZipfilePumpDrive(KernelCommDtm kernel, string zipVersion)
        {
            PumpDriveSettings pumpDriveSettings = kernel.ConfigurationManager.GetPumpDriveSettings();
            return GetFirmwareZipfile(pumpDriveSettings.FirmwareDirectory,
                                      pumpDriveSettings.UnpackedFirmwareDirectory,
                                      pumpDriveSettings.FirmwareZipfilePrefix,
                                      zipVersion);
        }

        /// <summary>
        /// Builds the zip manager without family or pump drive flags. A version missing from the
        /// directory throws FirmwareVersionNotAvailableException, so the method never returns a zip
        /// for an unknown version.
        /// </summary>
        private static FirmwareZipfile GetFirmwareZipfile(string firmwareDirectory, string unzipDirectory, string firmwareZipfilePrefix, string zipVersion)
        {
            FirmwareZipfileManager firmwareZipfileManager = new FirmwareZipfileManager(firmwareDirectory, unzipDirectory, firmwareZipfilePrefix);
            if (!firmwareZipfileManager.IsVersionAvailable(zipVersion))
            {
                throw new FirmwareVersionNotAvailableException(string.Format("Firmware version '{0}' is not available in the firmware directory '{1}'.", zipVersion, firmwareDirectory));
            }
            return firmwareZipfileManager.GetFirmwareZipfile(zipVersion);
        }
    }
    //*********************************************************
}
