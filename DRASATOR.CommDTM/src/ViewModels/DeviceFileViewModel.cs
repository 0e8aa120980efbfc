/*
 * Tracks one device file for a firmware update view: its version on the device, its target version
 * and, where file mapping is supported, the file chosen from the mapping. The constructor decides
 * whether file selection is allowed and seeds the target version from DeviceFileInfo, and
 * UpdateViewModelWithDeviceTable later reads the device's current version and content id from a
 * module. Each change to the versions, the file name or the updating and failure flags runs
 * CalculateIconUpdateState, a state machine that moves from the current icon state to the next.
 * Change notifications go through the GUI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DRASATOR.DTMLib.Firmware.ServiceM;
using DRASATOR.CommDTM.ServiceM.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.Common.Dispatching;
using DRASATOR.IDTMLib.Firmware;

namespace DRASATOR.CommDTM.ViewModels
{
    public class DeviceFileViewModel : INotifyPropertyChanged
    {
        #region Variable declaration .........................................................

        /// <summary>
        /// Used only by OnPropertyChanged to raise notifications through the dispatcher.
        /// </summary>
        private readonly IDispatcher mGuiDispatcher;

        private string mDeviceFileVersion;
        private string mFilename;
        /// <summary>
        /// Both the result and the input of CalculateIconUpdateState, since each transition depends
        /// on the state before it; it starts at the enum's default value.
        /// </summary>
        private IconUpdateState mIconUpdateState;
        private bool mIsFileSelectionEnabled;
        private bool mIsUpdating;
        private bool mIsUpdateFailed;
        private bool mIsUpdateSelected;
        private string mTargetFileVersion;

        #endregion

        #region Constructor and Destructor ...................................................

        public DeviceFileViewModel(IFirmwareUpdateServices firmwareUpdateServices, DeviceFileInfo deviceFileInfo, int deviceNumber, IDispatcher guiDispatcher)
        {
            DeviceFileInfo = deviceFileInfo ?? throw new ArgumentNullException("deviceFileInfo");
            DeviceNumber = deviceNumber;

            mGuiDispatcher = guiDispatcher ?? throw new ArgumentNullException("guiDispatcher");

            // With mapping, the file comes from the mapping entries, so Filename stays null until
            // UpdateViewModelWithDeviceTable fills it. Configuration files follow the service's
            // selection permission, and other files need access rights at or above the mapping's
            // selection level.
            if (DeviceFileInfo.IsFileMappingSupported)
            {
                if (DeviceFileInfo.FileType == DeviceFileType.Configuration)
                {
                    IsFileSelectionEnabled = firmwareUpdateServices.IsFirmwareSelectionAllowed();
                }
                else
                {
                    IsFileSelectionEnabled = (firmwareUpdateServices.GetAccessRights() >= DeviceFileInfo.DeviceContentMapInfo.SelectionLevel);
                }
            }
            else
            {
                // Without mapping, the name comes straight from DeviceFileInfo, and the setter
                // writes the same value back to it.
                Filename = DeviceFileInfo.Filename;
            }

            // Set last so that the first icon recalculation already sees the file name and
            // selection flag.
            TargetFileVersion = DeviceFileInfo.FileVersion;
        }

        #endregion

        #region Properties ...................................................................

        public DeviceFileInfo DeviceFileInfo { get; }

        public string ModuleName => DeviceFileInfo.ModuleName;

        public DeviceFileType FileType
        {
            get { return DeviceFileInfo.FileType; }
        }

        public int DeviceNumber { get; }

        public string DeviceContentId { get; private set; }

        public string DeviceFileVersion
        {
            get => mDeviceFileVersion;
            set
            {
                if (value != mDeviceFileVersion)
                {
                    mDeviceFileVersion = value;
                    IconUpdateState = CalculateIconUpdateState();
                    OnPropertyChanged("DeviceFileVersion");
                }
            }
        }
        public string Filename
        {
            get => mFilename;
            set
            {
                if (value != mFilename)
                {
                    mFilename = value;
                    // Writes through, so the chosen file travels with the shared DeviceFileInfo
                    // object.
                    DeviceFileInfo.Filename = value;
                    IconUpdateState = CalculateIconUpdateState();
                    OnPropertyChanged("Filename");
                }
            }
        }

        /// <summary>
        /// Gives bindings an empty list rather than the map's entries when mapping is unsupported.
        /// </summary>
        public IEnumerable<DeviceContentMappingEntry> FilesSelection
        {
            get
            {
                return DeviceFileInfo.IsFileMappingSupported ? DeviceFileInfo.DeviceContentMapInfo.MappingEntries : new List<DeviceContentMappingEntry>();
            }
        }

        public IconUpdateState IconUpdateState
        {
            get => mIconUpdateState;
            private set
            {
                if (value != mIconUpdateState)
                {
                    mIconUpdateState = value;
                    OnPropertyChanged("IconUpdateState");
                }
            }
        }

        /// <summary>
        /// Set only in the constructor and raises no notification.
        /// </summary>
        public bool IsFileSelectionEnabled
        {
            get => mIsFileSelectionEnabled;
            private set
            {
                if (value != mIsFileSelectionEnabled)
                {
                    mIsFileSelectionEnabled = value;
                }
            }
        }

        /// <summary>
        /// Like IsUpdateFailed and TargetFileVersion, this only recalculates the icon and raises no
        /// change event of its own.
        /// </summary>
        public bool IsUpdating
        {
            get => mIsUpdating;
            set
            {
                if (value != mIsUpdating)
                {
                    mIsUpdating = value;
                    IconUpdateState = CalculateIconUpdateState();
                }
            }
        }
        public bool IsUpdateFailed
        {
            get => mIsUpdateFailed;
            set
            {
                if (value != mIsUpdateFailed)
                {
                    mIsUpdateFailed = value;
                    IconUpdateState = CalculateIconUpdateState();
                }
            }
        }

        public bool IsUpdateSelected
        {
            get => mIsUpdateSelected;
            set
            {
                if (value != mIsUpdateSelected)
                {
                    mIsUpdateSelected = value;
                    OnPropertyChanged("IsUpdateSelected");
                }
            }
        }

        public string TargetFileVersion
        {
            get => mTargetFileVersion;
            set
            {
                if (value != mTargetFileVersion)
                {
                    mTargetFileVersion = value;
                    IconUpdateState = CalculateIconUpdateState();
                }
            }
        }

        #endregion

        #region Methods ......................................................................

        /// <summary>
        /// A typical run: NeedsUpdate, then IsUpdating set to true, gives Updating. Setting
        /// IsUpdateFailed to true then gives Error. If IsUpdating is cleared instead, the versions
        /// are compared again, giving UpToDate or NeedsUpdate. Order matters, because the failure
        /// flag only leads to Error while the state is Updating.
        /// </summary>
        private IconUpdateState CalculateIconUpdateState()
        {
            switch (IconUpdateState)
            {
                case IconUpdateState.UpToDate:
                    if (IsUpdating)
                    {
                        return IconUpdateState.Updating;
                    }

                    if (!CompareFirmwareVersionAndFilename())
                    {
                        return IconUpdateState.NeedsUpdate;
                    }

                    break;
                case IconUpdateState.NeedsUpdate:
                    if (IsUpdating)
                    {
                        return IconUpdateState.Updating;
                    }

                    if (CompareFirmwareVersionAndFilename())
                    {
                        return IconUpdateState.UpToDate;
                    }

                    break;
                // Any recalculation in this state leaves Updating, even if IsUpdating is still
                // true, for example when DeviceFileVersion changes during the update.
                case IconUpdateState.Updating:
                    if (!IsUpdateFailed)
                    {
                        if (CompareFirmwareVersionAndFilename())
                        {
                            return IconUpdateState.UpToDate;
                        }
                        else
                        {
                            return IconUpdateState.NeedsUpdate;
                        }
                    }
                    else if (IsUpdateFailed)
                    {
                        return IconUpdateState.Error;
                    }

                    break;
                // Error is left only when IsUpdating changes to true. IsUpdateFailed is not
                // cleared here, so if it is still true, the next recalculation from Updating
                // returns to Error.
                case IconUpdateState.Error:
                    if (IsUpdating)
                    {
                        return IconUpdateState.Updating;
                    }

                    break;
            }

            // With no matching transition, the state stays as it is.
            return IconUpdateState;
        }

        /// <summary>
        /// The file name counts only when selection is enabled and the versions already match. For
        /// example, target "2.1" against device "2.0" is false without any name check.
        /// </summary>
        private bool CompareFirmwareVersionAndFilename()
        {
            bool firmwareVersionIsSame = TargetFileVersion == DeviceFileVersion;

            if (IsFileSelectionEnabled && firmwareVersionIsSame)
            {
                // GetFilename falls back to Filename when the id has no entry, and a null
                // DeviceContentId has none, so an unknown id makes the names compare equal.
                bool filenameIsSame = Filename == GetFilename(DeviceContentId);
                return firmwareVersionIsSame && filenameIsSame;
            }

            return firmwareVersionIsSame;
        }

        private String GetFilename(string deviceContentId)
        {
            foreach (var mappingEntry in DeviceFileInfo.DeviceContentMapInfo.MappingEntries)
            {
                if (deviceContentId == mappingEntry.DeviceContentId)
                {
                    return mappingEntry.FileName;
                }
            }

            return Filename;
        }

        /// <summary>
        /// Marks the file for update exactly when the device does not match the target version or
        /// the mapped file name.
        /// </summary>
        public void SetUpdateSelected()
        {
            if (CompareFirmwareVersionAndFilename())
            {
                IsUpdateSelected = false;
            }
            else
            {
                IsUpdateSelected = true;
            }
        }

        public void UpdateViewModelWithDeviceTable(IModule module)
        {
            // Runs before the mapping lookup, so this recalculation still sees the previous
            // Filename and DeviceContentId.
            DeviceFileVersion = module.GetFileVersion(DeviceFileInfo.DTMFileIndex);
            if (DeviceFileInfo.IsFileMappingSupported)
            {
                DeviceContentId = module.GetDeviceContent(DeviceFileInfo.DTMFileIndex);
                // Afterwards Filename equals the name mapped from DeviceContentId, so the name
                // check in CompareFirmwareVersionAndFilename passes until Filename is changed
                // again.
                Filename = GetFilename(DeviceContentId);
            }
        }

        #endregion

        #region INotifyPropertyChanged support ...............................................

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When BeginInvokeIfRequired returns true, the call has been handed to the dispatcher
        /// along with this method and the name, and it returns. Otherwise the event is raised on
        /// the current thread.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                if (mGuiDispatcher.BeginInvokeIfRequired<string>(OnPropertyChanged, propertyName))
                {
                    return;
                }

                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));   
            }
        }

        #endregion
    }
}
