/*
 * A WinForms view that shows a device's digital inputs and outputs as round toggle buttons,
 * replaces each I/O setting label with a parameter editor built by the view model, and lists four
 * further parameter values in a table. InitDtm2 must run first: it builds the parallel arrays of
 * buttons, labels and parameter IDs, fills the device combo box and then calls UpdateIO. The
 * Start/Stop button subscribes to the cyclic updater's finished event and starts an upload, so
 * that each finished upload calls UpdateIO again. Stopping, switching device and
 * PrepareToReleaseDTM2 unsubscribe before stopping the upload, and bStarted records which of the
 * two states the view is in.
 */
namespace DRASATOR.IOView
{
    using LBSoft.IndustrialCtrls.Buttons;
    using LBSoft.IndustrialCtrls.Leds;
    using DRASATOR.DTMPumpDrive2Views;
    using BusinessModel = DRASATOR.BusinessModel;
    using Params = DRASATOR.DTMPumpDrive2Views.Properties;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.DeviceDescription;

    public partial class DTMIOViewV2 : UserControl, IDtm2Component
    {
        /// <summary>
        /// Set once in the constructor and never null; every parameter read, editor creation,
        /// upload and device switch goes through it.
        /// </summary>
        private readonly DTMIOViewViewModel mDTMIOViewViewModel;

        /// <summary>
        /// Index i of this array shows bit i of the input bitmask: DI1..DI8 are bits 0-7 and EN is
        /// bit 8.
        /// </summary>
        private CheckBox[] mCheckBoxesInputs;

        private CheckBox[] mCheckBoxesOutputs;

        private Label[] mLabelsSettingsInputs;

        /// <summary>
        /// Parallel to mLabelsSettingsInputs; an ID of 0 means no editor is created and the label
        /// reads "Disabled".
        /// </summary>
        private UInt32[] mDInInternalDOIDs;

        private Label[] mLabelsSettingsOutputs;

        /// <summary>
        /// Parallel to mLabelsSettingsOutputs, whose order matches mCheckBoxesOutputs.
        /// </summary>
        private uint[] mDOutInternalDOIDs;

        /// <summary>
        /// Cache of created editors, one slot per label; a null slot is retried on the next
        /// UpdateIO, and a filled slot is never rebuilt.
        /// </summary>
        private Control[] mDInDTMControls;

        private Control[] mDOutDTMControls;

        /// <summary>
        /// True while the handler is subscribed and an upload runs; it keeps the handler from being
        /// subscribed twice and tells PrepareToReleaseDTM2 whether there is anything to stop.
        /// </summary>
        private bool bStarted;

        /// <summary>
        /// Keyed by parameter ID; each helper holds its list view row and the last formatted text,
        /// so rows are rewritten only when that text changes.
        /// </summary>
        private Dictionary<uint, LVIHelper> ListOfEntries = new Dictionary<uint, LVIHelper>();

        public DTMIOViewV2(DTMIOViewViewModel dtmSampleViewViewModel)
        {
            // A null view model is rejected at once, so every later use can assume it is present.
            if (dtmSampleViewViewModel == null)
            {
                throw new ArgumentNullException("dtmSampleViewViewModel");
            }

            InitializeComponent();
            this.mDTMIOViewViewModel = dtmSampleViewViewModel;
        }

        private void lbButtonLoadEnableDisable_ButtonChangeState(object sender, LBButtonEventArgs e)
        {
            // Only the Pressed state acts, so each press toggles between started and stopped and
            // other state changes are ignored.
            if (e.State == LBButton.ButtonState.Pressed)
            {
                if (bStarted == false)
                {
                    // The handler is attached before StartUpload, so a finished event raised for
                    // the first upload already reaches UpdateIO.
                    mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished += CyclicUploadFinishedEventHandler;

                    // The IDs include the two bitmasks (430, 431) and the four list values (102,
                    // 103, 520, 521); GetType() is passed to StopUpload as well, so both calls use
                    // the same key.
                    mDTMIOViewViewModel.StartUpload(new UInt32[] { 430, 431, 128, 129, 102, 103, 520, 521 }, GetType());
                    lbButtonLoadEnableDisable.Label = "Stop";
                    lbButtonLoadEnableDisable.ButtonColor = Color.Red;

                    bStarted = true;
                }
                else
                {
                    // The handler is detached before StopUpload, so no refresh runs after the view
                    // counts as stopped.
                    mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= CyclicUploadFinishedEventHandler;

                    bStarted = false;

                    mDTMIOViewViewModel.StopUpload(GetType());
                    lbButtonLoadEnableDisable.Label = "Start";
                    lbButtonLoadEnableDisable.ButtonColor = Color.LawnGreen;
                }
            }
        }

        public List<IDtm2Component> Childs { get; private set; }

