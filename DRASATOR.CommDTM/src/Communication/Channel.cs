/*
 * Exposes a communication channel that reloads the device's DTM settings and, when needed,
 * replaces its firmware manager each time the IO job manager reports that device information is
 * complete. It also forwards firmware-update and progress-bar interface calls to that manager. The
 * constructor subscribes the completion handler, and OnInit clears the manager so that the next
 * completion creates a new one. Firmware interface calls go through the FirmwareManager property,
 * which yields null for managers of other types, so those calls then return false, empty strings
 * or empty arrays instead of delegating. The raw manager object stays reachable through both
 * GetFirmwareManager accessors.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.DTMLib;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.Firmware;
using DRASATOR.IDTMLib.ProgressBar;
using DRASATOR.CommDTM.DTM;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.ServiceM.Firmware;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.IDTMKitRemote.Exceptions.FirmwareUpdate;


namespace DRASATOR.CommDTM.Communication
{
    [ComVisible(true)]
	abstract public class Channel : CommunicationChannel, IProgressBar, IFirmwareUpdater2, IFirmwareUpdater, IChannelCommDtm, IChannel, IChannelServices
	{
        private readonly DRASATOR.CommDTM.DTM.Channels mChannels;
		private readonly KernelCommDtm         mKernelCommDtm;

        /// <summary>
        /// Set only by the device-information handler; stays null until a completion arrives for a
        /// device whose protocol is not Unknown.
        /// </summary>
        private DtmSettingsNewDeviceType mDtmSettings;
        /// <summary>
        /// Held as object because the factory's result is only tested with is/as casts; it is null
        /// after OnInit until the next device-information completion.
        /// </summary>
        private object mFirmwareManager;

        public Channel(Ixmetia.DTMKit.Engine.Kernel kernel, DRASATOR.CommDTM.DTM.Channels channels)
			: base(kernel)
		{
			mChannels	=	channels;
		    // The kernel must be a KernelCommDtm; the explicit cast throws InvalidCastException
		    // for any other kernel type.
		    mKernelCommDtm = (KernelCommDtm) kernel;

            // The handler is subscribed only if IOJobManager exists at construction; without it,
            // the settings and the firmware manager are never filled in.
            if (IOJobManager != null)
            {
                IOJobManager.DeviceInformationCompleted += DeviceInformationCompletedEventhandler;
            }
        }

        /// <summary>
        /// Runs after the device table has been read, so DeviceTable already holds the protocol and
        /// the ids that the settings lookup needs.
        /// </summary>
        private void DeviceInformationCompletedEventhandler(DRASATOR.DTMLib.Drivers.IOJobManager ioJobManager)
        {
            //load dtmsettings
            if (DeviceTable.ProtocolType != DeviceProtocolType.Unknown)
            {
                // Settings are loaded only for a concrete device protocol. For Unknown the previous mDtmSettings value is kept.
                int deviceId = DeviceTable.GetDeviceId();
                string productId = DeviceTable.GetProductId();

                mDtmSettings = mKernelCommDtm.ConfigurationManager.LoadDtmSettings(deviceId, productId);
            }

            //create firmwaremanager
            if (mFirmwareManager == null ||
                mFirmwareManager.GetType() != FirmwareManager.GetFirmwareManagerType(this))
            {
                // A new manager is built only when none exists or GetFirmwareManagerType picks a
                // different type for this channel, so repeated completions for the same kind of
                // device keep the existing instance.
                object firmwareManager = FirmwareManager.CreateFirmwareManager(this, mKernelCommDtm);
                
                // Delegates are copied only when both the old and the new manager are
                // FirmwareManager instances, so handlers attached to the old one survive the swap;
                // in every other case they are dropped.
                if (mFirmwareManager is FirmwareManager && firmwareManager is FirmwareManager)
                {
                    ((FirmwareManager)firmwareManager).CopyDelegates((FirmwareManager)mFirmwareManager);
                }
                mFirmwareManager = firmwareManager;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Clearing the manager after the base initialisation makes the null check in the
            // completion handler pass, which forces a new manager on the next completion.
            mFirmwareManager = null;
        }

        public FirmwareManager FirmwareManager
        {
            // Returns null if the stored manager is not a FirmwareManager,
            // for example a RemoteFirmwareManagerServiceM that does not derive from it. Use the
            // IChannelCommDtm or IChannelServices accessors to get the raw object.
            get { return mFirmwareManager as FirmwareManager; }
        }

        public DtmSettingsNewDeviceType DtmSettings
        {
            get { return mDtmSettings; }
        }

        protected override Ixmetia.DTMKit.FDT.DTMDeviceType GetDtmDeviceTypeStandardDtm(int deviceId, string productId)
        {
            // Throws DtmNotInstalledException when the DTM is not installed and a plain Exception
            // when its settings cannot be loaded. For DeviceTypeId -1 or -2 it reports a localized
            // error through the kernel and returns null; any other id returns the first declared
            // device type.
            if (mKernelCommDtm.ConfigurationManager.CheckIsDtmInstalled(deviceId, productId))
            {
                Ixmetia.DTMKit.FDT.DTMDeviceType dtmDeviceType = null;
                DtmSettingsNewDeviceType dtmSettings = mKernelCommDtm.ConfigurationManager.LoadDtmSettings(deviceId, productId);

                if (dtmSettings == null) throw new Exception("Couldn't load dtm settings!");

                switch (dtmSettings.DeviceTypeId)
                {
                    case -2:
                    case -1:
                        mKernel.OnError(mKernel.Localization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_DTM_UNKNOWN", deviceId, productId));                        
                        break;

                    default:
                        // The cast throws if the loaded settings are another subtype, and indexing
                        // 0 requires at least one entry in DtmDeviceTypes.
                        dtmDeviceType = ((DRASATOR.LevelControlLib.Configuration.DtmSettings)dtmSettings).DTMInformation.DtmDeviceTypes[0];
                        break;
                }
                
                return dtmDeviceType;
            }
            // {0:X} prints the device id in hexadecimal, so 255 appears as "FF".
            throw new DtmNotInstalledException(string.Format("Dtm with device-Id '{0:X}' and product-Id '{1}' is not installed.", deviceId, productId));
        }


        protected override Ixmetia.DTMKit.FDT.DTMDeviceType GetDtmDeviceTypePumpDriveDtm()
        {

            // The PumpDrive DTM counts as installed only when its install directory is a non-empty
            // string; null and "" both throw.
            if (PumpDriveConfig.InstallDirectory == null || PumpDriveConfig.InstallDirectory.Length == 0)
            {
                throw new DtmNotInstalledException(string.Format("PumpDrive Dtm is not installed.", new object[0]));
            }
            return DRASATOR.PumpDriveLib.Devices.DTMInfo.PumpDriveDTM2.DtmDeviceTypes[0];
        }

        #region Event PerformProgressValueEvent
        /// <summary>
        /// PerformProgressValueEvent
        /// </summary>
        public event PerformProgressValueDelegate PerformProgressValueEvent;
        #endregion

        #region Method RaisePerformProgressValueEvent
        /// <summary>
        /// RaisePerformProgressValueEvent
        /// </summary>
        /// <param name="eventArgs"></param>
        public void RaisePerformProgressValueEvent(ProgressBarEventArgs eventArgs)
        {
            // Subscribers are called only when at least one exists; with none, the progress value
            // is silently dropped.
            if (PerformProgressValueEvent != null)
            {
                PerformProgressValueEvent(eventArgs);
            }
        }
        #endregion


        #region IFirmwareUpdater
        bool IFirmwareUpdater.UpdateBinary(IDevice2 device, BinaryFileType binaryFileType, string version, string filename)
        {
            // The && short-circuits, so without a FirmwareManager-typed manager the update returns
            // false and nothing is sent to the device.
            return FirmwareManager != null && ((IFirmwareUpdater)FirmwareManager).UpdateBinary(device, binaryFileType, version, filename);
        }

        [Obsolete]
        bool IFirmwareUpdater.UpdateBinaryByFile(IDevice2 device, BinaryFileType binaryFileType, string fullfilename)
        {
            return FirmwareManager != null && ((IFirmwareUpdater) FirmwareManager).UpdateBinaryByFile(device, binaryFileType, fullfilename);
        }

        bool IFirmwareUpdater.UpdateFirmware(IDevice2 device, string version, string filename)
        {
            return FirmwareManager != null && ((IFirmwareUpdater)FirmwareManager).UpdateFirmware(device, version, filename);
        }

        [Obsolete]
        bool IFirmwareUpdater.UpdateFirmwareByFile(IDevice2 device, string fullfilename)
        {
            return FirmwareManager != null && ((IFirmwareUpdater)FirmwareManager).UpdateFirmwareByFile(device, fullfilename);
        }

        string IFirmwareUpdater.GetFirmwareDirectory(IDevice2 device)
        {
            if (FirmwareManager != null)
                return ((IFirmwareUpdater)FirmwareManager).GetFirmwareDirectory(device);
            // Returns an empty string rather than null when no FirmwareManager is available,
            // matching the other string-returning members.
            return "";
        }

        string[] IFirmwareUpdater.GetFirmwareVersions(IDevice2 device)
        {
            if (FirmwareManager != null)
                return ((IFirmwareUpdater)FirmwareManager).GetFirmwareVersions(device);
            return new string[] {};
        }
        #endregion

        #region IFirmwareUpdater2
        /// <summary>
        /// Like the IFirmwareUpdater members, both methods delegate only to a FirmwareManager-typed
        /// manager and otherwise return "".
        /// </summary>
        string IFirmwareUpdater2.GetFirmwareXML(int deviceId, string version)
        {
            if (FirmwareManager != null)
                return ((IFirmwareUpdater2)FirmwareManager).GetFirmwareXML(deviceId, version);
            return "";
        }

        string IFirmwareUpdater2.GetPumpDriveDDFName(string version, double capacity, double cospi, double current, int rotationSpeed)
        {
            if (FirmwareManager != null)
                return ((IFirmwareUpdater2)FirmwareManager).GetPumpDriveDDFName(version, capacity, cospi, current, rotationSpeed);
            return "";
        }
        #endregion

        #region IChannelCommDtm Member

        IConfigurationManager IChannelCommDtm.ConfigurationManager
        {
            get { return mKernelCommDtm.ConfigurationManager; }
        }



        object IChannelCommDtm.GetFirmwareManager()
        {
            return mFirmwareManager;
        }

        IFirmwareManagerServiceM IChannelCommDtm.GetFirmwareManagerServiceM()
        {
            // Returns the wrapped ServiceM manager only when the stored object is a
            // RemoteFirmwareManagerServiceM; for any other manager, and for null, it returns null.
            return (mFirmwareManager is RemoteFirmwareManagerServiceM ? ((RemoteFirmwareManagerServiceM)mFirmwareManager).FirmwareManagerServiceM : null);
        }

        #endregion

        #region IChannelServices Member

        object IChannelServices.GetFirmwareManager()
        {
            return mFirmwareManager;
        }

        DRASATOR.IDTMLib.DeviceInformation.IDevices IChannelServices.GetDeviceTable()
        {
            // The as cast yields null when the device table does not implement IDevices.
            return DeviceTable as DRASATOR.IDTMLib.DeviceInformation.IDevices;
        }

        #endregion
    }
}
