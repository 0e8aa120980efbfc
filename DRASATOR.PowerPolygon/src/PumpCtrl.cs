/*
 * Provides a WinForms control that produces power-polygon values for a pump, either from a
 * database pump selection made through a chain of dependent combo boxes or from flow/head/power
 * points typed into a grid, and writes them to the device. The host must set ParameterManager and
 * call InitDtm2 before the control loads, because that call stores the kernel object and edit data
 * set, unpacks the two SQLite databases from the firmware zip and creates the data provider the
 * combo boxes read from. On load, each combo box is rebound with its change handler detached and
 * then fires that handler itself, so a change upstream refills every box below it. The Next button
 * runs the polygon calculator for the active tab, saves each value as a numbered parameter and
 * downloads the modified parameters.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.PowerPolygon.Controls;
using DRASATOR.PowerPolygon.DataClasses;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon.ST;

using DRASATOR.DTMLib.Firmware;
using Manager = Ixmetia.DTMKit.Localisation.Manager;
using String = System.String;

#endregion

namespace DRASATOR.PowerPolygon
{
    public partial class PumpCtrl : UserControl, IDtm2Component
    {
        /// <summary>
        /// Calculation mode used for preselection: it filters the product family query and picks
        /// the version entry whose CalcMode matches.
        /// </summary>
        const string DefaultCalcMode = "mode_vp";

        /// <summary>
        /// Definitions database that fills the combo boxes; its provider is created in InitDTM2
        /// only when the file could be unpacked.
        /// </summary>
        const String DATABASE_ENERCO_NAME = "EnerCo.sqlite";
        DbDataProviderSQLLite mDbDataprovider;

        /// <summary>
        /// Pump curve database; only its path is handed to the calculator in database mode.
        /// </summary>
        const String DATABASE_CURVES_NAME = "pumps.sqlite";
        
        /// <summary>
        /// Resolves and unpacks the firmware zip that carries both databases; built in InitDTM2
        /// from ParameterManager paths.
        /// </summary>
        FirmwareZipfileManager mZipfileManager;
        
        // pump data database
        FileInfo mCurvesDBFile;

        // definitions database
        FileInfo mEnerCoDBFile;

        /// <summary>
        /// Kernel access for error reports and dialogs; assigned only in InitDTM2, and the load
        /// handler's catch block uses it too.
        /// </summary>
        DTMBObase mBO;
        private TextBox tbAnzahlPumpen;
        /// <summary>
        /// Edit data set whose modified parameters are downloaded after a calculation.
        /// </summary>
        IGlobalParameterDataSet mEditDataSet = null;
        #region IDtm2Component Members

        /// <summary>
        /// Assigned from outside the class; InitDTM2, the load handler and the Next button all read
        /// it, so it must be set before InitDtm2 is called.
        /// </summary>
        internal ParameterManager ParameterManager
        {
            get;
            set;
        }

        public PumpCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitTabPumptyp reads through mDbDataprovider, so InitDTM2 must already have run; any
        /// exception here is reported through the kernel instead of escaping the Load event.
        /// </summary>
        private void PumpCtrl_Load(object sender, EventArgs e)
        {
            try
            {
                InitTabPumptyp();
                InitTabManual();

                BindEvents();
            }
            catch(Exception ex)
            {
                mBO.Kernel.OnError(String.Format("Error occurred while loading control: {0}", ex));
            }
        }

        private void InitTabManual()
        {
            // The manual panel gets the parameter manager, its data set and the kernel object so
            // it can show and edit rated motor power and pump speed.
            manualParametersPanel.Init(this.ParameterManager, this.ParameterManager.DataSet, mBO);

        } // InitTabManual ()

        // ============================================================================
        //
        // Description : attach events
        //
        // ---------------------------------------------------------------------------
        private void BindEvents()
        {
            // Detached again in PrepareToReleaseDTM2.
            this.Resize += new EventHandler(PumpCtrl_Resize);
        } // bind events


        /// <summary>
        /// Sizes the grid to fit its content: row heights plus column header height, and column
        /// widths plus row header width, each plus 2 pixels. Example: three 22 px rows and a 25 px
        /// header give a client height of 66 + 25 + 2 = 93.
        /// </summary>
        private void setControlContentSize()
        {
            int _yRows = 0;

            // Breite der einzelnen Zeilen (Höhen) bestimmen und addieren
            foreach (DataGridViewRow row in manualParametersArray.Rows)
            {
                _yRows += row.Height;
            }

            // Höhe der Spalten addieren
            _yRows += manualParametersArray.ColumnHeadersHeight;

            // Breite der einzelnen Spalten bestimmen und addieren
            int _xLines = 0;
            foreach (DataGridViewColumn col in manualParametersArray.Columns)
            {
                _xLines += col.Width;
            }

            // Breite der Zeilenüberschrift addieren
            _xLines += manualParametersArray.RowHeadersWidth;

            // neue Größe dem Control zuweisen
            manualParametersArray.ClientSize = new Size(_xLines + 2, _yRows + 2);

        } // setControlContentSize ()


        /// <summary>
        /// Cascade: country refills product family; product family refills version and pump series;
        /// version refills the pump count and pump size; series and size both refill stages.
        /// </summary>
        private void cmbCountry_SelectedValueChanged(object sender, EventArgs e)
        {
            InitCmbProductfamily();
        }

        private void cmbProductfamily_SelectedValueChanged(object sender, EventArgs e)
        {
            InitCmbVersion();
            InitCmbPumpseries();
        }

        private void cmbVersion_SelectedValueChanged(object sender, EventArgs e)
        {
            InitCmbAnzahlPumpen();
            InitCmbPumpsize();
        }

        /// <summary>
        /// Stages depend on both series and size, so this handler and the size handler both reload
        /// them.
        /// </summary>
        private void cmbPumpseries_SelectedValueChanged(object sender, EventArgs e)
        {
            InitCmbStufen();
        }

        private void cmbPumpsize_SelectedValueChanged(object sender, EventArgs e)
        {
            InitCmbStufen();
        }

        /// <summary>
        /// Upstream boxes must be filled first, since each step reads the SelectedValue of the
        /// boxes above it. Because each Init method ends by calling its own change handler,
        /// InitCmbCountry alone already refills every box below it; the later calls fill them again
        /// from the same selections.
        /// </summary>
        private void InitTabPumptyp()
        {
            InitCmbCountry();
            InitCmbProductfamily();
            InitCmbVersion();
            InitCmbAnzahlPumpen();
            InitCmbPumpseries();
            InitCmbPumpsize();
            InitCmbStufen();
        }

        // ============================================================================
        //
        // Description : initialize country combo box
        //
        // ---------------------------------------------------------------------------
        private void InitCmbCountry()
        {
            // Detached while DataSource and SelectedItem are set, so binding does not start the
            // cascade partway through; the handler is called once explicitly at the end.
            cmbCountry.SelectedValueChanged -= new EventHandler(cmbCountry_SelectedValueChanged);

            List<DataDefCountry> livCountries = new List<DataDefCountry>();

            livCountries = mDbDataprovider.GetCountries();

            cmbCountry.DataSource = livCountries;
            cmbCountry.DisplayMember = "Name";
            cmbCountry.ValueMember = "ID";

            // Kernel language ID is matched against each country's LanguageCode to choose the
            // default country.
            int languageId = mBO.Kernel.LanguageId;
            DataDefCountry preselectedCountry = GetPreselectedCountry(livCountries, languageId);

            // With no match, the selection made by the DataSource binding stays in place.
            if (preselectedCountry != null)
            {
                cmbCountry.SelectedItem = preselectedCountry;
            }

            cmbCountry.SelectedValueChanged += new EventHandler(cmbCountry_SelectedValueChanged);

            // fill dependet combo boxes
            cmbCountry_SelectedValueChanged(cmbCountry, EventArgs.Empty);
        }

        /// <summary>
        /// Get the preselected country depending on the language id and if there is more than one country for that language id the one with the lowest id
        /// </summary>
        /// <param name="allCountries">all countries which are currently loaded</param>
        /// <param name="languageId">current language id</param>
        /// <returns>The searched (preselected) country</returns>
        private DataDefCountry GetPreselectedCountry(List<DataDefCountry> allCountries, int languageId)
        {
            // Among countries for the language, sorting ascending by ID puts the lowest ID first.
            // Example: matches with IDs 7 and 3 return the country with ID 3.
            List<DataDefCountry> matchingCountries = allCountries.FindAll(country => country.LanguageCode == languageId);
            matchingCountries.Sort(this.CompareIds);

            if (matchingCountries.Count > 0)
            {
                return matchingCountries[0];
            }

            return null;
        }

        /// <summary>
        /// Comparison delegate for List.Sort: nulls sort before any country, two nulls compare
        /// equal.
        /// </summary>
        private int CompareIds(DataDefCountry country1, DataDefCountry country2)
        {
            if (country1 == null)
            {
                if (country2 == null)
                {
                    return 0;
                }

                return -1;
            }

            if (country2 == null)
            {
                return 1;
            }

            // Both IDs are cast to int before subtracting. Example: IDs 3 and 7 give -4, so ID 3
            // sorts first.
            return (int)country1.ID - (int)country2.ID;
        }

        // ============================================================================
        //
        // Description : initialize productfamily combo box
        //
        // ---------------------------------------------------------------------------
        private void InitCmbProductfamily()
        {
            cmbProductfamily.SelectedValueChanged -= new EventHandler(cmbProductfamily_SelectedValueChanged);

            List<DataDefProductFamily> livProductfamily = new List<DataDefProductFamily>();

            // Without a selected country the list stays empty, which leaves the product family box
            // and everything below it empty.
            if (cmbCountry.SelectedValue != null)
            {
                livProductfamily = mDbDataprovider.GetProductFamiliesPerCountry(Convert.ToInt64(cmbCountry.SelectedValue));
            }

            cmbProductfamily.DataSource = livProductfamily;
            cmbProductfamily.DisplayMember = "Name";
            cmbProductfamily.ValueMember = "ID";

            // Runs even when no country is selected; Convert.ToInt64 turns a null value into 0, so
            // the query then uses ID 0. When the returned ID is not in the list, Find returns null
            // and null is assigned as the selected item.
            object productFamilyId = mDbDataprovider.GetProductFamiliesPerCountryByVersionFilter(Convert.ToInt64(cmbCountry.SelectedValue), DefaultCalcMode);
            if (productFamilyId != null)
            {
                cmbProductfamily.SelectedItem = livProductfamily.Find(delegate(DataDefProductFamily pf) { return pf.ID == Convert.ToInt64(productFamilyId); });
            }

            cmbProductfamily.SelectedValueChanged += new EventHandler(cmbProductfamily_SelectedValueChanged);

            // fill dependet combo boxes
            cmbProductfamily_SelectedValueChanged(cmbProductfamily, EventArgs.Empty);
        }


        // ============================================================================
        //
        // Description : initialize versions combo box
        //
        // ---------------------------------------------------------------------------
        private void InitCmbVersion()
        {
            cmbVersion.SelectedValueChanged -= new EventHandler(cmbVersion_SelectedValueChanged);

            List<DataDefBetriebsart> livBetriebsart = new List<DataDefBetriebsart>();

            // No product family selected leaves the version list empty, so the pump size query
            // below is skipped.
            if (cmbProductfamily.SelectedValue != null)
            {
                livBetriebsart = mDbDataprovider.GetVersionOfProductfamily(Convert.ToInt64(cmbProductfamily.SelectedValue));
            }

            cmbVersion.DataSource = livBetriebsart;
            cmbVersion.DisplayMember = "Designation";
            cmbVersion.ValueMember = "ID";

            // Preselects the version whose CalcMode equals DefaultCalcMode; otherwise the
            // binding's own selection is kept.
            DataDefBetriebsart calcModeB = livBetriebsart.Find(delegate(DataDefBetriebsart b) { return b.CalcMode == DefaultCalcMode; });
            if (calcModeB != null)
            {
                cmbVersion.SelectedItem = calcModeB;
            }

            cmbVersion.SelectedValueChanged += new EventHandler(cmbVersion_SelectedValueChanged);

            // fill dependet combo boxes
            cmbVersion_SelectedValueChanged(cmbVersion, EventArgs.Empty);
        }


        // ============================================================================
        //
        // Description : initialize number pumps combo box
        //
        // ---------------------------------------------------------------------------
        private void InitCmbAnzahlPumpen()
        {
            // Pump count comes from the parameter manager, not the database, and is shown in a
            // read-only text box.
            int numberOfPumps = (int)this.ParameterManager.NumberOfPumps;
            tbAnzahlPumpen.Text = numberOfPumps.ToString();
        }


        // ============================================================================
        //
        // Description : initialize pumpseries combo box
        //
        // ---------------------------------------------------------------------------
        private void InitCmbPumpseries()
        {
            // Series depend only on the product family, not on the selected version.
            cmbPumpseries.SelectedValueChanged -= new EventHandler(cmbPumpseries_SelectedValueChanged);

            List<DataDefPumpseries> livPumpseries = new List<DataDefPumpseries>();

            if (cmbProductfamily.SelectedValue != null)
            {
                livPumpseries = mDbDataprovider.GetPumpseries(Convert.ToInt64(cmbProductfamily.SelectedValue));
            }

            cmbPumpseries.DataSource = livPumpseries;
            cmbPumpseries.DisplayMember = "Name";
            cmbPumpseries.ValueMember = "ID";

            cmbPumpseries.SelectedValueChanged += new EventHandler(cmbPumpseries_SelectedValueChanged);

            // fill dependet combo boxes
            cmbPumpseries_SelectedValueChanged(cmbPumpseries, EventArgs.Empty);
        }


        // ============================================================================
        //
        // Description : initialize pumpsize combo box
        //
        // ---------------------------------------------------------------------------
        private void InitCmbPumpsize()
        {
            cmbPumpsize.SelectedValueChanged -= new EventHandler(cmbPumpsize_SelectedValueChanged);

            List<DataDefProdfamVersionPumpSize> livPumpsize = new List<DataDefProdfamVersionPumpSize>();

            // Pump sizes need both product family and version; if either is missing the list stays
            // empty, and so does the stages list.
            if (cmbProductfamily.SelectedValue != null && cmbVersion.SelectedValue != null)
            {
                livPumpsize = mDbDataprovider.GetPumpsizes(Convert.ToInt64(cmbProductfamily.SelectedValue), Convert.ToInt64(cmbVersion.SelectedValue));
            }

            cmbPumpsize.DataSource = livPumpsize;
            cmbPumpsize.DisplayMember = "Pumpsize";
            // Pump size is both display and value member, so SelectedValue is the size itself,
            // which InitCmbStufen converts to Int64 for the stages query.
            cmbPumpsize.ValueMember = "Pumpsize";

            cmbPumpsize.SelectedValueChanged += new EventHandler(cmbPumpsize_SelectedValueChanged);

            // fill dependet combo boxes
            cmbPumpsize_SelectedValueChanged(cmbPumpsize, EventArgs.Empty);
        }


        // ============================================================================
        //
        // Description : initialize stages combo box
        //
        // ---------------------------------------------------------------------------
        private void InitCmbStufen()
        {
            // Last box of the cascade: it has no change handler, so nothing needs detaching before
            // rebinding.
            List<DataDefPumpserPumpSizeNumberstages> livStages = new List<DataDefPumpserPumpSizeNumberstages>();

            if (cmbPumpseries.SelectedValue != null && cmbPumpsize.SelectedValue != null)
            {
                livStages = mDbDataprovider.GetNumberStages(Convert.ToInt64(cmbPumpseries.SelectedValue), Convert.ToInt64(cmbPumpsize.SelectedValue));
            }

            cmbStufen.DataSource = livStages;
            cmbStufen.DisplayMember = "NumberStages";
            cmbStufen.ValueMember = "NumberStages";
        }

        private void PumpCtrl_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Snapshot of the database tab: the displayed Text of each box, not the bound IDs, is what
        /// the calculator receives.
        /// </summary>
        private Control1Results Tab1Settings
        {

            get
            {
                Control1Results ctrl = new Control1Results();
                ctrl.country = cmbCountry.Text;
                ctrl.productFamily = cmbProductfamily.Text;
                ctrl.version = cmbVersion.Text;
                ctrl.numberPumps = tbAnzahlPumpen.Text;
                ctrl.series = cmbPumpseries.Text;
                ctrl.size = cmbPumpsize.Text;
                ctrl.stages = cmbStufen.Text;
                return ctrl;
            }
        }


        /// <summary>
        /// Builds the manual input: grid columns 0, 1 and 2 of each row become Q, H and P at the
        /// same index, parsed with Double.Parse and the current culture. Every cell value is
        /// dereferenced, so bNext reads this only after the grid reports itself complete.
        /// </summary>
        private Control2Results2 Tab2Settings
        {
            get
            {
                Control2Results2 results = new Control2Results2();
                results.Q = new double[manualParametersArray.Rows.Count];
                results.H = new double[manualParametersArray.Rows.Count];
                results.P = new double[manualParametersArray.Rows.Count];

                int positionIndex = 0;

                foreach (DataGridViewRow row in manualParametersArray.Rows)
                {
                    results.Q[positionIndex] = Double.Parse(row.Cells[0].Value.ToString());
                    results.H[positionIndex] = Double.Parse(row.Cells[1].Value.ToString());
                    results.P[positionIndex] = Double.Parse(row.Cells[2].Value.ToString());
                    positionIndex++;
                }

                // Rated motor power and pump speed come from the panel's parameters as display
                // values via the parameter manager.
                results.MotorPower = this.ParameterManager.GetDisplayValueDouble(manualParametersPanel.RatedMotorPower);
                results.RatedSpeedPump = this.ParameterManager.GetDisplayValueDouble(manualParametersPanel.RatedPumpSpeed);

                return results;
            }
        }

        private void bNext_Click(object sender, EventArgs e)
        {
            // A fresh calculator is created for every click.
            DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon.ST.PowerPolygon powerPolygonCalculator = new DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon.ST.PowerPolygon();

            ParamValues powerPolygonValues = null;
            // Which calculation runs depends only on the active tab.
            if (tabControl1.SelectedTab == tabPageFromDatabase)
            {
                Control1Results pumpSelection = this.Tab1Settings;
                // Needs the curve database found in InitDTM2; the selection is passed as display
                // texts.
                powerPolygonValues = powerPolygonCalculator.FromDatabase(mCurvesDBFile.FullName, pumpSelection);

                // Saving must come before the download, which sends only parameters modified in
                // the edit data set.
                this.SavePolygonValuesInEditDataSet(powerPolygonValues.PowerPolygonValues);
                this.DownloadPolygonValues();
            }
            else if (tabControl1.SelectedTab == tabPageManualInput)
            {
                // An incomplete grid shows a warning and returns without saving or downloading
                // anything.
                if (manualParametersArray.IsDataGridViewFilledComplete())
                {
                    Control2Results2 manualSelection = this.Tab2Settings;
                    powerPolygonValues = powerPolygonCalculator.FromArrays(manualSelection);

                    this.SavePolygonValuesInEditDataSet(powerPolygonValues.PowerPolygonValues);
                    // Motor power and speed are saved too, so they are downloaded with the polygon
                    // values.
                    this.ParameterManager.SaveParameterValue(this.manualParametersPanel.RatedMotorPower, manualSelection.MotorPower);
                    this.ParameterManager.SaveParameterValue(this.manualParametersPanel.RatedPumpSpeed, manualSelection.RatedSpeedPump);
                    this.DownloadPolygonValues();
                }
                else
                {
                    mBO.Kernel.OnQuanevelInfoDialog(Manager.GetResString(Config.DefaultResource + "MSG_TEXT_STRING_EMPTY"), Manager.GetResString(Config.DefaultResource + "MST_TITLE_WARNING"));
                    return;
                }
            }
            else
            {
                // The control has only these two tabs, so this is reached only if another tab
                // becomes selected.
                throw new InvalidOperationException("No action defined for the selected tab page");
            }
        }

        /// <summary>
        /// Only the modified parameters are downloaded.
        /// </summary>
        private void DownloadPolygonValues()
        {
            // Sends the modified parameters of mEditDataSet, with progress but without a progress
            // window.
            this.ParameterManager.OnlineManager.DownloadModified(mEditDataSet, ProgressDisplay.WithProgressNoWindow);
        }


        private void SavePolygonValuesInEditDataSet(Double[] polygonValues)
        {
            // Array index N maps to the parameter named PowerPolygonParameterN; example: index 0
            // goes to PowerPolygonParameter0.
            for (int indexParameter = 0; indexParameter < polygonValues.Length; indexParameter++)
            {
                Double paramValue = polygonValues[indexParameter];
                SaveSinglePolygonValueToDataset(paramValue, indexParameter);
            }
        }


        private void SaveSinglePolygonValueToDataset(Double paramValue, int indexParameter)
        {

            string parameterName = String.Format("PowerPolygonParameter{0}", indexParameter);

            // A failure is reported for that one value and the loop carries on with the remaining
            // values.
            try
            {
                this.ParameterManager.SaveParameterValue(parameterName, paramValue);
            }
            catch (Exception exc)
            {
                string errMsg = String.Format("Couldn't find register for {0}: {1}", parameterName, exc);
                mBO.Kernel.OnError(errMsg);
            }
        }

        /// <summary>
        /// Explicit interface entry; the data set is cast with as, so a different data set type is
        /// stored as null.
        /// </summary>
        void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as IGlobalParameterDataSet, bo);
        private void InitDTM2(IGlobalParameterDataSet dataSet, DTMBObase bo)
        {
            mBO = bo;
            mEditDataSet = dataSet;
            
            // Firmware directories and zip prefix come from the parameter manager, which must be
            // set by now.
            mZipfileManager = new FirmwareZipfileManager(
                                                  this.ParameterManager.FirmwareDirectory,
                                                  this.ParameterManager.UnpackedFirmwareDirectory,
                                                  this.ParameterManager.FirmwareZipfilePrefix
                                                );
            
            // Either database file may come back null if it is missing from the zip.
            string databaseName = DATABASE_CURVES_NAME;
            mCurvesDBFile = UnzipDatabase(databaseName);
            
            databaseName = DATABASE_ENERCO_NAME;
            mEnerCoDBFile = UnzipDatabase(databaseName);

            // Without the definitions database the provider stays null, and the combo box setup in
            // the load handler then ends in its catch block.
            if (mEnerCoDBFile != null)
            {
                mDbDataprovider = new DbDataProviderSQLLite(mEnerCoDBFile.FullName);
            }
        } // InitDTM2()

        private FileInfo UnzipDatabase(String databaseName)
        {
            try
            {
                // When no zip matches the device's firmware version, reading LatestFirmwareZipfile
                // unpacks the latest one; the database is then taken from the latest zip in both
                // cases.
                if (mZipfileManager.GetFirmwareZipfile(this.ParameterManager.DeviceDescriptionFirmwareVersion) == null)
                {
                    var latestZipfile = mZipfileManager.LatestFirmwareZipfile; // to trigger unzip
                }

                return mZipfileManager.LatestFirmwareZipfile.GetFile(databaseName);
            }
            catch (FileNotFoundException fnfe)
            {
                // Only a missing file is caught and reported, after which null is returned; other
                // exceptions propagate to the caller.
                mBO.Kernel.OnError(String.Format("Can't find database '{0}' in zipfile.", databaseName), fnfe);
            }

            return null;
        }

        void IDtm2Component.OnlineStateChanged(bool isOnline)
        {
            // The button is enabled only while online, since the calculation ends in a download to
            // the device.
            bNext.Enabled = isOnline;
        } // OnlineStateChanged()


        void IDtm2Component.PrepareToReleaseDTM2()
        {
            // Undoes every handler attached in BindEvents and the combo box setup, disposes the
            // manual panel and drops the provider reference.
            this.Resize -= new EventHandler(PumpCtrl_Resize);

            // remove event handler
            cmbCountry.SelectedValueChanged -= new EventHandler(cmbCountry_SelectedValueChanged);
            cmbProductfamily.SelectedValueChanged -= new EventHandler(cmbProductfamily_SelectedValueChanged);
            cmbVersion.SelectedValueChanged -= new EventHandler(cmbVersion_SelectedValueChanged);
            cmbPumpseries.SelectedValueChanged -= new EventHandler(cmbPumpseries_SelectedValueChanged);
            cmbPumpsize.SelectedValueChanged -= new EventHandler(cmbPumpsize_SelectedValueChanged);

            if(manualParametersPanel != null)
            {
                manualParametersPanel.Dispose();
            }

            // close db connetion
            mDbDataprovider = null;
        } // PrepareToReleaseDTM2()


        /// <summary>
        /// This control has no child components; each access returns a new empty list.
        /// </summary>
        List<IDtm2Component> IDtm2Component.Childs {
            get {
                return new List<IDtm2Component>();
            }
        }
        #endregion
    } // class PumpCtrl
} // namespace DRASATOR.PowerPolygon
