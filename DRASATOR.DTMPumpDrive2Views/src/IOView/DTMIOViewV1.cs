/*
 * Shows the digital input and output states of a chosen device as image buttons, plus a short list
 * of parameter values, and refreshes them while a cyclic upload runs. InitDtm2 initializes the
 * view model, builds the checkbox arrays, fills the device combo box and draws once through
 * UpdateIO. The Start/Stop button subscribes to CyclicUploadFinished and starts an upload of a
 * fixed parameter set, and each finished cycle calls UpdateIO again. The bStarted flag is shared
 * by the button handler, the device selection handler and PrepareToReleaseDTM2, so that
 * subscribe/start and unsubscribe/stop stay paired. InitDtm2 must run before UpdateIO, because the
 * checkbox arrays are null until then.
 */
namespace DRASATOR.IOView
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using DRASATOR.BusinessModel;
    using DRASATOR.DTMPumpDrive2Views;
    using LBSoft.IndustrialCtrls.Buttons;
    using LBSoft.IndustrialCtrls.Leds;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.DeviceDescription;

    public partial class DTMIOViewV1 : UserControl, IDtm2Component
    {
        /// <summary>
        /// Supplies every parameter value, device list and upload control the view uses; it is set
        /// once in the constructor.
        /// </summary>
        private readonly DTMIOViewViewModel mDTMIOViewViewModel;
        /// <summary>
        /// The array index is the bit number in parameter 430: index 0 is DI1, index 7 is DI8,
        /// index 8 is EN and index 9 is DI9, so reordering the array changes which bit each button
        /// shows.
        /// </summary>
        private CheckBox[] mCheckBoxesInputs;
        /// <summary>
        /// The array index is the bit number in parameter 431; indices 8 and 9 hold the buttons
        /// captioned DO1 and DO2.
        /// </summary>
        private CheckBox[] mCheckBoxesOutputs;
        /// <summary>
        /// Keyed by parameter ID, these entries outlive each UpdateIO call so list rows are updated
        /// in place rather than added again on every cycle.
        /// </summary>
        private Dictionary<uint, LVIHelper> ListOfEntries = new Dictionary<uint, LVIHelper>();
        /// <summary>
        /// True while this view is subscribed to CyclicUploadFinished and has started an upload.
        /// </summary>
        private bool bStarted = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="DTMIOViewV1"/> class.
        /// </summary>
        /// <param name="dtmSampleViewViewModel">The DTM IO view view model.</param>
        public DTMIOViewV1(DTMIOViewViewModel dtmSampleViewViewModel)
        {
            // The check runs before InitializeComponent, so no controls are built for a null view
            // model.
            if (dtmSampleViewViewModel == null)
            {
                throw new ArgumentNullException("dtmSampleViewViewModel");
            }

            this.InitializeComponent();
            this.mDTMIOViewViewModel = dtmSampleViewViewModel;
        }

        /// <summary>
        /// Gets the child DTM-Views, if the DTM-View has children.
        /// </summary>
        /// <value>
        /// The childs.
        /// </value>
        public List<IDtm2Component> Childs { get; private set; }

        /// <summary>
        /// Called by DTM-Hosting BO after all DTM-Views are created
        /// </summary>
        /// <param name="dataSet">Data set containing all information or null, if the view doesnt have a related parameter dataset </param>
        /// <param name="bo">The business object of the DTM hosting </param>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            try
            {
                // A data set that is not an IGlobalParameterDataSet throws here; the empty catch
                // then leaves the arrays null and the view unfilled.
                this.mDTMIOViewViewModel.Init((DRASATOR.BusinessModel.Parameter.IGlobalParameterDataSet)dataSet);

                this.mCheckBoxesInputs = new CheckBox[] { checkBoxDI1, checkBoxDI2, checkBoxDI3, checkBoxDI4, checkBoxDI5, checkBoxDI6, checkBoxDI7, checkBoxDI8, checkBoxEN, checkBoxDI9};
                this.mCheckBoxesOutputs = new CheckBox[] { checkBoxDO1, checkBoxDO2, checkBoxDO3, checkBoxDO4, checkBoxDO5, checkBoxDO6, checkBoxDO7, checkBoxDO8, checkBoxDO9, checkBoxDO10 };

                // Removes the designer's sample row; ListOfEntries is still empty, so no cached
                // entry points at a removed row.
                this.listViewIO.Items.Clear();
                
                // Each serial number becomes one combo box item, and UpdateIO later selects the
                // current one by text.
                var deviceSerialNumbers = mDTMIOViewViewModel.getDeviceSerialNumbers();
                for (int i = 0; i<deviceSerialNumbers.Length; i++)
                {
                    this.comboBoxDeviceInstances.Items.Add(deviceSerialNumbers[i]);                    
                }

                // The first draw uses the values already held by the view model, before any upload
                // has been started.
                this.UpdateIO();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called in case of a online state changes from offline to online, or vice versa.
        /// </summary>
        /// <param name="isOnline">if set to <c>true</c>, connection is established; otherwise, connection is closed.</param>
        public void OnlineStateChanged(bool isOnline)
        {
        }

        /// <summary>
        /// Prepares to release all unmanaged ressources
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            // A view that was never started skips unsubscribing and never calls StopUpload.
            if (bStarted)
            {
                // Unsubscribing before stopping keeps a cycle that finishes during release from
                // redrawing this view.
                mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= this.CyclicUploadFinishedEventHandler;
                bStarted = false;
                mDTMIOViewViewModel.StopUpload(this.GetType());
            }
        }

        /// <summary>
        /// Updates the IO states and the parameter list.
        /// </summary>
        private void UpdateIO()
        {
            try
            {
                // Any exception below is swallowed, so a failing parameter read leaves the rest of
                // the view as it was.
                labelDeviceName.Text = "["+mDTMIOViewViewModel.DeviceSerialNumber+"]";
                comboBoxDeviceInstances.Text = mDTMIOViewViewModel.DeviceSerialNumber;
                uint val = mDTMIOViewViewModel.GetUINTParameter(430);
                groupBoxDigitalInputs.Text = mDTMIOViewViewModel.GetInfo(430, "%MenuNumber% %Label%", null);
                groupBoxDigitalOutputs.Text = mDTMIOViewViewModel.GetInfo(431, "%MenuNumber% %Label%", null);

                // When parameter 142 reports itself as not visible, the code disables the inputs
                // and outputs that are not in use; the test compares lowercased text to "false".
                string visible = this.mDTMIOViewViewModel.GetInfo(142, "%Visible%", null);

                for (int i = 0; i < this.mCheckBoxesInputs.Length; i++) {
                    if (visible.ToLower() == "false") {
                        // Since && binds tighter than ||, this disables indices 5, 6, 7 and 9
                        // (DI6, DI7, DI8, DI9), while DI1 to DI5 and EN stay enabled; nothing here
                        // enables a button again.
                        if (i > 4 && i < 8 || i > 8) {
                            mCheckBoxesInputs[i].Enabled = false;
                        }
                    }
                    // Shift binds tighter than &, so this tests bit i: with val = 261 (bits 0, 2
                    // and 8), DI1, DI3 and EN are checked.
                    if ((val & 1 << i) == 0) {
                        mCheckBoxesInputs[i].Checked = false;
                    }
                    else {
                        mCheckBoxesInputs[i].Checked = true;
                    }
                    // The image is chosen after Enabled and Checked are set, since SetBGImage
                    // reads both.
                    SetBGImage(mCheckBoxesInputs[i]);
                }

                val = mDTMIOViewViewModel.GetUINTParameter(431);
                for (int i = 0; i < this.mCheckBoxesOutputs.Length; i++)
                {
                    // Indices 2 to 9 are disabled, so only R1 and R2 stay enabled when parameter
                    // 142 is hidden.
                    if (visible.ToLower() == "false" && i>1 && i<10)
                    {
                        mCheckBoxesOutputs[i].Enabled = false;
                    }
                    if ((val & 1 << i) == 0)
                    {
                        mCheckBoxesOutputs[i].Checked = false;
                    }
                    else
                    {
                        mCheckBoxesOutputs[i].Checked = true;
                    }
                    SetBGImage(mCheckBoxesOutputs[i]);
                }

                string[] items = null;
                // These four parameter IDs make up the list rows, and they are also part of the
                // upload started by the button.
                var interestedParameterInListe = new uint[] { 102, 103, 520, 521 };
                for (int i = 0; i < interestedParameterInListe.Length; i++)
                {

                    LVIHelper helperEntry = null;
                    // An entry is created on the first pass for each ID and then reused on later
                    // cycles.
                    if (ListOfEntries.TryGetValue(interestedParameterInListe[i], out helperEntry) == false)
                    {
                        helperEntry = new LVIHelper();
                        helperEntry.ID = interestedParameterInListe[i];
                        ListOfEntries.Add(interestedParameterInListe[i], helperEntry);
                    }

                    if (mDTMIOViewViewModel.GetInfo(interestedParameterInListe[i], "%Visible%", null).ToLower() == "true")
                    {

                        // The four tab-separated fields match the Menu, Name, Value and Unit
                        // columns in that order.
                        string itemText = mDTMIOViewViewModel.GetInfo(interestedParameterInListe[i], "%MenuNumber%\t%Label%\t%Value%\t%Unit%", null);
                        // only update entries, if entries are changed
                        if (helperEntry.Entry != itemText)
                        {
                            items = itemText.Split('\t');
                            // The first time an entry is shown, a row is appended; after that,
                            // only the Value and Unit cells are rewritten.
                            if (helperEntry.LIViIt == null)
                            {
                                helperEntry.LIViIt = this.listViewIO.Items.Add(new ListViewItem(items));
                            }
                            else
                            {
                                // do not change menu text, as it wont ever change, but do value and unit
                                helperEntry.LIViIt.SubItems[2].Text = items[2];
                                helperEntry.LIViIt.SubItems[3].Text = items[3];
                            }
                            // Storing the text lets the next cycle skip the row when nothing has
                            // changed.
                            helperEntry.Entry = itemText;
                        }
                    }
                    else
                    {
                        // When a parameter is hidden, its row is removed, and clearing Entry makes
                        // it count as changed again once it becomes visible.
                        if (helperEntry.LIViIt != null)
                        {
                            helperEntry.LIViIt.Remove();
                        }
                        helperEntry.LIViIt = null;
                        helperEntry.Entry = "";
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A disabled button always gets the gray disabled image whatever its Checked state;
        /// otherwise it is green when checked and gray when unchecked.
        /// </summary>
        private static void SetBGImage(CheckBox cb)
        {
            if (cb.Enabled == false)
            {
                cb.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_Disabled_icon;
            }
            else
            {
                if (cb.Checked)
                {
                    cb.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
                }
                else
                {
                    cb.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
                }
            }

        }

        /// <summary>
        /// Handles the CyclicUploadFinished event of the OnlineServices.CyclicUpdater control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="UpDownloadFinishedEventArgs"/> instance containing the event data.</param>
        private void CyclicUploadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            //// Update values / values in dataset are updated behind
            this.lbLed1.State = LBLed.LedState.On;
            // The LED is on only while UpdateIO runs for this finished cycle.
            this.UpdateIO();
            this.lbLed1.State = LBLed.LedState.Off;
        }

        private void lbButtonLoadEnableDisable_ButtonChangeState(object sender, LBButtonEventArgs e)
        {
            // Only the Pressed state acts, so each press toggles between starting and stopping.
            if (e.State == LBButton.ButtonState.Pressed)
            {
                if (bStarted == false)
                {
                    // Subscribing before StartUpload means a cycle that finishes right after the
                    // start still reaches the handler.
                    mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished += this.CyclicUploadFinishedEventHandler;
                    // The view's own type identifies this upload, and the matching StopUpload
                    // calls pass the same type.
                    mDTMIOViewViewModel.StartUpload(new uint[] { 430, 431, 128, 129, 102, 103, 520, 521 }, GetType());
                    lbButtonLoadEnableDisable.Label = "Stop";
                    lbButtonLoadEnableDisable.ButtonColor = System.Drawing.Color.Red;
                    bStarted = true;
                }
                else
                {
                    mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= this.CyclicUploadFinishedEventHandler;
                    bStarted = false;
                    mDTMIOViewViewModel.StopUpload(this.GetType());
                    lbButtonLoadEnableDisable.Label = "Start";
                    lbButtonLoadEnableDisable.ButtonColor = System.Drawing.Color.LawnGreen;
                }
            }
        }

        private void listViewIO_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// While an upload runs, a press is simulated to stop it before the device switch. The
        /// upload then stays stopped until Start is pressed again.
        /// </summary>
        private void comboBoxDeviceInstances_SelectedValueChanged(object sender, EventArgs e)
        {
            if (bStarted)
            {
                lbButtonLoadEnableDisable.State = LBButton.ButtonState.Pressed;
                LBButtonEventArgs lbButtonEventArgs = new LBButtonEventArgs();
                lbButtonEventArgs.State = LBButton.ButtonState.Pressed;
                //Stop current uploading
                lbButtonLoadEnableDisable_ButtonChangeState(this, lbButtonEventArgs);
                lbButtonLoadEnableDisable.State = LBButton.ButtonState.Off;
            }
            // The combo box text is the selected serial number, one of those added in InitDtm2.
            mDTMIOViewViewModel.SelectDeviceInstance(comboBoxDeviceInstances.Text);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true when disposing</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, not from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
