/*
 * Presents a one-page wizard in which the user describes a pump installation, then on Finish
 * uploads device data and saves a report file. The host calls InitDtm2 first: it picks the
 * directly connected device's data set and builds the uploader with a fixed list of short names
 * mapped to device registers. Load fills the combo boxes from resource strings. Finish checks that
 * the required fields are filled, starts the upload and disables the wizard. When the uploader
 * reports completion, the handler runs on the UI thread, joins the histogram results, register
 * values, wizard inputs and device and report details into name/value rows, saves them as
 * tab-separated lines (plain, or zipped as .psa if a settings flag is set), and re-enables the
 * wizard.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DRASATOR.DeviceControlsLib;
using System.IO;
using DRASATOR.LevelControlLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib;
using System.Drawing;
using DRASATOR.LevelControlLib.Parameter;
using System.ComponentModel;
using Crownwood.DotNetMagic.Controls;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.DTMLib.Util;
using System.Linq;
using Ixmetia.GUILib;
using Manager = Ixmetia.DTMKit.Localisation.Manager;
using Label = System.Windows.Forms.Label;
using String = System.String;

namespace DRASATOR.PumpAnalyis
{
    public class PumpAnalysisCtrl : UserControl, IDtm2Component
    {
        /// <summary>
        /// Tab goes between name and value on every exported line, in both the zipped and the plain
        /// branch.
        /// </summary>
        private const string CSVseparator = "\t";

        /// <summary>
        /// Set in InitDTM2 and null until then; gives access to the kernel (errors, warnings,
        /// parameters) and to the settings that pick the export format.
        /// </summary>
        private LevelControlLib.DTMBO mBO = null;
        /// <summary>
        /// The directly connected device's part of the global data set; GetDisplayValue on it turns
        /// uploaded parameters into report strings.
        /// </summary>
        private BusinessModel.Parameter.IParameterDataSet mEditDataSet = null;
        /// <summary>
        /// Created in InitCsvDataUploader; holds the name-to-register list, runs the upload and
        /// raises CsvDataUploadFinished; disposed in PrepareToReleaseDTM2.
        /// </summary>
        private CsvDataUploader mCsvDataUploader = null;

        /// <summary>
        /// Gives the logo file path for the wizard picture and is passed to the device config
        /// loader factory.
        /// </summary>
        public IDtmGuiManagerNew mDtmGuiManager { get; set; }

        /// <summary>
        /// The manager is stored before InitializeComponent so that the Load handler and InitDTM2
        /// can use it later.
        /// </summary>
        public PumpAnalysisCtrl(IDtmGuiManagerNew DtmGuiManager)
            : base()
        {
            this.mDtmGuiManager = DtmGuiManager;
            InitializeComponent();
        }

        /// <summary>
        /// Fills the seven combo boxes, sets the picture, and only then attaches the pump speed
        /// handler.
        /// </summary>
        private void PumpAnalysisCtrl_Load(object sender, EventArgs e)
        {
            InitComboBox("AppliType");
            InitComboBox("Bypass");
            InitComboBox("ControlMode");
            InitComboBox("EffiClass");
            InitComboBox("HydrauSys");
            InitComboBox("PumpSpeed");
            InitComboBox("PumpType");
            InitWizardPicture();
            AddEventHanlder();
        }

        private void AddEventHanlder()
        {
            // Only the pump speed box has a selection handler; the other boxes are read only at
            // validation and export.
            cbPumpSpeed.SelectedIndexChanged += cbPumpSpeed_SelectedIndexChanged;
        }

        private void InitWizardPicture()
        {
            // The Bitmap constructor reads the file at once and throws if the path is missing or
            // is not an image.
            wizardControl1.Picture = new Bitmap(mDtmGuiManager.GuiConfigurations.DRASATORLogoIconFile);
        }

        private void cbPumpSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Finish is enabled first and disabled again unless the chosen text equals resource
            // strPumpSpeed1, which is the first item InitComboBox adds; e.g. with items "A","B",
            // choosing "B" shows the error and leaves Finish off, and choosing "A" turns it on.
            // The selection itself is kept.
            wizardControl1.FinishButton.Enabled = true;
            if (cbPumpSpeed.Text != Manager.GetResString(Config.DefaultResource + "strPumpSpeed1"))
            {
                MessageBox.Show(Manager.GetResString(Config.DefaultResource + "strErrorPumpSpeedWrongValue"));
                wizardControl1.FinishButton.Enabled = false;
            }
        }

        private void InitComboBox(string name)
        {
            try
            {
                ComboBox cb = null;

                // Searches every wizard page for a ComboBox named "cb"+name; SingleOrDefault
                // throws if one page holds two boxes with that name.
                foreach( WizardPage wp in wizardControl1.WizardPages)
                {
                    cb = wp.Controls.OfType<ComboBox>().SingleOrDefault(c => c.Name == "cb" + name);
                    if (cb != null) break;
                }

                // Ends in a NullReferenceException, caught below, if no page had the box.
                cb.Items.Clear();
                // DropDownList lets the user pick only the listed items, so Text is empty until a
                // choice is made, which the empty-field check depends on.
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                // The count and the items come from numbered resources: for name "Bypass" and a
                // count of "2", the items are strBypass1 and strBypass2. The 1-based numbering
                // matches the SelectedIndex+1 value written to the report.
                var counter = int.Parse(Manager.GetResString(Config.DefaultResource + "str" + name + "Count"));
                for (int i = 1; i <= counter; i++)
                {

                    string item = Manager.GetResString(Config.DefaultResource + "str" + name + i.ToString());
                    cb.Items.Add(item);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing box or a count that is not an integer, is
                // reported through the kernel, and whatever items were added so far stay in the
                // list.
                mBO.Kernel.OnError(string.Format("Error occurred while loading resource strings for pump analysis control: {0}", e));
            }


        }

        /// <summary>
        /// Returns true to reject the key. It rejects a comma when the text already holds one, and
        /// any key that is not a digit, backspace (char 8) or comma. With "3,5" in the box, "," is
        /// rejected and "7" is accepted; a dot is always rejected.
        /// </summary>
        private bool isNotDoubleValue(object sender, KeyPressEventArgs e)
        {
            char ch = e.KeyChar;
            TextBox txt = (TextBox)sender;
            string komma = ",";

            if (ch.ToString() == komma && txt.Text.IndexOf(komma, 0) != -1)
                return true;
            if (!char.IsDigit(ch) && ch != 8 && ch.ToString() != komma)
                return true;
            return false;
        }

        /// <summary>
        /// Rejects non-digits, and any key once the text length has reached len; backspace is
        /// always let through. With len 4 and "2019", typing "1" is rejected but backspace still
        /// works.
        /// </summary>
        private bool isNotIntegerValue(object sender, KeyPressEventArgs e, int len = 9999)
        {
            char ch = e.KeyChar;
            TextBox txt = (TextBox)sender;
            if (!char.IsDigit(ch) || txt.Text.Length >= len)
            {
                if (ch != 8)
                    return true;
            }
            return false;
        }


        private void tGeoHeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true drops the typed character, so the box can hold only digits
            // and at most one comma.
            e.Handled = isNotDoubleValue(sender, e);
        }

        private void tNmbrPumpsSys_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = isNotIntegerValue(sender, e, 9999);
        }

        private void tNmbrPumpsAnalysed_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = isNotIntegerValue(sender, e, 9999);
        }

        private void tNmbrStages_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = isNotIntegerValue(sender, e, 9999);
        }

        private void tMotorPower_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = isNotIntegerValue(sender, e, 9999);
        }

        private void tFabriYearPump_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Limit 4 caps this box at four digits; the other integer boxes pass 9999.
            e.Handled = isNotIntegerValue(sender, e, 4);
        }

        private void tSizeValveInlet_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = isNotDoubleValue(sender, e);
        }

        private void tSizeValveDischarge_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = isNotDoubleValue(sender, e);
        }

        private void tSizeNonReturn_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = isNotDoubleValue(sender, e);
        }

        private void tElectiPrice_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = isNotDoubleValue(sender, e);
        }

        private void wizardControl1_FinishClick(object sender, EventArgs e)
        {
            // The check shows a message for the first empty required field and returns true, so
            // nothing is uploaded.
            if (areControlsFilledNotProperly())
                return;
            StartExport();
        }

        private void StartExport()
        {
            // The wizard is disabled only if the upload started; it stays disabled until the
            // finished handler re-enables it, so Finish cannot start a second upload meanwhile.
            if (mCsvDataUploader.StartUpload())
            {
                wizardControl1.Enabled = false;
            };
        }

        private void ExportResultValuesToCsv(ResultValues resultValues)
        {
            // The dialog is shown again until a file is written; Cancel returns at once and
            // nothing is exported.
            bool save = false;

            //output file name
            saveFileDialog1.FileName = "";

            // check do we need to store nor csv, nor zip encoded bin file
            if (mBO.Settings.ParameterSettings.ZipCsvFileForPumpStatusAnalysis)
            {
                // Zipped branch: the whole text is built in memory, then zipped into the chosen
                // file.
                saveFileDialog1.Filter = "PSA|*.psa";
                while (!save)
                {
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        string OutFilename = saveFileDialog1.FileName;

                        StringBuilder Output = new StringBuilder();
                        // Name and Value are parallel lists; row i pairs Name[i] with Value[i].
                        for (int i = 0; i < resultValues.Name.Count; i++)
                        {
                            Output.Append(resultValues.Name[i] + CSVseparator + resultValues.Value[i] + Environment.NewLine);
                        }

                        // Encoding.Default is the system's ANSI code page here, while the plain
                        // branch's StreamWriter writes UTF-8, so the two formats encode non-ASCII
                        // text differently.
                        using (MemoryStream memStream = new MemoryStream(Encoding.Default.GetBytes(Output.ToString())))
                        {
                            try
                            {
                                FileZipper.ZipFile(memStream, OutFilename, "ZIP_PASSWORD_PLACEHOLDER");
                                // save turns true only after zipping succeeds; on failure a
                                // warning is logged, the resource message gets the file name in
                                // its {0}, and the loop opens the dialog again.
                                save = true;
                            }
                            catch (Exception ex)
                            {
                                mBO.Kernel.OnWarning(string.Format("Can't open psa-file for output : {0}", ex));
                                string strErrorMessage = Manager.GetResString(Config.DefaultResource + "strErrorFileCantOpen");
                                string strMessageBoxCaption = Manager.GetResString(Config.DefaultResource + "strErrorFileCantOpenCaption");
                                System.Windows.Forms.MessageBox.Show(String.Format(strErrorMessage, OutFilename), 
                                                             strMessageBoxCaption, 
                                                             System.Windows.Forms.MessageBoxButtons.OK);
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                return;
            }
            else
            {
                // Plain branch: same rows written straight to a .csv file.
                saveFileDialog1.Filter = "CSV|*.csv";
                while (!save)
                {
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        string OutFilename = saveFileDialog1.FileName;

                        try
                        {
                            using (StreamWriter sw = new StreamWriter(OutFilename))
                            {
                                for (int i = 0; i < resultValues.Name.Count; i++)
                                {
                                    // WriteLine ends each row with Environment.NewLine, as the
                                    // zipped branch does.
                                    sw.WriteLine(resultValues.Name[i] + CSVseparator + resultValues.Value[i]);
                                }
                                sw.Close();
                                save = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Same retry path as the zipped branch: log, show the file name in the
                            // message, reopen the dialog.
                            mBO.Kernel.OnWarning(string.Format("Can't open csv-file for output : {0}", ex));
                            string strErrorMessage = Manager.GetResString(Config.DefaultResource + "strErrorFileCantOpen");
                            string strMessageBoxCaption = Manager.GetResString(Config.DefaultResource + "strErrorFileCantOpenCaption");
                            System.Windows.Forms.MessageBox.Show(String.Format((strErrorMessage), OutFilename), 
                                                         strMessageBoxCaption, 
                                                         System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Row order is fixed: histogram entries in dictionary order, then uploader parameters in
        /// registration order, then wizard inputs, then serial number, firmware version, revision
        /// and date.
        /// </summary>
        private ResultValues CollectResultValues(Dictionary<string, string> histogramDataResult)
        {
            ResultValues resultValues = new ResultValues();


            foreach (string key in histogramDataResult.Keys)
            {

                resultValues.Name.Add(key);
                resultValues.Value.Add(histogramDataResult[key]);
            }

            foreach (string name in mCsvDataUploader.ParameterNames)
            {
                // ParameterNames and ParameterRegisters are filled together by Add, so each name
                // has a register.
                StandardRegisters reg = mCsvDataUploader.ParameterRegisters[name];

                resultValues.Name.Add(name);
                resultValues.Value.Add(mEditDataSet.GetDisplayValue(mCsvDataUploader.GetParameter(reg)));
            }

            foreach (WizardPage wp in wizardControl1.WizardPages)
            {
                foreach (Control control in wp.Controls)
                {
                    // Exact type tests skip labels and any subclass of ComboBox or TextBox.
                    if (control.GetType() == typeof(ComboBox))
                    {
                        ComboBox cb = (ComboBox)control;
                        // The Tag is the row name, so every combo box and text box on a page needs
                        // one, or ToString throws.
                        resultValues.Name.Add(cb.Tag.ToString());
                        if (cb.SelectedIndex >= 0)
                        {
                            // Writes the 1-based item number, not its text: the second item of
                            // cbBypass gives "Bypass\t2". With nothing selected the value is
                            // empty.
                            resultValues.Value.Add((cb.SelectedIndex+1).ToString());
                        }
                        else
                        {
                            resultValues.Value.Add("");
                        }
                    }
                    if (control.GetType() == typeof(TextBox))
                    {
                        TextBox tb = (TextBox)control;
                        resultValues.Name.Add(tb.Tag.ToString());
                        // Text is copied as typed; a decimal value keeps its comma.
                        resultValues.Value.Add(tb.Text.ToString());
                    }
                }
            }

            //add wibubox serial number to report
            resultValues.Name.Add("WibuBox Serial Number");
            // The cast requires the kernel to be DRASATOR.DTMLib.Engine.Kernel.
            resultValues.Value.Add(((DRASATOR.DTMLib.Engine.Kernel)mBO.Kernel).DongleUserRights.GetSerialNumber());

            //add revision and firmware firmware information to report
            resultValues.Name.Add("Firmware version");
            // Firmware version and revision are read through the uploader by register, though they
            // are not in the registered name list.
            resultValues.Value.Add(mEditDataSet.GetDisplayValue(mCsvDataUploader.GetParameter(StandardRegisters.DevChar_FirmwareVersion)));

            resultValues.Name.Add("Revision");
            resultValues.Value.Add(mEditDataSet.GetDisplayValue(mCsvDataUploader.GetParameter(StandardRegisters.DevChar_FirmwareRevision)));

            //add datetime to report
            resultValues.Name.Add(Manager.GetResString(Config.DefaultResource + "strDatetime"));
            // Local time, formatted with a format string from the resources, so the layout follows
            // the loaded resource language.
            resultValues.Value.Add(String.Format(Manager.GetResString(Config.DefaultResource + "strDatetimeFormat"), DateTime.Now));

            return resultValues;
        }

        /// <summary>
        /// Checks 13 fields in a fixed order and stops at the first empty one, showing the message
        /// with that field's label text. Text made only of spaces passes.
        /// </summary>
        private bool areControlsFilledNotProperly()
        {
            //serach in resources
            string strErrorMessage = Manager.GetResString(Config.DefaultResource + "strErrorEmptyInputField");

            if (tAppliDescipt.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblAppliDescipt.Text));
                return true;
            }
            if (cbAppliType.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblAppliType.Text));
                return true;
            }
            if (cbHydrauSys.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblHydrauSys.Text));
                return true;
            }
            if (tGeoHeight.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblGeoHeight.Text));
                return true;
            }
            if (tFluidName.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblFluidName.Text));
                return true;
            }
            if (tNmbrPumpsSys.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblNmbrPumpsSys.Text));
                return true;
            }
            if (tNmbrPumpsAnalysed.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblNmbrPumpsAnalysed.Text));
                return true;
            }
            if (cbPumpSpeed.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblPumpSpeed.Text));
                return true;
            }
            if (cbControlMode.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblControlMode.Text));
                return true;
            }
            if (cbPumpType.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblPumpType.Text));
                return true;
            }
            if (tSizePump.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblSizePump.Text));
                return true;
            }
            if (cbEffiClass.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblEffiClass.Text));
                return true;
            }
            if (cbBypass.Text == string.Empty)
            {
                MessageBox.Show(string.Format(strErrorMessage, lblBypass.Text));
                return true;
            }
            return false;
        }


        #region IDtm2Component Members

        /// <summary>
        /// The edit data set is the directly connected device's part of the GUI manager's data set,
        /// and the uploader is created here. This must therefore run before Finish can start an
        /// upload.
        /// </summary>
        void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as BusinessModel.Parameter.IGlobalParameterDataSet, bo);
        /// <summary>
        /// Both casts throw if the host passes other types, and a failed "as" cast above makes
        /// dataSet null here. First throws if no device instance is directly connected.
        /// </summary>
        private void InitDTM2(BusinessModel.Parameter.IGlobalParameterDataSet dataSet, DTMBObase bo)
        {
            mBO = (LevelControlLib.DTMBO)bo;
            var parameterManager = ((DTMLib.ParametersNew)mBO.Kernel.Parameters).ParameterManager;
            mEditDataSet = dataSet.GetDeviceDataSet(parameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));
            // The device config of the firmware package that matches the connected device.
            InitCsvDataUploader(DeviceConfigLoaderFactory.Create(mDtmGuiManager, parameterManager));
        }

        /// <summary>
        /// The finished handler is attached before the parameters are registered; the registration
        /// order sets the report's row order.
        /// </summary>
        private void InitCsvDataUploader(DTMLib.Loader.IDeviceConfigLoaderDeviceDtm deviceConfigLoader)
        {
            mCsvDataUploader = new CsvDataUploader(mBO, mEditDataSet, deviceConfigLoader);
            mCsvDataUploader.CsvDataUploadFinished += CsvDataUploadFinishedEventhandler;
            AddParameterToCsvUploader();
        }

        private void CsvDataUploadFinishedEventhandler(object sender, CsvDataUploadFinishedEventArgs e)
        {
            // Completion may be raised off the UI thread; the handler then posts itself to the UI
            // thread and returns, so the dialogs and controls are touched only there.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<CsvDataUploadFinishedEventArgs>(CsvDataUploadFinishedEventhandler), new object[] { sender, e });
                return;
            }

            try
            {
                ResultValues resultValues = CollectResultValues(e.HistogramDataResult);
                ExportResultValuesToCsv(resultValues);
            }
            finally
            {
                // Re-enables the wizard after saving, after Cancel, or when collecting or saving
                // throws; the exception still propagates.
                wizardControl1.Enabled = true;
            }
        }

        private void AddParameterToCsvUploader()
        {
            // Each name becomes a report row name. There are seven flow (q_0 to q_6), seven head
            // (h_0 to h_6) and seven motor power (p_0 to p_6) points, then single values.
            mCsvDataUploader.Add("q_opt", StandardRegisters.PumpInfo_StableRatedFlow);
            mCsvDataUploader.Add("q_0", StandardRegisters.PumpInfo_StablePointFlow1);
            mCsvDataUploader.Add("q_1", StandardRegisters.PumpInfo_StablePointFlow2);
            mCsvDataUploader.Add("q_2", StandardRegisters.PumpInfo_StablePointFlow3);
            mCsvDataUploader.Add("q_3", StandardRegisters.PumpInfo_StablePointFlow4);
            mCsvDataUploader.Add("q_4", StandardRegisters.PumpInfo_StablePointFlow5);
            mCsvDataUploader.Add("q_5", StandardRegisters.PumpInfo_StablePointFlow6);
            mCsvDataUploader.Add("q_6", StandardRegisters.PumpInfo_StablePointFlow7);
            mCsvDataUploader.Add("h_0", StandardRegisters.PumpInfo_StablePointHead1);
            mCsvDataUploader.Add("h_1", StandardRegisters.PumpInfo_StablePointHead2);
            mCsvDataUploader.Add("h_2", StandardRegisters.PumpInfo_StablePointHead3);
            mCsvDataUploader.Add("h_3", StandardRegisters.PumpInfo_StablePointHead4);
            mCsvDataUploader.Add("h_4", StandardRegisters.PumpInfo_StablePointHead5);
            mCsvDataUploader.Add("h_5", StandardRegisters.PumpInfo_StablePointHead6);
            mCsvDataUploader.Add("h_6", StandardRegisters.PumpInfo_StablePointHead7);
            mCsvDataUploader.Add("h_sw", StandardRegisters.PumpInfo_WaterColumn);
            mCsvDataUploader.Add("p_0", StandardRegisters.PumpInfo_StablePointMotorPower1);
            mCsvDataUploader.Add("p_1", StandardRegisters.PumpInfo_StablePointMotorPower2);
            mCsvDataUploader.Add("p_2", StandardRegisters.PumpInfo_StablePointMotorPower3);
            mCsvDataUploader.Add("p_3", StandardRegisters.PumpInfo_StablePointMotorPower4);
            mCsvDataUploader.Add("p_4", StandardRegisters.PumpInfo_StablePointMotorPower5);
            mCsvDataUploader.Add("p_5", StandardRegisters.PumpInfo_StablePointMotorPower6);
            mCsvDataUploader.Add("p_6", StandardRegisters.PumpInfo_StablePointMotorPower7);
            mCsvDataUploader.Add("f_rated", StandardRegisters.Settings_RatedPumpSpeed);
            mCsvDataUploader.Add("ratedPumpSpeed", StandardRegisters.SystemProper_PumpRatedSpeed);
            mCsvDataUploader.Add("rho", StandardRegisters.SystemProper_FluidDensity);
            mCsvDataUploader.Add("ratedMotorPower", StandardRegisters.SystemProper_PumpRatedPower);
            mCsvDataUploader.Add("ratedMotorVoltage", StandardRegisters.SystemProper_MotorRatedVoltage);
            mCsvDataUploader.Add("ratedMotorCurrent", StandardRegisters.Settings_IfServiceFactor);
            mCsvDataUploader.Add("ratedMotorCosPhi", StandardRegisters.Settings_IfCosPhi);
        }

        /// <summary>
        /// Online changes need no action here.
        /// </summary>
        void IDtm2Component.OnlineStateChanged(bool isOnline)
        {
        }

        void IDtm2Component.PrepareToReleaseDTM2()
        {
            // Does nothing if InitDtm2 never ran, because the uploader is created only there.
            if (mCsvDataUploader != null)
            {
                mCsvDataUploader.Dispose();
                mCsvDataUploader.CsvDataUploadFinished -= CsvDataUploadFinishedEventhandler;
            }
        }

        List<IDtm2Component> IDtm2Component.Childs
        {
            // Has no child components; each read returns a new empty list.
            get { return new List<IDtm2Component>(); }
        }



        #endregion

        #region code moved from designer file

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip; the child controls are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Label texts are inserted into the empty-field messages, so renaming a label in the
        /// resources changes that text.
        /// </summary>
        private System.Windows.Forms.Label lblAppliDescipt;
        private System.Windows.Forms.Label lblGeoHeight;
        private System.Windows.Forms.Label lblFluidName;
        private System.Windows.Forms.Label lblNmbrPumpsSys;
        private System.Windows.Forms.Label lblNmbrPumpsAnalysed;
        private System.Windows.Forms.Label lblAppliType;
        private System.Windows.Forms.Label lblPumpSpeed;
        private System.Windows.Forms.Label lblHydrauSys;
        private System.Windows.Forms.Label lblControlMode;
        private System.Windows.Forms.Label lblEffiClass;
        private System.Windows.Forms.Label lblSizePump;
        private System.Windows.Forms.Label lblPumpType;
        private System.Windows.Forms.Label lblBypass;
        /// <summary>
        /// Container that owns toolTip1, so it is disposed with this control.
        /// </summary>
        private IContainer components;
        private ToolTip toolTip1;
        private WizardPage wizardPage5;
        /// <summary>
        /// Reused on each export; FileName is cleared and Filter is set for the chosen format each
        /// time.
        /// </summary>
        private SaveFileDialog saveFileDialog1;
        private WizardPage wizardPage1;
        /// <summary>
        /// The Tag values of these boxes become report row names; changing one changes the exported
        /// name.
        /// </summary>
        private ComboBox cbBypass;
        private ComboBox cbEffiClass;
        private ComboBox cbPumpType;
        private TextBox tSizePump;
        private ComboBox cbControlMode;
        private ComboBox cbPumpSpeed;
        private ComboBox cbHydrauSys;
        private ComboBox cbAppliType;
        private TextBox tNmbrPumpsAnalysed;
        private TextBox tNmbrPumpsSys;
        private TextBox tFluidName;
        private TextBox tGeoHeight;
        private TextBox tAppliDescipt;
        private Label lblNmbrPumpsAnalysedMeasure;
        private Label lblNmbrPumpsSysMeasure;
        private Label lblGeoHeightMeasure;
        /// <summary>
        /// Only wizardPage1 is added to its pages, and Back, Next and Cancel are hidden, so Finish
        /// is the only action.
        /// </summary>
        private WizardControl wizardControl1;
 


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PumpAnalysisCtrl));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblAppliDescipt = new System.Windows.Forms.Label();
            this.lblGeoHeight = new System.Windows.Forms.Label();
            this.lblFluidName = new System.Windows.Forms.Label();
            this.lblNmbrPumpsSys = new System.Windows.Forms.Label();
            this.lblNmbrPumpsAnalysed = new System.Windows.Forms.Label();
            this.lblAppliType = new System.Windows.Forms.Label();
            this.lblPumpSpeed = new System.Windows.Forms.Label();
            this.lblHydrauSys = new System.Windows.Forms.Label();
            this.lblControlMode = new System.Windows.Forms.Label();
            this.lblEffiClass = new System.Windows.Forms.Label();
            this.lblSizePump = new System.Windows.Forms.Label();
            this.lblPumpType = new System.Windows.Forms.Label();
            this.lblBypass = new System.Windows.Forms.Label();
            this.wizardPage5 = new Crownwood.DotNetMagic.Controls.WizardPage();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.wizardPage1 = new Crownwood.DotNetMagic.Controls.WizardPage();
            this.cbBypass = new System.Windows.Forms.ComboBox();
            this.cbEffiClass = new System.Windows.Forms.ComboBox();
            this.cbPumpType = new System.Windows.Forms.ComboBox();
            this.tSizePump = new System.Windows.Forms.TextBox();
            this.cbControlMode = new System.Windows.Forms.ComboBox();
            this.cbPumpSpeed = new System.Windows.Forms.ComboBox();
            this.cbHydrauSys = new System.Windows.Forms.ComboBox();
            this.cbAppliType = new System.Windows.Forms.ComboBox();
            this.tNmbrPumpsAnalysed = new System.Windows.Forms.TextBox();
            this.tNmbrPumpsSys = new System.Windows.Forms.TextBox();
            this.tFluidName = new System.Windows.Forms.TextBox();
            this.tGeoHeight = new System.Windows.Forms.TextBox();
            this.tAppliDescipt = new System.Windows.Forms.TextBox();
            this.lblNmbrPumpsAnalysedMeasure = new System.Windows.Forms.Label();
            this.lblNmbrPumpsSysMeasure = new System.Windows.Forms.Label();
            this.lblGeoHeightMeasure = new System.Windows.Forms.Label();
            this.wizardControl1 = new Crownwood.DotNetMagic.Controls.WizardControl();
            this.wizardPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblAppliDescipt
            // 
            resources.ApplyResources(this.lblAppliDescipt, "lblAppliDescipt");
            this.lblAppliDescipt.Name = "lblAppliDescipt";
            this.toolTip1.SetToolTip(this.lblAppliDescipt, resources.GetString("lblAppliDescipt.ToolTip"));
            // 
            // lblGeoHeight
            // 
            resources.ApplyResources(this.lblGeoHeight, "lblGeoHeight");
            this.lblGeoHeight.Name = "lblGeoHeight";
            this.toolTip1.SetToolTip(this.lblGeoHeight, resources.GetString("lblGeoHeight.ToolTip"));
            // 
            // lblFluidName
            // 
            resources.ApplyResources(this.lblFluidName, "lblFluidName");
            this.lblFluidName.Name = "lblFluidName";
            this.toolTip1.SetToolTip(this.lblFluidName, resources.GetString("lblFluidName.ToolTip"));
            // 
            // lblNmbrPumpsSys
            // 
            resources.ApplyResources(this.lblNmbrPumpsSys, "lblNmbrPumpsSys");
            this.lblNmbrPumpsSys.Name = "lblNmbrPumpsSys";
            this.toolTip1.SetToolTip(this.lblNmbrPumpsSys, resources.GetString("lblNmbrPumpsSys.ToolTip"));
            // 
            // lblNmbrPumpsAnalysed
            // 
            resources.ApplyResources(this.lblNmbrPumpsAnalysed, "lblNmbrPumpsAnalysed");
            this.lblNmbrPumpsAnalysed.Name = "lblNmbrPumpsAnalysed";
            this.toolTip1.SetToolTip(this.lblNmbrPumpsAnalysed, resources.GetString("lblNmbrPumpsAnalysed.ToolTip"));
            // 
            // lblAppliType
            // 
            resources.ApplyResources(this.lblAppliType, "lblAppliType");
            this.lblAppliType.Name = "lblAppliType";
            this.toolTip1.SetToolTip(this.lblAppliType, resources.GetString("lblAppliType.ToolTip"));
            // 
            // lblPumpSpeed
            // 
            resources.ApplyResources(this.lblPumpSpeed, "lblPumpSpeed");
            this.lblPumpSpeed.Name = "lblPumpSpeed";
            this.toolTip1.SetToolTip(this.lblPumpSpeed, resources.GetString("lblPumpSpeed.ToolTip"));
            // 
            // lblHydrauSys
            // 
            resources.ApplyResources(this.lblHydrauSys, "lblHydrauSys");
            this.lblHydrauSys.Name = "lblHydrauSys";
            this.toolTip1.SetToolTip(this.lblHydrauSys, resources.GetString("lblHydrauSys.ToolTip"));
            // 
            // lblControlMode
            // 
            resources.ApplyResources(this.lblControlMode, "lblControlMode");
            this.lblControlMode.Name = "lblControlMode";
            this.toolTip1.SetToolTip(this.lblControlMode, resources.GetString("lblControlMode.ToolTip"));
            // 
            // lblEffiClass
            // 
            resources.ApplyResources(this.lblEffiClass, "lblEffiClass");
            this.lblEffiClass.Name = "lblEffiClass";
            this.toolTip1.SetToolTip(this.lblEffiClass, resources.GetString("lblEffiClass.ToolTip"));
            // 
            // lblSizePump
            // 
            resources.ApplyResources(this.lblSizePump, "lblSizePump");
            this.lblSizePump.Name = "lblSizePump";
            this.toolTip1.SetToolTip(this.lblSizePump, resources.GetString("lblSizePump.ToolTip"));
            // 
            // lblPumpType
            // 
            resources.ApplyResources(this.lblPumpType, "lblPumpType");
            this.lblPumpType.Name = "lblPumpType";
            this.toolTip1.SetToolTip(this.lblPumpType, resources.GetString("lblPumpType.ToolTip"));
            // 
            // lblBypass
            // 
            resources.ApplyResources(this.lblBypass, "lblBypass");
            this.lblBypass.Name = "lblBypass";
            this.toolTip1.SetToolTip(this.lblBypass, resources.GetString("lblBypass.ToolTip"));
            // 
            // wizardPage5
            // 
            resources.ApplyResources(this.wizardPage5, "wizardPage5");
            this.wizardPage5.FullPage = false;
            this.wizardPage5.InactiveBackColor = System.Drawing.Color.Empty;
            this.wizardPage5.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.wizardPage5.InactiveTextColor = System.Drawing.Color.Empty;
            this.wizardPage5.Name = "wizardPage5";
            this.wizardPage5.SelectBackColor = System.Drawing.Color.Empty;
            this.wizardPage5.Selected = false;
            this.wizardPage5.SelectTextBackColor = System.Drawing.Color.Empty;
            this.wizardPage5.SelectTextColor = System.Drawing.Color.Empty;
            // 
            // wizardPage1
            // 
            resources.ApplyResources(this.wizardPage1, "wizardPage1");
            this.wizardPage1.Controls.Add(this.lblBypass);
            this.wizardPage1.Controls.Add(this.cbBypass);
            this.wizardPage1.Controls.Add(this.cbEffiClass);
            this.wizardPage1.Controls.Add(this.cbPumpType);
            this.wizardPage1.Controls.Add(this.tSizePump);
            this.wizardPage1.Controls.Add(this.lblEffiClass);
            this.wizardPage1.Controls.Add(this.lblSizePump);
            this.wizardPage1.Controls.Add(this.lblPumpType);
            this.wizardPage1.Controls.Add(this.cbControlMode);
            this.wizardPage1.Controls.Add(this.cbPumpSpeed);
            this.wizardPage1.Controls.Add(this.cbHydrauSys);
            this.wizardPage1.Controls.Add(this.cbAppliType);
            this.wizardPage1.Controls.Add(this.tNmbrPumpsAnalysed);
            this.wizardPage1.Controls.Add(this.tNmbrPumpsSys);
            this.wizardPage1.Controls.Add(this.tFluidName);
            this.wizardPage1.Controls.Add(this.tGeoHeight);
            this.wizardPage1.Controls.Add(this.tAppliDescipt);
            this.wizardPage1.Controls.Add(this.lblControlMode);
            this.wizardPage1.Controls.Add(this.lblHydrauSys);
            this.wizardPage1.Controls.Add(this.lblPumpSpeed);
            this.wizardPage1.Controls.Add(this.lblAppliType);
            this.wizardPage1.Controls.Add(this.lblNmbrPumpsAnalysedMeasure);
            this.wizardPage1.Controls.Add(this.lblNmbrPumpsSysMeasure);
            this.wizardPage1.Controls.Add(this.lblNmbrPumpsAnalysed);
            this.wizardPage1.Controls.Add(this.lblNmbrPumpsSys);
            this.wizardPage1.Controls.Add(this.lblFluidName);
            this.wizardPage1.Controls.Add(this.lblGeoHeightMeasure);
            this.wizardPage1.Controls.Add(this.lblGeoHeight);
            this.wizardPage1.Controls.Add(this.lblAppliDescipt);
            this.wizardPage1.FullPage = false;
            this.wizardPage1.InactiveBackColor = System.Drawing.Color.Empty;
            this.wizardPage1.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.wizardPage1.InactiveTextColor = System.Drawing.Color.Empty;
            this.wizardPage1.Name = "wizardPage1";
            this.wizardPage1.SelectBackColor = System.Drawing.Color.Empty;
            this.wizardPage1.SelectTextBackColor = System.Drawing.Color.Empty;
            this.wizardPage1.SelectTextColor = System.Drawing.Color.Empty;
            // 
            // cbBypass
            // 
            this.cbBypass.FormattingEnabled = true;
            resources.ApplyResources(this.cbBypass, "cbBypass");
            this.cbBypass.Name = "cbBypass";
            this.cbBypass.Tag = "Bypass";
            // 
            // cbEffiClass
            // 
            this.cbEffiClass.FormattingEnabled = true;
            resources.ApplyResources(this.cbEffiClass, "cbEffiClass");
            this.cbEffiClass.Name = "cbEffiClass";
            this.cbEffiClass.Tag = "EffiClass";
            // 
            // cbPumpType
            // 
            this.cbPumpType.FormattingEnabled = true;
            resources.ApplyResources(this.cbPumpType, "cbPumpType");
            this.cbPumpType.Name = "cbPumpType";
            this.cbPumpType.Tag = "PumpType";
            // 
            // tSizePump
            // 
            resources.ApplyResources(this.tSizePump, "tSizePump");
            this.tSizePump.Name = "tSizePump";
            this.tSizePump.Tag = "SizePump";
            // 
            // cbControlMode
            // 
            this.cbControlMode.FormattingEnabled = true;
            resources.ApplyResources(this.cbControlMode, "cbControlMode");
            this.cbControlMode.Name = "cbControlMode";
            this.cbControlMode.Tag = "ControlMode";
            // 
            // cbPumpSpeed
            // 
            this.cbPumpSpeed.FormattingEnabled = true;
            resources.ApplyResources(this.cbPumpSpeed, "cbPumpSpeed");
            this.cbPumpSpeed.Name = "cbPumpSpeed";
            this.cbPumpSpeed.Tag = "PumpSpeed";
            // 
            // cbHydrauSys
            // 
            this.cbHydrauSys.FormattingEnabled = true;
            resources.ApplyResources(this.cbHydrauSys, "cbHydrauSys");
            this.cbHydrauSys.Name = "cbHydrauSys";
            this.cbHydrauSys.Tag = "HydrauSys";
            // 
            // cbAppliType
            // 
            this.cbAppliType.FormattingEnabled = true;
            resources.ApplyResources(this.cbAppliType, "cbAppliType");
            this.cbAppliType.Name = "cbAppliType";
            this.cbAppliType.Tag = "AppliType";
            // 
            // tNmbrPumpsAnalysed
            // 
            resources.ApplyResources(this.tNmbrPumpsAnalysed, "tNmbrPumpsAnalysed");
            this.tNmbrPumpsAnalysed.Name = "tNmbrPumpsAnalysed";
            this.tNmbrPumpsAnalysed.Tag = "NmbrPumpsAnalysed";
            this.tNmbrPumpsAnalysed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tNmbrPumpsAnalysed_KeyPress);
            // 
            // tNmbrPumpsSys
            // 
            resources.ApplyResources(this.tNmbrPumpsSys, "tNmbrPumpsSys");
            this.tNmbrPumpsSys.Name = "tNmbrPumpsSys";
            this.tNmbrPumpsSys.Tag = "NmbrPumpsSys";
            this.tNmbrPumpsSys.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tNmbrPumpsSys_KeyPress);
            // 
            // tFluidName
            // 
            resources.ApplyResources(this.tFluidName, "tFluidName");
            this.tFluidName.Name = "tFluidName";
            this.tFluidName.Tag = "FluidName";
            // 
            // tGeoHeight
            // 
            resources.ApplyResources(this.tGeoHeight, "tGeoHeight");
            this.tGeoHeight.Name = "tGeoHeight";
            this.tGeoHeight.Tag = "GeoHeight";
            this.tGeoHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tGeoHeight_KeyPress);
            // 
            // tAppliDescipt
            // 
            resources.ApplyResources(this.tAppliDescipt, "tAppliDescipt");
            this.tAppliDescipt.Name = "tAppliDescipt";
            this.tAppliDescipt.Tag = "AppliDescipt";
            // 
            // lblNmbrPumpsAnalysedMeasure
            // 
            resources.ApplyResources(this.lblNmbrPumpsAnalysedMeasure, "lblNmbrPumpsAnalysedMeasure");
            this.lblNmbrPumpsAnalysedMeasure.Name = "lblNmbrPumpsAnalysedMeasure";
            // 
            // lblNmbrPumpsSysMeasure
            // 
            resources.ApplyResources(this.lblNmbrPumpsSysMeasure, "lblNmbrPumpsSysMeasure");
            this.lblNmbrPumpsSysMeasure.Name = "lblNmbrPumpsSysMeasure";
            // 
            // lblGeoHeightMeasure
            // 
            resources.ApplyResources(this.lblGeoHeightMeasure, "lblGeoHeightMeasure");
            this.lblGeoHeightMeasure.Name = "lblGeoHeightMeasure";
            // 
            // wizardControl1
            // 
            resources.ApplyResources(this.wizardControl1, "wizardControl1");
            this.wizardControl1.HeaderPanel.BackColor = System.Drawing.SystemColors.Window;
            this.wizardControl1.HeaderPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("wizardControl1.HeaderPanel.Dock")));
            this.wizardControl1.HeaderPanel.Location = ((System.Drawing.Point)(resources.GetObject("wizardControl1.HeaderPanel.Location")));
            this.wizardControl1.HeaderPanel.Name = "_panelTop";
            this.wizardControl1.HeaderPanel.Size = ((System.Drawing.Size)(resources.GetObject("wizardControl1.HeaderPanel.Size")));
            this.wizardControl1.HeaderPanel.TabIndex = ((int)(resources.GetObject("wizardControl1.HeaderPanel.TabIndex")));
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.SelectedIndex = 0;
            this.wizardControl1.ShowBackButton = Crownwood.DotNetMagic.Controls.Status.No;
            this.wizardControl1.ShowCancelButton = Crownwood.DotNetMagic.Controls.Status.No;
            this.wizardControl1.ShowNextButton = Crownwood.DotNetMagic.Controls.Status.No;
            this.wizardControl1.TrailerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.wizardControl1.TrailerPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("wizardControl1.TrailerPanel.Dock")));
            this.wizardControl1.TrailerPanel.Location = ((System.Drawing.Point)(resources.GetObject("wizardControl1.TrailerPanel.Location")));
            this.wizardControl1.TrailerPanel.Name = "_panelBottom";
            this.wizardControl1.TrailerPanel.Size = ((System.Drawing.Size)(resources.GetObject("wizardControl1.TrailerPanel.Size")));
            this.wizardControl1.TrailerPanel.TabIndex = ((int)(resources.GetObject("wizardControl1.TrailerPanel.TabIndex")));
            this.wizardControl1.WizardPages.AddRange(new Crownwood.DotNetMagic.Controls.WizardPage[] {
            this.wizardPage1});
            this.wizardControl1.FinishClick += new System.EventHandler(this.wizardControl1_FinishClick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl1);
            this.Name = "PumpAnalysisCtrl";
            this.Load += new System.EventHandler(this.PumpAnalysisCtrl_Load);
            this.wizardPage1.ResumeLayout(false);
            this.wizardPage1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
