using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.Firmware;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Firmware.ServiceM;
using DRASATOR.DTMLib.Loader;
using DRASATOR.CommDTM.ServiceM.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.Localization;
using String = System.String;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.CommDTM.ViewModels
{
    public class FirmwareViewModel : INotifyPropertyChanged
    {
        #region Fields


        //List to manage if the device protocol type is applicable for firmware update, e.g. not Unknown as protocol
        private readonly List<DeviceProtocolType> _notSupporteDeviceProtocolTypes =
            new List<DeviceProtocolType>
            {   DeviceProtocolType.Unknown
            };

        private readonly IChannelSelectionManager mChannelSelectionManager;
        private readonly IFirmwareUpdateServices mFirmwareUpdateServices;
        private readonly IKernel mKernel;
        private readonly AutoResetEvent mAutoResetEvent;
        private readonly IDispatcher mGuiDispatcher;
        private readonly Object mLockThis;
        private DelegateCommandWithResult<bool> mCancelUpdateCommand;
        private DelegateCommandWithResult<bool> mStartUpdateCommand;
        private bool mIsCancelUpdateCommandExecuted;
        private bool mCanCancelUpdateCommandExecute;
        private bool mCanStartUpdateCommandExecute;
        private readonly ILocalizationManager mLocalization;
        private bool mIsErrorTextInstallDtmVisible;
        private string mSelectedFirmwareVersion;

        #endregion

        #region Private constructor

        /// <summary>
        /// This class provides a view model for firmware updates.
        /// </summary>
        private FirmwareViewModel(IChannelSelectionManager channelSelectionManager,
                                  IFirmwareUpdateServices firmwareUpdateServices,
                                  IKernel kernel,
                                  IDispatcher guiDispatcher)
        {
            mChannelSelectionManager = channelSelectionManager ?? throw new ArgumentNullException(nameof(channelSelectionManager));
            mFirmwareUpdateServices = firmwareUpdateServices ?? throw new ArgumentNullException(nameof(firmwareUpdateServices));
            mKernel = kernel ?? throw new ArgumentNullException(nameof(kernel));
            mGuiDispatcher = guiDispatcher ?? throw new ArgumentNullException(nameof(guiDispatcher));
            mLocalization = kernel.Localization;
            // Starts unsignalled, so the first WaitOne waits for the first callback.
            mAutoResetEvent = new AutoResetEvent(false);
            mIsCancelUpdateCommandExecuted = false;
            mCanCancelUpdateCommandExecute = false;
            // Start is enabled and cancel disabled until a run begins.
            mCanStartUpdateCommandExecute = true;
            DeviceFileViewModels = new ObservableCollection<DeviceFileViewModel>();
            mLockThis = new Object();
        }

        #endregion

        #region Public factories

        public static FirmwareViewModel CreateFirmwareViewModel(DTMBObase bo, IDispatcher guiDispatcher)
        {
            IFirmwareUpdateServices firmwareUpdateServices = FirmwareUpdateServices.CreateFirmwareUpdateServices(bo);

            // The double cast requires the kernel's channels to be DRASATOR.DTMLib.Channels;
            // otherwise it throws InvalidCastException.
            return CreateFirmwareViewModel(((DRASATOR.DTMLib.Channels)(object)bo.Kernel.Channels).ChannelSelectionManager, firmwareUpdateServices, bo.Kernel, guiDispatcher);
        }

        public static FirmwareViewModel CreateFirmwareViewModel(IChannelSelectionManager channelSelectionManager,
                                                                IFirmwareUpdateServices firmwareUpdaterServiceM,
                                                                IKernel kernel,
                                                                IDispatcher guiDispatcher)
        {
            return new FirmwareViewModel(channelSelectionManager, firmwareUpdaterServiceM, kernel, guiDispatcher);
        }

        #endregion

        #region Public properties

        #region Commands

        /// <summary>
        /// Command to cancel updating firmware files.
        /// </summary>
        public DelegateCommandWithResult<bool> CancelUpdateCommand
        {
            get
            {
                // Created once, so RaiseCanExecuteChanged reaches the instance the view bound to.
                mCancelUpdateCommand ??= new DelegateCommandWithResult<bool>(x => ExecuteCancelUpdateCommand(),
                                                                             y => CanCancelUpdateCommandExecute());
                return mCancelUpdateCommand;
            }
        }

        /// <summary>
        /// Command to start updating of all firmware files.
        /// </summary>
        public DelegateCommandWithResult<bool> StartUpdateCommand
        {
            get
            {
                mStartUpdateCommand ??= new DelegateCommandWithResult<bool>(x => ExecuteStartUpdateCommand(),
                                                                            y => CanStartUpdateCommandExecute());
                return mStartUpdateCommand;
            }
        }

        #endregion

        #region Complex properties

        /// <summary>
        /// Enumeration of the view models for all firmware update files of a device.
        /// </summary>
        public ObservableCollection<DeviceFileViewModel> DeviceFileViewModels { get; }

        /// <summary>
        /// Indication whether the error text to install the device DTM of the current
        /// selected item of the device table is to show.
        /// </summary>
        public Boolean IsErrorTextInstallDtmVisible
        {
            get => mIsErrorTextInstallDtmVisible;

            set
            {
                if (value != mIsErrorTextInstallDtmVisible)
                {
                    mIsErrorTextInstallDtmVisible = value;
                    OnPropertyChanged("IsErrorTextInstallDtmVisible");
                }
            }
        }

        /// <summary>
        /// Indication whether the GUI elements for firmware selection are enabled.
        /// </summary>
        public Boolean IsFirmwareSelectionEnabled => CanStartUpdateCommandExecute();

        /// <summary>
        /// Version of the firmware firmware zip file the device file view models are created for.
        /// </summary>
        public String SelectedFirmwareVersion
        {
            get => mSelectedFirmwareVersion;

            set
            {
                if (value != mSelectedFirmwareVersion)
                {
                    mSelectedFirmwareVersion = value;
                    // Setting the version rebuilds the whole file list, discarding the user's
                    // per-file selections.
                    SelectFirmware(mSelectedFirmwareVersion);

                    OnPropertyChanged("SelectedFirmwareVersion");
                }
            }
        }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// This event is fired when a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This event is fired when a clear selection request has been raised.
        /// </summary>
        public event EventHandler<EventArgs> ClearSelectionRequired;

        #endregion

        #region Private properties
        /// <summary>
        /// Read on every access, so these follow whichever channel is currently detected. The cast
        /// throws if it is not an IChannelCommDtm.
        /// </summary>
        private IChannelCommDtm DetectedChannel => (IChannelCommDtm)mChannelSelectionManager.DetectedChannel;

        private IFirmwareManagerServiceM FirmwareManagerServiceM => DetectedChannel.GetFirmwareManagerServiceM();

        private IFirmwareZipfileManager FirmwareZipfileManager => DetectedChannel.GetFirmwareZipfileManager();

        #endregion

        #region Private members

        /// <summary>
        /// Adds new device file view models by the device type.
        /// </summary>
        private void AddDeviceFileViewModels(Int32 deviceNumber, Int32 moduleType)
        {
            // The loader is fetched for the selected version on every call; one view model is
            // created per file info of the module type.
            IDeviceConfigLoaderCommDtm TMPAsmFile = FirmwareManagerServiceM.GetDeviceConfigLoaderCommDtm(SelectedFirmwareVersion);

            foreach (DeviceFileInfo deviceFileInfo in TMPAsmFile
                                                              .LoadDeviceFileInfos(moduleType))
            {
                DeviceFileViewModel deviceFileViewModel = new DeviceFileViewModel(mFirmwareUpdateServices,
                                                                                  deviceFileInfo,
                                                                                  deviceNumber,
                                                                                  mGuiDispatcher);
                DeviceFileViewModels.Add(deviceFileViewModel);
            }
        }

        /// <summary>
        /// Create a device file view model from the device asm file and sync with the device table.
        /// </summary>
        private void CreateDeviceFileViewModelsForSelectedFirmware()
        {
            SynchronizeWithDeviceTable();

            UpdateIsUpdateSelectedPropertyOfDeviceFileViewModels();
        }

        /// <summary>
        /// Update the update selected property of the device file view models.
        /// </summary>
        private void UpdateIsUpdateSelectedPropertyOfDeviceFileViewModels()
        {
            if (mGuiDispatcher.InvokeIfRequired(UpdateIsUpdateSelectedPropertyOfDeviceFileViewModels))
            {
                return;
            }
            // Raised before the per-file selection is re-evaluated, so the view's selection is
            // cleared first.
            OnClearSelectionRequired();
            foreach (DeviceFileViewModel deviceFileViewModel in DeviceFileViewModels)
            {
                deviceFileViewModel.SetUpdateSelected();
            }
        }

        /// <summary>
        /// Find all corresponding files to the given device type.
        /// </summary>
        private List<DeviceFileViewModel> FindCorrespondingDeviceFileViewModelsForModuleType(Int32 moduleType)
        {
            // An empty result makes SynchronizeWithDeviceTable load the files for this module
            // type.
            return DeviceFileViewModels.Where(deviceFileViewModel => deviceFileViewModel.DeviceFileInfo.DeviceType == moduleType)
                                       .ToList();
        }

        /// <summary>
        /// Launch the preparation of drivelib dtm in order to update a device firmware files.
        /// </summary>
        private Boolean PrepareDtmsForFirmwareUpdate()
        {
            // The steps are ordered: close device DTM functions, get consent to disconnect an
            // online device DTM, go online, then check the device DTM is installed. Each failure
            // shows its own dialog and returns false.
            String msgTitleWarning = mLocalization.GetResString(DTMLib.Config.DefaultResource + "MSG_TITLE_WARNING");
            if (!mFirmwareUpdateServices.CloseAllDeviceDtmFunctions())
            {
                String warnTitleNotAllFunctionsClosed =
                    mLocalization.GetResString(DTMLib.Config.DefaultResource + "WARN_TITLE_FIRMWARE_NOTALLDTMFUNCTIONS_CLOSED");
                String warnTextNotAllFunctionsClosed =
                    mLocalization.GetResString(DTMLib.Config.DefaultResource + "WARN_TEXT_FIRMWARE_NOTALLDTMFUNCTIONS_CLOSED");
                mKernel.OnQuanevelWarningDialog(warnTextNotAllFunctionsClosed, warnTitleNotAllFunctionsClosed);
                return false;
            }

            if (mFirmwareUpdateServices.IsDeviceDtmConnected())
            {
                String msgTitleDtmOnline = mLocalization.GetResString(DTMLib.Config.DefaultResource + "MSG_TITLE_DEVICE_DTM_ONLINE");
                String msgTextDtmOnline = mLocalization.GetResString(DTMLib.Config.DefaultResource + "MSG_TEXT_DEVICE_DTM_ONLINE");
                // Any answer other than Yes aborts the preparation and leaves the device DTM
                // connected.
                if (mKernel.OnQuanevelDialog(msgTextDtmOnline,
                                             msgTitleDtmOnline,
                                             MessageTypesEnum.messageQuestion,
                                             MessageButtonsEnum.buttonsYesNo,
                                             MessageDefaultEnum.buttonNo) == ResultMessageEnum.buttonYes)
                {
                    if (!mFirmwareUpdateServices.DisconnectDeviceDtm())
                    {
                        msgTextDtmOnline = mLocalization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_FIRMWARE_DTM_DISCONNECT_FAILED");
                        mKernel.OnQuanevelInfoDialog(msgTextDtmOnline, msgTitleWarning);
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            if (mFirmwareUpdateServices.GoOnline())
            {
                //Check for installed DTM
                if (mFirmwareUpdateServices.IsDtmForConnectedDeviceInstalled())
                {
                    return true;
                }
                String errTextDtmNotInstalled = mLocalization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_FIRMWARE_DTM_NOT_INSTALLED");
                mKernel.OnQuanevelInfoDialog(errTextDtmNotInstalled, msgTitleWarning);
                return false;
            }

            String errTextNoDeviceFound = mLocalization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_FIRMWARE_NO_DEVICE_FOUND");
            mKernel.OnQuanevelInfoDialog(errTextNoDeviceFound, msgTitleWarning);
            return false;
        }
        
        /// <summary>
        /// Remove device file view models with non existing device type.
        /// </summary>
        private void RemoveDeviceFileViewModelsWithNonExistingDeviceType(IModule[] modules)
        {
            if (DeviceFileViewModels.Count > 0)
            {
                List<DeviceFileViewModel> deviceFileViewModelsToRemove = new List<DeviceFileViewModel>();
                foreach (DeviceFileViewModel deviceFileViewModel in DeviceFileViewModels)
                {
                    // With an empty modules array, every entry is removed.
                    if (!modules.Any(module => module.DeviceType == deviceFileViewModel.DeviceFileInfo.DeviceType))
                    {
                        deviceFileViewModelsToRemove.Add(deviceFileViewModel);
                    }
                }

                //  müssen nachträglich entfernt werden, da sonst gg enummerator
                foreach (DeviceFileViewModel deviceFileViewModel in deviceFileViewModelsToRemove)
                {
                    DeviceFileViewModels.Remove(deviceFileViewModel);
                }
            }
        }

        /// <summary>
        /// This method is called within the specify version combo box if the
        /// selection has been changed. It creates the DeviceFileViewModel collection 
        /// of the selected firmware file witch is specified in the combo box. 
        /// So you can specify every firmware file in the 
        /// list and don't have to modify a device asm file.
        /// </summary>
        /// <param name="firmwareVersion">Text of the specify version combo box.</param>
        private void SelectFirmware(String firmwareVersion)
        {
            // Called directly, as from Initialize, this sets the field without raising
            // PropertyChanged for SelectedFirmwareVersion.
            if (mGuiDispatcher.InvokeIfRequired(() => SelectFirmware(firmwareVersion)))
            {
                return;
            }

            mSelectedFirmwareVersion = firmwareVersion;
            // The previous version's files are dropped; synchronizing then adds entries for every
            // module type of the main device.
            DeviceFileViewModels.Clear();
            CreateDeviceFileViewModelsForSelectedFirmware();
        }

        /// <summary>
        /// Deselect the update selection of a device file view model if both version are the same
        /// and enforce the update for all other files.
        /// </summary>
        private void SetUpdateSelectionOfDeviceFileViewModel(DeviceFileViewModel deviceFileViewModel)
        {
            if (deviceFileViewModel.DeviceFileVersion == deviceFileViewModel.TargetFileVersion)
            {
                deviceFileViewModel.IsUpdateSelected = false;
            }
            else
            {
                deviceFileViewModel.IsUpdateSelected = true;
            }
        }

        private Boolean CheckIfFirmwareFilesExistInFirmwareZipfile(IEnumerable<DeviceFileViewModel> deviceFileViewModels, String firmwareVersion)
        {
            Boolean result = true;
            IFirmwareZipfile mFirmwareZipfile = FirmwareZipfileManager.GetFirmwareZipfile(firmwareVersion);

            foreach (DeviceFileViewModel deviceFileViewModel in deviceFileViewModels)
            {
                if (deviceFileViewModel.IsUpdateSelected)
                {
                    if (!mFirmwareZipfile.ContainsFile(deviceFileViewModel.Filename))
                    {
                        result = false;
                        mKernel.OnError($"Can't find file '{deviceFileViewModel.Filename}' in firmware zip file '{mFirmwareZipfile.Name}'.");
                    }
                }
            }

            return result;
        }

        private FileInfo GetUnzippedFile(String filename)
        {
            IFirmwareZipfile firmwareZipfile = FirmwareZipfileManager.GetFirmwareZipfile(mSelectedFirmwareVersion);

            return firmwareZipfile.GetFile(filename);
        }

        private IDeviceMain GetMainDevice()
        {
            IDevicesMain devicesMain = GetDeviceTable();
            // Returns null when there is no device table or it holds no devices.
            if (devicesMain != null && devicesMain.Devices.Length > 0)
            {
                return devicesMain.GetDeviceDirectlyConnected();
            }

            return null;
        }

        /// <summary>
        /// Flag for downgrade with firmware files which must be proceeded in reverse order.
        /// </summary>
        private Boolean IsDowngradeWithFirmwareFilesInReverseOrder()
        {
            IDeviceConfigLoaderCommDtm deviceConfigLoaderCommDtm = FirmwareManagerServiceM.GetDeviceConfigLoaderCommDtm(SelectedFirmwareVersion);
            Boolean isDowngradeInReverseOrder = deviceConfigLoaderCommDtm.ReadIsDowngradeInReverseOrder();
            Version currentFirmwareVersion = new Version(GetMainDevice().FirmwareVersion);
            Version selectedFirmwareVersion = new Version(SelectedFirmwareVersion);
            // The order is reversed only for a real downgrade (installed version newer than
            // selected) when the package also asks for it. Upgrades and equal versions keep the
            // package order. Version compares component-wise, e.g. 2.10 > 2.9. A string not in
            // major.minor[.build[.revision]] form throws, which ends the run in the catch below.
            return currentFirmwareVersion > selectedFirmwareVersion && isDowngradeInReverseOrder;
        }

        /// <summary>
        /// This method starts the update progress in a new thread.
        /// </summary>
        private void StartUpdateInIndependentThread()
        {
            try
            {
                IDeviceMain deviceMain = GetMainDevice();
                ObservableCollection<DeviceFileViewModel> deviceFileViewModelsToUpdate;

                if (IsDowngradeWithFirmwareFilesInReverseOrder())
                {
                    // For such a downgrade, the files are written in reverse package order, e.g.
                    // A, B, C becomes C, B, A. Both branches iterate a copy, so changes made to
                    // DeviceFileViewModels by UpdateCallback during the run do not disturb the
                    // loop.
                    deviceFileViewModelsToUpdate = new ObservableCollection<DeviceFileViewModel>(DeviceFileViewModels.Reverse());
                }
                else
                {
                    deviceFileViewModelsToUpdate = new ObservableCollection<DeviceFileViewModel>(DeviceFileViewModels);
                }

                // If any selected file is missing from the package, no file is written at all.
                // Every missing file is reported, not just the first.
                if (CheckIfFirmwareFilesExistInFirmwareZipfile(deviceFileViewModelsToUpdate,
                                                               mSelectedFirmwareVersion))
                {
                    foreach (DeviceFileViewModel deviceFileViewModel in deviceFileViewModelsToUpdate)
                    {
                        // The cancel flag is set from the GUI thread, so it is read under the
                        // lock. It is checked only between files, so a file already being written
                        // is finished first. The flag is reset here so the next run does not start
                        // cancelled.
                        lock (mLockThis)
                        {
                            if (mIsCancelUpdateCommandExecuted)
                            {
                                mIsCancelUpdateCommandExecuted = false;
                                break;
                            }
                        }

                        if (deviceFileViewModel.IsUpdateSelected)
                        {
                            var dfi = deviceFileViewModel.DeviceFileInfo;
                            dfi.FilenamePath = GetUnzippedFile(deviceFileViewModel.Filename);
                            deviceFileViewModel.IsUpdating = true;

                            if (FirmwareManagerServiceM
                                .UpdateFileAsync(deviceMain,
                                                 dfi,
                                                 mSelectedFirmwareVersion,
                                                 UpdateCallback))
                            {
                                // Blocks the worker until UpdateCallback sets the event, so files
                                // are written strictly one after another. The next file starts
                                // only after the previous result has been handled on the GUI
                                // thread.
                                mAutoResetEvent.WaitOne();
                            }
                            else
                            {
                                String errText = $"Failed updating \"{deviceFileViewModel.Filename}\" from \"{deviceFileViewModel.DeviceFileVersion}\" to \"{deviceFileViewModel.TargetFileVersion}\".";
                                mKernel.OnError(errText);
                                deviceFileViewModel.IsUpdateFailed = true;
                                deviceFileViewModel.IsUpdating = false;
                            }
                        }
                    }
                }

                // Reached after a complete, cancelled or refused run. Start and selection are
                // re-enabled, cancel is disabled and a pending cancel is cleared, and the list is
                // rebuilt for the same version from the package and the device table.
                lock (mLockThis)
                {
                    mIsCancelUpdateCommandExecuted = false;
                    mCanCancelUpdateCommandExecute = false;
                    mCanStartUpdateCommandExecute = true;
                    SelectFirmware(mSelectedFirmwareVersion);
                    OnPropertyChanged("IsFirmwareSelectionEnabled");
                    CancelUpdateCommand.RaiseCanExecuteChanged();
                    StartUpdateCommand.RaiseCanExecuteChanged();
                }
            }
            catch (Exception ex)
            {
                // This method runs on a pool or dedicated thread, where an unhandled exception
                // would end the process.
                mKernel.OnError("Error while updating a file on the device. For details please look into the log files.", ex);
                lock (mLockThis)
                {
                    mIsCancelUpdateCommandExecuted = false;
                    mCanCancelUpdateCommandExecute = false;
                    mCanStartUpdateCommandExecute = true;
                    OnPropertyChanged("IsFirmwareSelectionEnabled");
                    CancelUpdateCommand.RaiseCanExecuteChanged();
                    StartUpdateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private IDevicesMain GetDeviceTable()
        {
            return (IDevicesMain)DetectedChannel.GetDeviceTable();
        }

        #endregion

        #region Public members

        public IEnumerable<String> AvailableFirmwareVersions()
        {
            return FirmwareZipfileManager.GetAvailableFirmwareVersions();
        }


        /// <summary>
        /// Initialize the view model for firmware update.
        /// </summary>
        /// <returns>Indication whether initialization was successfull</returns>
        public Boolean Initialize()
        {
            // On failure no firmware is selected and the file list stays empty.
            if (PrepareDtmsForFirmwareUpdate())
            {
                SelectFirmware(FirmwareZipfileManager.GetLatestFirmwareVersion());
                return true;
            }
            return false;
        }



        /// <summary>
        /// Cancel the firmware update properly when closing the control.
        /// </summary>
        public void Dispose()
        {
            // Takes the device offline when the control closes; the event and threads are not
            // touched.
            mFirmwareUpdateServices.GoOffline();
        }

        /// <summary>
        /// This method synchronize the view model to the device table. For each
        /// DevicePart type object it will be found the asm file. These files were
        /// layed on the device table information is the update process of any
        /// deviceparts files is not finished. If two or more DevicePart or DevicePart 
        /// Version nodes has two identical device types, only the first one can be updated.
        /// </summary>
        public void SynchronizeWithDeviceTable()
        {
            IDeviceMain deviceMain = GetMainDevice();

            // Without a main device, the list is left unchanged.
            if (deviceMain != null)
            {
                RemoveDeviceFileViewModelsWithNonExistingDeviceType(deviceMain.Modules);
                foreach (IModule module in deviceMain.Modules)
                {
                    // Files are loaded once per device type. If several modules share a type, the
                    // files are added only for the first, and later modules find them already
                    // present.
                    if (FindCorrespondingDeviceFileViewModelsForModuleType(module.DeviceType).Count == 0)
                    {
                        AddDeviceFileViewModels(deviceMain.DeviceNumber, module.DeviceType);
                    }
                }

                foreach (DeviceFileViewModel deviceFileViewModel in DeviceFileViewModels)
                {
                    // First always finds a module here. Entries with types absent from Modules
                    // were removed above, and added entries come from module types.
                    deviceFileViewModel.UpdateViewModelWithDeviceTable(deviceMain.Modules.First(x => x.DeviceType == deviceFileViewModel.DeviceFileInfo.DeviceType));
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns whether the cancel update command can be executed.
        /// </summary>
        private Boolean CanCancelUpdateCommandExecute()
        {
            return mCanCancelUpdateCommandExecute;
        }

        /// <summary>
        /// Returns whether the start update command can be executed.
        /// </summary>
        private Boolean CanStartUpdateCommandExecute()
        {
            return mCanStartUpdateCommandExecute;
        }

        /// <summary>
        /// Executes the cancel update command.
        /// </summary>
        private void ExecuteCancelUpdateCommand()
        {
            try
            {
                lock (mLockThis)
                {
                    // The worker stops before the next file; the file currently being written is
                    // not interrupted.
                    mIsCancelUpdateCommandExecuted = true;
                    mCanCancelUpdateCommandExecute = false;
                    CancelUpdateCommand.RaiseCanExecuteChanged();
                }
            }
            catch (Exception ex)
            {
                mKernel.OnError("Error while canceling a file update on the device. For details please look into the log files.", ex);
            }
        }

        /// <summary>
        /// Executes the start update command.
        /// </summary>
        private void ExecuteStartUpdateCommand()
        {
            // The update must run off the GUI thread: it blocks on the event for each file, while
            // UpdateCallback needs the GUI thread to run. If the pool refuses the work item, a
            // dedicated thread is used instead.
            if (!ThreadPool.QueueUserWorkItem(x => StartUpdateInIndependentThread()))
            {
                //Starting a thread that is not used as pool-thread is executed in an independent thread.
                Thread independentThread = new Thread(StartUpdateInIndependentThread);
                independentThread.Start();
            }

            // Start and firmware selection stay disabled, and cancel enabled, until the worker
            // restores the states at the end of its run.
            lock (mLockThis)
            {
                mCanStartUpdateCommandExecute = false;
                mCanCancelUpdateCommandExecute = true;

                OnPropertyChanged("IsFirmwareSelectionEnabled");
                StartUpdateCommand.RaiseCanExecuteChanged();
                CancelUpdateCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// This method is called after device file update thread.
        /// </summary>
        /// <param name="updateSucceeded">Indication whether the update process succeeded.</param>
        /// <param name="deviceFileInfo">The device file description.</param>
        private void UpdateCallback(Boolean updateSucceeded, DeviceFileInfo deviceFileInfo)
        {
            try
            {
                // The collection and its view models are bound to the view, so the callback body
                // runs on the GUI thread. Returning here skips the Set below. The forwarded call
                // sets the event, so it is set exactly once per callback.
                if (mGuiDispatcher.InvokeIfRequired<Boolean, DeviceFileInfo>(UpdateCallback, updateSucceeded, deviceFileInfo))
                {
                    return;
                }

                // Matched by reference to the DeviceFileInfo passed to UpdateFileAsync. This is
                // null if that entry has left the list meanwhile; then only the table sync and
                // error report run.
                DeviceFileViewModel deviceFileViewModel = DeviceFileViewModels.FirstOrDefault(x => x.DeviceFileInfo == deviceFileInfo);
                if (deviceFileViewModel != null)
                {
                    deviceFileViewModel.IsUpdateFailed = !updateSucceeded;
                    deviceFileViewModel.IsUpdating = false;
                    // Equal device and target versions deselect the file, otherwise it stays
                    // selected, so a failed file is offered again for a new run.
                    SetUpdateSelectionOfDeviceFileViewModel(deviceFileViewModel);
                }

                SynchronizeWithDeviceTable();

                if (!updateSucceeded)
                {
                    // FilenamePath is assigned before every write in
                    // StartUpdateInIndependentThread, so it is set for any file reported here.
                    mKernel.OnError(mLocalization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_FIRMWARE_FILE_UPDATE_FAILED",
                                                                deviceFileInfo.FilenamePath.FullName));
                }
            }
            catch (Exception ex)
            {
                mKernel.OnError("Error in the update callback. For details please look into the log files.", ex);
            }

            // This is outside the try, so the waiting worker is released even when the handling
            // above throws. Because the event is auto-reset, each Set releases one WaitOne, one
            // per written file.
            mAutoResetEvent.Set();
        }

        /// <summary>
        /// Call the PropertyChanged event.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Nothing is forwarded to the GUI thread when no handler is attached.
            if (PropertyChanged != null)
            {
                if (mGuiDispatcher.BeginInvokeIfRequired<String>(OnPropertyChanged, propertyName))
                {
                    return;
                }
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Call the ClearSelectionRequired event.
        /// </summary>
        private void OnClearSelectionRequired()
        {
            ClearSelectionRequired?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