        /// <summary>
        /// Any exception here, including a failed cast of dataSet, is swallowed, so the view can
        /// stay partly built and UpdateIO's own catches absorb the consequences.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            try
            {
                this.mDTMIOViewViewModel.Init((BusinessModel::Parameter.IGlobalParameterDataSet)dataSet, bo);

                // Array order sets the bit mapping used in UpdateIO: position i in each array is
                // bit i of its bitmask.
                this.mCheckBoxesInputs = new CheckBox[] { checkBoxDI1, checkBoxDI2, checkBoxDI3, checkBoxDI4, checkBoxDI5, checkBoxDI6, checkBoxDI7, checkBoxDI8, checkBoxEN };
                this.mCheckBoxesOutputs = new CheckBox[] { checkBoxDO1, checkBoxDO2, checkBoxDO3, checkBoxDO4, checkBoxDO5, checkBoxDO6, checkBoxDO7, checkBoxDO8, checkBoxDO9, checkBoxDO10 };

                this.mLabelsSettingsInputs = new Label[] { labelSettingsDI1, labelSettingsDI2, labelSettingsDI3, labelSettingsDI4, labelSettingsDI5, labelSettingsDI6, labelSettingsDI7, labelSettingsDI8, labelSettingsEN };
                // EN gets 0, so its label shows "Disabled" and no editor is created for it.
                this.mDInInternalDOIDs = new UInt32[] { 120, 121, 122, 123, 124, 125, 126, 127, 0 };

                this.mLabelsSettingsOutputs = new Label[] { labelSettingsR1, labelSettingsR2, labelSettingsR3, labelSettingsR4, labelSettingsR5, labelSettingsR6, labelSettingsR7, labelSettingsR8, labelSettingsDO1, labelSettingsDO2 };
                this.mDOutInternalDOIDs = new UInt32[] { 136, 137, 138, 139, 140, 141, 142, 143, 303, 304 };

                // Sized to the label arrays with every slot null, so the first UpdateIO tries to
                // create all editors.
                this.mDInDTMControls = new Control[this.mLabelsSettingsInputs.Length];
                this.mDOutDTMControls = new Control[this.mLabelsSettingsOutputs.Length];

                // Removes the sample row from the designer before real rows are added.
                this.listViewIO.Items.Clear();
                string[] stSerNrs = this.mDTMIOViewViewModel.getDeviceSerialNumbers();
                for (int i = 0; i < stSerNrs.Length; i++)
                {
                    this.comboBoxDeviceInstances.Items.Add(stSerNrs[i]);
                }

                this.UpdateIO();
            }
            catch (Exception)
            {
            }
        }

        public void OnlineStateChanged(bool isOnline)
        {
        }

        public void PrepareToReleaseDTM2()
        {
            if (bStarted)
            {
                mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= CyclicUploadFinishedEventHandler;
                bStarted = false;
                mDTMIOViewViewModel.StopUpload(GetType());
            }
        }

