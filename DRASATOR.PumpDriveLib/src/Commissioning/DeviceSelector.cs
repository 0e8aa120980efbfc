/*
 * Lets a user choose, during commissioning, the protocol, the HMI type, the pumps, at most one LON
 * or Profibus module per pump, the pump that carries the HMI and, for Reel Modbus, a drive
 * description file (DDF), then turns that choice into device containers for the kernel. Each
 * selectable device is identified by the integer in its control's Tag: pumps 1 to 6, LON modules 7
 * to 12 and Profibus modules 13 to 18. A pump's LON box is therefore its index plus 6, and its
 * Profibus box its index plus 12. When the connected device reports its layout, the controls are
 * filled from it before any handler is attached and are then locked. Otherwise handlers are
 * attached first, so the offline defaults pass through them. The CheckedChanged handlers enforce
 * the pump limit, the module pairing and the HMI pump choice, and SaveDeviceSettings reads the
 * boxes back into containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.PumpDrive;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

using DRASATOR.PumpDriveLib.Devices;
using DRASATOR.PumpDriveLib.Engine;

using Jigfdt.Fdt100;

using Ixmetia.DTMKit.Localisation;

namespace DRASATOR.PumpDriveLib.Commissioning
{
    /// <summary>
    /// A UserControl whose state lives almost entirely in its controls' Checked, Enabled and Tag
    /// values. The only other state is the pump limit, the DDF dictionary and the two kernel
    /// references.
    /// </summary>
    public class DeviceSelector : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Panel   mMainPanel;
        private System.Windows.Forms.Panel   mPanelConfiguration;
        private System.Windows.Forms.GroupBox mGroupBoxHMI;
        private System.Windows.Forms.RadioButton mRadioButtonDPM;
        private System.Windows.Forms.RadioButton mRadioButtonBasic;
        private System.Windows.Forms.RadioButton mRadioButtonAdvanced;
        private System.Windows.Forms.CheckBox    mCheckBoxLON6;
        private System.Windows.Forms.CheckBox    mCheckBoxLON5;
        private System.Windows.Forms.CheckBox    mCheckBoxLON4;
        private System.Windows.Forms.CheckBox    mCheckBoxLON3;
        private System.Windows.Forms.CheckBox    mCheckBoxLON2;
        private System.Windows.Forms.CheckBox    mCheckBoxLON1;
        private System.Windows.Forms.GroupBox    mGroupBoxAvailablePumps;
        private System.Windows.Forms.CheckBox    mCheckBoxPump6;
        private System.Windows.Forms.CheckBox    mCheckBoxPump5;
        private System.Windows.Forms.CheckBox    mCheckBoxPump4;
        private System.Windows.Forms.CheckBox    mCheckBoxPump3;
        private System.Windows.Forms.CheckBox    mCheckBoxPump2;
        private System.Windows.Forms.CheckBox    mCheckBoxPump1;
        private System.Windows.Forms.CheckBox    mCheckBoxProfibus6;
        private System.Windows.Forms.CheckBox    mCheckBoxProfibus5;
        private System.Windows.Forms.CheckBox    mCheckBoxProfibus4;
        private System.Windows.Forms.CheckBox    mCheckBoxProfibus3;
        private System.Windows.Forms.CheckBox    mCheckBoxProfibus2;
        private System.Windows.Forms.CheckBox    mCheckBoxProfibus1;
        private System.Windows.Forms.RadioButton mRadioButtonNoHmi;

        /// <summary>
        /// Kernel of this DTM instance. It receives the protocol as soon as a protocol radio button
        /// changes, and the device containers on save.
        /// </summary>
        private Kernel mKernel;
        /// <summary>
        /// Obtained once for the comm DTM. IsAvailable chooses between online and offline setup.
        /// When the object also implements IDevices4, it supplies the motor parameters on save.
        /// </summary>
        private IDevices mDeviceInformation;

        /// <summary>
        /// Maps each drive parameter file name from the firmware description list to its motor
        /// parameter collection. It stays null until Reel Modbus is first selected, and that null
        /// is what triggers the lazy load in the Reel handler.
        /// </summary>
        private Dictionary<string, List<MotorParameter>> mComboBoxDDfFilesEntries;

        /// <summary>
        /// Upper limits on checked pump boxes for each HMI type. The HMI radio handlers copy the
        /// matching value into mMaxSelectablePumps before they reset the selection.
        /// </summary>
        private const short mMAX_SELECTABLE_PUMPS_ADVANCED = 6;
        private const short mMAX_SELECTABLE_PUMPS_BASIC    = 1;
        private const short mMAX_SELECTABLE_PUMPS_DPM      = 2;
        private const short mMAX_SELECTABLE_PUMPS_NO_HMI   = 1;
        private System.Windows.Forms.GroupBox mGroupBoxProtocol;
        private System.Windows.Forms.RadioButton mRadioButtonReelModbus;
        private System.Windows.Forms.RadioButton mRadioButtonDrasatorModbus;
        private System.Windows.Forms.ToolTip mToolTip;
        private System.Windows.Forms.RadioButton mRadioButtonPump1;
        private System.Windows.Forms.Label mLabelHmi;
        private System.Windows.Forms.Label mLabelPumps;
        private System.Windows.Forms.RadioButton mRadioButtonPump6;
        private System.Windows.Forms.RadioButton mRadioButtonPump5;
        private System.Windows.Forms.RadioButton mRadioButtonPump4;
        private System.Windows.Forms.RadioButton mRadioButtonPump3;
        private System.Windows.Forms.RadioButton mRadioButtonPump2;
        private System.Windows.Forms.Label mLabelPumpDriveIdPumps;
        private System.Windows.Forms.Label mLabelPumpsId6;
        private System.Windows.Forms.Label mLabelPumpsId5;
        private System.Windows.Forms.Label mLabelPumpsId4;
        private System.Windows.Forms.Label mLabelPumpsId3;
        private System.Windows.Forms.Label mLabelPumpsId2;
        private System.Windows.Forms.Label mLabelPumpsId1;
        private System.Windows.Forms.GroupBox mGroupBoxModules;
        private System.Windows.Forms.Label mLabelModuleId6;
        private System.Windows.Forms.Label mLabelModuleId5;
        private System.Windows.Forms.Label mLabelModuleId4;
        private System.Windows.Forms.Label mLabelModuleId3;
        private System.Windows.Forms.Label mLabelModuleId2;
        private System.Windows.Forms.Label mLabelModuleId1;
        private System.Windows.Forms.Label mLabelPumpDriveIdModules;
        private System.Windows.Forms.Label mLabelProfibus;
        private System.Windows.Forms.Label mLabelLon;
        private System.Windows.Forms.GroupBox mGroupBoxDrive;
        private System.Windows.Forms.Label mLabelDDFName;
        private System.Windows.Forms.ComboBox mComboBoxDDFFiles;
        private PictureBox mPictureBoxInvalidDDFSelection;

        /// <summary>
        /// Raised by the DDF validation handler with true when the selection is usable, and with
        /// false when Reel Modbus is chosen without a DDF entry. It may be null.
        /// </summary>
        public Action<bool> SelectionValidated;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Controls grouped by role, in pump order 1 to 6. The order matters: the first checked
        /// pump gets the default HMI pump, and containers are built in this order.
        /// </summary>
        private ArrayList mProfibusCheckBoxes  = new ArrayList();
        private ArrayList mLonCheckBoxes       = new ArrayList();
        private ArrayList mPumpCheckBoxes      = new ArrayList();
        private ArrayList mHmiPumpRadioButtons = new ArrayList();

        /// <summary>
        /// Compared for equality with the checked pump count. It starts at the Advanced limit to
        /// match the Advanced radio that InitializeComponent checks.
        /// </summary>
        private short     mMaxSelectablePumps = mMAX_SELECTABLE_PUMPS_ADVANCED;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel"> Kernel of this DTM instance.</param>
        /// <param name="commDtmBo">Reference to comm dtm bo.</param>
        public DeviceSelector(Kernel kernel, IDtm commDtmBo)
        {
            // Every control and every Tag used below exists only after this call.
            InitializeComponent();

            // Error icon shown next to the DDF combo box while Reel Modbus is chosen and no file
            // is selected.
            mPictureBoxInvalidDDFSelection.Image = Manager.GetResImage(Ixmetia.DTMKit.Localisation.FDTStateIcon.Error); ;

            // Array order fixes the iteration order of every lookup over these lists and of
            // container creation.
            mPumpCheckBoxes.AddRange(new System.Windows.Forms.Control[] {mCheckBoxPump1, mCheckBoxPump2, mCheckBoxPump3, mCheckBoxPump4, mCheckBoxPump5, mCheckBoxPump6});
            mLonCheckBoxes.AddRange(new System.Windows.Forms.Control[] {mCheckBoxLON1, mCheckBoxLON2, mCheckBoxLON3, mCheckBoxLON4, mCheckBoxLON5, mCheckBoxLON6});
            mProfibusCheckBoxes.AddRange(new System.Windows.Forms.Control[] {mCheckBoxProfibus1, mCheckBoxProfibus2, mCheckBoxProfibus3, mCheckBoxProfibus4, mCheckBoxProfibus5, mCheckBoxProfibus6});
            mHmiPumpRadioButtons.AddRange(new System.Windows.Forms.Control[] {mRadioButtonPump1, mRadioButtonPump2, mRadioButtonPump3, mRadioButtonPump4, mRadioButtonPump5, mRadioButtonPump6});

            // Must run after InitializeComponent, because it copies the pump check boxes' Tags 1
            // to 6 to the HMI pump radio buttons, which GetHmiPumpRadioButtonBySubDeviceIndex
            // matches against.
            ConfigureRadioButtons();

            mKernel = kernel;
            mDeviceInformation = mKernel.GetDeviceInformation(commDtmBo);
            // Online, the device's layout is written while no handler is attached, so none of the
            // handlers' clearing and defaulting interferes, and the groups end disabled. Offline,
            // handlers are attached first so that the defaults below trigger them.
            if (mDeviceInformation.IsAvailable)
            {
                SetOnlineConfigurationForConnectedDevice(mDeviceInformation);
                RegisterControlEvents();
            }
            else
            {
                RegisterControlEvents();
                // Checking pump 1 here runs OnPumpCheckBoxCheckedChanged, which enables LON box 7,
                // Profibus box 13 and HMI pump radio 1, and selects that radio.
                SetOfflineDefaultConfiguration();
            }
        }

        private void RegisterControlEvents()
        {
            RegisterRadioButtonEvents();
            RegisterCheckBoxEvents();
        }

        /// <summary>
        /// Takes the values of the CheckBox.Tags and transfers them to the 
        /// RadioButton.Tags.
        /// </summary>
        private void ConfigureRadioButtons()
        {
            mRadioButtonPump1.Tag = mCheckBoxPump1.Tag;
            mRadioButtonPump2.Tag = mCheckBoxPump2.Tag;
            mRadioButtonPump3.Tag = mCheckBoxPump3.Tag;
            mRadioButtonPump4.Tag = mCheckBoxPump4.Tag;
            mRadioButtonPump5.Tag = mCheckBoxPump5.Tag;
            mRadioButtonPump6.Tag = mCheckBoxPump6.Tag;

            // Only pump 1's HMI radio starts enabled and checked. The others are enabled later, as
            // their pumps get checked.
            mRadioButtonPump1.Checked = true;
            mRadioButtonPump1.Enabled = true;
            mRadioButtonPump2.Enabled = false;
            mRadioButtonPump3.Enabled = false;
            mRadioButtonPump4.Enabled = false;
            mRadioButtonPump5.Enabled = false;
            mRadioButtonPump6.Enabled = false;

            mRadioButtonPump2.Checked = false;
            mRadioButtonPump3.Checked = false;
            mRadioButtonPump4.Checked = false;
            mRadioButtonPump5.Checked = false;
            mRadioButtonPump6.Checked = false;
        }

        /// <summary>
        /// Attaches the protocol and HMI type handlers. PrepareToRelease detaches exactly this set.
        /// </summary>
        private void RegisterRadioButtonEvents()
        {
            mRadioButtonDrasatorModbus.CheckedChanged  += OnRadioButtonDrasatorModbusCheckedChanged;
            mRadioButtonReelModbus.CheckedChanged += OnRadioButtonReelModbusCheckedChanged;
            mRadioButtonAdvanced.CheckedChanged   += OnRadioButtonAdvancedCheckedChanged;
            mRadioButtonBasic.CheckedChanged      += OnRadioButtonBasicCheckedChanged;
            mRadioButtonDPM.CheckedChanged        += OnRadioButtonDPMCheckedChanged;
            mRadioButtonNoHmi.CheckedChanged      += OnRadioButtonNoHmiCheckedChanged;
        }

        /// <summary>
        /// Offline defaults: DRASATOR Modbus, all HMI types selectable and pump 1 checked. Advanced
        /// is already checked by InitializeComponent, so its handler does not run and pump 1 has to
        /// be checked explicitly.
        /// </summary>
        private void SetOfflineDefaultConfiguration()
        {
            // mRadioButtonDrasatorModbus is already checked by InitializeComponent, so setting
            // Checked again raises no CheckedChanged. That is why the protocol is written to the
            // kernel directly.
            mKernel.DRASATORDeviceType.DeviceProtocol = DeviceProtocolType.DrasatorModbus;
            mRadioButtonDrasatorModbus.Checked = true;

            mRadioButtonDPM.Enabled     = true;
            mRadioButtonBasic.Enabled   = true;
            mRadioButtonNoHmi.Enabled   = true;

            // The pump handler is attached by now, so this enables pump 1's modules and HMI radio
            // and applies the Advanced limit of 6.
            mCheckBoxPump1.Checked = true;
            // on first load set checkstate checked
            mCheckBoxPump1.CheckState = CheckState.Checked;
        }

        /// <summary>
        /// Mirrors the connected device into the controls. Handlers are not attached yet, so
        /// setting Checked here only changes what is shown. The pump limit, the module enabling and
        /// the HMI pump visibility are not recomputed, and every group is locked at the end.
        /// </summary>
        private void SetOnlineConfigurationForConnectedDevice(IDevices deviceInformation)
        {
            // check if HMI is available
            if (deviceInformation.HmiExists)
            {
                // Only IDevices2 reports a protocol. For a plain IDevices, the protocol radios and
                // the kernel's current protocol are left as they are.
                IDevices2 deviceBuilderInfoV2 = deviceInformation as IDevices2;
                if (deviceBuilderInfoV2 != null)
                {
                    switch (deviceBuilderInfoV2.DeviceProtocolType)
                    {
                        case DeviceProtocolType.ReelModbus:
                            mRadioButtonReelModbus.Checked = true;
                            break;
                        case DeviceProtocolType.DrasatorModbus:
                            mRadioButtonDrasatorModbus.Checked = true;
                            break;
                        // Any protocol other than the two radio buttons aborts construction with a
                        // localized message.
                        default:
                            string message = string.Format(Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TEXT_PROTOCOL_VALUE_NOT_SUPPORTED_FOR_PD"), deviceBuilderInfoV2.DeviceProtocolType);
                            throw new Exception(message);
                    }

                    mKernel.DRASATORDeviceType.DeviceProtocol = deviceBuilderInfoV2.DeviceProtocolType;
                }
                
                // Advanced is the fallback when the HMI reports none of the three handled types.
                mRadioButtonAdvanced.Checked = true;
                // The HMI entry is cast to IDeviceHmi2, so a returned device that does not
                // implement it makes the cast throw.
                IDeviceHmi2 hmi = (IDeviceHmi2)deviceInformation.GetDevice(247);
                if (hmi.HmiType == HMIType.Advanced)
                {
                    mRadioButtonAdvanced.Checked = true;
                }
                if (hmi.HmiType == HMIType.Basic)
                {
                    mRadioButtonBasic.Checked = true;
                }
                if (hmi.HmiType == HMIType.Dpm)
                {
                    mRadioButtonDPM.Checked = true;
                }
            }
            else
            {
                // Only the kernel protocol is set here. The protocol radios keep their
                // InitializeComponent state, and because the Reel handler is not attached, no DDF
                // list is loaded.
                mKernel.DRASATORDeviceType.DeviceProtocol = DeviceProtocolType.ReelModbus;
                mRadioButtonNoHmi.Checked = true;
            }
            
            // check pumps und fieldbus modules
            foreach (IDevice device in deviceInformation.Devices)
            {
                // Each non-HMI device is cast to ISubdevice2. Its user id and device type select a
                // check box through the kernel, and a pump inside the HMI also selects its HMI
                // pump radio.
                if (!device.IsHmi)
                {
                    ISubdevice2 subDevice = (ISubdevice2)device;
                    SetCheckMarkToCheckBox(subDevice.UserId, subDevice.DeviceType);
                    if (subDevice.InsideHmi)
                    {
                        SetHmiPumpRadioButton(subDevice);
                    }
                }
            }
            // Disables the protocol, HMI, pump and module groups and, recursively, every control
            // inside them. This includes the drive group nested in the protocol group, which holds
            // the DDF combo box.
            DisableAllGroupBoxesExceptSensorGroupBox();
        }

        private void DisableAllGroupBoxesExceptSensorGroupBox()
        {
            mGroupBoxProtocol.Enabled = false;
            DisableControls(mGroupBoxProtocol);
            
            mGroupBoxHMI.Enabled = false;
            DisableControls(mGroupBoxHMI);

            mGroupBoxAvailablePumps.Enabled = false;
            DisableControls(mGroupBoxAvailablePumps);

            mGroupBoxModules.Enabled = false;
            DisableControls(mGroupBoxModules);
        }

        /// <summary>
        /// Selects the HMI pump radio whose Tag equals the subdevice's user id. Only device type 1
        /// with a user id from 1 to 6 succeeds; any other subdevice marked as inside the HMI
        /// throws.
        /// </summary>
        private void SetHmiPumpRadioButton(ISubdevice subdevice)
        {
            if (subdevice.DeviceType == 1)
            {
                foreach (System.Windows.Forms.RadioButton hmiPumpRadioButton in mHmiPumpRadioButtons)
                {
                    if (Convert.ToInt32(hmiPumpRadioButton.Tag) == subdevice.UserId)
                    {
                        hmiPumpRadioButton.Checked = true;
                        return;
                    }
                }
            }

            throw new Exception(string.Format(Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TEXT_USERID_NOT_VALID", subdevice.UserId)));
        }

        /// <summary>
        /// One handler is attached per box kind. Each handler finds its partner boxes by Tag
        /// arithmetic, not by which control raised the event.
        /// </summary>
        private void RegisterCheckBoxEvents()
        {
            foreach (System.Windows.Forms.CheckBox pumpCheckBox in mPumpCheckBoxes)
            {
                pumpCheckBox.CheckedChanged += OnPumpCheckBoxCheckedChanged;
            }

            foreach (System.Windows.Forms.CheckBox lonCheckBox in mLonCheckBoxes)
            {
                lonCheckBox.CheckedChanged  += OnLonCheckBoxCheckedChanged;
            }

            foreach (System.Windows.Forms.CheckBox profibusCheckBox in mProfibusCheckBoxes)
            {
                profibusCheckBox.CheckedChanged += OnProfibusCheckBoxCheckedChanged;
            }
        }

        /// <summary>
        /// The kernel turns the user id and device types id into a subdevice index, and -1 means
        /// the pair is unknown. That case is reported in a message box and leaves every box
        /// untouched; otherwise the box whose Tag equals the index is checked.
        /// </summary>
        private void SetCheckMarkToCheckBox(int userId, int deviceTypesId)
        {
            int subDeviceIndex = mKernel.GetSubDeviceIndexByUserId(userId, deviceTypesId);
            if (subDeviceIndex != -1)
            {
                System.Windows.Forms.CheckBox sourceCheckBox = GetCheckBoxBySubDeviceIndex(subDeviceIndex, mPanelConfiguration);
                if (sourceCheckBox != null)
                {
                    sourceCheckBox.Checked = true;
                }
            }
            else
            {
                MessageBox.Show(Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TEXT_COMMISSIONING_USERID_NOT_VALID"),
                                string.Format(Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TITLE_COMMISSIONING_USERID_NOT_VALID", userId)),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Unregisters the events to make sure the object can be released.
        /// </summary>
        public void PrepareToRelease()
        {
            // Detaches the handlers that RegisterControlEvents attached. The combo box handlers
            // wired in InitializeComponent are not touched here.
            mRadioButtonAdvanced.CheckedChanged     -= OnRadioButtonAdvancedCheckedChanged;
            mRadioButtonBasic.CheckedChanged        -= OnRadioButtonBasicCheckedChanged;
            mRadioButtonDPM.CheckedChanged          -= OnRadioButtonDPMCheckedChanged;
            mRadioButtonNoHmi.CheckedChanged        -= OnRadioButtonNoHmiCheckedChanged;

            mRadioButtonDrasatorModbus.CheckedChanged    -= OnRadioButtonDrasatorModbusCheckedChanged;
            mRadioButtonReelModbus.CheckedChanged   -= OnRadioButtonReelModbusCheckedChanged;

            foreach (System.Windows.Forms.CheckBox pumpCheckBox in mPumpCheckBoxes)
            {
                pumpCheckBox.CheckedChanged -= OnPumpCheckBoxCheckedChanged;
            }

            foreach (System.Windows.Forms.CheckBox lonCheckBox in mLonCheckBoxes)
            {
                lonCheckBox.CheckedChanged -= OnLonCheckBoxCheckedChanged;
            }

            foreach (System.Windows.Forms.CheckBox profibusCheckBox in mProfibusCheckBoxes)
            {
                profibusCheckBox.CheckedChanged -= OnProfibusCheckBoxCheckedChanged;
            }
        }

        /// <summary>
        /// Saves the devices chosen by the user to IDTMKit kernel.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        public bool SaveDeviceSettings()
        {
            // At least one pump must be checked. Otherwise the user is told, false is returned and
            // nothing in the kernel changes.
            bool noPumpSelected = true;
            foreach (System.Windows.Forms.CheckBox pumpCheckBox in mPumpCheckBoxes)
            {
                if (pumpCheckBox.Checked)
                {
                    noPumpSelected = false;
                    break;
                }
            }
            if (noPumpSelected)
            {
                MessageBox.Show(Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "MSG_TEXT_DEVICE_SELECTOR_NO_PUMP_SELECTED"),
                    Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "MSG_TITLE_DEVICE_SELECTOR_NO_PUMP_SELECTED"),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            // The whole control tree is locked first, so the selection read below cannot change
            // and the control stays read-only afterwards. Disabling the DDF combo box raises
            // EnabledChanged, which reruns the DDF validation.
            DisableAllControls();
            // Replaces the kernel's default configuration with containers built from the current
            // boxes.
            CreateDeviceContainers();
            mKernel.IsCommissioningDone = true;
            // we need to call this here again, because not before commissioning is done the address information is set up correct
            mKernel.Addresses = mKernel.DRASATORDeviceType.Addresses;
            return true;
        }

        private void DisableAllControls()
        {
            DisableControls(this);
        }

        /// <summary>
        /// Depth-first: disables each child and recurses into any child that has children of its
        /// own, so nested group boxes are covered. The parent control itself is not changed.
        /// </summary>
        private void DisableControls(System.Windows.Forms.Control parentControl)
        {
            foreach (System.Windows.Forms.Control control in parentControl.Controls)
            {
                control.Enabled = false;
                if (control.Controls.Count > 0)
                {
                    DisableControls(control);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. The Tags set here are the subdevice indices the rest of the
        /// class computes with: pump boxes 1 to 6, LON 7 to 12, Profibus 13 to 18 and the HMI type
        /// radios 0. DRASATOR Modbus, Advanced and HMI pump radio 1 start checked. The DDF combo
        /// box sends both SelectedIndexChanged and EnabledChanged to the same validation handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceSelector));
            this.mMainPanel = new System.Windows.Forms.Panel();
            this.mPanelConfiguration = new System.Windows.Forms.Panel();
            this.mGroupBoxModules = new System.Windows.Forms.GroupBox();
            this.mCheckBoxProfibus6 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxProfibus5 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxLON6 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxProfibus4 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxLON5 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxProfibus3 = new System.Windows.Forms.CheckBox();
            this.mLabelModuleId6 = new System.Windows.Forms.Label();
            this.mCheckBoxProfibus2 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxLON4 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxProfibus1 = new System.Windows.Forms.CheckBox();
            this.mLabelModuleId5 = new System.Windows.Forms.Label();
            this.mCheckBoxLON3 = new System.Windows.Forms.CheckBox();
            this.mLabelProfibus = new System.Windows.Forms.Label();
            this.mCheckBoxLON2 = new System.Windows.Forms.CheckBox();
            this.mLabelModuleId4 = new System.Windows.Forms.Label();
            this.mCheckBoxLON1 = new System.Windows.Forms.CheckBox();
            this.mLabelLon = new System.Windows.Forms.Label();
            this.mLabelModuleId3 = new System.Windows.Forms.Label();
            this.mLabelModuleId2 = new System.Windows.Forms.Label();
            this.mLabelModuleId1 = new System.Windows.Forms.Label();
            this.mLabelPumpDriveIdModules = new System.Windows.Forms.Label();
            this.mGroupBoxProtocol = new System.Windows.Forms.GroupBox();
            this.mGroupBoxDrive = new System.Windows.Forms.GroupBox();
            this.mPictureBoxInvalidDDFSelection = new System.Windows.Forms.PictureBox();
            this.mLabelDDFName = new System.Windows.Forms.Label();
            this.mComboBoxDDFFiles = new System.Windows.Forms.ComboBox();
            this.mRadioButtonReelModbus = new System.Windows.Forms.RadioButton();
            this.mRadioButtonDrasatorModbus = new System.Windows.Forms.RadioButton();
            this.mGroupBoxAvailablePumps = new System.Windows.Forms.GroupBox();
            this.mLabelPumpsId6 = new System.Windows.Forms.Label();
            this.mLabelPumps = new System.Windows.Forms.Label();
            this.mRadioButtonPump6 = new System.Windows.Forms.RadioButton();
            this.mLabelPumpsId5 = new System.Windows.Forms.Label();
            this.mRadioButtonPump5 = new System.Windows.Forms.RadioButton();
            this.mRadioButtonPump4 = new System.Windows.Forms.RadioButton();
            this.mLabelPumpsId4 = new System.Windows.Forms.Label();
            this.mRadioButtonPump3 = new System.Windows.Forms.RadioButton();
            this.mRadioButtonPump2 = new System.Windows.Forms.RadioButton();
            this.mLabelPumpsId3 = new System.Windows.Forms.Label();
            this.mRadioButtonPump1 = new System.Windows.Forms.RadioButton();
            this.mLabelHmi = new System.Windows.Forms.Label();
            this.mLabelPumpsId2 = new System.Windows.Forms.Label();
            this.mCheckBoxPump6 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxPump5 = new System.Windows.Forms.CheckBox();
            this.mLabelPumpsId1 = new System.Windows.Forms.Label();
            this.mCheckBoxPump4 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxPump3 = new System.Windows.Forms.CheckBox();
            this.mLabelPumpDriveIdPumps = new System.Windows.Forms.Label();
            this.mCheckBoxPump2 = new System.Windows.Forms.CheckBox();
            this.mCheckBoxPump1 = new System.Windows.Forms.CheckBox();
            this.mGroupBoxHMI = new System.Windows.Forms.GroupBox();
            this.mRadioButtonNoHmi = new System.Windows.Forms.RadioButton();
            this.mRadioButtonDPM = new System.Windows.Forms.RadioButton();
            this.mRadioButtonBasic = new System.Windows.Forms.RadioButton();
            this.mRadioButtonAdvanced = new System.Windows.Forms.RadioButton();
            this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mMainPanel.SuspendLayout();
            this.mPanelConfiguration.SuspendLayout();
            this.mGroupBoxModules.SuspendLayout();
            this.mGroupBoxProtocol.SuspendLayout();
            this.mGroupBoxDrive.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPictureBoxInvalidDDFSelection)).BeginInit();
            this.mGroupBoxAvailablePumps.SuspendLayout();
            this.mGroupBoxHMI.SuspendLayout();
            this.SuspendLayout();
            // 
            // mMainPanel
            // 
            this.mMainPanel.Controls.Add(this.mPanelConfiguration);
            resources.ApplyResources(this.mMainPanel, "mMainPanel");
            this.mMainPanel.Name = "mMainPanel";
            // 
            // mPanelConfiguration
            // 
            this.mPanelConfiguration.Controls.Add(this.mGroupBoxModules);
            this.mPanelConfiguration.Controls.Add(this.mGroupBoxProtocol);
            this.mPanelConfiguration.Controls.Add(this.mGroupBoxAvailablePumps);
            this.mPanelConfiguration.Controls.Add(this.mGroupBoxHMI);
            resources.ApplyResources(this.mPanelConfiguration, "mPanelConfiguration");
            this.mPanelConfiguration.Name = "mPanelConfiguration";
            // 
            // mGroupBoxModules
            // 
            resources.ApplyResources(this.mGroupBoxModules, "mGroupBoxModules");
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxProfibus6);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxProfibus5);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxLON6);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxProfibus4);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxLON5);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxProfibus3);
            this.mGroupBoxModules.Controls.Add(this.mLabelModuleId6);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxProfibus2);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxLON4);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxProfibus1);
            this.mGroupBoxModules.Controls.Add(this.mLabelModuleId5);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxLON3);
            this.mGroupBoxModules.Controls.Add(this.mLabelProfibus);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxLON2);
            this.mGroupBoxModules.Controls.Add(this.mLabelModuleId4);
            this.mGroupBoxModules.Controls.Add(this.mCheckBoxLON1);
            this.mGroupBoxModules.Controls.Add(this.mLabelLon);
            this.mGroupBoxModules.Controls.Add(this.mLabelModuleId3);
            this.mGroupBoxModules.Controls.Add(this.mLabelModuleId2);
            this.mGroupBoxModules.Controls.Add(this.mLabelModuleId1);
            this.mGroupBoxModules.Controls.Add(this.mLabelPumpDriveIdModules);
            this.mGroupBoxModules.Name = "mGroupBoxModules";
            this.mGroupBoxModules.TabStop = false;
            // 
            // mCheckBoxProfibus6
            // 
            resources.ApplyResources(this.mCheckBoxProfibus6, "mCheckBoxProfibus6");
            this.mCheckBoxProfibus6.Name = "mCheckBoxProfibus6";
            this.mCheckBoxProfibus6.Tag = "18";
            // 
            // mCheckBoxProfibus5
            // 
            resources.ApplyResources(this.mCheckBoxProfibus5, "mCheckBoxProfibus5");
            this.mCheckBoxProfibus5.Name = "mCheckBoxProfibus5";
            this.mCheckBoxProfibus5.Tag = "17";
            // 
            // mCheckBoxLON6
            // 
            resources.ApplyResources(this.mCheckBoxLON6, "mCheckBoxLON6");
            this.mCheckBoxLON6.Name = "mCheckBoxLON6";
            this.mCheckBoxLON6.Tag = "12";
            // 
            // mCheckBoxProfibus4
            // 
            resources.ApplyResources(this.mCheckBoxProfibus4, "mCheckBoxProfibus4");
            this.mCheckBoxProfibus4.Name = "mCheckBoxProfibus4";
            this.mCheckBoxProfibus4.Tag = "16";
            // 
            // mCheckBoxLON5
            // 
            resources.ApplyResources(this.mCheckBoxLON5, "mCheckBoxLON5");
            this.mCheckBoxLON5.Name = "mCheckBoxLON5";
            this.mCheckBoxLON5.Tag = "11";
            // 
            // mCheckBoxProfibus3
            // 
            resources.ApplyResources(this.mCheckBoxProfibus3, "mCheckBoxProfibus3");
            this.mCheckBoxProfibus3.Name = "mCheckBoxProfibus3";
            this.mCheckBoxProfibus3.Tag = "15";
            // 
            // mLabelModuleId6
            // 
            resources.ApplyResources(this.mLabelModuleId6, "mLabelModuleId6");
            this.mLabelModuleId6.Name = "mLabelModuleId6";
            // 
            // mCheckBoxProfibus2
            // 
            resources.ApplyResources(this.mCheckBoxProfibus2, "mCheckBoxProfibus2");
            this.mCheckBoxProfibus2.Name = "mCheckBoxProfibus2";
            this.mCheckBoxProfibus2.Tag = "14";
            // 
            // mCheckBoxLON4
            // 
            resources.ApplyResources(this.mCheckBoxLON4, "mCheckBoxLON4");
            this.mCheckBoxLON4.Name = "mCheckBoxLON4";
            this.mCheckBoxLON4.Tag = "10";
            // 
            // mCheckBoxProfibus1
            // 
            resources.ApplyResources(this.mCheckBoxProfibus1, "mCheckBoxProfibus1");
            this.mCheckBoxProfibus1.Name = "mCheckBoxProfibus1";
            this.mCheckBoxProfibus1.Tag = "13";
            // 
            // mLabelModuleId5
            // 
            resources.ApplyResources(this.mLabelModuleId5, "mLabelModuleId5");
            this.mLabelModuleId5.Name = "mLabelModuleId5";
            // 
            // mCheckBoxLON3
            // 
            resources.ApplyResources(this.mCheckBoxLON3, "mCheckBoxLON3");
            this.mCheckBoxLON3.Name = "mCheckBoxLON3";
            this.mCheckBoxLON3.Tag = "9";
            // 
            // mLabelProfibus
            // 
            resources.ApplyResources(this.mLabelProfibus, "mLabelProfibus");
            this.mLabelProfibus.Name = "mLabelProfibus";
            // 
            // mCheckBoxLON2
            // 
            resources.ApplyResources(this.mCheckBoxLON2, "mCheckBoxLON2");
            this.mCheckBoxLON2.Name = "mCheckBoxLON2";
            this.mCheckBoxLON2.Tag = "8";
            // 
            // mLabelModuleId4
            // 
            resources.ApplyResources(this.mLabelModuleId4, "mLabelModuleId4");
            this.mLabelModuleId4.Name = "mLabelModuleId4";
            // 
            // mCheckBoxLON1
            // 
            resources.ApplyResources(this.mCheckBoxLON1, "mCheckBoxLON1");
            this.mCheckBoxLON1.Name = "mCheckBoxLON1";
            this.mCheckBoxLON1.Tag = "7";
            // 
            // mLabelLon
            // 
            resources.ApplyResources(this.mLabelLon, "mLabelLon");
            this.mLabelLon.Name = "mLabelLon";
            // 
            // mLabelModuleId3
            // 
            resources.ApplyResources(this.mLabelModuleId3, "mLabelModuleId3");
            this.mLabelModuleId3.Name = "mLabelModuleId3";
            // 
            // mLabelModuleId2
            // 
            resources.ApplyResources(this.mLabelModuleId2, "mLabelModuleId2");
            this.mLabelModuleId2.Name = "mLabelModuleId2";
            // 
            // mLabelModuleId1
            // 
            resources.ApplyResources(this.mLabelModuleId1, "mLabelModuleId1");
            this.mLabelModuleId1.Name = "mLabelModuleId1";
            // 
            // mLabelPumpDriveIdModules
            // 
            resources.ApplyResources(this.mLabelPumpDriveIdModules, "mLabelPumpDriveIdModules");
            this.mLabelPumpDriveIdModules.Name = "mLabelPumpDriveIdModules";
            // 
            // mGroupBoxProtocol
            // 
            resources.ApplyResources(this.mGroupBoxProtocol, "mGroupBoxProtocol");
            this.mGroupBoxProtocol.Controls.Add(this.mGroupBoxDrive);
            this.mGroupBoxProtocol.Controls.Add(this.mRadioButtonReelModbus);
            this.mGroupBoxProtocol.Controls.Add(this.mRadioButtonDrasatorModbus);
            this.mGroupBoxProtocol.Name = "mGroupBoxProtocol";
            this.mGroupBoxProtocol.TabStop = false;
            // 
            // mGroupBoxDrive
            // 
            resources.ApplyResources(this.mGroupBoxDrive, "mGroupBoxDrive");
            this.mGroupBoxDrive.Controls.Add(this.mPictureBoxInvalidDDFSelection);
            this.mGroupBoxDrive.Controls.Add(this.mLabelDDFName);
            this.mGroupBoxDrive.Controls.Add(this.mComboBoxDDFFiles);
            this.mGroupBoxDrive.Name = "mGroupBoxDrive";
            this.mGroupBoxDrive.TabStop = false;
            // 
            // mPictureBoxInvalidDDFSelection
            // 
            resources.ApplyResources(this.mPictureBoxInvalidDDFSelection, "mPictureBoxInvalidDDFSelection");
            this.mPictureBoxInvalidDDFSelection.Name = "mPictureBoxInvalidDDFSelection";
            this.mPictureBoxInvalidDDFSelection.TabStop = false;
            // 
            // mLabelDDFName
            // 
            resources.ApplyResources(this.mLabelDDFName, "mLabelDDFName");
            this.mLabelDDFName.Name = "mLabelDDFName";
            // 
            // mComboBoxDDFFiles
            // 
            resources.ApplyResources(this.mComboBoxDDFFiles, "mComboBoxDDFFiles");
            this.mComboBoxDDFFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mComboBoxDDFFiles.FormattingEnabled = true;
            this.mComboBoxDDFFiles.Name = "mComboBoxDDFFiles";
            this.mComboBoxDDFFiles.SelectedIndexChanged += new System.EventHandler(this.ComboBoxDDFFiles_SelectedIndexChanged);
            this.mComboBoxDDFFiles.EnabledChanged += new System.EventHandler(this.ComboBoxDDFFiles_SelectedIndexChanged);
            // 
            // mRadioButtonReelModbus
            // 
            resources.ApplyResources(this.mRadioButtonReelModbus, "mRadioButtonReelModbus");
            this.mRadioButtonReelModbus.Name = "mRadioButtonReelModbus";
            this.mRadioButtonReelModbus.UseVisualStyleBackColor = true;
            // 
            // mRadioButtonDrasatorModbus
            // 
            resources.ApplyResources(this.mRadioButtonDrasatorModbus, "mRadioButtonDrasatorModbus");
            this.mRadioButtonDrasatorModbus.Checked = true;
            this.mRadioButtonDrasatorModbus.Name = "mRadioButtonDrasatorModbus";
            this.mRadioButtonDrasatorModbus.TabStop = true;
            this.mRadioButtonDrasatorModbus.UseVisualStyleBackColor = true;
            // 
            // mGroupBoxAvailablePumps
            // 
            resources.ApplyResources(this.mGroupBoxAvailablePumps, "mGroupBoxAvailablePumps");
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelPumpsId6);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelPumps);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mRadioButtonPump6);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelPumpsId5);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mRadioButtonPump5);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mRadioButtonPump4);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelPumpsId4);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mRadioButtonPump3);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mRadioButtonPump2);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelPumpsId3);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mRadioButtonPump1);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelHmi);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelPumpsId2);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mCheckBoxPump6);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mCheckBoxPump5);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelPumpsId1);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mCheckBoxPump4);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mCheckBoxPump3);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mLabelPumpDriveIdPumps);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mCheckBoxPump2);
            this.mGroupBoxAvailablePumps.Controls.Add(this.mCheckBoxPump1);
            this.mGroupBoxAvailablePumps.Name = "mGroupBoxAvailablePumps";
            this.mGroupBoxAvailablePumps.TabStop = false;
            // 
            // mLabelPumpsId6
            // 
            resources.ApplyResources(this.mLabelPumpsId6, "mLabelPumpsId6");
            this.mLabelPumpsId6.Name = "mLabelPumpsId6";
            // 
            // mLabelPumps
            // 
            resources.ApplyResources(this.mLabelPumps, "mLabelPumps");
            this.mLabelPumps.Name = "mLabelPumps";
            // 
            // mRadioButtonPump6
            // 
            resources.ApplyResources(this.mRadioButtonPump6, "mRadioButtonPump6");
            this.mRadioButtonPump6.Name = "mRadioButtonPump6";
            this.mRadioButtonPump6.UseVisualStyleBackColor = true;
            // 
            // mLabelPumpsId5
            // 
            resources.ApplyResources(this.mLabelPumpsId5, "mLabelPumpsId5");
            this.mLabelPumpsId5.Name = "mLabelPumpsId5";
            // 
            // mRadioButtonPump5
            // 
            resources.ApplyResources(this.mRadioButtonPump5, "mRadioButtonPump5");
            this.mRadioButtonPump5.Name = "mRadioButtonPump5";
            this.mRadioButtonPump5.UseVisualStyleBackColor = true;
            // 
            // mRadioButtonPump4
            // 
            resources.ApplyResources(this.mRadioButtonPump4, "mRadioButtonPump4");
            this.mRadioButtonPump4.Name = "mRadioButtonPump4";
            this.mRadioButtonPump4.UseVisualStyleBackColor = true;
            // 
            // mLabelPumpsId4
            // 
            resources.ApplyResources(this.mLabelPumpsId4, "mLabelPumpsId4");
            this.mLabelPumpsId4.Name = "mLabelPumpsId4";
            // 
            // mRadioButtonPump3
            // 
            resources.ApplyResources(this.mRadioButtonPump3, "mRadioButtonPump3");
            this.mRadioButtonPump3.Name = "mRadioButtonPump3";
            this.mRadioButtonPump3.UseVisualStyleBackColor = true;
            // 
            // mRadioButtonPump2
            // 
            resources.ApplyResources(this.mRadioButtonPump2, "mRadioButtonPump2");
            this.mRadioButtonPump2.Name = "mRadioButtonPump2";
            this.mRadioButtonPump2.UseVisualStyleBackColor = true;
            // 
            // mLabelPumpsId3
            // 
            resources.ApplyResources(this.mLabelPumpsId3, "mLabelPumpsId3");
            this.mLabelPumpsId3.Name = "mLabelPumpsId3";
            // 
            // mRadioButtonPump1
            // 
            resources.ApplyResources(this.mRadioButtonPump1, "mRadioButtonPump1");
            this.mRadioButtonPump1.Checked = true;
            this.mRadioButtonPump1.Name = "mRadioButtonPump1";
            this.mRadioButtonPump1.TabStop = true;
            this.mRadioButtonPump1.UseVisualStyleBackColor = true;
            // 
            // mLabelHmi
            // 
            resources.ApplyResources(this.mLabelHmi, "mLabelHmi");
            this.mLabelHmi.Name = "mLabelHmi";
            // 
            // mLabelPumpsId2
            // 
            resources.ApplyResources(this.mLabelPumpsId2, "mLabelPumpsId2");
            this.mLabelPumpsId2.Name = "mLabelPumpsId2";
            // 
            // mCheckBoxPump6
            // 
            resources.ApplyResources(this.mCheckBoxPump6, "mCheckBoxPump6");
            this.mCheckBoxPump6.Name = "mCheckBoxPump6";
            this.mCheckBoxPump6.Tag = "6";
            this.mToolTip.SetToolTip(this.mCheckBoxPump6, resources.GetString("mCheckBoxPump6.ToolTip"));
            // 
            // mCheckBoxPump5
            // 
            resources.ApplyResources(this.mCheckBoxPump5, "mCheckBoxPump5");
            this.mCheckBoxPump5.Name = "mCheckBoxPump5";
            this.mCheckBoxPump5.Tag = "5";
            this.mToolTip.SetToolTip(this.mCheckBoxPump5, resources.GetString("mCheckBoxPump5.ToolTip"));
            // 
            // mLabelPumpsId1
            // 
            resources.ApplyResources(this.mLabelPumpsId1, "mLabelPumpsId1");
            this.mLabelPumpsId1.Name = "mLabelPumpsId1";
            // 
            // mCheckBoxPump4
            // 
            resources.ApplyResources(this.mCheckBoxPump4, "mCheckBoxPump4");
            this.mCheckBoxPump4.Name = "mCheckBoxPump4";
            this.mCheckBoxPump4.Tag = "4";
            this.mToolTip.SetToolTip(this.mCheckBoxPump4, resources.GetString("mCheckBoxPump4.ToolTip"));
            // 
            // mCheckBoxPump3
            // 
            resources.ApplyResources(this.mCheckBoxPump3, "mCheckBoxPump3");
            this.mCheckBoxPump3.Name = "mCheckBoxPump3";
            this.mCheckBoxPump3.Tag = "3";
            this.mToolTip.SetToolTip(this.mCheckBoxPump3, resources.GetString("mCheckBoxPump3.ToolTip"));
            // 
            // mLabelPumpDriveIdPumps
            // 
            resources.ApplyResources(this.mLabelPumpDriveIdPumps, "mLabelPumpDriveIdPumps");
            this.mLabelPumpDriveIdPumps.Name = "mLabelPumpDriveIdPumps";
            // 
            // mCheckBoxPump2
            // 
            resources.ApplyResources(this.mCheckBoxPump2, "mCheckBoxPump2");
            this.mCheckBoxPump2.Name = "mCheckBoxPump2";
            this.mCheckBoxPump2.Tag = "2";
            this.mToolTip.SetToolTip(this.mCheckBoxPump2, resources.GetString("mCheckBoxPump2.ToolTip"));
            // 
            // mCheckBoxPump1
            // 
            resources.ApplyResources(this.mCheckBoxPump1, "mCheckBoxPump1");
            this.mCheckBoxPump1.Name = "mCheckBoxPump1";
            this.mCheckBoxPump1.Tag = "1";
            this.mToolTip.SetToolTip(this.mCheckBoxPump1, resources.GetString("mCheckBoxPump1.ToolTip"));
            // 
            // mGroupBoxHMI
            // 
            resources.ApplyResources(this.mGroupBoxHMI, "mGroupBoxHMI");
            this.mGroupBoxHMI.Controls.Add(this.mRadioButtonNoHmi);
            this.mGroupBoxHMI.Controls.Add(this.mRadioButtonDPM);
            this.mGroupBoxHMI.Controls.Add(this.mRadioButtonBasic);
            this.mGroupBoxHMI.Controls.Add(this.mRadioButtonAdvanced);
            this.mGroupBoxHMI.Name = "mGroupBoxHMI";
            this.mGroupBoxHMI.TabStop = false;
            // 
            // mRadioButtonNoHmi
            // 
            resources.ApplyResources(this.mRadioButtonNoHmi, "mRadioButtonNoHmi");
            this.mRadioButtonNoHmi.Name = "mRadioButtonNoHmi";
            // 
            // mRadioButtonDPM
            // 
            resources.ApplyResources(this.mRadioButtonDPM, "mRadioButtonDPM");
            this.mRadioButtonDPM.Name = "mRadioButtonDPM";
            this.mRadioButtonDPM.Tag = "0";
            // 
            // mRadioButtonBasic
            // 
            resources.ApplyResources(this.mRadioButtonBasic, "mRadioButtonBasic");
            this.mRadioButtonBasic.Name = "mRadioButtonBasic";
            this.mRadioButtonBasic.Tag = "0";
            // 
            // mRadioButtonAdvanced
            // 
            this.mRadioButtonAdvanced.Checked = true;
            resources.ApplyResources(this.mRadioButtonAdvanced, "mRadioButtonAdvanced");
            this.mRadioButtonAdvanced.Name = "mRadioButtonAdvanced";
            this.mRadioButtonAdvanced.TabStop = true;
            this.mRadioButtonAdvanced.Tag = "0";
            // 
            // mToolTip
            // 
            this.mToolTip.ShowAlways = true;
            // 
            // DeviceSelector
            // 
            this.Controls.Add(this.mMainPanel);
            this.Name = "DeviceSelector";
            resources.ApplyResources(this, "$this");
            this.mMainPanel.ResumeLayout(false);
            this.mPanelConfiguration.ResumeLayout(false);
            this.mGroupBoxModules.ResumeLayout(false);
            this.mGroupBoxModules.PerformLayout();
            this.mGroupBoxProtocol.ResumeLayout(false);
            this.mGroupBoxProtocol.PerformLayout();
            this.mGroupBoxDrive.ResumeLayout(false);
            this.mGroupBoxDrive.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPictureBoxInvalidDDFSelection)).EndInit();
            this.mGroupBoxAvailablePumps.ResumeLayout(false);
            this.mGroupBoxAvailablePumps.PerformLayout();
            this.mGroupBoxHMI.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Adds the subdevice at the given index to an existing container after enabling it and
        /// giving it motor parameters, then sorts the container's subdevices again. An index that
        /// does not resolve to a PumpDriveSubDevice is ignored.
        /// </summary>
        private void AddDeviceToDeviceContainer(ref PumpDriveDeviceContainer deviceContainer, int subDeviceIndex)
        {
            PumpDriveSubDevice subDevice = mKernel.DRASATORDeviceType.GetDRASATORSubDevice(subDeviceIndex) as PumpDriveSubDevice;
            if (subDevice != null)
            {
                subDevice.IsEnabled = true;
                AssignMotorParameterToSubDevice(subDevice);
                deviceContainer.AddSubDevice(subDevice);

                DRASATORSubDeviceComparer comparer = new DRASATORSubDeviceComparer();
                deviceContainer.ContainedSubDevices.Sort(comparer);
            }
        }

        /// <summary>
        /// Sets the HMI subdevice's HMI type and device types id from the checked HMI radio. It is
        /// called with the HMI radio's Tag, which is 0 for Advanced, Basic and DPM, so the HMI
        /// subdevice index used is 0.
        /// </summary>
        private void AdjustHmiInfo(int hmiSubDeviceIndex)
        {
            PumpDriveSubDevice hmiSubDevice = mKernel.DRASATORDeviceType.GetDRASATORSubDevice(hmiSubDeviceIndex) as PumpDriveSubDevice;
            if (hmiSubDevice != null)
            {
                if (mRadioButtonAdvanced.Checked)
                {
                    hmiSubDevice.ChangeHmiDeviceType(HMIType.Advanced);
                    hmiSubDevice.SetDeviceTypesId(3);
                }
                if (mRadioButtonDPM.Checked)
                {
                    hmiSubDevice.ChangeHmiDeviceType(HMIType.Dpm);
                    hmiSubDevice.SetDeviceTypesId(9);
                }
                if (mRadioButtonBasic.Checked)
                {
                    hmiSubDevice.ChangeHmiDeviceType(HMIType.Basic);
                    hmiSubDevice.SetDeviceTypesId(2);
                }
                if (mRadioButtonNoHmi.Checked)
                {
                    hmiSubDevice.ChangeHmiDeviceType(HMIType.None);
                    hmiSubDevice.SetDeviceTypesId(-1);
                }
                // This runs after the HMI-type branches, so with DRASATOR Modbus this device types
                // id replaces the one set above. The branches are separate ifs, and the last one
                // that is true decides.
                if (mRadioButtonDrasatorModbus.Checked)
                {
                    hmiSubDevice.SetDeviceTypesId(131074);
                }
            }
        }

        /// <summary>
        /// Checking a box through this helper raises its CheckedChanged handler when the state
        /// actually changes and handlers are attached.
        /// </summary>
        private void CheckCheckBoxBySubDeviceIndex(int subDeviceIndex)
        {
            System.Windows.Forms.CheckBox checkBox = GetCheckBoxBySubDeviceIndex(subDeviceIndex, mPanelConfiguration);
            if (checkBox != null)
            {
                checkBox.Checked = true;
            }
        }

        /// <summary>
        /// Unchecking runs each box's handler. For a pump box, that unchecks and disables the
        /// pump's modules and its HMI radio.
        /// </summary>
        private void ClearAllPumpAndFieldbusCheckBoxes()
        {
            ClearCheckBoxes(mPumpCheckBoxes);
            ClearCheckBoxes(mLonCheckBoxes);
            ClearCheckBoxes(mProfibusCheckBoxes);
        }

        private void ClearCheckBoxes(ArrayList checkBoxes)
        {
            foreach (object checkBox in checkBoxes)
            {
                // Entries that are not a CheckBox are skipped rather than cast.
                System.Windows.Forms.CheckBox box = checkBox as System.Windows.Forms.CheckBox;
                if (box != null)
                {
                    box.Checked = false;
                }
            }
        }

        /// <summary>
        /// Builds one container per pump: the required pump subdevice plus at most one checked
        /// fieldbus module. For pump 2 with LON box 8 checked, the list holds subdevices 2 and 8;
        /// with Profibus box 14 checked instead, it holds 2 and 14.
        /// </summary>
        private PumpDriveDeviceContainer CreateDeviceContainer(int pumpSubDeviceIndex)
        {
            PumpDriveDeviceContainer deviceContainer = new PumpDriveDeviceContainer(mKernel);
            List<DRASATORSubDevice> subDevices = new List<DRASATORSubDevice>();
            PumpDriveSubDevice subDevice = mKernel.DRASATORDeviceType.GetDRASATORSubDevice(pumpSubDeviceIndex) as PumpDriveSubDevice;
            if (subDevice != null)
            {
                subDevice.IsEnabled = true;
                AssignMotorParameterToSubDevice(subDevice);
                subDevices.Add(subDevice);
            }
            else
            {
                // A pump index that does not resolve to a PumpDriveSubDevice stops the whole save
                // with this exception.
                throw new Exception(string.Format("No drive with subDeviceIndex={0} found.", pumpSubDeviceIndex ));
            }

            // The module is cast to PumpDriveSubDevice, so a module of any other subdevice type is
            // left out of the container.
            PumpDriveSubDevice enabledFieldbusModuleSubDevice = GetEnabledFieldbusModuleOfPump(pumpSubDeviceIndex) as PumpDriveSubDevice;
            if (enabledFieldbusModuleSubDevice != null)
            {
                enabledFieldbusModuleSubDevice.IsEnabled = true;
                AssignMotorParameterToSubDevice(enabledFieldbusModuleSubDevice);
                subDevices.Add(enabledFieldbusModuleSubDevice);
            }

            // The pump and its optional fieldbus module are ordered by DRASATORSubDeviceComparer
            // before the container receives them.
            DRASATORSubDeviceComparer comparer = new DRASATORSubDeviceComparer();
            subDevices.Sort(comparer);

            deviceContainer.ApplySubDevicesToDeviceContainer(subDevices);
            return deviceContainer;
        }

        /// <summary>
        /// Chooses where motor parameters come from. A connected device that implements IDevices4
        /// comes first, then the DDF entry selected in the combo box. With neither, the subdevice
        /// keeps its current collection.
        /// </summary>
        private void AssignMotorParameterToSubDevice(PumpDriveSubDevice subDevice)
        {
            if (mDeviceInformation is IDevices4 v4 && mDeviceInformation.IsAvailable)
            {
                // Casts each source entry to MotorParameter and collects the results in a new
                // list.
                subDevice.MotorParameterCollection = v4.MotorParameters.MotorParameterCollection.ConvertAll(
                    (sourceMotorParameter) => (MotorParameter)sourceMotorParameter);
            }
            else if (mComboBoxDDFFiles.SelectedItem != null)
            {
                // Looks the entry up by the combo box text, which in DropDownList style is the
                // selected key.
                subDevice.MotorParameterCollection = GetMotorParameterCollectionOfComboBoxEntry(mComboBoxDDFFiles.Text);
            }
        }

        /// <summary>
        /// Returns the checked module for a pump, LON first and then Profibus, or null if neither
        /// is checked. For pump 3 it tests LON box 9 and then Profibus box 15. An unchecked
        /// matching LON box ends the LON loop, which lets the Profibus search run.
        /// </summary>
        private DRASATORSubDevice GetEnabledFieldbusModuleOfPump(int pumpSubDeviceIndex)
        {
            DRASATORSubDevice enabledFieldbusModuleSubDevice = null;

            // first we search for lon fieldbus modules
            foreach (System.Windows.Forms.CheckBox lonCheckBox in mLonCheckBoxes)
            {
                // during tests on dev it it discovered, that communication will fail if the user adds
                // a fieldbus module to a pump, but the node above pumps+1 is also enabled for communication, so we have to make sure here, that the order is:
                // first pump, then module
                int fieldbusSubDeviceIndex = Convert.ToInt32(lonCheckBox.Tag);
                if (fieldbusSubDeviceIndex == pumpSubDeviceIndex + 6)
                {
                    if (!lonCheckBox.Checked)
                    {
                        // Only one box per bus can match a pump, so an unchecked match ends that
                        // bus's search.
                        break;
                    }

                    enabledFieldbusModuleSubDevice = mKernel.DRASATORDeviceType.GetDRASATORSubDevice(fieldbusSubDeviceIndex);
                    break;
                }
            }
            if (enabledFieldbusModuleSubDevice == null)
            {
                // check for profibus modules
                foreach (System.Windows.Forms.CheckBox profibusCheckBox in mProfibusCheckBoxes)
                {
                    // during tests on dev it it discovered, that communication will fail if the user adds
                    // a fieldbus module to a pump, but the node above pumps+1 is also enabled for communication, so we have to make sure here, that the order is:
                    // first pump, then module
                    int profibusSubDeviceIndex = Convert.ToInt32(profibusCheckBox.Tag);
                    if (profibusSubDeviceIndex == pumpSubDeviceIndex + 12)
                    {
                        if (!profibusCheckBox.Checked)
                        {
                            break;
                        }
                        enabledFieldbusModuleSubDevice = mKernel.DRASATORDeviceType.GetDRASATORSubDevice(profibusSubDeviceIndex);
                        break;
                    }
                }
            }

            return enabledFieldbusModuleSubDevice;
        }

        /// <summary>
        /// Creates subdevices and deviceContainer from ui and gives it to the kernel.
        /// </summary>
        private void CreateDeviceContainers()
        {
            // Removes the kernel's default configuration before the selected one is built and
            // applied.
            mKernel.DeleteDefaultDeviceConfiguration();
            List<DeviceContainer> deviceContainers = new List<DeviceContainer>();
            //Create the DeviceContainers only with the subdevices.
            foreach (System.Windows.Forms.CheckBox pumpCheckBox in mPumpCheckBoxes)
            {
                // One container per checked pump, created in pump box order and keyed by the
                // pump's Tag.
                if (pumpCheckBox.Checked)
                {
                    PumpDriveDeviceContainer deviceContainer = CreateDeviceContainer(Convert.ToInt32(pumpCheckBox.Tag));
                    if (deviceContainer != null)
                    {
                        deviceContainers.Add(deviceContainer);
                    }
                    else 
                    {
                        mKernel.OnError("Error while creating DeviceContainer!");
                    }
                }
            }
            // add selected hmi to configuration
            if (!mRadioButtonNoHmi.Checked)
            {
                //Find the DeviceContainer from the HMI's belonging pump.
                PumpDriveDeviceContainer deviceContainerWithHmi = GetDeviceContainerWithHmi(deviceContainers);
                if (deviceContainerWithHmi != null)
                {
                    // Every control in the HMI group is a radio button, and this cast depends on
                    // that. The checked radio's Tag (0) is both the HMI subdevice index passed to
                    // AdjustHmiInfo and the index added to the container.
                    foreach (System.Windows.Forms.RadioButton hmiRadioButton in mGroupBoxHMI.Controls)
                    {
                        if (hmiRadioButton.Checked)
                        {
                            AdjustHmiInfo(Convert.ToInt32(hmiRadioButton.Tag));
                            AddDeviceToDeviceContainer(ref deviceContainerWithHmi, Convert.ToInt32(hmiRadioButton.Tag));
                            break;
                        }
                    }
                }
            }

            //Send valid DeviceContainers to the kernel
            DeviceContainerComparer comparer = new DeviceContainerComparer();
            // Containers are sorted by DeviceContainerComparer before the kernel receives them,
            // whatever order the pumps were processed in.
            deviceContainers.Sort(comparer);
            mKernel.ApplyDeviceContainersToKernel(deviceContainers);
        }

        /// <summary>
        /// Finds the container whose Id equals the Tag of the checked HMI pump radio. It throws
        /// when no radio is checked or no container matches, so saving with an HMI needs a checked
        /// HMI radio that belongs to a checked pump.
        /// </summary>
        private PumpDriveDeviceContainer GetDeviceContainerWithHmi(List<DeviceContainer> deviceContainers)
        {
            PumpDriveDeviceContainer deviceContainerWithHmi = null;
            System.Windows.Forms.RadioButton hmiRadioButton = GetSelectedHmiPumpRadioButton();
            if (hmiRadioButton != null)
            {
                foreach (PumpDriveDeviceContainer deviceContainer in deviceContainers)
                {
                    if (deviceContainer.Id == Convert.ToInt32(hmiRadioButton.Tag))
                    {
                        deviceContainerWithHmi = deviceContainer;
                        break;
                    }
                }
            }
            if (deviceContainerWithHmi == null)
            {
                throw new Exception("Error: Could not find the DeviceContainer that should include the hmi!");
            }
            return deviceContainerWithHmi;
        }

        /// <summary>
        /// First checked HMI pump radio in pump order, or null if none is checked.
        /// </summary>
        private System.Windows.Forms.RadioButton GetSelectedHmiPumpRadioButton()
        {
            System.Windows.Forms.RadioButton selectedHmiPumpRadioButton = null;
            foreach (System.Windows.Forms.RadioButton hmiPumpRadioButton in mHmiPumpRadioButtons)
            {
                if (hmiPumpRadioButton.Checked)
                {
                    selectedHmiPumpRadioButton = hmiPumpRadioButton;
                    break;
                }
            }
            return selectedHmiPumpRadioButton;
        }

        /// <summary>
        /// Disables every LON and Profibus box without unchecking it. It runs after all boxes were
        /// cleared and before the default pumps are checked again.
        /// </summary>
        private void DisableLonAndProfibusCheckBoxes()
        {
            foreach (System.Windows.Forms.CheckBox lonCheckBox in mLonCheckBoxes)
            {
                lonCheckBox.Enabled = false;
            }
            foreach (System.Windows.Forms.CheckBox profibusCheckBox in mProfibusCheckBoxes)
            {
                profibusCheckBox.Enabled = false;
            }
        }

        /// <summary>
        /// Disables the LON- and Profibus-Checkbox and unchecks them if they are checked.
        /// Disables also the HMI-RadioButton.
        /// </summary>
        /// <param name="pumpSubDeviceIndex">The SubDeviceIndex of the pump.</param>
        private void DisableLonAndProfibusCheckBoxes(int pumpSubDeviceIndex)
        {
            // The LON box is pump + 6 and the Profibus box pump + 12. Unchecking them raises their
            // own handlers before they are disabled.
            System.Windows.Forms.CheckBox lonCheckBox = GetCheckBoxBySubDeviceIndex(pumpSubDeviceIndex + 6, mPanelConfiguration);
            if (lonCheckBox != null)
            {
                lonCheckBox.Checked = false;
                lonCheckBox.Enabled = false;
            }
            System.Windows.Forms.CheckBox profibusCheckBox = GetCheckBoxBySubDeviceIndex(pumpSubDeviceIndex + 12, mPanelConfiguration);
            if (profibusCheckBox != null)
            {
                profibusCheckBox.Checked = false;
                profibusCheckBox.Enabled = false;
            }
            System.Windows.Forms.RadioButton hmiPumpRadioButton = GetHmiPumpRadioButtonBySubDeviceIndex(pumpSubDeviceIndex);
            if (hmiPumpRadioButton != null)
            {
                // This can leave no HMI pump selected. The pump handler then selects the radio of
                // the first pump still checked.
                hmiPumpRadioButton.Checked = false;
                hmiPumpRadioButton.Enabled = false;
            }
        }

        /// <summary>
        /// Runs when the limit is reached, so that no further pump can be checked. Checked pumps
        /// stay enabled so that they can still be unchecked.
        /// </summary>
        private void DisableUncheckedPumpCheckBoxes()
        {
            foreach (System.Windows.Forms.CheckBox pumpCheckBox in mPumpCheckBoxes)
            {
                if (!pumpCheckBox.Checked)
                {
                    pumpCheckBox.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Enables the LON- and Profibus-Checkbox and HMI-RadioButton.
        /// </summary>
        /// <param name="pumpSubDeviceIndex">The SubDeviceIndex of the pump.</param>
        private void EnableLonAndProfibusCheckBoxAndHmiRadioButtons(int pumpSubDeviceIndex)
        {
            // Only enables the controls. The earlier checked state of the module boxes is not
            // restored.
            System.Windows.Forms.CheckBox lonCheckBox = GetCheckBoxBySubDeviceIndex(pumpSubDeviceIndex + 6, mPanelConfiguration);
            if (lonCheckBox != null)
            {
                lonCheckBox.Enabled = true;
            }
            System.Windows.Forms.CheckBox profibusCheckBox = GetCheckBoxBySubDeviceIndex(pumpSubDeviceIndex + 12, mPanelConfiguration);
            if (profibusCheckBox != null)
            {
                profibusCheckBox.Enabled = true;
            }
            System.Windows.Forms.RadioButton hmiPumpRadioButton = GetHmiPumpRadioButtonBySubDeviceIndex(pumpSubDeviceIndex);
            if (hmiPumpRadioButton != null)
            {
                hmiPumpRadioButton.Enabled = true;
            }
        }

        private System.Windows.Forms.RadioButton GetHmiPumpRadioButtonBySubDeviceIndex(int pumpSubDeviceIndex)
        {
            foreach (System.Windows.Forms.RadioButton hmiPumpRadioButton in mHmiPumpRadioButtons)
            {
                if (pumpSubDeviceIndex == Convert.ToInt32(hmiPumpRadioButton.Tag))
                {
                    return hmiPumpRadioButton;
                }
            }
            return null;
        }

        /// <summary>
        /// Re-enables all six pump boxes, checked ones included, whenever the count is below the
        /// limit.
        /// </summary>
        private void EnablePumpCheckBoxes()
        {
            foreach (System.Windows.Forms.CheckBox pumpCheckBox in mPumpCheckBoxes)
            {
                pumpCheckBox.Enabled = true;
            }
        }

        /// <summary>
        /// Recursive depth-first search for the check box whose Tag equals the index. The order
        /// follows Controls, so with mPanelConfiguration the modules group is searched first. For
        /// index 15 the search reaches mGroupBoxModules and returns mCheckBoxProfibus3. It returns
        /// null when nothing matches.
        /// </summary>
        private System.Windows.Forms.CheckBox GetCheckBoxBySubDeviceIndex(int subDeviceIndex, System.Windows.Forms.Control container)
        {
            System.Windows.Forms.CheckBox foundCheckBox = null;

            foreach (System.Windows.Forms.Control control in container.Controls)
            {
                foundCheckBox = control as System.Windows.Forms.CheckBox;
                if (foundCheckBox != null)
                {
                    if (Convert.ToInt32(foundCheckBox.Tag) == subDeviceIndex)
                    {
                        break;
                    }
                    else
                    {
                        // Resetting to null keeps a non-matching check box from being returned
                        // when the loop ends.
                        foundCheckBox = null;
                    }
                }
                else if (control.Controls.Count > 0)
                {
                    // Only non-check-box controls that have children are descended into, such as
                    // panels and group boxes.
                    foundCheckBox = GetCheckBoxBySubDeviceIndex(subDeviceIndex, control);
                    if (foundCheckBox != null)
                    {
                        break;
                    }
                }
            }
            return foundCheckBox;
        }

        private short GetNumberOfCurrentlyCheckedPumps()
        {
            short numCheckedPump = 0;

            foreach (System.Windows.Forms.CheckBox checkBox in mPumpCheckBoxes)
            {
                if (checkBox.Checked)
                {
                    numCheckedPump++;
                }
            }
            return numCheckedPump;
        }

        /// <summary>
        /// True only when the count equals the limit exactly. Basic (limit 1) with pump 1 checked
        /// has reached it; Advanced (limit 6) with three pumps checked has not.
        /// </summary>
        private bool IsMaxSelectablePumpsReached()
        {
            bool isMaxSelectablePumsReached = false;
            if (mMaxSelectablePumps == GetNumberOfCurrentlyCheckedPumps())
            {
                isMaxSelectablePumsReached = true;
            }
            return isMaxSelectablePumsReached;
        }

        /// <summary>
        /// Allows at most one fieldbus module per pump. Checking a LON box unchecks and disables
        /// the Profibus box six indices higher, for example LON 9 and Profibus 15. Unchecking LON
        /// re-enables that Profibus box only if its pump (15 − 12 = 3) is still checked.
        /// </summary>
        private void OnLonCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox lonCheckBox = sender as System.Windows.Forms.CheckBox;
            System.Windows.Forms.CheckBox profibusCheckBox = GetCheckBoxBySubDeviceIndex(Convert.ToInt32(lonCheckBox.Tag) + 6, mPanelConfiguration);
            if (profibusCheckBox != null)
            {
                if (lonCheckBox.Checked)
                {
                    // Unchecking the Profibus box raises its handler, which sees it unchecked and
                    // only re-enables this LON box, which is already enabled.
                    profibusCheckBox.Checked = false;
                    profibusCheckBox.Enabled = false;
                }
                else
                {
                    System.Windows.Forms.CheckBox pumpCheckBox = GetCheckBoxBySubDeviceIndex(Convert.ToInt32(profibusCheckBox.Tag) - 12, mPanelConfiguration);
                    if (pumpCheckBox.Checked)
                    {
                        profibusCheckBox.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the LON rule: Profibus 15 pairs with LON 9 (15 − 6) and pump 3 (9 − 6).
        /// </summary>
        private void OnProfibusCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox profibusCheckBox = sender as System.Windows.Forms.CheckBox;
            System.Windows.Forms.CheckBox lonCheckBox = GetCheckBoxBySubDeviceIndex(Convert.ToInt32(profibusCheckBox.Tag) - 6, mPanelConfiguration);
            if (lonCheckBox != null)
            {
                if (profibusCheckBox.Checked)
                {
                    lonCheckBox.Checked = false;
                    lonCheckBox.Enabled = false;
                }
                else
                {
                    System.Windows.Forms.CheckBox pumpCheckBox = GetCheckBoxBySubDeviceIndex(Convert.ToInt32(lonCheckBox.Tag) - 6, mPanelConfiguration);
                    if (pumpCheckBox.Checked)
                    {
                        lonCheckBox.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the pump rules. Traced with Advanced: checking pump 2 next to pump 1 enables LON
        /// 8, Profibus 14 and HMI radio 2. The count of 2 is below 6, so every pump box stays
        /// enabled, and the HMI stays on pump 1 because a radio is already selected.
        /// </summary>
        private void OnPumpCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox pumpCheckBox = sender as System.Windows.Forms.CheckBox;

            if (pumpCheckBox.Checked)
            {
                EnableLonAndProfibusCheckBoxAndHmiRadioButtons(Convert.ToInt32(pumpCheckBox.Tag));
            }
            else
            {
                DisableLonAndProfibusCheckBoxes(Convert.ToInt32(pumpCheckBox.Tag));
            }

            // With Basic or No HMI (limit 1), checking one pump disables the other five boxes, and
            // unchecking it re-enables all six.
            if (IsMaxSelectablePumpsReached())
            {
                DisableUncheckedPumpCheckBoxes();
            }
            else
            {
                EnablePumpCheckBoxes();
            }

            // A single remaining pump always gets the HMI. With several pumps the existing choice
            // is kept, unless no radio is selected at all.
            if (IsOnlyOnePumpCheckBoxChecked || IsNoHmiPumpRadioButtonSelected())
            {
                SelectFirstHmiPumpRadioButton();
            }
        }

        private bool IsNoHmiPumpRadioButtonSelected()
        {
            foreach (System.Windows.Forms.RadioButton button in mHmiPumpRadioButtons)
            {
                if (button.Checked)
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsOnlyOnePumpCheckBoxChecked
        {
            get
            {
                int numChecked = 0;

                foreach (System.Windows.Forms.CheckBox pumpCheckBox in mPumpCheckBoxes)
                {
                    if (pumpCheckBox.Checked)
                    {
                        numChecked++;
                    }
                }
                return numChecked == 1;
            }
        }

        /// <summary>
        /// Selecting Reel Modbus stores the protocol, loads the DDF list on first use and enables
        /// the combo box. When enabling changes the combo box's state, EnabledChanged reruns the
        /// validation, which shows the error icon and reports false while nothing is chosen.
        /// </summary>
        private void OnRadioButtonReelModbusCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as System.Windows.Forms.RadioButton).Checked)
            {
                mKernel.DRASATORDeviceType.DeviceProtocol = DeviceProtocolType.ReelModbus;
                if (mComboBoxDDfFilesEntries == null)
                {
                    UpdateDDFFilesSelection();
                }
                mComboBoxDDFFiles.Enabled = true;
            }
        }

        /// <summary>
        /// Reads the drive parameter file list from the latest Reel firmware zip and fills both the
        /// DDF dictionary and the combo box. A duplicate file name is reported through the kernel
        /// and skipped, so the first entry wins. Any failure is reported and rethrown into the
        /// radio handler that called this.
        /// </summary>
        private void UpdateDDFFilesSelection()
        {
            try
            {
                FirmwareZipfile firmwareDirectory = new FirmwareZipfileManager(
                    PumpDriveConfig.FirmwareDirectory,
                    PumpDriveConfig.UnpackedFirmwareDirectory,
                    DeviceFamily.PumpDrive,
                    isPumpDriveReel             : true,
                    zipfilePrefix               : PumpDriveConfig.FirmwareZipfilePrefix)
                                    .LatestFirmwareZipfile;
                FileInfo fwDescriptionListFileInformation = firmwareDirectory.GetFile(PumpDriveConfig.FirmwareDescriptionFileShortName);

                FWFilesSelectionManager fwFilesSelectionManager = new FWFilesSelectionManager(firmwareDirectory, PumpDriveConfig.FirmwareDescriptionFileShortName);
                List<FWFilesSelectionEntry> fwFilesEntryList = fwFilesSelectionManager.LoadFWFilesInformation(fwDescriptionListFileInformation.FullName);
                //Create Dictionary with combobox entries and motorParameterCollections
                mComboBoxDDfFilesEntries = new Dictionary<string, List<MotorParameter>>(fwFilesEntryList.Count);
                foreach (FWFilesSelectionEntry entry in fwFilesEntryList)
                {
                    if (mComboBoxDDfFilesEntries.ContainsKey(entry.FWFilesEntry.DriveParameterFile))
                    {
                        string errorMessage = string.Format("Duplicate DDF description file '{0}' found in {1}",
                            entry.FWFilesEntry.DriveParameterFile, fwDescriptionListFileInformation.FullName);
                        mKernel.OnError(errorMessage);
                    }
                    else
                    {
                        mComboBoxDDfFilesEntries.Add(entry.FWFilesEntry.DriveParameterFile, entry.MotorParametersEntry.MotorParameterCollection);
                    }
                }
                InitComboBoxEntries();
            }
            catch (Exception ex)
            {
                mKernel.OnError("Error while reading DDF description files from versions.txt of pumpdrive reel", ex);
                throw;
            }
         }

        /// <summary>
        /// The combo box entries are the dictionary keys, in the dictionary's enumeration order.
        /// </summary>
        private void InitComboBoxEntries()
        {
            mComboBoxDDFFiles.Items.Clear();
            foreach (string comboBoxEntry in mComboBoxDDfFilesEntries.Keys)
            {
                mComboBoxDDFFiles.Items.Add(comboBoxEntry);
            }
        }

        /// <summary>
        /// Linear scan using string.Compare, which is case-sensitive and culture-aware. When
        /// nothing matches, the error is reported and null is returned, and the caller then assigns
        /// that null as the subdevice's motor parameter collection.
        /// </summary>
        private List<MotorParameter> GetMotorParameterCollectionOfComboBoxEntry(string comboBoxDDFFile)
        {
            foreach (string ddfFileKey in mComboBoxDDfFilesEntries.Keys)
            {
                if (string.Compare(ddfFileKey, comboBoxDDFFile) == 0)
                {
                    return mComboBoxDDfFilesEntries[ddfFileKey];
                }
                
            }
            string errorMessage = string.Format("Can't find motor parameter description of selected item '{0}'", comboBoxDDFFile);
            mKernel.OnError(errorMessage);
            return null;
         }

        private void OnRadioButtonDrasatorModbusCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as System.Windows.Forms.RadioButton).Checked)
            {
                mKernel.DRASATORDeviceType.DeviceProtocol = DeviceProtocolType.DrasatorModbus;
                // DRASATOR Modbus forces the Advanced HMI. If Advanced was not checked yet, its
                // handler resets the pump and module selection.
                mRadioButtonAdvanced.Checked = true;
                // Clearing the selection and then disabling the combo box each rerun the DDF
                // validation handler.
                mComboBoxDDFFiles.SelectedItem = null;
                mComboBoxDDFFiles.Enabled = false;
            }
        }

        private void EnableDisableHmiRadioButtonsExceptAdvanced(bool enable)
        {
            mRadioButtonNoHmi.Enabled = enable;
            mRadioButtonDPM.Enabled = enable;
            mRadioButtonBasic.Enabled = enable;
        }

        /// <summary>
        /// Each HMI type handler sets its pump limit before clearing, so the pump handlers fired by
        /// clearing and re-checking already use the new limit. Switching to DPM (limit 2) clears
        /// every box, then checks pumps 1 and 2; the count reaches 2 and pump boxes 3 to 6 are
        /// disabled.
        /// </summary>
        private void OnRadioButtonAdvancedCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as System.Windows.Forms.RadioButton).Checked)
            {
                mMaxSelectablePumps = mMAX_SELECTABLE_PUMPS_ADVANCED;
                ClearAllPumpAndFieldbusCheckBoxes();
                // All module boxes are disabled after clearing. Checking the default pump then
                // re-enables only that pump's LON and Profibus boxes.
                DisableLonAndProfibusCheckBoxes();
                CheckCheckBoxBySubDeviceIndex(1);
                SelectFirstHmiPumpRadioButton();
            }
        }

        private void OnRadioButtonBasicCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as System.Windows.Forms.RadioButton).Checked)
            {
                // Basic: limit 1, only pump 1 checked, and the pump handler disables the other
                // pump boxes.
                mMaxSelectablePumps = mMAX_SELECTABLE_PUMPS_BASIC;
                ClearAllPumpAndFieldbusCheckBoxes();
                DisableLonAndProfibusCheckBoxes();
                CheckCheckBoxBySubDeviceIndex(1);
                SelectFirstHmiPumpRadioButton();
            }
        }

        private void OnRadioButtonDPMCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as System.Windows.Forms.RadioButton).Checked)
            {
                mMaxSelectablePumps = mMAX_SELECTABLE_PUMPS_DPM;
                ClearAllPumpAndFieldbusCheckBoxes();
                DisableLonAndProfibusCheckBoxes();
                CheckCheckBoxBySubDeviceIndex(1);
                CheckCheckBoxBySubDeviceIndex(2);
                SelectFirstHmiPumpRadioButton();
            }
        }

        /// <summary>
        /// Checks the HMI radio of the first checked pump in pump order. The six radios are the
        /// only radio buttons in mGroupBoxAvailablePumps, so checking one unchecks the others.
        /// </summary>
        private void SelectFirstHmiPumpRadioButton()
        {
            System.Windows.Forms.CheckBox firstSelectedPumpCheckBox = GetFirstSelectedPumpCheckBox();
            if (firstSelectedPumpCheckBox != null)
            {
                System.Windows.Forms.RadioButton firstSelectedHmiPumpRadioButton = GetHmiPumpRadioButtonBySubDeviceIndex(
                                                                            Convert.ToInt32(firstSelectedPumpCheckBox.Tag));
                if (firstSelectedHmiPumpRadioButton != null)
                {
                    firstSelectedHmiPumpRadioButton.Checked = true;
                }
            }
        }

        private System.Windows.Forms.CheckBox GetFirstSelectedPumpCheckBox()
        {
            foreach (System.Windows.Forms.CheckBox pumpCheckBox in mPumpCheckBoxes)
            {
                if (pumpCheckBox.Checked)
                {
                    return pumpCheckBox;
                }
            }
            return null;
        }

        /// <summary>
        /// No HMI sets limit 1, checks pump 1 and hides the HMI pump radios and their label.
        /// Leaving No HMI shows them again. The pump handler still checks pump 1's hidden radio,
        /// but CreateDeviceContainers skips the HMI part while No HMI is checked.
        /// </summary>
        private void OnRadioButtonNoHmiCheckedChanged(object sender, EventArgs e)
        {
            if ((sender as System.Windows.Forms.RadioButton).Checked)
            {
                mMaxSelectablePumps = mMAX_SELECTABLE_PUMPS_NO_HMI;
                ClearAllPumpAndFieldbusCheckBoxes();
                DisableLonAndProfibusCheckBoxes();
                SetHmiPumpRadioButtonsAndLabelVisibility(false);
                CheckCheckBoxBySubDeviceIndex(1);
            }
            else
            {
                SetHmiPumpRadioButtonsAndLabelVisibility(true);
            }
        }

        private void SetHmiPumpRadioButtonsAndLabelVisibility(bool visible)
        {
            foreach (System.Windows.Forms.RadioButton hmiPumpRadioButton in mHmiPumpRadioButtons)
            {
                hmiPumpRadioButton.Visible = visible;
            }
            mLabelHmi.Visible = visible;
        }

        private void DisableHmiPumpRadioButtons()
        {
            foreach (System.Windows.Forms.RadioButton hmiPumpRadioButton in mHmiPumpRadioButtons)
            {
                hmiPumpRadioButton.Enabled = false;
            }
        }

        /// <summary>
        /// Validation shared by SelectedIndexChanged and EnabledChanged. The selection is invalid
        /// only when Reel Modbus is checked and no DDF is selected, which the error icon shows, and
        /// SelectionValidated receives the opposite of the icon's visibility.
        /// </summary>
        private void ComboBoxDDFFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.ComboBox comboBox)
            {
                mPictureBoxInvalidDDFSelection.Visible = comboBox.SelectedItem == null &&
                                                         mRadioButtonReelModbus.Checked;
            }
            else
            {
                mPictureBoxInvalidDDFSelection.Visible = false;
            }

            SelectionValidated?.Invoke(mPictureBoxInvalidDDFSelection.Visible ? false : true);
        }
    }
}
