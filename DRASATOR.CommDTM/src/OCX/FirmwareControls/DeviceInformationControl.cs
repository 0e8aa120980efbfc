/*
 * A WinForms user control that shows device details for a selected firmware workstep above a
 * read-only message log. UpdateInfo gathers the workstep's child update worksteps and checks
 * whether they name more than one bus ID. If they do not, it looks up a device table entry and
 * fills one of two info controls; otherwise it fills a name-only view. UpdateControlAppearance
 * then swaps the filled control into panelInfo. Both info controls are built once and reused, so
 * any field a path does not set keeps its earlier value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;
using DRASATOR.CommDTM.PumpDrive.OCX.FirmwareControls;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.IDTMLib.BinaryLoading;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;
using HMIType = DRASATOR.IDTMLib.BinaryLoading.HMIType;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    public class DeviceInformationControl : UserControl
    {
        private readonly ILocalizationManager mLocalization;
        /// <summary>
        /// Holds the PumpDrive layout, which also serves as the name-only empty view. It is created
        /// once in the constructor and refilled on each update.
        /// </summary>
        private readonly FirmwareConfigurationInfo mPumpDriveInfoControl;
        private Panel panelInfo;
        private Panel panelLog;
        private TextBox txtMessages;
        private Label lblHeaderOutput;
        private ResourceManagerSetter resourceManagerSetter1;
        /// <summary>
        /// Holds the PumpControl layout, which is chosen by ConfigureInfoControl and reset to
        /// dashes by Clear.
        /// </summary>
        private readonly PumpControl.OCX.FirmwareControls.FirmwareConfigurationInfo mPumpControlInfoControl;

        public DeviceInformationControl(ILocalizationManager localization)
        {
            // Must be set before InitializeComponent, which passes it to the resource manager that
            // supplies the localized layout and text.
            this.mLocalization = localization;

            this.mPumpDriveInfoControl = new FirmwareConfigurationInfo(localization);
            this.mPumpControlInfoControl = new PumpControl.OCX.FirmwareControls.FirmwareConfigurationInfo(localization);

            InitializeComponent();
        }

        /// <summary>
        /// The resource manager applies layout and text per control from keys such as "panelInfo"
        /// and "$this". panelInfo starts empty and is filled later by UpdateControlAppearance.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelInfo = new Panel();
            this.panelLog = new Panel();
            this.txtMessages = new TextBox();
            this.lblHeaderOutput = new Label();
            this.resourceManagerSetter1 = new ResourceManagerSetter();
            ComponentResourceManager resources = new LocalizationManagerResourceManager(this.mLocalization, typeof(DeviceInformationControl));
            this.panelLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelInfo
            // 
            resources.ApplyResources(this.panelInfo, "panelInfo");
            this.panelInfo.Name = "panelInfo";
            // 
            // panelLog
            // 
            this.panelLog.Controls.Add(this.txtMessages);
            this.panelLog.Controls.Add(this.lblHeaderOutput);
            resources.ApplyResources(this.panelLog, "panelLog");
            this.panelLog.Name = "panelLog";
            // 
            // txtMessages
            // 
            resources.ApplyResources(this.txtMessages, "txtMessages");
            this.txtMessages.BackColor = Color.White;
            this.txtMessages.Name = "txtMessages";
            this.txtMessages.ReadOnly = true;
            // 
            // lblHeaderOutput
            // 
            this.lblHeaderOutput.BackColor = SystemColors.ControlDark;
            resources.ApplyResources(this.lblHeaderOutput, "lblHeaderOutput");
            this.lblHeaderOutput.Name = "lblHeaderOutput";
            // 
            // DeviceInformationControl
            // 
            this.Controls.Add(this.panelLog);
            this.Controls.Add(this.panelInfo);
            this.Name = "DeviceInformationControl";
            resources.ApplyResources(this, "$this");
            this.panelLog.ResumeLayout(false);
            this.panelLog.PerformLayout();
            this.ResumeLayout(false);
        }

        public void AppendMessage(string msg)
        {
            // Adds CR LF so each message starts on its own line in the read-only log.
            this.txtMessages.AppendText(msg + '\r' + '\n');
        }

        public void ClearMessages()
        {
            this.txtMessages.Clear();
        }

        /// <summary>
        /// There are three outcomes. Children with bus IDs 1 and 2 give the name-only view.
        /// Children that all use bus ID 5 lead to a lookup, and the full info is shown if an entry
        /// is found. No children gives the name-only view.
        /// </summary>
        public void UpdateInfo(FirmwareWorkstep selectedWorkstep, DeviceTable deviceTable)
        {
            List<WorkstepUpdate> childUpdateWorksteps = FirmwareControl.GetAllChildUpdateWorksteps(selectedWorkstep);

            // case the selection is unclear:
            // more than one Workstep with BusId
            if (MultipleBusIdsExist(childUpdateWorksteps))
            {
                DisplayEmptyInfo(selectedWorkstep.Label);
            }
            // at least one valid Workstep with BusId
            else if (childUpdateWorksteps.Count > 0)
            {
                // Only the first child is used for the lookup. Passing MultipleBusIdsExist means
                // every WorkstepUpdateWithFile child shares one bus ID.
                DeviceTableEntry entry = this.GetDeviceTableEntry(childUpdateWorksteps, deviceTable);

                if (entry != null)
                {
                    DisplayInfo(selectedWorkstep.Label, deviceTable, entry);
                }
                else
                {
                    DisplayEmptyInfo(selectedWorkstep.Label);
                }
            }
            // case selection without information
            else
            {
                DisplayEmptyInfo(selectedWorkstep.Label);
            }
        }

        /// <summary>
        /// Indexes the first item, so the list must not be empty; UpdateInfo checks Count &gt; 0
        /// before calling.
        /// </summary>
        private DeviceTableEntry GetDeviceTableEntry(List<WorkstepUpdate> childUpdateWorksteps, DeviceTable deviceTable)
        {
            DeviceTableEntry deviceTableEntry = null;

            // A serial lookup is tried only when the serial number exists and reports
            // IsNumberAvailable.
            if (childUpdateWorksteps[0].SerialNumber != null && childUpdateWorksteps[0].SerialNumber.IsNumberAvailable)
            {
                deviceTableEntry = deviceTable.GetDeviceTableEntryBySerialNumber(childUpdateWorksteps[0].SerialNumber);
            }

            // Falls back to the bus ID when there is no usable serial number or the serial lookup
            // finds no entry. The result can still be null, and UpdateInfo then shows the empty
            // info.
            if (deviceTableEntry == null)
            {
                deviceTableEntry = deviceTable.GetDeviceTableEntryByCanId(childUpdateWorksteps[0].BusId);
            }

            return deviceTableEntry;
        }

        /// <summary>
        /// Uses -1 to mean no bus ID seen yet, and skips items that are not WorkstepUpdateWithFile.
        /// Bus IDs 3, 3, 4 return true at the third item. Bus IDs 3, 3 or an empty list return
        /// false.
        /// </summary>
        private bool MultipleBusIdsExist(List<WorkstepUpdate> childUpdateWorksteps)
        {
            int busId = -1;
            foreach (WorkstepUpdate workstepUpdate in childUpdateWorksteps)
            {
                WorkstepUpdateWithFile workstepUpdateCanId = workstepUpdate as WorkstepUpdateWithFile;
                if (workstepUpdateCanId != null)
                {
                    if (busId != -1 && busId != workstepUpdateCanId.BusId)
                    {
                        return true;
                    }

                    busId = workstepUpdateCanId.BusId;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Maps an HMI type to its display text; any other value gives an empty string.
        /// </summary>
        private string GetStringOfType(HMIType hmiType)
        {
            switch (hmiType)
            {
                case HMIType.Advanced: return "Advanced HMI";
                case HMIType.Dpm: return "DPM";
                case HMIType.Basic: return "Basic HMI";
                default: return "";
            }
        }

        /// <summary>
        /// Maps a sub-device type to its display text; unlisted types give an empty string.
        /// </summary>
        private string GetStringOfType(DeviceTypesId devId)
        {
            switch (devId)
            {
                case DeviceTypesId.PumpDrive: return "Drive";
                case DeviceTypesId.PumpDriveAdvancedHMI: return "Advanced HMI";
                case DeviceTypesId.PumpDriveDPM: return "DPM";
                case DeviceTypesId.PumpDriveHMI: return "Basic HMI";
                case DeviceTypesId.PumpDriveLON: return "LON";
                case DeviceTypesId.PumpDrivePROFI: return "Profibus";
                default: return "";
            }
        }

        private void DisplayInfo(string nameOfWorkstep, DeviceTable deviceTable, DeviceTableEntry entry)
        {
            UserControl infoControl = ConfigureInfoControl(deviceTable, entry, nameOfWorkstep);
            UpdateControlAppearance(infoControl);
        }

        private void DisplayEmptyInfo(string nameOfWorkstep)
        {
            UserControl infoControl = ConfigureEmptyInfoControl(nameOfWorkstep);
            UpdateControlAppearance(infoControl);
        }

        /// <summary>
        /// Controls.Clear removes the previous info control without disposing it, so the same
        /// instances can be added again later. A null argument leaves the panel empty.
        /// </summary>
        private void UpdateControlAppearance(UserControl infoControl)
        {
            SuspendLayout();
            this.panelInfo.SuspendLayout();

            this.panelInfo.Controls.Clear();

            if (infoControl != null)
            {
                this.panelInfo.Controls.Add(infoControl);
            }

            this.panelInfo.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Reads the device family and the insourcing flag from the whole table, not from the
        /// entry, and picks the layout from them.
        /// </summary>
        private UserControl ConfigureInfoControl(DeviceTable deviceTable, DeviceTableEntry entry, string nameOfWorkstep)
        {
            DeviceFamily deviceFamily = FirmwareManager.GetDeviceFamily(deviceTable);
            bool insourcing = FirmwareManager.IsPumpDriveInsourcing(deviceTable);

            UserControl infoControl = null;

            // Shows the PumpControl layout either for a PumpControl-family table, or for an
            // insourcing table when the entry sits on bus ID 247. Any other entry gets the
            // PumpDrive layout. The entry is never null here; UpdateInfo shows the empty info
            // for a missing entry.
            if ((deviceFamily == DeviceFamily.LevelControl) || ((insourcing) && (entry.BusId == 247)))
            {
                // The workstep label is the fallback name; HMI entries replace it with their
                // ProductID.
                mPumpControlInfoControl.DeviceName = nameOfWorkstep;

                DeviceTableEntryHmi entryHmi = entry as DeviceTableEntryHmi;
                if (entryHmi != null)
                {
                    mPumpControlInfoControl.DeviceName = entryHmi.ProductID;
                    mPumpControlInfoControl.DeviceParameterSet = entryHmi.ParameterSet;
                    mPumpControlInfoControl.DeviceVersion = entryHmi.FirmwareVersion;
                    mPumpControlInfoControl.DeviceSerialNumber = entry.SerialNumber.Number;
                    mPumpControlInfoControl.DeviceVariantCode = entryHmi.VariantCode;
                    // The device ID is shown as uppercase hex, so 255 becomes "FF".
                    mPumpControlInfoControl.DeviceID = entryHmi.DeviceId.ToString("X");

                    mPumpControlInfoControl.ShowHmiFields(true);
                }
                else
                {
                    // For a non-HMI entry, only the name is set and the HMI fields are hidden.
                    mPumpControlInfoControl.ShowHmiFields(false);
                }
                     
                infoControl = mPumpControlInfoControl;
            }
            else
            {
                // Switches off name-only mode, which ConfigureEmptyInfoControl may have switched
                // on. DeviceType starts as "-" and is replaced below for HMI and sub-device
                // entries.
                mPumpDriveInfoControl.ShowOnlyDeviceName(false);
                mPumpDriveInfoControl.BinFileVersion = entry.BinfileVersion.ToString();
                mPumpDriveInfoControl.CanID = entry.BusId.ToString();
                mPumpDriveInfoControl.DeviceName = nameOfWorkstep;
                mPumpDriveInfoControl.DeviceType = "-";
               
                if (entry is DeviceTableEntryHmi)
                {
                    DeviceTableEntryHmi entryHmi = entry as DeviceTableEntryHmi;
                    mPumpDriveInfoControl.DeviceType = this.GetStringOfType(entryHmi.HmiType);
                }
                
                mPumpDriveInfoControl.SoftwareVersion = entry.SoftwareVersion;
                mPumpDriveInfoControl.SerialNumber = entry.SerialNumber.Number;
               
                // This check runs after the HMI one, so its type name is the one shown when both
                // apply. Entries that are not sub-devices show "-" as the user ID.
                DeviceTableEntrySubDevice entrySubDevice = entry as DeviceTableEntrySubDevice;
                if (entrySubDevice != null)
                {
                    mPumpDriveInfoControl.DeviceType = this.GetStringOfType(entrySubDevice.DeviceType);
                    mPumpDriveInfoControl.UserID = entrySubDevice.UserId.ToString();
                }
                else
                {
                    mPumpDriveInfoControl.UserID = "-";
                }

                infoControl = mPumpDriveInfoControl;
            }

            return infoControl;
        }

        /// <summary>
        /// Reuses the PumpDrive control in name-only mode and shows just the workstep label.
        /// </summary>
        private UserControl ConfigureEmptyInfoControl(string nameOfWorkstep)
        {
            this.mPumpDriveInfoControl.ShowOnlyDeviceName(true);
            this.mPumpDriveInfoControl.DeviceName = nameOfWorkstep;

            return this.mPumpDriveInfoControl;
        }

        /// <summary>
        /// Applies one color to both info layouts and the log header, so whichever layout is shown
        /// matches.
        /// </summary>
        public void SetLabelBackColor(Color color)
        {
            this.mPumpControlInfoControl.LabelBackColor = color;
            this.mPumpDriveInfoControl.LabelBackColor = color;
            this.lblHeaderOutput.BackColor = color;
        }

        /// <summary>
        /// Applies the text color to the same three places as SetLabelBackColor.
        /// </summary>
        public void SetLabelTextColor(Color color)
        {
            this.mPumpControlInfoControl.LabelTextColor = color;
            this.mPumpDriveInfoControl.LabelTextColor = color;
            this.lblHeaderOutput.ForeColor = color;
        }

        /// <summary>
        /// Resets the PumpControl fields to "-" and puts that control into panelInfo. The PumpDrive
        /// control is left unchanged.
        /// </summary>
        public void Clear()
        {
            this.mPumpControlInfoControl.DeviceID = "-";
            this.mPumpControlInfoControl.DeviceName = "-";
            this.mPumpControlInfoControl.DeviceParameterSet = "-";
            this.mPumpControlInfoControl.DeviceVariantCode = "-";
            this.mPumpControlInfoControl.DeviceVersion = "-";
            this.UpdateControlAppearance(this.mPumpControlInfoControl);
        }
    }
}