        private void UpdateIO()
        {
            try
            {
                this.labelDeviceName.Text = "[" + mDTMIOViewViewModel.DeviceSerialNumber + "]";
                this.comboBoxDeviceInstances.Text = mDTMIOViewViewModel.DeviceSerialNumber;

                // Bitmask of input states; bit i is tested against 1 << i in the loop below.
                UInt32 DIN = this.mDTMIOViewViewModel.GetUINTParameter(430);
                groupBoxDigitalInputs.Text = mDTMIOViewViewModel.GetInfo(430, "%MenuNumber% %Label%", null);
                groupBoxDigitalOutputs.Text = mDTMIOViewViewModel.GetInfo(431, "%MenuNumber% %Label%", null);

                #region "Digital inputs update"
                // Read once and reused for the outputs; if GetInfo returns null, ToLower throws
                // inside the inner try, which skips the rest of that loop.
                string ENVisible = this.mDTMIOViewViewModel.GetInfo(142, "%Visible%", null);

                try
                {
                    for (int i = 0; i < mCheckBoxesInputs.Length; i++)
                    {
                        if (ENVisible.ToLower() == "false")
                        {
                            // With nine inputs, a hidden parameter 142 disables indices 5-7
                            // (DI6-DI8) and leaves DI1-DI5 and EN enabled.
                            if ((i > 4 && i < 8) || i > 8)
                            {
                                // Nothing in this method sets Enabled back to true, so a disabled
                                // button stays disabled.
                                mCheckBoxesInputs[i].Enabled = false;
                            }
                        }

                        // Example: DIN = 0x105 sets bits 0, 2 and 8, so DI1, DI3 and EN are
                        // checked and all others are cleared.
                        if (((DIN & (1 << i)) == 0))
                        {
                            mCheckBoxesInputs[i].Checked = false;
                        }
                        else
                        {
                            mCheckBoxesInputs[i].Checked = true;
                        }

                        // Called after both Enabled and Checked are set, because the image depends
                        // on both.
                        SetBGImage(mCheckBoxesInputs[i]);
                    }
                }
                catch (Exception)
                {
                }
                #endregion

                #region "Digital outputs update"
                try
                {
                    // DIN is reused for the output bitmask; bits 8 and 9 drive checkBoxDO9 and
                    // checkBoxDO10, whose texts read DO1 and DO2.
                    DIN = this.mDTMIOViewViewModel.GetUINTParameter(431);
                    for (int i = 0; i < mCheckBoxesOutputs.Length; i++)
                    {
                        if (ENVisible.ToLower() == "false")
                        {
                            // Disables indices 2-9 (R3-R8, DO1, DO2) and leaves R1 and R2 enabled.
                            if (i > 1 && i < 10)
                            {
                                mCheckBoxesOutputs[i].Enabled = false;
                            }
                        }

                        if (((DIN & (1 << i)) == 0))
                        {
                            mCheckBoxesOutputs[i].Checked = false;
                        }
                        else
                        {
                            mCheckBoxesOutputs[i].Checked = true;
                        }

                        SetBGImage(mCheckBoxesOutputs[i]);
                    }
                }
                catch (Exception)
                {
                }
                #endregion

                Label[] arrlblDOuts = this.mLabelsSettingsInputs;
                UInt32[] arrDOutIDs = this.mDInInternalDOIDs;
                CheckBox[] arrChkBoxes = mCheckBoxesInputs;
                // Passed by ref together with the cached array, so editors created on an earlier
                // pass are kept and skipped.
                this.CreateControlsForDigitalIOs(arrlblDOuts, arrDOutIDs, arrChkBoxes, ref mDInDTMControls);

                arrlblDOuts = this.mLabelsSettingsOutputs;
                arrDOutIDs = this.mDOutInternalDOIDs;
                arrChkBoxes = mCheckBoxesOutputs;
                this.CreateControlsForDigitalIOs(arrlblDOuts, arrDOutIDs, arrChkBoxes, ref mDOutDTMControls);

                string[] elementValues = null;
                UInt32[] arrIOValueIDs = { 102, 103, 520, 521 };
                for (int i = 0; i < arrIOValueIDs.Length; i++)
                {
                    LVIHelper LVItemHelper = null;
                    // A helper is created once per ID and then reused on every cycle.
                    if (!ListOfEntries.TryGetValue(arrIOValueIDs[i], out LVItemHelper))
                    {
                        LVItemHelper = new LVIHelper();
                        LVItemHelper.ID = arrIOValueIDs[i];
                        ListOfEntries.Add(arrIOValueIDs[i], LVItemHelper);
                    }

                    #region "The parameters Text need to be shown"
                    // The comparison ignores case; a hidden parameter removes its row in the else
                    // branch.
                    if (mDTMIOViewViewModel.GetInfo(arrIOValueIDs[i], "%Visible%", null).ToLower() == "true")
                    {
                        // The tab-separated text serves both as a change check against the cached
                        // Entry and as the source of the four columns.
                        string stCurrentEntry = mDTMIOViewViewModel.GetInfo(arrIOValueIDs[i], "%MenuNumber%\t%Label%\t%Value%\t%Unit%", null);
                        if (LVItemHelper.Entry != stCurrentEntry)
                        {
                            #region "Comparison string bases on tab char is not the same update the listview entries and select the new."
                            elementValues = stCurrentEntry.Split('\t');
                            if (LVItemHelper.LIViIt == null)
                            {
                                // A new row takes all four fields; an existing row updates only
                                // Value and Unit, so its Menu and Name stay as first shown.
                                LVItemHelper.LIViIt = listViewIO.Items.Add(new ListViewItem(elementValues));
                            }
                            else
                            {
                                LVItemHelper.LIViIt.SubItems[2].Text = elementValues[2];
                                LVItemHelper.LIViIt.SubItems[3].Text = elementValues[3].ToString();
                            }
                            LVItemHelper.Entry = stCurrentEntry;
                            #endregion
                        }
                    }
                    else
                    {
                        // Entry is cleared along with the row, so the row is added again if the
                        // parameter becomes visible.
                        if (LVItemHelper.LIViIt != null)
                        {
                            LVItemHelper.LIViIt.Remove();
                        }
                        LVItemHelper.LIViIt = null;
                        LVItemHelper.Entry = "";
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method creates DTM controls in place of the setting labels of the digital IOs.
        /// </summary>
        private void CreateControlsForDigitalIOs(Label[] arrlBls, UInt32[] arrIDs, CheckBox[] arrChkBoxes, ref Control[] dtmControls)
        {
            // arrIDs, arrChkBoxes and dtmControls must be at least as long as arrlBls, because
            // they are indexed by the same i.
            for (int i = 0; i < arrlBls.Length; i++)
            {
                Label settingLabel = arrlBls[i];
                if (arrIDs[i] != 0)
                {
                    try
                    {
                        if (dtmControls[i] == null)
                        {
                            // A null result or a thrown exception leaves the slot null, so the
                            // attempt is repeated on every later UpdateIO.
                            Control newdtmControl = this.mDTMIOViewViewModel.CreateControl(arrIDs[i]);
                            if (newdtmControl != null)
                            {
                                settingLabel.Text = "";
                                settingLabel.Hide();
                                // The editor goes into the label's own group box at the label's
                                // position and width but keeps its own height; the label is hidden
                                // beneath it.
                                settingLabel.Parent.Controls.Add(newdtmControl);
                                newdtmControl.Parent = settingLabel.Parent;
                                newdtmControl.Top = settingLabel.Top;
                                newdtmControl.Left = settingLabel.Left;
                                newdtmControl.Size = new Size(settingLabel.Width, newdtmControl.Height);
                                newdtmControl.Font = settingLabel.Font;
                                newdtmControl.BringToFront();
                                newdtmControl.KeyPress += this.OnKeyPressParameterControl;
                                newdtmControl.KeyUp += this.OnKeyUpEventParameterControl;

                                // Only direct children get the KeyUp handler, so Enter typed in an
                                // inner editor box also triggers acceptance.
                                foreach (object childObject in newdtmControl.Controls)
                                {
                                    ((Control)childObject).KeyUp += this.OnKeyUpEventParameterControl;
                                }

                                // An editor that arrives invisible is shown but disabled, so it
                                // displays its value without accepting input.
                                if (newdtmControl.Visible == false)
                                {
                                    newdtmControl.Visible = true;
                                    newdtmControl.Enabled = false;
                                }

                                dtmControls[i] = newdtmControl;
                            }
                            else
                            {
                                settingLabel.Text = "this.mDTMSampleViewViewModel.CreateControl(mDIInternalDOIDs[i]); == null";
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception text stays in the hidden label, and the slot stays empty
                        // for the next retry.
                        settingLabel.Text = ex.Message;
                    }
                }
                else
                {
                    settingLabel.Text = "Disabled";
                }
            }
        }

        /// <summary>
        /// Enabled is checked first, so a disabled button shows the disabled image whatever its
        /// Checked state.
        /// </summary>
        private static void SetBGImage(CheckBox cb)
        {
            if (cb.Enabled == false)
            {
                cb.BackgroundImage = Params.Resources.Button_Blank_Gray_Disabled_icon;
            }
            else if (cb.Checked)
            {
                cb.BackgroundImage = Params.Resources.Button_Blank_Green_icon;
            }
            else
            {
                cb.BackgroundImage = Params.Resources.Button_Blank_Gray_icon;
            }
        }

        private void CyclicUploadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            // The LED is on only while UpdateIO runs for this finished upload.
            lbLed1.State = LBLed.LedState.On;
            this.UpdateIO();
            lbLed1.State = LBLed.LedState.Off;
        }

        private void listViewIO_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void comboBoxDeviceInstances_SelectedValueChanged(object sender, EventArgs e)
        {

            // While running, the code feeds the button handler a simulated press so that it stops
            // the upload, and it does not restart it; the user must press Start again after
            // switching.
            if (this.bStarted == true)
            {
                lbButtonLoadEnableDisable.State = LBButton.ButtonState.Pressed;
                LBButtonEventArgs pressedEventArgs = new LBButtonEventArgs();
                pressedEventArgs.State = LBButton.ButtonState.Pressed;
                lbButtonLoadEnableDisable_ButtonChangeState(this, pressedEventArgs);
                lbButtonLoadEnableDisable.State = LBButton.ButtonState.Normal;
            }

            // The device is switched by the text shown in the combo box, which is one of the
            // serial numbers added in InitDtm2.
            this.mDTMIOViewViewModel.SelectDeviceInstance(this.comboBoxDeviceInstances.Text);
        }

        private void DTMIOView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) // Check For Enter key
            {
                // Enter on the view itself asks the view model to accept changed parameters,
                // passing null.
                this.mDTMIOViewViewModel.OnAcceptChangedParameter_Received(null);
            }
        }

        public void OnKeyPressParameterControl(object sender, KeyPressEventArgs e)
        {
        }

        public void OnKeyUpEventParameterControl(object sender, KeyEventArgs e)
        {
            // Enter in any editor, or in one of its direct children, does the same as Enter on the
            // view.
            if (e.KeyCode == Keys.Return) // Check for Enter key..
            {
                this.mDTMIOViewViewModel.OnAcceptChangedParameter_Received(null);
            }
        }
    }
}
