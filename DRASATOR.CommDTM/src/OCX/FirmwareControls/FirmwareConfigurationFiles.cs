/*
 * Hosts the firmware file selection page of a firmware update. It turns the leaf worksteps of a
 * FirmwareWorkflow into file selector controls, lays them out for either a LevelControl or a
 * PumpDrive device, and fills their file names from a chosen firmware zip file. Init reads the
 * device table and DTM settings, and InitializeControls then creates the controls once;
 * DesignControl afterwards places a subset of them according to a flag-combined WorkstepId. Each
 * zip selection runs OnFirmwareZipfileSelected, which loads the device configuration for that
 * version, resolves the files and pushes them into the selectors. For LevelControl the files are
 * resolved directly; for PumpDrive they are resolved through the motor-parameter firmware
 * description, and part of the assignment happens in the UnzipFinished handler. Radio buttons for
 * HMI/drive mode, HMI type and fieldbus type rerun the file lookup, and a keep-parameter-values
 * checkbox switches two worksteps on or off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Data;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;
using String = System.String;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;
using DRASATOR.CommDTM.PumpControl.Firmware;
using DRASATOR.CommDTM.PumpDrive.Controls;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.PumpDrive;
using DRASATOR.DTMLib.Loader;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.CommDTM.Communication;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Sequencing;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    public class FirmwareConfigurationFiles : UserControl
    {
        /// <summary>
        /// Raised through OnInformation with the message of each exception caught while resolving,
        /// unzipping or assigning firmware files, so the host can display it. Nothing happens when
        /// no handler is attached.
        /// </summary>
        public event InformationDelegate InformationEvent;

        /// <summary>
        /// Left margin in pixels shared by section labels, file selectors and the device type row.
        /// The zip selector uses half of it, and the headlines are moved to a literal 8 after being
        /// added.
        /// </summary>
        private const int X_POS = 16;

        /// <summary>
        /// Maps an int workstep id to its FirmwareFileSelector, and several leaf worksteps with the
        /// same id share one selector. It is rebuilt by CreateFileSelectionControls and read by
        /// nearly every layout, enable and file assignment method, some of which look entries up by
        /// the fixed keys 128, 64, 8 and 4.
        /// </summary>
        private Hashtable mMappingFileSelectors = new Hashtable();
        private Color mLabelBackColor = DRASATOR.DTMLib.Config.DRASATORBlue;
        private Color mLabelTextColor = DRASATOR.DTMLib.Config.DRASATORWhite;
        /// <summary>
        /// Device type id taken from the DTM settings and copied into every newly created file
        /// workstep. It stays -1 for a PumpDrive reel device, which has no DTM settings.
        /// </summary>
        private int mDeviceId = -1;
        /// <summary>
        /// Id the user picked in the boot mode dialog, or -1 otherwise. It decides IsHmi of the
        /// firmware worksteps created while mIsBootmodeSelection is true.
        /// </summary>
        private int mDeviceIdSelectedForBootMode = -1;
        private readonly ILocalizationManager mLocalization;
        /// <summary>
        /// Starts as a loader without zip context and is replaced on every zip selection by
        /// CreateDeviceConfigLoader. Type names, filter extensions and the LevelControl file names
        /// all come from whichever loader is current.
        /// </summary>
        private IDeviceConfigLoaderCommDtm mDeviceConfigLoader = new DeviceConfigLoader();
        /// <summary>
        /// One section header label per device type code, filled by CreateFileSelectionHeaderLabels
        /// and reused by GetHeaderLabelForDeviceType.
        /// </summary>
        private Dictionary<int, Label> mHeaderLabelsDeviceTypes = new Dictionary<int, Label>();
        /// <summary>
        /// Drive parameter file name the user chose when no firmware entry matched the motor
        /// parameters. It is cleared on every zip selection, so the question is asked again only
        /// for a newly selected zip.
        /// </summary>
        private string mUserSelectedDDFFile = String.Empty;
        private Label lblMhxVersion;
        private Label lblMhxVersionData;
        private Label lblMhxComment;
        private Label lblMhxCommentData;
        private Label lblBinDDFVersion;
        private Label lblBinDDFVersionData;
        private Label lblBinVersion;
        private Label lblBinVersionData;
        private Label lblBinDeviceID;
        private Label lblBinDeviceIDData;
        private Label lblBinVariantCode;
        private Label lblBinVariantCodeData;
        private RadioButton rbHMI;
        private RadioButton rbDrive;
        /// <summary>
        /// Zip file whose UnzipStarted and UnzipFinished events are currently subscribed. The HMI
        /// type and fieldbus radio handlers re-resolve files from it.
        /// </summary>
        private FirmwareZipfile mCurrentZipfile;
        private Label lblLevelControl;
        private Label lblDeviceType;
        private Panel panelFieldbusType;
        private Label lblFieldbusType;
        private RadioButton rbLON;
        private RadioButton rbProfibus;
        private Panel panelHMIType;
        private Label lblHMIType;
        private RadioButton rbBasic;
        private RadioButton rbAdvanced;
        private DTMBObase mBO;
        private Label lblHMI;
        private Label lblDrives;
        private Label lblFieldbusses;
        private Channel mChannel;
        /// <summary>
        /// Workflow whose leaf worksteps become selectors. It is also searched by id to switch the
        /// keep-parameter-values worksteps and to map device type codes to workstep ids.
        /// </summary>
        private FirmwareWorkflow mFirmwareWorklow;
        private Container components = null;
        /// <summary>
        /// True when the DTM settings carry device type id -2. In that case only file selectors are
        /// created: no headline, zip selector, radio buttons or info labels.
        /// </summary>
        private bool mIsNewDeviceType;
        /// <summary>
        /// Device description file found in the selected zip, or null. It is handed to every binary
        /// workstep and used when reading parameter file headers.
        /// </summary>
        private FileInfo mDeviceDecriptionFile;
        private DtmSettingsNewDeviceType mDtmSettings;
        private DtmFileSettings mDtmFileSettings;
        /// <summary>
        /// Set when mDeviceId is one of the ids accepted by IsConvertable. It enables the HMI/drive
        /// radio buttons and the alias file names from the DTM settings.
        /// </summary>
        private bool mDeviceIsConvertable;
        private DeviceFamily mDeviceFamily;
        private bool mIsPumpDriveInsourcing;
        /// <summary>
        /// PumpDrive family without insourcing. Such devices skip the DTM settings and use the
        /// PumpDriveConfig directories and prefix instead.
        /// </summary>
        private bool mIsPumpDriveReel;
        /// <summary>
        /// Device table cached in Init and returned by the DeviceTable property when the channel
        /// has none.
        /// </summary>
        private DRASATOR.DTMLib.Communication.DeviceTable mDeviceTable;
        private KernelCommDtm mKernel;
        /// <summary>
        /// Motor parameters that select the PumpDrive firmware entry. In HMI boot mode they start
        /// as Basic HMI with a LON fieldbus; otherwise they come from the device table's
        /// FirmwareMotorParameters. The radio handlers change HMIType and FieldbusType here.
        /// </summary>
        private MotorParameters mFirmwareMotorParameters;
        /// <summary>
        /// Firmware files resolved for the current motor parameters, or null when none could be
        /// determined. A null value also makes UpdateZipfileOfZipfileSelectors restrict the
        /// selectors under keys 8 and 4.
        /// </summary>
        private FirmwareFiles mFirmwareFilesMatchesFirmwareMotorParameter;
        private FirmwareZipfileSelector mFirmwareZipfileSelector = null;
        private Label mHeadline;
        /// <summary>
        /// True when GetDtmSettings had to ask the user for the device id because the HMI is in
        /// boot mode.
        /// </summary>
        private bool mIsBootmodeSelection = false;
        /// <summary>
        /// Value of EnableKeepParameterValues from the CommDTM configuration file, read once in
        /// Init. When it is false, no option controls are created or laid out, and
        /// UpdateOptionKeepParameterValues does nothing.
        /// </summary>
        private bool mIsKeepParameterValuesOptionActivated = false;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
        private CheckBox mCheckboxKeepParameterValues;
        private Label mHeadlineOptions;

        /// <summary>
        /// Win32 call used by ToLongPathName to expand short 8.3 path segments into their long
        /// spelling.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        static extern uint GetLongPathName(string lpszShortPath, [System.Runtime.InteropServices.Out] System.Text.StringBuilder lpszLongPath, uint cchBuffer);
        /// <summary>
        /// Only stores the localization manager and runs the designer setup. The controls for a
        /// device are built later by Init, which has to run before DesignControl is called or any
        /// of the handlers here can fire.
        /// </summary>
        public FirmwareConfigurationFiles(ILocalizationManager localization)
        {
            if (localization == null)
                throw new ArgumentNullException("localization");

            mLocalization = localization;
            InitializeComponent();
        }

        /// <summary>
        /// True as soon as one selector reports an invalid file. With no selectors registered, the
        /// loop never runs and the result is false.
        /// </summary>
        public bool InvalidFirmwareFiles
        {
            get
            {
                foreach (FirmwareFileSelector firmwareSelector in mMappingFileSelectors.Values)
                {
                    if (firmwareSelector.InvalidFile)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Combines the device family of the current device table with the dongle rights. Without a
        /// channel the answer is false, whatever the rights are.
        /// </summary>
        private bool FirmwareFileSelectionAllowed
        {
            get
            {
                if (mChannel != null)
                {
                    DeviceFamily deviceFamily = FirmwareManager.GetDeviceFamily(DeviceTable);
                    return mKernel.DongleUserRights.FirmwareFileSelection(deviceFamily);
                }
                return false;
            }
        }

        /// <summary>
        /// Prefers the channel's current device table. If the channel or its table is missing, it
        /// logs an error and returns the table cached in Init.
        /// </summary>
        private DRASATOR.DTMLib.Communication.DeviceTable DeviceTable
        {
            get
            {
                if ((mChannel != null) && (mChannel.DeviceTable != null))
                {
                    return (DRASATOR.DTMLib.Communication.DeviceTable)mChannel.DeviceTable;
                }
                else
                {
                    mKernel.ErrorLogger.Error("Currently the device table has not been built. The last version of the device table is used.");
                    return mDeviceTable;
                }
            }
        }

        /// <summary>
        /// Positions the selector registered for the id at the given y and adds it to the page. It
        /// returns null when no leaf workstep produced a selector for that id.
        /// </summary>
        private FirmwareFileSelector AddFileSelector(WorkstepId workstepId, int posY)
        {
            if (mMappingFileSelectors.ContainsKey((int)workstepId))
            {
                FirmwareFileSelector fileSelector = (FirmwareFileSelector)mMappingFileSelectors[(int)workstepId];
                fileSelector.Location = new Point(X_POS, posY);
                Controls.Add(fileSelector);
                return fileSelector;
            }
            return null;
        }

        private void AddLabel(Label label, int posY)
        {
            label.Location = new Point(X_POS, posY);
            Controls.Add(label);
        }

        /// <summary>
        /// Always re-enables the zip selector, because a layout can follow an earlier
        /// EnableFileControls(false). The HMI boot mode layout disables it again right after. Its x
        /// is half the margin, 8 pixels.
        /// </summary>
        private void AddFirmwareZipfileSelector(int posY)
        {
            mFirmwareZipfileSelector.Enabled = true;
            mFirmwareZipfileSelector.Location = new Point(X_POS / 2, posY);
            Controls.Add(mFirmwareZipfileSelector);
        }

        /// <summary>
        /// Sets up the page itself and the bold "Firmware:" headline. The headline is 8 pixels
        /// wider than the other section labels, 577 instead of 569.
        /// </summary>
        private void BuildAndConfigureFirmwareControls()
        {
            AutoScroll = true;
            BackColor = DRASATOR.DTMLib.Config.DRASATORGray;

            mHeadline = CreateLabel("Firmware:");
            mHeadline.Size = new Size(mHeadline.Size.Width + 8, mHeadline.Size.Height);

            // set bold font
            mHeadline.Font = new Font(mHeadline.Font.FontFamily, 9.75F, FontStyle.Bold);
        }

        /// <summary>
        /// Creates the zip selector with the resolved directories and prefix, and subscribes its
        /// ZipfileChanged event so that each zip selection runs OnFirmwareZipfileSelected.
        /// </summary>
        private void BuildAndConfigureFirmwareControls(string firmwareDirectory, string unzipDirectory, DeviceFamily deviceFamily, bool isPumpDriveReel, string firmwareZipfilePrefix)
        {
            mFirmwareZipfileSelector = CreateFirmwareZipfileSelector(mLocalization, firmwareDirectory, unzipDirectory, "Version:", deviceFamily, isPumpDriveReel, firmwareZipfilePrefix);
            mFirmwareZipfileSelector.ZipfileChanged += OnFirmwareZipfileSelected;

            BuildAndConfigureFirmwareControls();

            // For convertable devices, the radio buttons start from IsHmi of the first workstep in
            // the selector under key 128. That selector must exist and hold a WorkstepFirmware
            // first. The click handlers are attached only here, so the buttons of non-convertable
            // devices never change the mode.
            if (mDeviceIsConvertable)
            {
                if (((WorkstepFirmware)((FirmwareFileSelector)mMappingFileSelectors[128]).Worksteps[0]).IsHmi)
                {
                    rbHMI.Checked = true;
                    rbDrive.Checked = false;
                }
                else
                {
                    rbHMI.Checked = false;
                    rbDrive.Checked = true;
                }

                rbHMI.Click += new EventHandler(OnTypeHMI_Click);
                rbDrive.Click += new EventHandler(OnTypeDrive_Click);
            }

            
        }

        /// <summary>
        /// Switches the shared firmware workstep to HMI mode and reruns the file lookup for the
        /// selected zip. In HMI mode, the LevelControl lookup only unzips the HMI firmware file,
        /// and only for convertable devices.
        /// </summary>
        private void OnTypeHMI_Click(object sender, EventArgs e)
        {
            ((WorkstepFirmware)((FirmwareFileSelector)mMappingFileSelectors[128]).Worksteps[0]).IsHmi = true;
            GetFirmwarefiles(mFirmwareZipfileSelector.SelectedZipfile);
        }

        /// <summary>
        /// Switches the shared firmware workstep to drive mode. The lookup then maps firmware and
        /// parameter files for the HMI entry and for every device type among the device units.
        /// </summary>
        private void OnTypeDrive_Click(object sender, EventArgs e)
        {
            ((WorkstepFirmware)((FirmwareFileSelector)mMappingFileSelectors[128]).Worksteps[0]).IsHmi = false;
            GetFirmwarefiles(mFirmwareZipfileSelector.SelectedZipfile);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The width 561 is 300 + 125 + 4 + 24 + 8 + 100, eight pixels narrower than the section
        /// labels, at a fixed height of 24.
        /// </summary>
        private FirmwareFileSelector CreateFirmwareFileSelector(string name, string filterDescription, string filterExtension)
        {
            FirmwareFileSelector firmwareFileSelector = new FirmwareFileSelector(mLocalization, name, filterDescription, filterExtension);

            firmwareFileSelector.Size = new Size(300 + 125 + 4 + 24 + 8 + 100, 24);
            firmwareFileSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            return firmwareFileSelector;
        }

        /// <summary>
        /// The width 445 is 300 + 125 + 20, and the height is 30.
        /// </summary>
        private FirmwareZipfileSelector CreateFirmwareZipfileSelector(ILocalizationManager localization, string firmwareDirectory, string unzipDirectory, string name, DeviceFamily deviceFamily, bool isPumpDriveReel, string firmwareZipfilePrefix)
        {
            FirmwareZipfileSelector firmwareZipfileSelector = new FirmwareZipfileSelector(localization, firmwareDirectory, unzipDirectory, deviceFamily, isPumpDriveReel, firmwareZipfilePrefix);

            firmwareZipfileSelector.Caption = name;
            firmwareZipfileSelector.Size = new Size(300 + 125 + 20, 30);
            firmwareZipfileSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            return firmwareZipfileSelector;
        }

        /// <summary>
        /// An empty 50 by 2 label placed at the final y of a layout. As the lowest control it
        /// extends the AutoScroll range to include the last gap below the file rows.
        /// </summary>
        private Label CreateDistanceLabel(int y)
        {
            Label distanceLabel = new Label();

            distanceLabel.Location = new Point(X_POS, y);
            distanceLabel.Size = new Size(50, 2);
            distanceLabel.Text = "";

            return distanceLabel;
        }

        /// <summary>
        /// Section header style: the text gets a leading space and is shown bold, in white on the
        /// blue brand color, 569 pixels wide and 24 high.
        /// </summary>
        private Label CreateLabel(string name)
        {
            Label fileLabel = new Label();

            fileLabel.Text = " " + name;
            fileLabel.TextAlign = ContentAlignment.MiddleLeft;
            fileLabel.ForeColor = mLabelTextColor;
            fileLabel.BackColor = mLabelBackColor;
            fileLabel.Font = new Font(Font, FontStyle.Bold);
            fileLabel.Size = new Size(300 + 125 + 4 + 24 + 8 + 100 + 8, 24);
            fileLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            return fileLabel;
        }

        /// <summary>
        /// Must run once before the page is used, and its order matters. The device table is read
        /// first because family, insourcing and boot mode checks depend on it. The DTM settings
        /// have to be loaded before InitializeControls, which reads directories, prefix and the
        /// new-device flag from them.
        /// </summary>
        public void Init(DTMBObase bo, Channel channel, FirmwareWorkflow firmwareWorkflow)
        {
            mBO = bo;
            mKernel = (KernelCommDtm)bo.Kernel;
            mChannel = channel;
            // Reading through the property means a missing channel table falls back to the table
            // cached earlier.
            mDeviceTable = DeviceTable;
            mFirmwareWorklow = firmwareWorkflow;

            mDeviceFamily = FirmwareManager.GetDeviceFamily(mDeviceTable);
            mIsPumpDriveInsourcing = FirmwareManager.IsPumpDriveInsourcing(mDeviceTable);
            // Reel means PumpDrive without insourcing: family PumpDrive with insourcing false
            // gives true, and the LevelControl family always gives false.
            mIsPumpDriveReel = (mDeviceFamily == DeviceFamily.PumpDrive) && (!mIsPumpDriveInsourcing);

            mIsKeepParameterValuesOptionActivated = IsKeepParameterValuesOptionActivated();

            // In HMI boot mode, the device table's motor parameters are not used. Basic HMI and
            // LON fieldbus are used instead, which matches the radio buttons checked by default.
            if(mDeviceTable.CheckIsHmiInBootmode())
            {
                mFirmwareMotorParameters = new MotorParameters();
                mFirmwareMotorParameters.HMIType = DRASATOR.IDTMLib.BinaryLoading.HMIType.Basic;
                mFirmwareMotorParameters.FieldbusType = DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType.LON;
            }
            else
            {
                mFirmwareMotorParameters = mDeviceTable.FirmwareMotorParameters.Clone();
            }

            mDeviceId = -1;

            // Reel devices get no DTM settings. mDtmSettings, mDtmFileSettings and
            // mDeviceIsConvertable keep their defaults, and the directories later come from
            // PumpDriveConfig.
            if (!mIsPumpDriveReel)
            {
                mDeviceIdSelectedForBootMode = -1;
                mDtmSettings = GetDtmSettings(mDeviceTable, out mIsBootmodeSelection, out mDeviceIdSelectedForBootMode);
                mDeviceId = mDtmSettings.DeviceTypeId;
                // Settings with id -2 mark a new device type, for which only file selectors are
                // built.
                mIsNewDeviceType = mDtmSettings.DeviceTypeId == -2;

                // Only full DtmSettings carry file settings. For other settings types,
                // mDtmFileSettings stays null, which makes CreateDeviceConfigLoader fall back to
                // the loader without zip context.
                DtmSettings dtmSettings = mDtmSettings as DtmSettings;
                if (dtmSettings != null)
                {
                    mDtmFileSettings = dtmSettings.DtmFileSettings;
                }

                mDeviceIsConvertable = IsConvertable(mDeviceId);
            }

            // Switches both keep-parameter-values worksteps off first. CreateOptionControls turns
            // them on again when the option is shown and its checkbox starts checked.
            ActivateKeepParameterValueWorksteps(false);

            InitializeControls(mDtmSettings, firmwareWorkflow, mIsNewDeviceType);

            // A new device type has no zip selector, because InitializeControls skips creating it.
            // So only existing types get the newest zip as their initial selection.
            if (!mIsNewDeviceType)
            {
                mFirmwareZipfileSelector.SelectedZipfile = mFirmwareZipfileSelector.LatestZipfile;
            }
        }

        /// <summary>
        /// Builds a loader tied to the firmware directories, the zip prefix and the version when
        /// all of them are known. Missing settings or an empty version give the parameterless
        /// loader.
        /// </summary>
        private void CreateDeviceConfigLoader(string firmwareVersion)
        {
            if (mDtmSettings != null && mDtmFileSettings != null && !String.IsNullOrEmpty(firmwareVersion))
            {
                mDeviceConfigLoader = new DeviceConfigLoader(mDtmFileSettings.FirmwareDirectory.FullName, mDtmFileSettings.UnpackedFirmwareDirectory.FullName, mDtmSettings.FirmwareZipfilePrefix, firmwareVersion);
            }
            else
            {
                mDeviceConfigLoader = new DeviceConfigLoader();
            }
        }

        /// <summary>
        /// Reads the flag from the CommDTM configuration file each time it is called; Init calls it
        /// once and caches the result.
        /// </summary>
        private bool IsKeepParameterValuesOptionActivated()
        {
            IConfigurationManager configurationManager = new ConfigurationManager(ConfigurationManagerBase.CommDTMConfigFile);
            return configurationManager.SerialDriverDefaultSettings.FirmwareUpdateSettings.EnableKeepParameterValues;
        }

        /// <summary>
        /// The device ids whose firmware workstep can run in HMI or in drive mode. Only these get
        /// the HMI/drive radio buttons and the alias file names.
        /// </summary>
        private static bool IsConvertable(int deviceId)
        {
            return (
                (deviceId == 65537) ||
                (deviceId == 65541) ||
                (deviceId == 65542) ||
                (deviceId == 65543)
            );
        }

        /// <summary>
        /// Outside boot mode, the HMI entry's device id is used directly. In HMI boot mode the user
        /// picks the device type in a dialog, and a result of -1 aborts with a localized exception
        /// that Init does not catch. The product id always comes from the HMI entry, even when the
        /// dialog supplied the device id.
        /// </summary>
        private DtmSettingsNewDeviceType GetDtmSettings(DRASATOR.DTMLib.Communication.DeviceTable deviceTable, out bool isBootModeSelection, out int selectedDeviceId)
        {
            selectedDeviceId = -1;
            isBootModeSelection = false;

            int deviceId = deviceTable.HmiEntry.DeviceId;
            string productId = deviceTable.HmiEntry.ProductID;
            if (deviceTable.CheckIsHmiInBootmode())
            {
                DeviceTypeDescriptionItem[] deviceDescriptionItems = CreateDeviceDescriptionItems();
                FirmwareBootloadDialog dlg = new FirmwareBootloadDialog(mLocalization, mBO, deviceDescriptionItems);
                dlg.ShowDialog();

                if (dlg.DeviceId == -1)
                {
                    throw new Exception(mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_FIRMWARE_DEVICE_IDENTIFICATION_FAILED"));
                }

                isBootModeSelection = true;
                deviceId = dlg.DeviceId;
                selectedDeviceId = deviceId;
            }

            // Id 131074 is the one CreateDeviceDescriptionItems pairs with the PumpDrive DTM
            // description. It gets the insourcing settings instead of settings loaded from the
            // configuration.
            if (deviceId == 131074)
            {
                return (FirmwareControl.CreateDtmSettingsForPumpDriveInsourcingDtm(mKernel.ConfigurationManager));
            }
            else
            {
                return ((KernelCommDtm)mBO.Kernel).ConfigurationManager.LoadDtmSettings(deviceId, productId);
            }
        }

        /// <summary>
        /// Lists the installed DTMs, plus the PumpDrive DTM when its install directory is set, for
        /// the boot mode dialog. The list is sorted with ArrayList.Sort, which requires
        /// DeviceTypeDescriptionItem to be comparable; with no entries, the result is an empty
        /// array.
        /// </summary>
        private DeviceTypeDescriptionItem[] CreateDeviceDescriptionItems()
        {
            ArrayList itemList = new ArrayList();
            DtmInstallInfo[] dtmInstallInfoInstalledDtms = ((KernelCommDtm)mBO.Kernel).ConfigurationManager.GetDtmInstallInfoInstalledDtms();
            if (dtmInstallInfoInstalledDtms.Length != 0)
            {
                foreach (DtmInstallInfo dtmInstallInfo in dtmInstallInfoInstalledDtms)
                {
                    int deviceId = dtmInstallInfo.DeviceId;
                    string deviceDescription = GetDeviceTypeDescription(dtmInstallInfo);
                    itemList.Add(new DeviceTypeDescriptionItem(deviceId, deviceDescription));
                }
            }
            if ((PumpDriveConfig.InstallDirectory != null) && (PumpDriveConfig.InstallDirectory.Length > 0))
            {
                itemList.Add(new DeviceTypeDescriptionItem(131074, PumpDriveConfig.DTMTypeDescription));
            }
            if (itemList.Count == 0)
            {
                return new DeviceTypeDescriptionItem[0];
            }
            itemList.Sort();
            return (DeviceTypeDescriptionItem[])itemList.ToArray(typeof(DeviceTypeDescriptionItem));
        }

        /// <summary>
        /// Ids 65541 and 65543 get " HMI" appended. These are the same ids that mark a boot-mode
        /// firmware workstep as HMI in CreateFileSelectionControls.
        /// </summary>
        private string GetDeviceTypeDescription(DtmInstallInfo dtmInstallInfo)
        {
            string name = dtmInstallInfo.DeviceTypeDescription;
            if (dtmInstallInfo.DeviceId == 65541 ||
                dtmInstallInfo.DeviceId == 65543)
            {
                name = name + " HMI";
            }
            return name;
        }

        /// <summary>
        /// Creates the controls once per Init, and DesignControl later only places them. Selectors
        /// have to exist before the info controls, because CreateFirmwareInfoControls and
        /// CreateBinaryInfoControls subscribe to the selectors under 128 and 64. The zip selector
        /// setup also reads selector 128 for convertable devices.
        /// </summary>
        private void InitializeControls(DtmSettingsNewDeviceType dtmSettings, FirmwareWorkflow firmwareWorkflow, bool isNewDeviceType)
        {
            string firmwareZipfilePrefix = "";

            // step 1: clear all controls
            Controls.Clear();
            SuspendLayout();

            // A new device type gets just the selectors, and its page is completed without
            // headline, zip selector or info rows.
            if (isNewDeviceType)
            {
                CreateFileSelectionControls(firmwareWorkflow);
            }
            else
            {
                // The options are offered only outside device boot mode and only when the
                // configuration enables them.
                if ((!mDeviceTable.CheckIsDeviceInBootmode()) && (mIsKeepParameterValuesOptionActivated))
                {
                    CreateOptionControls();
                }
                
                CreateFileSelectionControls(firmwareWorkflow);
                CreateHeaderControls();
                
                // Both PumpDrive variants get HMI type and fieldbus radio buttons, and they start
                // with the PumpDrive zip prefix.
                if (
                    (mIsPumpDriveReel) || 
                    (mIsPumpDriveInsourcing)
                   )
                {
                    CreateHmiSelectionControls();
                    CreateFieldbusSelectionControls();
                    firmwareZipfilePrefix = PumpDriveConfig.FirmwareZipfilePrefix;
                }

                // Insourcing keeps the PumpDriveConfig prefix, because only LevelControl takes the
                // prefix from the DTM settings.
                if ((mDeviceFamily == DeviceFamily.LevelControl) ||
                    (mIsPumpDriveInsourcing)
                   )
                {
                    // Of the two families entering this block, only LevelControl with loaded
                    // settings replaces the prefix.
                    if ((mDeviceFamily == DeviceFamily.LevelControl) &&
                        (dtmSettings != null))
                    {
                        firmwareZipfilePrefix = dtmSettings.FirmwareZipfilePrefix;
                        
                    }
                                       
                    CreateFirmwareInfoControls();                        
                    CreateBinaryInfoControls();
                    CreateDeviceTypeSelectionControl();
                    CreateFileSelectionHeaderLabels();

                   
                }

                string firmwareDirectory = GetFirmwareDirectory();
                string unzipDirectory = GetUnzipDirectory();

                // A PumpDrive chosen in the boot mode dialog is treated as the PumpDrive family
                // and not as a reel, regardless of mDeviceFamily.
                if (mIsBootmodeSelection && mDtmSettings.DeviceTypeId == 131074)
                {
                    BuildAndConfigureFirmwareControls(firmwareDirectory, unzipDirectory, DeviceFamily.PumpDrive, false, firmwareZipfilePrefix);
                }
                else
                {
                    BuildAndConfigureFirmwareControls(firmwareDirectory, unzipDirectory, mDeviceFamily, mIsPumpDriveReel, firmwareZipfilePrefix);
                }
            }

            // Layout resumes without forcing a layout pass; DesignControl positions the controls
            // later.
            ResumeLayout(false);
        }

        /// <summary>
        /// Creates one "DeviceType &lt;code&gt;" header per distinct type code among the device
        /// units, so units with codes 3, 3 and 5 give two labels. GetHeaderLabelForDeviceType
        /// rewrites their text later.
        /// </summary>
        private void CreateFileSelectionHeaderLabels()
        {
            mHeaderLabelsDeviceTypes.Clear();

            if (mDeviceTable.NumberOfDeviceUnits > 0)
            {
                List<int> lablesAdded = new List<int>();

                foreach (DeviceTableEntryUnit deviceEntryUnit in mDeviceTable.DeviceUnits)
                {
                    int deviceTypeCode = deviceEntryUnit.DeviceTypeCode;

                    if (!lablesAdded.Contains(deviceTypeCode))
                    {
                        Label headerLabel = CreateLabel("DeviceType " + deviceTypeCode.ToString());

                        mHeaderLabelsDeviceTypes.Add(deviceTypeCode, headerLabel);
                        lablesAdded.Add(deviceTypeCode);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the options headline and the checkbox, then immediately applies the checkbox
        /// state to the two worksteps so that the workflow matches what is shown.
        /// </summary>
        private void CreateOptionControls()
        {
            mHeadlineOptions = CreateLabel(mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_HEADER_OPTIONS"));
            mHeadlineOptions.Size = new Size(mHeadlineOptions.Size.Width + 8, mHeadlineOptions.Size.Height);

            // set bold font
            mHeadlineOptions.Font = new Font(mHeadlineOptions.Font.FontFamily, 9.75F, FontStyle.Bold);

            mCheckboxKeepParameterValues = new CheckBox();
            mCheckboxKeepParameterValues.Text = mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CHECKBOX_KEEPPARAMETERVALUES");

            // Both enabled and checked depend on device boot mode. Since this method runs only
            // outside boot mode, the checkbox starts enabled and checked.
            mCheckboxKeepParameterValues.Enabled = (!mDeviceTable.CheckIsDeviceInBootmode());
            mCheckboxKeepParameterValues.Checked = (!mDeviceTable.CheckIsDeviceInBootmode());
            mCheckboxKeepParameterValues.Width = 300;
            mCheckboxKeepParameterValues.AutoSize = true;

            mCheckboxKeepParameterValues.CheckedChanged += new EventHandler(CheckBoxKeepParameterValuesCheckedChangedEventhandler);

            ActivateKeepParameterValueWorksteps(mCheckboxKeepParameterValues.Checked);
        }

        /// <summary>
        /// The checkbox uses a literal x of 16, the same value as X_POS.
        /// </summary>
        private void AddCheckboxKeepParameterValues(int y)
        {
            mCheckboxKeepParameterValues.Location = new Point(16, y);
            Controls.Add(mCheckboxKeepParameterValues);
        }

        /// <summary>
        /// Each toggle switches the start and end worksteps together.
        /// </summary>
        private void CheckBoxKeepParameterValuesCheckedChangedEventhandler(object sender, EventArgs e)
        {
            if (mCheckboxKeepParameterValues != null)
            {
                ActivateKeepParameterValueWorksteps(mCheckboxKeepParameterValues.Checked);
            }
        }

        /// <summary>
        /// The start and end worksteps always receive the same state.
        /// </summary>
        private void ActivateKeepParameterValueWorksteps(bool active)
        {
            ActivateWorkstep(WorkstepId.KeepParameterValuesStart, active);
            ActivateWorkstep(WorkstepId.KeepParameterValuesEnd, active);
        }

        /// <summary>
        /// Searches the whole workflow for the id. It returns false when the id is absent, and then
        /// nothing changes; the callers here ignore the result.
        /// </summary>
        private bool ActivateWorkstep(WorkstepId keepParameterValuesStart, bool active)
        {
            Workstep ws = mFirmwareWorklow.RootWorkstep.SearchWorkstep((int)keepParameterValuesStart);
            if (ws != null)
            {
                ws.Active = active;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A reel uses the PumpDriveConfig directory. Every other device casts the settings to
        /// DtmSettings, which throws InvalidCastException for any other settings type.
        /// </summary>
        private string GetUnzipDirectory()
        {
            if (mIsPumpDriveReel)
            {
                return PumpDriveConfig.UnpackedFirmwareDirectory;
            }
            else
            {
                return ((DtmSettings)mDtmSettings).DtmFileSettings.UnpackedFirmwareDirectory.FullName;
            }
        }

        private string GetFirmwareDirectory()
        {
            if (mIsPumpDriveReel)
            {
                return PumpDriveConfig.FirmwareDirectory;
            }
            else
            {
                return ((DtmSettings)mDtmSettings).DtmFileSettings.FirmwareDirectory.FullName;
            }
        }

        /// <summary>
        /// The panel is 216 pixels wide and holds two 80-pixel buttons. LON is checked by default,
        /// matching the LON default of the boot mode motor parameters.
        /// </summary>
        private void CreateFieldbusSelectionControls()
        {
            panelFieldbusType = new Panel();
            panelFieldbusType.Text = "";
            panelFieldbusType.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            panelFieldbusType.Size = new Size(100 + 116, 40);

            lblFieldbusType = new Label();
            lblFieldbusType.Text = "Typ:";
            lblFieldbusType.TextAlign = ContentAlignment.MiddleLeft;
            lblFieldbusType.Size = new Size(100 - 20, 24);
            lblFieldbusType.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            rbLON = new RadioButton();
            rbLON.Text = "LON";
            rbLON.Size = new Size(100 - 20, 24);
            rbLON.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            rbLON.Checked = true;

            rbProfibus = new RadioButton();
            rbProfibus.Text = "Profibus";
            rbProfibus.Size = new Size(100 - 20, 24);
            rbProfibus.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            rbLON.Click += new EventHandler(OnLON_Click);
            rbProfibus.Click += new EventHandler(OnProfibus_Click);
        }

        /// <summary>
        /// Re-resolves from the current zip, and GetFirmwarefilesPumpDrive picks files with the new
        /// FieldbusType.
        /// </summary>
        private void OnLON_Click(object sender, EventArgs e)
        {
            mFirmwareMotorParameters.FieldbusType = DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType.LON;
            GetFirmwarefiles(mCurrentZipfile);
        }

        private void OnProfibus_Click(object sender, EventArgs e)
        {
            mFirmwareMotorParameters.FieldbusType = DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType.Profibus;
            GetFirmwarefiles(mCurrentZipfile);
        }

        /// <summary>
        /// Same geometry as the fieldbus panel, with Basic checked by default, matching the Basic
        /// default of the boot mode motor parameters.
        /// </summary>
        private void CreateHmiSelectionControls()
        {
            panelHMIType = new Panel();
            panelHMIType.Text = "";
            panelHMIType.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            panelHMIType.Size = new Size(200 + 16, 40);

            lblHMIType = new Label();
            lblHMIType.Text = "Typ:";
            lblHMIType.TextAlign = ContentAlignment.MiddleLeft;
            lblHMIType.Size = new Size(100 - 20, 24);
            lblHMIType.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            rbBasic = new RadioButton();
            rbBasic.Text = "Basic";
            rbBasic.Size = new Size(100 - 20, 24);
            rbBasic.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            rbBasic.Checked = true;

            rbAdvanced = new RadioButton();
            rbAdvanced.Text = "Advanced";
            rbAdvanced.Size = new Size(100 - 20, 24);
            rbAdvanced.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            rbBasic.Click += new EventHandler(OnBasicHMI_Click);
            rbAdvanced.Click += new EventHandler(OnAdvancedHMI_Click);
        }

        /// <summary>
        /// Section headers of the PumpDrive layout, each placed only when its group has visible
        /// rows.
        /// </summary>
        private void CreateHeaderControls()
        {
            lblHMI = CreateLabel("HMI");
            lblDrives = CreateLabel("Drives");
            lblFieldbusses = CreateLabel("Fieldbusses");
            
        }

        /// <summary>
        /// The LevelControl HMI block: section header, device type caption and HMI/drive radio
        /// buttons. Drive is checked by default, and BuildAndConfigureFirmwareControls resets both
        /// buttons for convertable devices.
        /// </summary>
        private void CreateDeviceTypeSelectionControl()
        {
            lblLevelControl = CreateLabel("Files - HMI");

            lblDeviceType = new Label();
            lblDeviceType.Text = mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CONFIG_FILES_LC_DEVICE_TYPE");
            lblDeviceType.TextAlign = ContentAlignment.MiddleLeft;
            lblDeviceType.Size = new Size(90, 30);
            lblDeviceType.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            rbHMI = new RadioButton();
            rbHMI.Text = "HMI";
            rbHMI.Size = new Size(70, 30);
            rbHMI.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            rbDrive = new RadioButton();
            rbDrive.Text = mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CONFIG_FILES_LC_DEVICE");
            rbDrive.Size = new Size(70, 30);
            rbDrive.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            rbDrive.Checked = true;
        }

        /// <summary>
        /// Lays out one row: caption at x 16, HMI button at x 176 (16 + 160), drive button at x 271
        /// (176 + 95).
        /// </summary>
        private void AddDeviceTypeSelection(int posY)
        {
            int posX = X_POS;

            lblDeviceType.Location = new Point(posX, posY);
            Controls.Add(lblDeviceType);

            posX += 150 + 10;

            rbHMI.Location = new Point(posX, posY);
            Controls.Add(rbHMI);

            posX += 70 + 20 + 5;

            rbDrive.Location = new Point(posX, posY);
            Controls.Add(rbDrive);
        }

        /// <summary>
        /// Aligns an info caption with the caption column of a file selector, at X_POS plus that
        /// selector's label offset.
        /// </summary>
        private void AddInfoLabel(Label lblInfoLabel, int posY)
        {
            FirmwareFileSelector firmwareFileSelector = GetFirmwareFileSelector();
            int posX = X_POS + firmwareFileSelector.LabelLocation.X;

            lblInfoLabel.Location = new Point(posX, posY);
            Controls.Add(lblInfoLabel);
        }

        /// <summary>
        /// Takes the first value the Hashtable enumerates. At least one selector must exist,
        /// otherwise indexing the empty ArrayList throws ArgumentOutOfRangeException.
        /// </summary>
        private FirmwareFileSelector GetFirmwareFileSelector()
        {
            // take firmware file selector...
            return ((FirmwareFileSelector)(new ArrayList(mMappingFileSelectors.Values))[0]);
        }

        /// <summary>
        /// Aligns an info value with the text box column of a file selector, using the same
        /// selector as AddInfoLabel.
        /// </summary>
        private void AddInfoLabelData(Label lblInfoLabelData, int posY)
        {
            FirmwareFileSelector firmwareFileSelector = GetFirmwareFileSelector();
            int posX = X_POS + firmwareFileSelector.TextBoxLocation.X;

            lblInfoLabelData.Location = new Point(posX, posY);
            Controls.Add(lblInfoLabelData);
        }

        /// <summary>
        /// Creates a left-aligned 100 by 30 label. The overload with a font is used for the bold
        /// value labels, which start as "-" until a file is read.
        /// </summary>
        private Label CreateInfoLabel(string labelText)
        {
            Label label = new Label();
            label.Text = labelText;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Size = new Size(100, 30);
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            return label;
        }

        private Label CreateInfoLabel(string labelText, Font font)
        {
            Label label = CreateInfoLabel(labelText);
            label.Font = font;
            return label;
        }

        /// <summary>
        /// Version and comment rows for the HMI firmware file. They update whenever the selector
        /// under 128 reports a new file.
        /// </summary>
        private void CreateFirmwareInfoControls()
        {
            lblMhxVersion = CreateInfoLabel(mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CONFIG_FILES_MHX_VERSION"));
            lblMhxVersionData = CreateInfoLabel("-", new Font(Font, FontStyle.Bold));

            lblMhxComment = CreateInfoLabel(mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CONFIG_FILES_MHX_COMMENT"));
            lblMhxCommentData = CreateInfoLabel("-", new Font(Font, FontStyle.Bold));

            ((FirmwareFileSelector)mMappingFileSelectors[128]).FileChanged += new FileChangedDelegate(OnFirmwareFileChanged);
        }

        private void OnFirmwareFileChanged(string newFile, string oldFile, string versionNewFile)
        {
            SetMhxInfo(newFile, versionNewFile);
        }

        /// <summary>
        /// Reads the S-record header of the file. The version label shows the supplied version
        /// string when there is one, otherwise "Version.Revision" from the file, so 3 and 12 give
        /// "3.12". An unreadable or invalid file shows "?" in both labels.
        /// </summary>
        private void SetMhxInfo(string filename, string versionNewFile)
        {
            FWFileInfo firmwareFileInfo = ReadMhxInfos(filename);
            if (firmwareFileInfo != null && firmwareFileInfo.Valid)
            {
                if (String.IsNullOrEmpty(versionNewFile))
                {
                    lblMhxVersionData.Text = String.Format("{0}.{1}", firmwareFileInfo.VersionNumber, firmwareFileInfo.RevisionNumber);
                }
                else
                {
                    lblMhxVersionData.Text = versionNewFile;
                }
                
                lblMhxCommentData.Text = firmwareFileInfo.Description;
            }
            else
            {
                lblMhxVersionData.Text = "?";
                lblMhxCommentData.Text = "?";
            }
        }

        /// <summary>
        /// Public static helper that returns an FWFileInfo in every case. The loaded info is
        /// returned when the file exists and loads as S-records; otherwise a new instance with
        /// Valid false. Exceptions, including those from a null or malformed path, end in the same
        /// invalid result.
        /// </summary>
        public static FWFileInfo ReadMhxInfos(string firmwareFileName)
        {
            FWFileInfo firmwareFileInfo = new FWFileInfo();

            try
            {
                FileInfo fileInfo = new FileInfo(firmwareFileName);

                if (fileInfo.Exists)
                {
                    StreamReader streamReader = new StreamReader(fileInfo.FullName);
                    if (streamReader != null)
                    {
                        PumpControl.Firmware.SRecordFile sRecordFile = new PumpControl.Firmware.SRecordFile(fileInfo.FullName);
                        if (sRecordFile.Load(streamReader))
                        {
                            firmwareFileInfo = sRecordFile.FirmwareFileInfo;
                            return firmwareFileInfo;
                        }
                    }
                }

                firmwareFileInfo.Valid = false;
                return firmwareFileInfo;
            }
            catch (Exception)
            {
                firmwareFileInfo.Valid = false;
                return firmwareFileInfo;
            }
        }

        private void CreateBinaryInfoControls()
        {
            lblBinDDFVersion = CreateInfoLabel(mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CONFIG_FILES_BIN_DDFVersion"));
            lblBinDDFVersionData = CreateInfoLabel("-", new Font(Font, FontStyle.Bold));

            lblBinVersion = CreateInfoLabel(mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CONFIG_FILES_BIN_Version"));
            lblBinVersionData = CreateInfoLabel("-", new Font(Font, FontStyle.Bold));

            lblBinDeviceID = CreateInfoLabel(mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CONFIG_FILES_BIN_DeviceID"));
            lblBinDeviceIDData = CreateInfoLabel("-", new Font(Font, FontStyle.Bold));

            lblBinVariantCode = CreateInfoLabel(mLocalization.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "LBL_FIRMWARE_CONFIG_FILES_BIN_VariantCode"));
            lblBinVariantCodeData = CreateInfoLabel("-", new Font(Font, FontStyle.Bold));

            ((FirmwareFileSelector)mMappingFileSelectors[64]).FileChanged += new FileChangedDelegate(OnParameterFileChanged);
        }

        /// <summary>
        /// The device description file is used for header values only for files inside the unpacked
        /// firmware directory of an existing device type. Other files are read without a
        /// description file.
        /// </summary>
        private void OnParameterFileChanged(string newFile, string oldFile, string versionNewFile)
        {
            bool canReadBinaryFileHeader = false;

            if ((!mIsNewDeviceType) && 
                (File.Exists(newFile)) &&
                (mDtmFileSettings.UnpackedFirmwareDirectory.Exists))
            {
                // Both paths go through the long path form and are compared case-insensitively, so
                // a short 8.3 spelling and its long spelling count as the same directory.
                string selectedFileDirectory = ToLongPathName(new FileInfo(newFile).Directory.FullName);
                string unpackedFirmwareDirectory = ToLongPathName(mDtmFileSettings.UnpackedFirmwareDirectory.FullName);

                if (String.Compare(selectedFileDirectory, unpackedFirmwareDirectory, true) == 0)
                {
                    canReadBinaryFileHeader = true;
                }
            }

            if (!canReadBinaryFileHeader)
            {
                SetBinInfo(newFile, "");
            }
            else
            {
                // Without a description file, the empty name makes IsOldFileHeaderFormat report
                // the old format, so the DDF version shows "?".
                SetBinInfo(newFile, (mDeviceDecriptionFile == null) ? "" : mDeviceDecriptionFile.FullName);
            }
        }

        /// <summary>
        /// Starts from an empty map on every call, so a new build does not keep selectors from a
        /// previous workflow.
        /// </summary>
        private void CreateFileSelectionControls(FirmwareWorkflow firmwareWorkflow)
        {
            mMappingFileSelectors.Clear();
            CreateFileSelectionControls((FirmwareWorkstep)firmwareWorkflow.RootWorkstep);
        }

        /// <summary>
        /// Recurses into every workstep that has children; only leaves of type
        /// WorkstepUpdateWithFile get a selector. The first leaf with a given id creates the
        /// selector, sets DeviceId and, in boot mode selection, IsHmi. Later leaves with the same
        /// id only join that selector through AddWorkstep and keep their own DeviceId.
        /// </summary>
        private void CreateFileSelectionControls(FirmwareWorkstep workstep)
        {
            foreach (FirmwareWorkstep child in workstep.Childs)
            {
                if (child.Childs.Count > 0)
                {
                    CreateFileSelectionControls(child);
                }
                else
                {
                    // type of worksteps
                    WorkstepUpdateWithFile ws = child as WorkstepUpdateWithFile;
                    if (ws != null)
                    {
                        FirmwareFileSelector firmwareFileSelector = null;

                        if (mMappingFileSelectors.ContainsKey(ws.WorkstepID))
                        {
                            firmwareFileSelector = (FirmwareFileSelector)mMappingFileSelectors[ws.WorkstepID];
                        }
                        else
                        {
                            string fileSelectorName = GetFileSelectorName(ws);
                            string filterDescription = GetFilterDescription(ws);

                            firmwareFileSelector = CreateFirmwareFileSelector(fileSelectorName, filterDescription, ws.FilterExtension);

                            ws.DeviceId = mDeviceId;
                            // A boot-mode firmware workstep is HMI only for the two ids that
                            // GetDeviceTypeDescription also marks with " HMI".
                            if (mIsBootmodeSelection && ws is WorkstepFirmware)
                            {
                                ((WorkstepFirmware)ws).IsHmi = (mDeviceIdSelectedForBootMode == 65541) || (mDeviceIdSelectedForBootMode == 65543);
                            }

                            mMappingFileSelectors.Add(ws.WorkstepID, firmwareFileSelector);
                        }
                        firmwareFileSelector.AddWorkstep(ws);
                    }
                }
            }
        }

        /// <summary>
        /// Lays out the page for a workstep. Its id is a flag combination of WorkstepId values, and
        /// each part is tested with IsDesignSelected.
        /// </summary>
        public void DesignControl(DRASATOR.CommDTM.Firmware.FirmwareWorkstep workstep)
        {
            if (mDeviceFamily == DeviceFamily.LevelControl)
            {
                DesignControlForPumpControl((WorkstepId)workstep.WorkstepID);
            }
            else
            {
                DesignControlForPumpDrive(workstep);
            }
        }

        /// <summary>
        /// Rebuilds the page from top to bottom. The variable x is the running y coordinate: it
        /// advances by each control's height plus 5, with an extra 8 after the HMI and drive
        /// groups. Scrolling and layout are suspended while controls are cleared and re-added.
        /// </summary>
        private void DesignControlForPumpDrive(DRASATOR.CommDTM.Firmware.FirmwareWorkstep workstep)
        {
            WorkstepId workstepId = (WorkstepId)workstep.WorkstepID;

            int x = X_POS;
            int yDistance = 5;
            int yDistanceBorder = 8;

            AutoScroll = false;
            SuspendLayout();
            Controls.Clear();

            if ((!mDeviceTable.CheckIsDeviceInBootmode()) && (mIsKeepParameterValuesOptionActivated))
            {
                x = AddOptionControls(x, yDistance);
            }

            // The headline is added at the current y and then moved to x 8, left of the X_POS
            // column.
            AddLabel(mHeadline, x);
            mHeadline.Location = new Point(8, mHeadline.Location.Y);
            x += mHeadline.Height + yDistance;
            AddFirmwareZipfileSelector(x);
           
            x += mFirmwareZipfileSelector.Height + yDistance;

            FirmwareFileSelector fileSelector = null;

            // In HMI boot mode, only the HMI header, the optional HMI type selector and the HMI
            // firmware selector are shown. That selector is locked, the type buttons stay enabled
            // so Basic or Advanced can be chosen, and the zip selector is disabled.
            if (mDeviceTable.CheckIsHmiInBootmode())
            {
                if (IsDesignSelected(workstepId, WorkstepId.HMI))
                {
                    AddLabel(lblHMI, x);
                    x += lblHMI.Height + yDistance;

                    // The HMI type selector appears only with the dongle right to change the
                    // PumpDrive device type.
                    if (mKernel.DongleUserRights.ChangeDeviceType(DeviceFamily.PumpDrive))
                    {
                        AddHMITypeSelection(x);
                        x += panelHMIType.Height + yDistance;
                    }
                }

                if (IsDesignSelected(workstepId, WorkstepId.HMIFirmware))
                {
                    fileSelector = AddFileSelector(WorkstepId.HMIFirmware, x);
                }
                fileSelector.LockControl = true;

                rbBasic.Enabled = true;
                rbAdvanced.Enabled = true;

                mFirmwareZipfileSelector.Enabled = false;
            }
            else
            {
                // The HMI header needs an existing HMI with a type other than None, while the
                // firmware and parameter selectors below only need an existing HMI.
                if (mDeviceTable.HmiExists && (mDeviceTable.HmiEntry.HmiType != DRASATOR.IDTMLib.BinaryLoading.HMIType.None)
                    && IsDesignSelected(workstepId, WorkstepId.HMI))
                {
                    AddLabel(lblHMI, x);
                    x += lblHMI.Height + yDistance;

                    if (mKernel.DongleUserRights.ChangeDeviceType(DeviceFamily.PumpDrive))
                    {
                        AddHMITypeSelection(x);
                        x += panelHMIType.Height + yDistance;
                    }
                }

                if (mDeviceTable.HmiExists && IsDesignSelected(workstepId, WorkstepId.HMIFirmware))
                {
                    fileSelector = AddFileSelector(WorkstepId.HMIFirmware, x);
                    x += fileSelector.Height + yDistance;
                }

                if (mDeviceTable.HmiExists && IsDesignSelected(workstepId, WorkstepId.HMIParameter))
                {
                    fileSelector = AddFileSelector(WorkstepId.HMIParameter, x);
                    x += fileSelector.Height + yDistance;
                }

                // Help and unit files apply only to a reel device whose HMI has a type; the inner
                // HmiExists checks repeat the outer one.
                if (mDeviceTable.HmiExists && (mDeviceTable.HmiEntry.HmiType != DRASATOR.IDTMLib.BinaryLoading.HMIType.None) && mIsPumpDriveReel)
                {
                    if (mDeviceTable.HmiExists && IsDesignSelected(workstepId, WorkstepId.HMIHelp))
                    {
                        fileSelector = AddFileSelector(WorkstepId.HMIHelp, x);
                        x += fileSelector.Height + yDistance;
                    }
                    if (mDeviceTable.HmiExists && IsDesignSelected(workstepId, WorkstepId.HMIUnit))
                    {
                        fileSelector = AddFileSelector(WorkstepId.HMIUnit, x);
                        x += fileSelector.Height + yDistance;
                    }
                }

                // The 8-pixel group gap is added under the same condition that placed the HMI
                // header.
                if (mDeviceTable.HmiExists && (mDeviceTable.HmiEntry.HmiType != DRASATOR.IDTMLib.BinaryLoading.HMIType.None) && IsDesignSelected(workstepId, WorkstepId.HMI))
                {
                    x += yDistanceBorder;
                }

                if (mDeviceTable.NumberOfDrives > 0 &&
                    IsDesignSelected(workstepId, WorkstepId.Drives))
                {
                    AddLabel(lblDrives, x);
                    x += lblDrives.Height + yDistance;
                }

                if (mDeviceTable.NumberOfDrives > 0 && mDeviceTable.HmiExists &&
                    IsDesignSelected(workstepId, WorkstepId.DriveFirmware))
                {
                    fileSelector = AddFileSelector(WorkstepId.DriveFirmware, x);
                    x += fileSelector.Height + yDistance;
                }

                // The drive parameter row also needs a child workstep with id 4 below the given
                // workstep.
                Workstep fwd = workstep.SearchWorkstep(4);
                bool wsForParameterFileExists = (fwd != null);

                // Shown only when at least one drive is outside bootload mode: 2 drives with 1 in
                // bootload mode show it, and 2 with 2 hide it.
                if (((mDeviceTable.NumberOfDrives > 0) && (mDeviceTable.NumberOfDrives > mDeviceTable.NumberOfDrivesInBootloadMode))
                    && wsForParameterFileExists &&
                    IsDesignSelected(workstepId, WorkstepId.DriveParameter))
                {
                    fileSelector = AddFileSelector(WorkstepId.DriveParameter, x);
                    x += fileSelector.Height + yDistance;
                }

                if (mDeviceTable.NumberOfDrives > 0 && IsDesignSelected(workstepId, WorkstepId.Drives))
                {
                    x += yDistanceBorder;
                }

                if (mDeviceTable.NumberOfFieldbusses > 0 &&
                    IsDesignSelected(workstepId, WorkstepId.Fieldbusses))
                {
                    AddLabel(lblFieldbusses, x);
                    x += lblFieldbusses.Height + yDistance;
                }

                // The fieldbus type buttons appear only when some fieldbus is in bootload mode.
                if (mDeviceTable.NumberOfFieldbusses > 0 && (mDeviceTable.NumberOfFieldbussesInBootloadMode != 0) &&
                    IsDesignSelected(workstepId, WorkstepId.FieldbusParameter))
                {
                    AddFieldbusSelection(x);
                    x += panelFieldbusType.Height + yDistance;
                }

                if (mDeviceTable.NumberOfFieldbusses > 0 &&
                    IsDesignSelected(workstepId, WorkstepId.FieldbusFirmware))
                {
                    fileSelector = AddFileSelector(WorkstepId.FieldbusFirmware, x);
                    x += fileSelector.Height + yDistance;
                }

                // The fieldbus parameter row needs a child workstep with id 1 below the given
                // workstep.
                Workstep fwf = workstep.SearchWorkstep(1);
                bool wsForParameterFileFieldbusExists = (fwf != null);

                // Same rule as for drives: the row is shown only when there are more fieldbusses
                // than fieldbusses in bootload mode.
                if (((mDeviceTable.NumberOfFieldbusses > 0) && (mDeviceTable.NumberOfFieldbusses > mDeviceTable.NumberOfFieldbussesInBootloadMode))
                    && wsForParameterFileFieldbusExists &&
                    IsDesignSelected(workstepId, WorkstepId.FieldbusParameter))
                {
                    fileSelector = AddFileSelector(WorkstepId.FieldbusParameter, x);
                    x += fileSelector.Height + yDistance;
                }

                // Insourcing devices also show the MHX and binary header rows that
                // InitializeControls created for them.
                if (mIsPumpDriveInsourcing)
                {
                    x = DesignInfoControls(workstepId, x, yDistance);
                }

                // Outside HMI boot mode, the file controls follow the dongle right for PumpDrive
                // file selection; in boot mode the locks set above stay.
                bool fileSelectionAllowed = mKernel.DongleUserRights.FirmwareFileSelection(DeviceFamily.PumpDrive);
                EnableFileControls(fileSelectionAllowed);
            }


            // The distance label marks the final y so that scrolling reaches the end of the
            // layout.
            Controls.Add(CreateDistanceLabel(x));

            ResumeLayout(false);
            AutoScroll = true;
        }

        /// <summary>
        /// Puts the caption at x 23, 8 pixels lower so it sits centered beside the 40-high panel.
        /// The panel goes at x 175 (23 + 152), with its buttons at x 8 and 104 inside it.
        /// </summary>
        private void AddFieldbusSelection(int posY)
        {
            int posX = 16 + 7;

            lblFieldbusType.Location = new Point(posX, posY + 8);
            Controls.Add(lblFieldbusType);

            posX += 130 + 10 + 4 + 8;
            panelFieldbusType.Location = new Point(posX, posY);
            rbLON.Location = new Point(0 + 8, 8);
            panelFieldbusType.Controls.Add(rbLON);
            rbProfibus.Location = new Point(104, 8);
            panelFieldbusType.Controls.Add(rbProfibus);
            Controls.Add(panelFieldbusType);
        }

        /// <summary>
        /// Same geometry as AddFieldbusSelection, so both type rows line up when shown together.
        /// </summary>
        private void AddHMITypeSelection(int posY)
        {
            int posX = 16 + 7;

            lblHMIType.Location = new Point(posX, posY + 8);
            Controls.Add(lblHMIType);

            posX += 130 + 10 + 4 + 8;
            panelHMIType.Location = new Point(posX, posY);
            rbBasic.Location = new Point(0 + 8, 8);
            panelHMIType.Controls.Add(rbBasic);
            rbAdvanced.Location = new Point(104, 8);
            panelHMIType.Controls.Add(rbAdvanced);
            Controls.Add(panelHMIType);
        }

        /// <summary>
        /// LevelControl layout. Controls are placed only when the System flag is selected: options,
        /// headline, the zip selector for existing types, the HMI header with an optional device
        /// type row, HMI firmware and parameter selectors, info rows, then a header and selectors
        /// for each device type.
        /// </summary>
        private void DesignControlForPumpControl(WorkstepId workstepId)
        {
            int x = X_POS;
            int yDistance = 5;

            AutoScroll = false;
            SuspendLayout();
            Controls.Clear();

            FirmwareFileSelector fileSelector = null;

            if (IsDesignSelected(workstepId, WorkstepId.System))
            {
                if ((!mDeviceTable.CheckIsDeviceInBootmode()) && (mIsKeepParameterValuesOptionActivated))
                {
                    x = AddOptionControls(x, yDistance);
                }

                AddLabel(mHeadline, x);
                mHeadline.Location = new Point(8, mHeadline.Location.Y);
                x += mHeadline.Height + yDistance;

                // A new device type has no zip selector, so its file rows start right below the
                // headline.
                if (!mIsNewDeviceType)
                {
                    AddFirmwareZipfileSelector(x);
                    x += mFirmwareZipfileSelector.Height + yDistance;
                }

                if (IsDesignSelected(workstepId, WorkstepId.HMI))
                {
                    AddLabel(lblLevelControl, x);
                    // The text is set after the label is added, using the type name for the
                    // selected zip.
                    lblLevelControl.Text = GetStandardHmiLabelText();
                    x += lblLevelControl.Height + yDistance;

                    // The HMI/drive row appears only for convertable devices, whose firmware
                    // workstep can switch mode.
                    if (mDeviceIsConvertable)
                    {
                        AddDeviceTypeSelection(x);
                        x += lblDeviceType.Height + yDistance;
                    }

                }
                if (IsDesignSelected(workstepId, WorkstepId.HMIFirmware))
                {
                    fileSelector = AddFileSelector(WorkstepId.HMIFirmware, x);
                    x += fileSelector.Height + yDistance;
                }
                if (IsDesignSelected(workstepId, WorkstepId.HMIParameter))
                {
                    fileSelector = AddFileSelector(WorkstepId.HMIParameter, x);
                    x += fileSelector.Height + yDistance;
                }
                if (IsDesignSelected(workstepId, WorkstepId.HMI))
                {
                    x = DesignInfoControls(workstepId, x, yDistance);
                }

                if (mDeviceTable.NumberOfDeviceUnits > 0)
                {
                    // workstepIdList and devTypeCodeList stop units of the same type from adding a
                    // header or a selector twice, so two units with code 5 produce one header and
                    // one firmware/parameter pair.
                    List<WorkstepId> workstepIdList = new List<WorkstepId>();
                    List<int> devTypeCodeList = new List<int>();

                    foreach (DeviceTableEntryUnit deviceUnit in mDeviceTable.DeviceUnits)
                    {
                        // Each device type code maps to its own firmware and parameter workstep
                        // ids through the workflow.
                        WorkstepId workstepIdFirmware = mFirmwareWorklow.GetWorkstepId(deviceUnit.DeviceTypeCode, FirmwareWorkstepType.Firmware);
                        WorkstepId workstepIdParameter = mFirmwareWorklow.GetWorkstepId(deviceUnit.DeviceTypeCode, FirmwareWorkstepType.Parameter);

                        // The header appears when either the firmware or the parameter id of that
                        // type is selected.
                        if (IsDesignSelected(workstepId, workstepIdFirmware) ||
                            IsDesignSelected(workstepId, workstepIdParameter))
                        {
                            if (!devTypeCodeList.Contains(deviceUnit.DeviceTypeCode))
                            {
                                Label headerLabel = GetHeaderLabelForDeviceType(deviceUnit.DeviceTypeCode);
                                AddLabel(headerLabel, x);
                                x += headerLabel.Height + yDistance;
                                devTypeCodeList.Add(deviceUnit.DeviceTypeCode);
                            }
                        }

                        if (IsDesignSelected(workstepId, workstepIdFirmware) && !workstepIdList.Contains(workstepIdFirmware))
                        {
                            fileSelector = AddFileSelector(workstepIdFirmware, x);
                            x += fileSelector.Height + yDistance;
                            workstepIdList.Add(workstepIdFirmware);
                        }

                        if (IsDesignSelected(workstepId, workstepIdParameter) && !workstepIdList.Contains(workstepIdParameter))
                        {
                            fileSelector = AddFileSelector(workstepIdParameter, x);
                            x += fileSelector.Height + yDistance;
                            workstepIdList.Add(workstepIdParameter);
                        }
                    }
                }
            }

            // compensate Labels for binary version
            x += lblBinVariantCode.Height + yDistance;

            // The distance label is placed after the extra row, below every info label.
            Controls.Add(CreateDistanceLabel(x));

            ResumeLayout(false);
            AutoScroll = true;

            // Always enables. EnableFileControlsPumpControl then applies the dongle rights and the
            // HMI/drive mode to the individual controls.
            EnableFileControls(true);
        }

        /// <summary>
        /// Uses the loader's name for the HMI entry's type code, so a name N gives "Files - N".
        /// Without a name, the label keeps its present text: the " Files - HMI" it was created
        /// with, or a name set by an earlier call.
        /// </summary>
        private string GetStandardHmiLabelText()
        {
            string lcType = mDeviceConfigLoader.LoadTypeName(mDeviceTable.HmiEntry.DeviceTypeCode);
            if (string.IsNullOrEmpty(lcType))
            {
                return lblLevelControl.Text;
            }

            return "Files - " + lcType;
        }

        /// <summary>
        /// Reuses the cached header for the code or creates a new one, and rewrites the text either
        /// way. A code 7 without a loaded name gives "Files - DeviceType 7".
        /// </summary>
        private Label GetHeaderLabelForDeviceType(int deviceTypeCode)
        {
            Label headerLabel = null;

            if (mHeaderLabelsDeviceTypes.ContainsKey(deviceTypeCode))
            {
                headerLabel = mHeaderLabelsDeviceTypes[deviceTypeCode];
            }
            else
            {
                headerLabel = CreateLabel("");
            }

            string deviceType = mDeviceConfigLoader.LoadTypeName(deviceTypeCode);

            headerLabel.Text = "Files - ";
            headerLabel.Text += string.IsNullOrEmpty(deviceType) ? "DeviceType " + deviceTypeCode.ToString() : deviceType;

            return headerLabel;
        }

        /// <summary>
        /// Places the options headline at x 8 with the checkbox below it, and returns the next free
        /// y. The checkbox row advances by the headline height, 24 plus the gap.
        /// </summary>
        private int AddOptionControls(int y, int distY)
        {
            AddLabel(mHeadlineOptions, y);
            mHeadlineOptions.Location = new Point(8, mHeadlineOptions.Location.Y);
            y += mHeadlineOptions.Height + distY;

            if (mCheckboxKeepParameterValues != null)
            {
                AddCheckboxKeepParameterValues(y);
                y += mHeadlineOptions.Height + distY;
            }
            return y;
        }

        /// <summary>
        /// Adds two MHX rows when HMI firmware is selected and four binary header rows when HMI
        /// parameter is selected. Each row puts a caption and a value at the same y, and the method
        /// returns the y below the last row.
        /// </summary>
        private int DesignInfoControls(WorkstepId workstepId, int y, int distY)
        {
            if (IsDesignSelected(workstepId, WorkstepId.HMIFirmware))
            {
                AddInfoLabel(lblMhxVersion, y);
                AddInfoLabelData(lblMhxVersionData, y);
                y += lblMhxVersion.Height + distY;

                AddInfoLabel(lblMhxComment, y);
                AddInfoLabelData(lblMhxCommentData, y);
                y += lblMhxComment.Height + distY;
            }

            if (IsDesignSelected(workstepId, WorkstepId.HMIParameter))
            {
                AddInfoLabel(lblBinDDFVersion, y);
                AddInfoLabelData(lblBinDDFVersionData, y);
                y += lblBinDDFVersion.Height + distY;

                AddInfoLabel(lblBinVersion, y);
                AddInfoLabelData(lblBinVersionData, y);
                y += lblBinVersion.Height + distY;

                AddInfoLabel(lblBinDeviceID, y);
                AddInfoLabelData(lblBinDeviceIDData, y);
                y += lblBinDeviceID.Height + distY;

                AddInfoLabel(lblBinVariantCode, y);
                AddInfoLabelData(lblBinVariantCodeData, y);
                y += lblBinVariantCodeData.Height + distY;
            }

            return y;
        }

        /// <summary>
        /// LevelControl uses its own enable rules, and every other family uses the PumpDrive ones.
        /// </summary>
        public void EnableFileControls(bool onOff)
        {
            if (mDeviceFamily == DeviceFamily.LevelControl)
            {
                EnableFileControlsPumpControl(onOff);
            }
            else
            {
                EnableFileControlsPumpDrive(onOff);
            }
        }

        /// <summary>
        /// Locks or unlocks every selector and toggles the HMI type buttons and the zip selector.
        /// The fieldbus type controls change only when fieldbus entries exist and at least one
        /// fieldbus is in bootload mode.
        /// </summary>
        public void EnableFileControlsPumpDrive(bool onOff)
        {
            foreach (FirmwareFileSelector fileSelector in mMappingFileSelectors.Values)
            {
                fileSelector.LockControl = !onOff;
            }
            if (lblHMIType != null)
            {
                lblHMIType.Enabled = onOff;
            }
            if (rbBasic != null)
            {
                rbBasic.Enabled = onOff;
            }
            if (rbAdvanced != null)
            {
                rbAdvanced.Enabled = onOff;
            }
            if (mFirmwareZipfileSelector != null)
            {
                mFirmwareZipfileSelector.Enabled = onOff;
            }
            if ((mDeviceTable.FieldbusEntries.Length != 0) && (mDeviceTable.NumberOfFieldbussesInBootloadMode > 0))
            {
                if (lblFieldbusType != null)
                {
                    lblFieldbusType.Enabled = onOff;
                }
                if (panelFieldbusType != null)
                {
                    panelFieldbusType.Enabled = onOff;
                }
            }
        }

        /// <summary>
        /// When enabling, the zip selector is always enabled, while the device type caption needs
        /// the file selection right and the radio buttons additionally need a convertable device.
        /// Selectors unlock with either the file selection right or developer level. In HMI mode,
        /// the selector under 64 stays locked. Disabling locks everything.
        /// </summary>
        public void EnableFileControlsPumpControl(bool onOff)
        {
            if (onOff)
            {
                bool enabled = mKernel.DongleUserRights.FirmwareFileSelection(DeviceFamily.LevelControl);

                if (mFirmwareZipfileSelector != null)
                {
                    mFirmwareZipfileSelector.Enabled = true;
                }
                lblDeviceType.Enabled = enabled;
                if (rbHMI != null)
                {
                    rbHMI.Enabled = enabled && mDeviceIsConvertable;
                }
                if (rbDrive != null)
                {
                    rbDrive.Enabled = enabled && mDeviceIsConvertable;
                }

                bool enabledAsDeveloper = mKernel.DongleUserRights.DeveloperLevel(DeviceFamily.LevelControl);
                if (mMappingFileSelectors.ContainsKey(128))
                {
                    FirmwareFileSelector hmiFileSelector = (FirmwareFileSelector)mMappingFileSelectors[128];
                    // The | operator on bools evaluates both sides, and the selector stays locked
                    // only when the user has neither right.
                    hmiFileSelector.LockControl = !(enabledAsDeveloper | enabled);

                    if (mMappingFileSelectors.ContainsKey(64))
                    {
                        FirmwareFileSelector parameterFileSelector = (FirmwareFileSelector)mMappingFileSelectors[64];
                        if (((WorkstepFirmware)hmiFileSelector.Worksteps[0]).IsHmi)
                        {
                            parameterFileSelector.LockControl = true;
                        }
                        else
                        {
                            parameterFileSelector.LockControl = !(enabledAsDeveloper | enabled);
                        }
                    }
                }

                // Firmware and parameter selectors of every device type follow the same
                // either-right rule as the HMI selector.
                if (mDeviceTable.NumberOfDeviceUnits > 0)
                {
                    foreach (DeviceTableEntryUnit deviceUnit in mDeviceTable.DeviceUnits)
                    {
                        WorkstepId workstepIdFirmware = mFirmwareWorklow.GetWorkstepId(deviceUnit.DeviceTypeCode, FirmwareWorkstepType.Firmware);
                        if (mMappingFileSelectors.ContainsKey((int)workstepIdFirmware))
                        {
                            ((FirmwareFileSelector)mMappingFileSelectors[(int)workstepIdFirmware]).LockControl = !(enabledAsDeveloper | enabled);
                        }

                        WorkstepId workstepIdParameter = mFirmwareWorklow.GetWorkstepId(deviceUnit.DeviceTypeCode, FirmwareWorkstepType.Parameter);
                        if (mMappingFileSelectors.ContainsKey((int)workstepIdParameter))
                        {
                            ((FirmwareFileSelector)mMappingFileSelectors[(int)workstepIdParameter]).LockControl = !(enabledAsDeveloper | enabled);
                        }
                    }
                }
            }
            else
            {
                if (mFirmwareZipfileSelector != null)
                {
                    mFirmwareZipfileSelector.Enabled = false;
                }
                if (lblDeviceType != null)
                {
                    lblDeviceType.Enabled = false;
                }
                if (rbHMI != null)
                {
                    rbHMI.Enabled = false;
                }
                if (rbDrive != null)
                {
                    rbDrive.Enabled = false;
                }

                foreach (FirmwareFileSelector fileSelector in mMappingFileSelectors.Values)
                {
                    fileSelector.LockControl = true;
                }
            }
        }

        /// <summary>
        /// Firmware worksteps get "Firmware Files:". Binary worksteps get the help, unit or
        /// parameter text depending on their id, and any other type gets an empty description.
        /// GetFileSelectorName branches the same way for the caption.
        /// </summary>
        private string GetFilterDescription(WorkstepUpdateWithFile workstep)
        {
            if (workstep is WorkstepFirmware)
            {
                return "Firmware Files:";
            }
            else
            {
                WorkstepBinary wsBin = workstep as WorkstepBinary;
                if (wsBin != null)
                {
                    if (wsBin.WorkstepID == (int)WorkstepId.HMIHelp)
                    {
                        return "Help Files:";
                    }
                    else if (wsBin.WorkstepID == (int)WorkstepId.HMIUnit)
                    {
                        return "Unit Files:";
                    }
                    else
                    {
                        return "Parameter Files:";
                    }
                }
            }
            return "";
        }

        private string GetFileSelectorName(WorkstepUpdateWithFile workstep)
        {
            if (workstep is WorkstepFirmware)
            {
                return "Firmware:";
            }
            else
            {
                WorkstepBinary wsBin = workstep as WorkstepBinary;
                if (wsBin != null)
                {
                    if (wsBin.WorkstepID == (int)WorkstepId.HMIHelp)
                    {
                        return "Help:";
                    }
                    else if (wsBin.WorkstepID == (int)WorkstepId.HMIUnit)
                    {
                        return "Unit:";
                    }
                    else
                    {
                        return "Parameter:";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Designer-style setup: it only names the control and applies the "$this" resources
        /// through the localization manager built from mLocalization. This is why the constructor
        /// stores the manager before calling it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareConfigurationFiles));
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            Ixmetia.Common.Localization.LocalizationManagerResourceManager localizationManagerResourceManager = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(FirmwareConfigurationFiles));
            this.SuspendLayout();

            this.Name = "FirmwareConfigurationFiles";
            localizationManagerResourceManager.ApplyResources(this, "$this");

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Bitwise test of two flag values that is true when they share a bit: 6 &amp; 4 = 4 gives
        /// true, and 6 &amp; 1 = 0 gives false.
        /// </summary>
        protected bool IsDesignSelected(WorkstepId designSelected, WorkstepId designToCompare)
        {
            return ((((int)designSelected) & ((int)designToCompare)) > 0);
        }

        /// <summary>
        /// Copies nothing and checks for subscribers, so a page without a host handler silently
        /// drops the message.
        /// </summary>
        protected void OnInformation(string msg)
        {
            if (InformationEvent != null)
            {
                InformationEvent.Invoke(msg);
            }
        }

        /// <summary>
        /// Runs on every zip selection. Workstep activity events are detached while the worksteps
        /// change, so the checkbox is not recalculated for each step; they are re-attached in
        /// finally, even after an error. The clone goes to the description file lookup and to the
        /// selectors, while the original keeps the unzip events and drives the file lookup. Errors
        /// are logged and reported through InformationEvent.
        /// </summary>
        protected void OnFirmwareZipfileSelected(FirmwareZipfile selectedZipfile)
        {
            try
            {
                CreateDeviceConfigLoader(selectedZipfile.Version);
                mUserSelectedDDFFile = String.Empty;
                FirmwareControl.UnregisterWorkstepActivityChangedEvents(mFirmwareWorklow, WorkstepActivityChangedEventhandler);

                // The handlers of the previous zip are removed first, so only the current zip
                // calls OnUnzipStarted and OnUnzipFinished.
                if (mCurrentZipfile != null)
                {
                    mCurrentZipfile.UnzipStarted -= OnUnzipStarted;
                    mCurrentZipfile.UnzipFinished -= OnUnzipFinished;
                }

                mCurrentZipfile = selectedZipfile;
                mCurrentZipfile.UnzipStarted += OnUnzipStarted;
                mCurrentZipfile.UnzipFinished += OnUnzipFinished;
                FirmwareZipfile tmpFimwareZipfile = selectedZipfile.Clone();

                // Reel devices have no DTM file settings, so no description file is searched for
                // them.
                if (!mIsPumpDriveReel)
                {
                    SetDeviceDescriptionFileForBinaryWorksteps(tmpFimwareZipfile);
                }

                // Every file workstep receives the zip version before the files are resolved.
                UpdateFirmwareVersionOfWorksteps((FirmwareWorkstep)mFirmwareWorklow.RootWorkstep, selectedZipfile.Version);
                GetFirmwarefiles(selectedZipfile);

                UpdateFilterExtensionsOfWorkstepsAndFirmwareFileSelectors();
                UpdateLabelsOfWorksteps();
                // The drive selectors are restricted when no firmware files matched the motor
                // parameters.
                UpdateZipfileOfZipfileSelectors(tmpFimwareZipfile, (mFirmwareFilesMatchesFirmwareMotorParameter != null));
                // Recalculated once at the end, while activity events are still detached.
                UpdateOptionKeepParameterValues();
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error("An unknown exception occurred in Firmware Dialog!", ex);
                OnInformation(ex.Message);
            }
            finally
            {
                FirmwareControl.RegisterWorkstepActivityChangedEvents(mFirmwareWorklow, WorkstepActivityChangedEventhandler);
            }
        }

        /// <summary>
        /// Stores the description file found in the zip, or null, and sets it on every binary
        /// workstep of every selector.
        /// </summary>
        private void SetDeviceDescriptionFileForBinaryWorksteps(FirmwareZipfile selectedZipfile)
        {
            mDeviceDecriptionFile = GetDeviceDescriptionfile(selectedZipfile);

            foreach (int workstepId in mMappingFileSelectors.Keys)
            {
                foreach (WorkstepUpdateWithFile ws in ((FirmwareFileSelector)mMappingFileSelectors[workstepId]).Worksteps)
                {
                    WorkstepBinary workstepbin = ws as WorkstepBinary;
                    if (workstepbin != null)
                    {
                        workstepbin.DeviceDescriptionFile = mDeviceDecriptionFile;
                    }
                }
            }
        }

        /// <summary>
        /// Public static helper that sets FirmwareVersion on every update workstep below the root
        /// that takes a file; other update worksteps are skipped.
        /// </summary>
        public static void UpdateFirmwareVersionOfWorksteps(FirmwareWorkstep rootWorkstep, string firmwareVersion)
        {
            foreach (WorkstepUpdate workstep in FirmwareControl.GetAllChildUpdateWorksteps(rootWorkstep))
            {
                WorkstepUpdateWithFile wsFirmware = workstep as WorkstepUpdateWithFile;
                if (wsFirmware != null)
                {
                    wsFirmware.FirmwareVersion = firmwareVersion;
                }
            }
        }

        /// <summary>
        /// For each file workstep, asks the loader for the mhx file (firmware) or the bin file of
        /// its device type code and uses that file's extension as the filter. The workstep and its
        /// selector get the same filter; the selector is changed only when one is registered under
        /// the workstep's id.
        /// </summary>
        private void UpdateFilterExtensionsOfWorkstepsAndFirmwareFileSelectors()
        {
            foreach (WorkstepUpdate updateWs in FirmwareControl.GetAllChildUpdateWorksteps((FirmwareWorkstep)mFirmwareWorklow.RootWorkstep))
            {
                WorkstepUpdateWithFile wsUpdateWithFile = updateWs as WorkstepUpdateWithFile;
                if (wsUpdateWithFile != null)
                {
                    bool isFirmwareWorkstep = wsUpdateWithFile is WorkstepFirmware;
                    string filterExtension = GetFilterExtension(isFirmwareWorkstep, wsUpdateWithFile.DeviceTypeCode);

                    if (!String.IsNullOrEmpty(filterExtension))
                    {
                        wsUpdateWithFile.FilterExtension = filterExtension;

                        if (mMappingFileSelectors.ContainsKey(wsUpdateWithFile.WorkstepID))
                        {
                            ((FirmwareFileSelector)mMappingFileSelectors[wsUpdateWithFile.WorkstepID]).Filter = filterExtension;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A file ending in .bin gives "*.bin". When the loader returns no file, the result is
        /// empty and the caller keeps the old filter.
        /// </summary>
        private string GetFilterExtension(bool isWorkstepForFirmware, int deviceTypeCode)
        {
            FileInfo fileInfo = null;

            if (isWorkstepForFirmware)
            {
                fileInfo = mDeviceConfigLoader.LoadMhxFile(null, deviceTypeCode);
            }
            else
            {
                fileInfo = mDeviceConfigLoader.LoadBinFile(null, deviceTypeCode);
            }

            if (fileInfo != null)
            {

                return "*" + fileInfo.Extension;
            }
            return "";
        }

        private void UpdateLabelsOfWorksteps()
        {
            foreach (WorkstepUpdate updateWs in FirmwareControl.GetAllChildUpdateWorksteps((FirmwareWorkstep)mFirmwareWorklow.RootWorkstep))
            {
                WorkstepUpdateWithFile wsUpdateWithFile = updateWs as WorkstepUpdateWithFile;
                if (wsUpdateWithFile != null)
                {
                    // Walks every ancestor up to the top. Each FirmwareWorkstep ancestor other
                    // than the root gets the type name plus its index, so name N with index 2
                    // gives "N 2". Without a type name, the labels stay as they are.
                    Workstep parentWs = (FirmwareWorkstep)wsUpdateWithFile.Parent;

                    while (parentWs != null)
                    {
                        if ((parentWs != mFirmwareWorklow.RootWorkstep) &&
                            (parentWs is FirmwareWorkstep))
                        {
                            string lcType = mDeviceConfigLoader.LoadTypeName(wsUpdateWithFile.DeviceTypeCode);
                            if (!string.IsNullOrEmpty(lcType))
                            {
                                parentWs.Label = lcType;
                                if (((FirmwareWorkstep)parentWs).WorkstepIndex != null)
                                {
                                    parentWs.Label += " " + ((FirmwareWorkstep)parentWs).WorkstepIndex.Value.ToString();
                                }
                            }
                        }
                        parentWs = parentWs.Parent;
                    }
                }
            }
        }

        /// <summary>
        /// Any change of workstep activity re-evaluates the checkbox.
        /// </summary>
        private void WorkstepActivityChangedEventhandler(Workstep wsCurrent)
        {
            UpdateOptionKeepParameterValues();
        }

        /// <summary>
        /// The checkbox is checked only when some file workstep is active and keeping values is
        /// possible, and enabled whenever keeping is possible. With all steps inactive it ends up
        /// unchecked and disabled; with every step active it ends up checked and enabled.
        /// </summary>
        private void UpdateOptionKeepParameterValues()
        {
            if ((mIsKeepParameterValuesOptionActivated) && (mCheckboxKeepParameterValues != null))
            {
                bool noWorkstepActivated;
                bool canKeepParameterValues = CanKeepParameterValues(out noWorkstepActivated);

                if (mCheckboxKeepParameterValues != null)
                {
                    mCheckboxKeepParameterValues.Checked = (!noWorkstepActivated) & (canKeepParameterValues);
                    mCheckboxKeepParameterValues.Enabled = canKeepParameterValues;
                }
            }
        }

        /// <summary>
        /// If every file workstep is inactive, this returns false and sets noWorkstepActivated.
        /// This also happens for an empty list, because TrueForAll is true on an empty list. If all
        /// are active, it returns true. In a mix, it returns true only when every inactive step is
        /// already up to date.
        /// </summary>
        private bool CanKeepParameterValues(out bool noWorkstepActivated)
        {
            noWorkstepActivated = false;

            // Only worksteps that take a file count; other update worksteps are ignored.
            List<WorkstepUpdate> wsList = FirmwareControl.GetAllChildUpdateWorksteps((FirmwareWorkstep)mFirmwareWorklow.RootWorkstep).FindAll(ws => (ws is WorkstepUpdateWithFile));

            if (wsList.TrueForAll(ws => (!ws.Active)))
            {
                noWorkstepActivated = true;
                return false;
            }
            else if (wsList.TrueForAll(ws => ws.Active))
            {
                return true;
            }
            else
            {
                return (wsList.FindAll(ws => (!ws.Active) && (
                                    ((WorkstepUpdateWithFile)ws).UpToDateState != UpToDateState.FileIsUpToDate)).Count == 0);
            }
        }

        /// <summary>
        /// Public static helper: determines the header format from the description file, logs any
        /// reading error to the given logger, and builds the ParameterfileInfo from the parameter
        /// file with that format.
        /// </summary>
        public static ParameterfileInfo GetParameterFileInfo(string parameterFilename, string deviceDescriptionFilename, KitLogger logger)
        {
            bool readingFailed;
            string errorMessage;
            bool isOldFileHeaderFormat = IsOldFileHeaderFormat(deviceDescriptionFilename, out readingFailed, out errorMessage);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                logger.Error("Error occurred while trying to show file header information of selected bin file!");
                logger.Error(errorMessage);
            }

            return new ParameterfileInfo(parameterFilename, isOldFileHeaderFormat);
        }

        /// <summary>
        /// Fills the four binary header labels. An old header format shows "?" for the DDF version.
        /// The device id is shown as hex padded to eight digits, so 0x1A2B gives "00001A2B". An
        /// invalid file shows "?" in all four.
        /// </summary>
        private void SetBinInfo(string parameterFilename, string deviceDescriptionFilename)
        {
            ParameterfileInfo parameterfileInfo = GetParameterFileInfo(parameterFilename, deviceDescriptionFilename, mBO.Kernel.ErrorLogger);

            if (parameterfileInfo.Valid)
            {
                if (parameterfileInfo.IsOldFileHeaderFormat)
                {
                    lblBinDDFVersionData.Text = "?";
                }
                else
                {
                    lblBinDDFVersionData.Text = parameterfileInfo.DDFVersion.ToString();
                }
                lblBinVersionData.Text = parameterfileInfo.Version;
                lblBinDeviceIDData.Text = parameterfileInfo.DeviceID.ToString("X2").PadLeft(8, '0');
                lblBinVariantCodeData.Text = parameterfileInfo.VariantCode;
            }
            else
            {
                lblBinDDFVersionData.Text = lblBinVersionData.Text = lblBinDeviceIDData.Text = lblBinVariantCodeData.Text = "?";
            }
        }

        /// <summary>
        /// Reads the ddfVersion attribute of menustructure/version, and the old format means a
        /// value below 21: "20" gives true and "21" gives false. A missing file, an empty attribute
        /// or any exception, non-numeric values included, also gives true. Only the exception path
        /// sets readingFailed and errorMessage.
        /// </summary>
        public static bool IsOldFileHeaderFormat(string deviceDescriptionFilename, out bool readingFailed, out string errorMessage)
        {
            readingFailed = false;
            errorMessage = "";

            try
            {
                if (File.Exists(deviceDescriptionFilename))
                {
                    string version = XMLParameterLoader.GetXMLAttributeValue(
                        new FileInfo(deviceDescriptionFilename),
                        "menustructure/version",
                        "ddfVersion");

                    if (version.Length > 0)
                    {
                        return Convert.ToInt32(version) < 21;
                    }
                }
            }
            catch (Exception e)
            {
                readingFailed = true;
                errorMessage = e.ToString();
            }

            return true;
        }

        /// <summary>
        /// The PumpDrive family uses the firmware description lookup, and every other family the
        /// LevelControl lookup, whereas DesignControl and EnableFileControls branch on
        /// LevelControl.
        /// </summary>
        private void GetFirmwarefiles(FirmwareZipfile selectedZipfile)
        {
            if (mDeviceFamily == DeviceFamily.PumpDrive)
            {
                GetFirmwarefilesPumpDrive(selectedZipfile);
            }
            else
            {
                GetFirmwarefilesPumpControl(selectedZipfile);
            }
        }

        /// <summary>
        /// In HMI mode, only convertable devices unzip the HMI firmware file named in the DTM
        /// settings; a missing file clears the file name and raises an error. In drive mode, files
        /// for the HMI and for each device type are collected by workstep id, unzipped in one call
        /// and assigned. Errors are logged and reported.
        /// </summary>
        private void GetFirmwarefilesPumpControl(FirmwareZipfile firmwareZipfile)
        {
            try
            {
                if (((WorkstepFirmware)((FirmwareFileSelector)mMappingFileSelectors[128]).Worksteps[0]).IsHmi)
                {
                    
                    if (mDeviceIsConvertable)
                    {
                        string[] filesToUnzip = { mDtmFileSettings.HMIFirmwareFile.Name };

                        if (firmwareZipfile.ContainsFiles(filesToUnzip))
                        {
                            FileInfo[] unzippedFiles = firmwareZipfile.GetFiles(filesToUnzip);

                            SetFilename(WorkstepId.HMIFirmware, unzippedFiles[0].FullName);
                        }
                        else
                        {
                            SetFilename(WorkstepId.HMIFirmware, "");

                            throw new Exception(String.Format("Default firmware file '{0}' is missing in Zip-file '{1}'!",
                                filesToUnzip[0], firmwareZipfile.Zipfile.FullName));

                        }
                    }

                }
                else
                {
                    // Dictionary.Add throws on a repeated id, which is why each device type code
                    // is processed only once.
                    Dictionary<int, System.IO.FileInfo> wsIds2Files = new Dictionary<int, System.IO.FileInfo>();

                    wsIds2Files.Add((int)WorkstepId.HMIFirmware, GetFirmwareFileHmiPumpControlToUnzip(firmwareZipfile));
                    wsIds2Files.Add((int)WorkstepId.HMIParameter, GetBinFileHmiPumpControlToUnzip(firmwareZipfile));

                    if (mDeviceTable.NumberOfDeviceUnits > 0)
                    {
                        List<int> devTypeCodeList = new List<int>();

                        foreach (DeviceTableEntryUnit deviceUnit in mDeviceTable.DeviceUnits)
                        {
                            if (!devTypeCodeList.Contains(deviceUnit.DeviceTypeCode))
                            {
                                FileInfo firmareFileToAdd = mDeviceConfigLoader.LoadMhxFile(firmwareZipfile, deviceUnit.DeviceTypeCode);

                                WorkstepId workstepId = mFirmwareWorklow.GetWorkstepId(deviceUnit.DeviceTypeCode, FirmwareWorkstepType.Firmware);
                                wsIds2Files.Add((int)workstepId, firmareFileToAdd);

                                FileInfo parameterFileToAdd = mDeviceConfigLoader.LoadBinFile(firmwareZipfile, deviceUnit.DeviceTypeCode);

                                workstepId = mFirmwareWorklow.GetWorkstepId(deviceUnit.DeviceTypeCode, FirmwareWorkstepType.Parameter);
                                wsIds2Files.Add((int)workstepId, parameterFileToAdd);

                                devTypeCodeList.Add(deviceUnit.DeviceTypeCode);
                            }
                        }
                    }

                    if (wsIds2Files.Count > 0)
                    {
                        // Null entries are left out of the unzip request, but they are still
                        // assigned below as empty names.
                        string[] filesToUnzip = GetFilenamesToUnzipForPumpControl(new List<FileInfo>(wsIds2Files.Values));
                        firmwareZipfile.GetFiles(filesToUnzip.ToArray());

                        foreach (int wsId in wsIds2Files.Keys)
                        {
                            FileInfo file = wsIds2Files[wsId];
                            string fullName = (file == null) ? "" : file.FullName;
                            SetFilename((WorkstepId)wsId, fullName);
                        }
                    }
                }

                
            }
            catch (Exception ex)
            {
                mBO.Kernel.ErrorLogger.Error("Error occurred while trying to get / unzip firmware files!", ex);
                OnInformation(ex.Message);
            }
        }

        private string[] GetFilenamesToUnzipForPumpControl(List<FileInfo> files)
        {
            List<string> filenames = new List<string>();

            foreach (FileInfo file in files)
            {
                if (file != null)
                {
                    filenames.Add(file.Name);
                }
            }
            return filenames.ToArray();
        }

        /// <summary>
        /// Fallback order: the loader's bin file if it is in the zip; then
        /// "&lt;VariantCode&gt;.bin" in the unpacked directory (variant "V1" gives "V1.bin"); then
        /// the DTM bin file; then its alias for convertable devices; otherwise null.
        /// </summary>
        private FileInfo GetBinFileHmiPumpControlToUnzip(FirmwareZipfile firmwareZipfile)
        {
            FileInfo fileToUnzip;

            fileToUnzip = mDeviceConfigLoader.LoadBinFile(firmwareZipfile, mDeviceTable.HmiEntry.DeviceTypeCode);
            if ((fileToUnzip != null) && (firmwareZipfile.ContainsFile(fileToUnzip.Name)))
            {
                return fileToUnzip;
            }

            String variantFileName = mDeviceTable.HmiEntry.VariantCode + ".bin";
            if (mDeviceTable.HmiEntry.VariantCode.Length > 0 && firmwareZipfile.ContainsFile(variantFileName))
            {
                return new System.IO.FileInfo(System.IO.Path.Combine(mDtmFileSettings.UnpackedFirmwareDirectory.FullName, variantFileName));
            }

            if (firmwareZipfile.ContainsFile(mDtmFileSettings.BinFile.Name))
            {
                return mDtmFileSettings.BinFile;
            }

            if (mDeviceIsConvertable && firmwareZipfile.ContainsFile(mDtmFileSettings.BinFileAlias.Name))
            {
                return mDtmFileSettings.BinFileAlias;
            }

            return null;
        }

        /// <summary>
        /// Same fallback order as the bin lookup but without the variant step: the loader's mhx
        /// file, the DTM firmware file, then its alias for convertable devices, otherwise null.
        /// </summary>
        private FileInfo GetFirmwareFileHmiPumpControlToUnzip(FirmwareZipfile firmwareZipfile)
        {
            FileInfo fileToUnzip;

            fileToUnzip = mDeviceConfigLoader.LoadMhxFile(firmwareZipfile, mDeviceTable.HmiEntry.DeviceTypeCode);
            if ((fileToUnzip != null) && (firmwareZipfile.ContainsFile(fileToUnzip.Name)))
            {
                return fileToUnzip;
            }

            if (firmwareZipfile.ContainsFile(mDtmFileSettings.FirmwareFile.Name))
            {
                return mDtmFileSettings.FirmwareFile;
            }

            if (mDeviceIsConvertable && firmwareZipfile.ContainsFile(mDtmFileSettings.FirmwareFileAlias.Name))
            {
                return mDtmFileSettings.FirmwareFileAlias;
            }

            return null;
        }

        /// <summary>
        /// Stops early without a device table, with different fieldbusses, or when the zip lacks
        /// the description file; each failure is logged, reported and clears all eight file names.
        /// Otherwise files are matched to the motor parameters on a clone, the radio buttons show
        /// the HMI type, and the files are requested. OnUnzipFinished assigns the file names.
        /// </summary>
        private void GetFirmwarefilesPumpDrive(FirmwareZipfile firmwareZipfile)
        {
            try
            {
                if (mDeviceTable == null)
                {
                    throw new Exception("Firmware-files couldn't be determined! Mapping table not available!");
                }

                if (mDeviceTable.HasSameFieldbusses == false)
                {
                    throw new Exception("Firmware-files couldn't be determined! Different Fieldbusses are detected!");
                }

                if (!firmwareZipfile.ContainsFile(PumpDriveConfig.FirmwareDescriptionFileShortName))
                {
                    throw new Exception(String.Format("Firmware-files couldn't be determined! No firmware description file '{0}' in firmware zipfile!",
                        PumpDriveConfig.FirmwareDescriptionFileShortName));

                }

                FirmwareZipfile firmwareZipfileClone = firmwareZipfile.Clone();
                mFirmwareFilesMatchesFirmwareMotorParameter = GetFirmwareFilenames(firmwareZipfileClone);
                if (mFirmwareFilesMatchesFirmwareMotorParameter == null)
                {
                    // When nothing matched, the user can pick a drive parameter file, and its
                    // entry is used instead. If that also yields nothing, the localized error is
                    // raised.
                    HandleNoFilesMatchesMotorParameterFound(firmwareZipfileClone);

                    if (mFirmwareFilesMatchesFirmwareMotorParameter == null)
                    {
                        throw new Exception(mLocalization.GetResString(PumpDriveConfig.DefaultResource + "ERR_TEXT_FIRMWARE_NO_FILES_MATCHES_MOTORPARAMETER"));
                    }
                }

                // The Click handlers are detached while the buttons are set from the motor
                // parameters, so no handler can start another lookup meanwhile. Detaching and
                // re-attaching keeps one subscription per button.
                UnregisterSelectionEvents();

                switch (mFirmwareMotorParameters.HMIType)
                {
                    case DRASATOR.IDTMLib.BinaryLoading.HMIType.Basic:
                        {
                            rbAdvanced.Checked = false;
                            rbBasic.Checked = true;
                            break;
                        }
                    case DRASATOR.IDTMLib.BinaryLoading.HMIType.Advanced:
                        {
                            rbBasic.Checked = false;
                            rbAdvanced.Checked = true;
                            break;
                        }
                    case DRASATOR.IDTMLib.BinaryLoading.HMIType.None:
                        {
                            rbBasic.Checked = false;
                            rbAdvanced.Checked = false;
                            break;
                        }
                }

                RegisterSelectionEvents();

                string[] filesToUnzip = GetFirmwareFilenamesToUnzip(mFirmwareFilesMatchesFirmwareMotorParameter);

                // unzip/get firmware files...
                firmwareZipfile.GetFiles(filesToUnzip);
            }
            catch (Exception ex)
            {
                SetFilename(WorkstepId.HMIFirmware, "");
                SetFilename(WorkstepId.HMIParameter, "");
                SetFilename(WorkstepId.HMIHelp, "");
                SetFilename(WorkstepId.HMIUnit, "");
                SetFilename(WorkstepId.DriveFirmware, "");
                SetFilename(WorkstepId.DriveParameter, "");
                SetFilename(WorkstepId.FieldbusFirmware, "");
                SetFilename(WorkstepId.FieldbusParameter, "");

                mBO.Kernel.ErrorLogger.Error("Error occurred while trying to get / unzip all firmware files matches the motorparameter", ex);
                OnInformation(ex.Message);
            }
        }

        /// <summary>
        /// Builds the list in a fixed order: HMI firmware, HMI parameter, drive firmware and drive
        /// parameter, then the fieldbus pair when there is a fieldbus, then help and unit files for
        /// a reel with an HMI type. Without an HMI, only the drive parameter file is listed.
        /// OnUnzipFinished reads by the same order and conditions, so both have to change together.
        /// </summary>
        private string[] GetFirmwareFilenamesToUnzip(FirmwareFiles fwFiles)
        {
            ArrayList itemList = new ArrayList();
            if (mDeviceTable.HmiExists)
            {
                itemList.Add(fwFiles.HMIFirmwareFile);
                itemList.Add(fwFiles.HMIParameterFile);
                itemList.Add(fwFiles.DriveFirmwareFile);
                itemList.Add(fwFiles.DriveParameterFile);

                if (mFirmwareMotorParameters.FieldbusType != DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType.NoFieldbus)
                {
                    itemList.Add(fwFiles.FieldbusFirmwareFile);
                    itemList.Add(fwFiles.FieldbusParameterFile);
                }
                if ((mFirmwareMotorParameters.HMIType != DRASATOR.IDTMLib.BinaryLoading.HMIType.None) && mIsPumpDriveReel)
                {
                    itemList.Add(fwFiles.HMIHelpFile);
                    itemList.Add(fwFiles.HMIUnitFile);
                }
            }
            else
            {
                itemList.Add(fwFiles.DriveParameterFile);
            }

            if (itemList.Count == 0)
            {
                return new string[0];
            }
            return (string[])itemList.ToArray(typeof(string));
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare by target and method, and
        /// removing a handler that is not attached does nothing.
        /// </summary>
        private void UnregisterSelectionEvents()
        {
            if (rbBasic != null)
            {
                rbBasic.Click -= new EventHandler(OnBasicHMI_Click); 
            }
            if (rbAdvanced != null)
            {
                rbAdvanced.Click -= new EventHandler(OnAdvancedHMI_Click); 
            }
            if (rbLON != null)
            {
                rbLON.Click -= new EventHandler(OnLON_Click); 
            }
            if (rbProfibus != null)
            {
                rbProfibus.Click -= new EventHandler(OnProfibus_Click); 
            }
        }

        /// <summary>
        /// Re-attaches the four Click handlers that UnregisterSelectionEvents removed; the callers
        /// always pair the two methods.
        /// </summary>
        private void RegisterSelectionEvents()
        {
            if (rbBasic != null)
            {
                rbBasic.Click += new EventHandler(OnBasicHMI_Click); 
            }
            if (rbAdvanced != null)
            {
                rbAdvanced.Click += new EventHandler(OnAdvancedHMI_Click); 
            }
            if (rbLON != null)
            {
                rbLON.Click += new EventHandler(OnLON_Click);
            }
            if (rbProfibus != null)
            {
                rbProfibus.Click += new EventHandler(OnProfibus_Click);
            }
        }

        /// <summary>
        /// With valid motor parameters, a single matching entry is used directly and several
        /// matching entries open a selection dialog. If that gives nothing and the HMI is in boot
        /// mode, the default entry of the description file is used; otherwise the result is null.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.PumpDrive.FirmwareFiles GetFirmwareFilenames(FirmwareZipfile firmwareZipFile)
        {
            if (mFirmwareMotorParameters.Valid)
            {
                FWFilesSelectionManager fwFilesSelectionManager = new FWFilesSelectionManager(
                    firmwareZipFile,
                    PumpDriveConfig.FirmwareDescriptionFileShortName);

                FWFilesEntry[] possibleFWFilesEntries = fwFilesSelectionManager.GetFWFilesEntriesByMotorParameters(mFirmwareMotorParameters);
                if (possibleFWFilesEntries != null)
                {
                    if ((possibleFWFilesEntries.Length == 1) && (possibleFWFilesEntries[0] != null))
                    {
                        return possibleFWFilesEntries[0].GetFirmwareFiles(mFirmwareMotorParameters.HMIType, mFirmwareMotorParameters.FieldbusType);
                    }
                    else if (possibleFWFilesEntries.Length > 1)
                    {
                        FirmwareFilenamesSelectorDialog dlg = new FirmwareFilenamesSelectorDialog(mBO, possibleFWFilesEntries);
                        dlg.ShowDialog();

                        return dlg.SelectedFirmwareFile.GetFirmwareFiles(
                            mFirmwareMotorParameters.HMIType,
                            mFirmwareMotorParameters.FieldbusType);
                    }
                }
            }

            if (mDeviceTable.CheckIsHmiInBootmode())
            {
                FileInfo fileInfoDefaultDDF = firmwareZipFile.GetFile(PumpDriveConfig.FirmwareDescriptionFileShortName);
                return (new FWFilesSelectionManager(firmwareZipFile, PumpDriveConfig.FirmwareDescriptionFileShortName)).LoadFWFilesInformationAndReturnDefaultEntry(fileInfoDefaultDDF.FullName).GetFirmwareFiles(
                            mFirmwareMotorParameters.HMIType,
                            mFirmwareMotorParameters.FieldbusType);
            }

            return null;
        }

        /// <summary>
        /// Looks for the entry whose drive parameter file name equals the chosen name, compared
        /// case-sensitively, and returns null when there is none.
        /// </summary>
        private FirmwareFiles GetFirmwareFilenamesByDDFName(FirmwareZipfile firmwareZipFile, String fileName)
        {
            FileInfo fileInfoDefaultDDF = firmwareZipFile.GetFile(PumpDriveConfig.FirmwareDescriptionFileShortName);
            FWFilesSelectionManager fwFilesSelectionManager = new FWFilesSelectionManager(
               firmwareZipFile,
           PumpDriveConfig.FirmwareDescriptionFileShortName);
            List<FWFilesSelectionEntry> fwFilesSelectorEntries = fwFilesSelectionManager.LoadFWFilesInformation(fileInfoDefaultDDF.FullName);
            foreach (FWFilesSelectionEntry item in fwFilesSelectorEntries)
            {
                if (String.Compare(fileName, item.FWFilesEntry.DriveParameterFile) == 0)
                {
                    return item.FWFilesEntry.GetFirmwareFiles(
                                mFirmwareMotorParameters.HMIType,
                                mFirmwareMotorParameters.FieldbusType);
                }
            }
            return null;
        }

        /// <summary>
        /// Only for PumpDrive: opens the zip dialog of the selector under key 4, offering only the
        /// drive parameter files listed in the description file, and returns the chosen name.
        /// Otherwise it returns an empty string.
        /// </summary>
        private string GetUserSelectedDDFFile(FirmwareZipfile firmwareZipFile)
        {
            foreach (System.Object item in mMappingFileSelectors.Values)
            {
                FirmwareFileSelector firmwareFileSelector = item as FirmwareFileSelector;
                if (mDeviceFamily == DeviceFamily.PumpDrive && item == mMappingFileSelectors[4])
                {
                    firmwareFileSelector.FirmwareZipfile = firmwareZipFile;
                    firmwareFileSelector.ValidFirmwareFilesFromZip = GetDriveParameterFiles(firmwareZipFile);
                    firmwareFileSelector.OpenZipfileDialog();
                    return firmwareFileSelector.GetFileName();

                }
            }
            return "";
        }

        /// <summary>
        /// Collects the DriveParameterFile of every entry in the zip's firmware description file,
        /// in the order in which they were loaded.
        /// </summary>
        private static List<string> GetDriveParameterFiles(FirmwareZipfile firmwareZipFile)
        {
            List<string> validFirmwareFilesFromZip = new List<string>();
            FileInfo fileInfoDefaultDDF = firmwareZipFile.GetFile(PumpDriveConfig.FirmwareDescriptionFileShortName);

            FWFilesSelectionManager fwFilesSelectionManager = new FWFilesSelectionManager(
                firmwareZipFile,
                PumpDriveConfig.FirmwareDescriptionFileShortName);
            List<FWFilesSelectionEntry> fwFilesSelectorEntries = fwFilesSelectionManager.LoadFWFilesInformation(fileInfoDefaultDDF.FullName);

            validFirmwareFilesFromZip.AddRange(fwFilesSelectorEntries.Select(selectionEntry => selectionEntry.FWFilesEntry.DriveParameterFile));

            return validFirmwareFilesFromZip;
        }

        /// <summary>
        /// Asks the user only when no choice is stored for the current zip, so later HMI or
        /// fieldbus changes reuse the choice. An empty choice leaves the result null.
        /// </summary>
        private void HandleNoFilesMatchesMotorParameterFound(FirmwareZipfile firmwareZipFile)
        {
            if (string.IsNullOrEmpty(mUserSelectedDDFFile))
            {
                mUserSelectedDDFFile = GetUserSelectedDDFFile(firmwareZipFile);
            }
            if (!string.IsNullOrEmpty(mUserSelectedDDFFile))
            {
                mFirmwareFilesMatchesFirmwareMotorParameter = GetFirmwareFilenamesByDDFName(firmwareZipFile, mUserSelectedDDFFile);
            }
        }

        /// <summary>
        /// Tries the description file name from the DTM settings, then its alias for convertable
        /// devices. It returns null when neither is in the zip, or when extraction fails, which is
        /// logged.
        /// </summary>
        private FileInfo GetDeviceDescriptionfile(FirmwareZipfile firmwareZipfile)
        {
            try
            {
                if (firmwareZipfile.ContainsFile(mDtmFileSettings.XMLDeviceDescriptionFile.Name))
                {
                    return firmwareZipfile.GetFile(mDtmFileSettings.XMLDeviceDescriptionFile.Name);
                }
                else if (mDeviceIsConvertable && firmwareZipfile.ContainsFile(mDtmFileSettings.XMLDeviceDescriptionFileAlias.Name))
                {
                    return firmwareZipfile.GetFile(mDtmFileSettings.XMLDeviceDescriptionFileAlias.Name);
                }
            }
            catch (Exception ex)
            {
                mBO.Kernel.ErrorLogger.Error("Error occurred while trying to get / unzip device description file!", ex);
            }
            return null;
        }

        /// <summary>
        /// Every selector gets the zip, with one exception. For PumpDrive without matching files,
        /// the selectors under 8 and 4 get it only with the file selection right and get null
        /// otherwise.
        /// </summary>
        private void UpdateZipfileOfZipfileSelectors(FirmwareZipfile zipfile, bool assignZipfileToDriveWorksteps)
        {
            foreach (FirmwareFileSelector selector in mMappingFileSelectors.Values)
            {
                if ((!assignZipfileToDriveWorksteps) && (mDeviceFamily == DeviceFamily.PumpDrive) &&
                    ((selector == mMappingFileSelectors[8]) || (selector == mMappingFileSelectors[4])))
                {
                    if (!FirmwareFileSelectionAllowed)
                    {
                        selector.FirmwareZipfile = null;
                    }
                    else
                    {
                        selector.FirmwareZipfile = zipfile;
                    }
                }
                else
                {
                    selector.FirmwareZipfile = zipfile;
                }
            }
        }

        /// <summary>
        /// Locks the file controls while files are being extracted; OnUnzipFinished unlocks them
        /// again.
        /// </summary>
        private void OnUnzipStarted(FirmwareZipfile zipfile, FileInfo[] unzippingFiles)
        {
            EnableFileControls(false);
        }

        /// <summary>
        /// Choosing Basic changes the motor parameters and re-resolves the files from the current
        /// zip; Advanced does the same below.
        /// </summary>
        private void OnBasicHMI_Click(object sender, EventArgs e)
        {
            mFirmwareMotorParameters.HMIType = DRASATOR.IDTMLib.BinaryLoading.HMIType.Basic;
            GetFirmwarefiles(mCurrentZipfile);
        }

        private void OnAdvancedHMI_Click(object sender, EventArgs e)
        {
            mFirmwareMotorParameters.HMIType = DRASATOR.IDTMLib.BinaryLoading.HMIType.Advanced;
            GetFirmwarefiles(mCurrentZipfile);
        }

        /// <summary>
        /// For non-LevelControl devices, the extracted files are assigned by position, and the
        /// index walk mirrors GetFirmwareFilenamesToUnzip. Without an HMI, the only file is the
        /// drive parameter file. An array shorter than expected throws IndexOutOfRangeException,
        /// which is logged and reported here.
        /// </summary>
        private void OnUnzipFinished(FirmwareZipfile zipfile, FileInfo[] unzippingFiles)
        {
            try
            {
                if (mDeviceFamily != DeviceFamily.LevelControl)
                {
                    if (mDeviceTable.HmiExists)
                    {
                        int unzipIndex = 0;

                        SetFilename(WorkstepId.HMIFirmware, unzippingFiles[unzipIndex++].FullName);
                        SetFilename(WorkstepId.HMIParameter, unzippingFiles[unzipIndex++].FullName);
                        SetFilename(WorkstepId.DriveFirmware, unzippingFiles[unzipIndex++].FullName);
                        SetFilename(WorkstepId.DriveParameter, unzippingFiles[unzipIndex++].FullName);

                        if (mFirmwareMotorParameters.FieldbusType != DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType.NoFieldbus)
                        {
                            SetFilename(WorkstepId.FieldbusFirmware, unzippingFiles[unzipIndex++].FullName);
                            SetFilename(WorkstepId.FieldbusParameter, unzippingFiles[unzipIndex++].FullName);
                        }

                        if ((mFirmwareMotorParameters.HMIType != DRASATOR.IDTMLib.BinaryLoading.HMIType.None) && mIsPumpDriveReel)
                        {
                            SetFilename(WorkstepId.HMIHelp, unzippingFiles[unzipIndex++].FullName);
                            SetFilename(WorkstepId.HMIUnit, unzippingFiles[unzipIndex++].FullName);
                        }
                    }
                    else
                    {
                        SetFilename(WorkstepId.DriveParameter, unzippingFiles[0].FullName);
                    }
                }
            }
            catch (Exception e)
            {
                mBO.Kernel.ErrorLogger.Error("Error occurred after unzipping firmware files!", e);

                OnInformation(e.Message);
            }
            finally
            {
                // The controls are re-enabled in every case, with the radio handlers detached
                // while that happens; re-attaching keeps one subscription per button.
                UnregisterSelectionEvents();
                EnableFileControls(true);
                RegisterSelectionEvents();
            }
        }

        /// <summary>
        /// Ids without a registered selector are ignored.
        /// </summary>
        private void SetFilename(WorkstepId workstepId, string filename)
        {
            if (mMappingFileSelectors.ContainsKey((int)workstepId))
            {
                ((FirmwareFileSelector)mMappingFileSelectors[(int)workstepId]).Filename = filename;
            }
        }

        /// <summary>
        /// Detaches this page from the zip selector and from the current zip, and lets the zip
        /// selector release its own resources. This has to be called before the page is discarded.
        /// </summary>
        public virtual void PrepareToRelease()
        {
            if (mFirmwareZipfileSelector != null)
            {
                mFirmwareZipfileSelector.ZipfileChanged -= OnFirmwareZipfileSelected;
                mFirmwareZipfileSelector.PrepareToRelease();
            }

            if (mCurrentZipfile != null)
            {
                mCurrentZipfile.UnzipStarted -= OnUnzipStarted;
                mCurrentZipfile.UnzipFinished -= OnUnzipFinished;
            }
        }


        /// <summary>
        /// Passes a 256-character buffer, and the result is whatever text the Win32 call wrote into
        /// it.
        /// </summary>
        static string ToLongPathName(string shortName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
            uint size = (uint)sb.Capacity;
            GetLongPathName(shortName, sb, size);
            return sb.ToString();
        }
    }
}
