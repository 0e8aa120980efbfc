/*
 * Shows a device histogram as a chart and keeps its data between sessions. OnInit reads a
 * per-function XML configuration, caches the kernel, parameter managers and a working copy of the
 * parameter dataset, and then calls Start. Start either uploads data asynchronously from the
 * device, when the kernel is online, or parses the XML stored in the project function. Every
 * source (upload, project XML or CSV file) fills mHistogramData and then calls
 * LoadHistogramControl, which hands off to the subclass's 2D or 3D chart builder. On release the
 * data is serialized back into the function's XMLData, so a later offline session can reopen it.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.LevelControlLib.OCX.Histogram;
using Ixmetia.DTMKit.Engine;
using System.Drawing;
using Ixmetia.DTMKit;
using System.Xml;
using System.Text;
using System.Drawing.Imaging;
using System.Threading;
using System.Globalization;
using Microsoft.Office.Interop.Excel;
using DRASATOR.DTMLib.Engine;
using DRASATOR.IDTMLib.DtmFunctions.Histogram;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.LevelControlLib.OCX
{
    public abstract partial class HistogramBaseControl : DTMPO
    {
        /// <summary>
        /// Lower end of the flow-rate range given to 2D HistogramData; the upper end is the rated
        /// flow rate read from the dataset.
        /// </summary>
        protected const float Q_MIN = 0;

        /// <summary>
        /// Set in OnInit and used for state checks, error reporting and the DTMStateChanged
        /// subscription, which OnPrepareToRelease removes again.
        /// </summary>
        protected DRASATOR.DTMLib.Engine.Kernel mKernel;
        protected DRASATOR.LevelControlLib.Parameter.Manager mManager;
        protected DRASATOR.LevelControlLib.Parameter.OnlineManager mOnlineManager;
        /// <summary>
        /// Working copy of the manager's instance dataset made in OnInit; GetParameterValue reads
        /// from it, and SaveHistogrammDataToProject writes it back into the instance dataset on
        /// release.
        /// </summary>
        protected Ixmetia.DTMKit.DeviceDescription.ParameterDataSet mOnlineDataset;
        protected DRASATOR.DTMLib.Parameter.ParameterViewFromXMLFunction mXmlFunction;
        /// <summary>
        /// Filled by InitCharacteristicCurve, one point per AddCurvePoint call, in call order.
        /// </summary>
        protected Histogram2DCharacteristicCurve mCharacteristicCurve;

        /// <summary>
        /// Created in InitializeComponent; its PrintPage event is routed to OnPrintPage, and
        /// printDialog is bound to it.
        /// </summary>
        protected PrintDocument printDocument;
        protected PrintDialog printDialog;

        /// <summary>
        /// Current histogram; null until an upload, project load or CSV load succeeds. SaveCsv and
        /// SaveHistogrammDataToProject both test for null before using it.
        /// </summary>
        protected HistogramData mHistogramData;

        /// <summary>
        /// Assigned once in OnInit; it selects the chart type, the registers to upload and how
        /// operating pump classes are counted. Most methods below need it set first.
        /// </summary>
        protected HistogramConfiguration HistogramConfiguration { get; private set; }

        /// <summary>
        /// Written as the histogramType attribute on save, and used on load to choose among several
        /// HistogramData elements.
        /// </summary>
        protected abstract HistogramType HistogramType { get; }

        /// <summary>
        /// Replaces the function id passed to OnInit when the control is embedded.
        /// </summary>
        protected abstract int FunctionID { get; }


        protected HistogramBaseControl()
        {
            InitializeComponent();
            // ConfigureButtons hides this button again during OnInit, so Load is only visible
            // before initialisation.
            this.buttonLoad.Visible = true;
        }

        /// <summary>
        /// Order matters here: HistogramConfiguration, mKernel, mManager and mOnlineDataset must
        /// all be set before Start. Both the upload path and the project path read them.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            // An embedded control has no close button of its own, and it takes its function from
            // the subclass's FunctionID rather than from the argument.
            if (this.IsEmbeddedControl)
            {
                this.buttonClose.Hide();
                functionId = FunctionID;
                mDTMFunction = this.DTM.Kernel.Configuration.Functions.List.Get(functionId);
            }

            // Syncs the localization language before any resource strings are fetched below.
            IDTMLib.Localization.LocalizationManager.LanguageId = Ixmetia.DTMKit.Localisation.Manager.Current;
            HistogramConfiguration = LoadHistogramConfiguration((DTMBO)DTM, functionId);
            this.labelChartStateInfo.Text = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "LBL_HISTOGRAM_CHART_LOADING");

            mKernel = DTM.Kernel as DRASATOR.DTMLib.Engine.Kernel;
            mKernel.DTMStateChanged += DTMStateChangedEventhandler;
            mXmlFunction = mDTMFunction as DRASATOR.DTMLib.Parameter.ParameterViewFromXMLFunction;
            var parameters = mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;
            mManager = parameters.Manager as DRASATOR.LevelControlLib.Parameter.Manager;
            mOnlineManager = parameters.OnlineManager as DRASATOR.LevelControlLib.Parameter.OnlineManager;
            // Parameter reads and the characteristic curve come from this copy; it is saved back
            // only on release.
            mOnlineDataset = mManager.InstanceDataSet.GetCopy(false, true);
            // These resize handlers are removed again in OnPrepareToRelease.
            this.panelChart.Resize += PanelChart_Resize;
            this.CenterLabelChartStateInfo();
            this.labelChartStateInfo.Parent.Resize += LabelChartStateInfo_Parent_Resize;
            // Save and Print stay off until a chart has been created; LoadHistogramControl turns
            // them on again.
            SetButtonsEnabled(false);
            ConfigureButtons();
            Start();
        }

        /// <summary>
        /// Called by the kernel on every state change, so the Upload button follows online/offline
        /// transitions while the control is open.
        /// </summary>
        private void DTMStateChangedEventhandler(DTMState newState)
        {
            ConfigureUploadButton();
        }

        private void ConfigureUploadButton()
        {
            // Upload is only possible when the device is online; any other state disables it.
            this.buttonUpload.Enabled = mKernel.State == DTMState.Online ? true : false;
        }

        private void ConfigureButtons()
        {
            ConfigureUploadButton();
            this.buttonLoad.Visible = false;
        }

        /// <summary>
        /// Builds the path from the function-id name and deserializes the file there. For example,
        /// an id whose enum name is N resolves to "&lt;functions directory&gt;/N.xml".
        /// </summary>
        public static HistogramConfiguration LoadHistogramConfiguration(DTMBO bo, int functionId)
        {
            string configurationFilePath = GetFilepathOfConfigurationFile(bo, functionId);
            return Configuration.Serializer.DeserializeHistogramConfigurationFromFile(configurationFilePath);
        }

        public static string GetFilepathOfConfigurationFile(DTMBO bo, int functionId)
        {
            string fileName = GetFunctionIdName(functionId);
            return Path.Combine(bo.Settings.DtmFileSettings.DtmFunctionsDirectory.FullName, fileName + ".xml");
        }

        /// <summary>
        /// Enum.GetName returns null for a value with no named member instead of throwing, so the
        /// catch only wraps exceptions such as an argument that is not an enum type.
        /// </summary>
        private static string GetFunctionIdName(int functionId)
        {
            try
            {
                return Enum.GetName(typeof(PumpControlFunctionIds), functionId);
            }
            catch (Exception e)
            {
                throw new Exception("Couln't get the function-Id name to the function id '" + functionId + "'.", e);
            }
        }

        /// <summary>
        /// Also called by the Upload button, so pressing it starts a fresh upload while online.
        /// </summary>
        protected virtual void Start()
        {
            if (mKernel.State == DTMState.Online)
            {
                UploadHistogramData();
            }
            else
            {
                LoadOfflineDataFromProject();
            }
        }

        /// <summary>
        /// Restores the data that SaveHistogrammDataToProject stored in the function. If parsing
        /// yields null, the label keeps its loading text and no chart is created.
        /// </summary>
        private void LoadOfflineDataFromProject()
        {
            if (mDTMFunction.XMLData != string.Empty)
            {
                this.mHistogramData = DeserializeHistogramData(mDTMFunction.XMLData);
                if (this.mHistogramData != null)
                {
                    LoadHistogramControl();
                }
            }
            else
            {
                // An empty XMLData means no online session ever saved data for this function, so
                // the label switches to the "not available" text.
                ShowChartNotAvailableText();
                SetChartStateInfoVisiblity(true);
                mKernel.ErrorLogger.Info("The histogram dialog has no offline data to load. This means this project contains no online data. Dialog must be opened at least one time in online mode.");
            }
        }

        /// <summary>
        /// Picks the HistogramData element under /Function. With exactly one element it is taken
        /// whatever its histogramType attribute says; with several, only the one matching this
        /// control's HistogramType is used. Any parse error is reported through the kernel and
        /// gives null.
        /// </summary>
        public HistogramData DeserializeHistogramData(string xmlContent)
        {
            HistogramData result = null;
            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(xmlContent);
                string path = "/Function/HistogramData";

                XmlNodeList list = doc.SelectNodes(path);

                if (list.Count > 1)
                {
                    // For example, with two elements typed A and B and HistogramType B, the filter
                    // selects the B element.
                    path = "/Function/HistogramData[@histogramType='" + this.HistogramType.ToString() + "']";
                }

                XmlNode nodeHistogramData = doc.SelectSingleNode(path);
                result = ParseHistogramData(nodeHistogramData, this.HistogramType);

                // Hook for subclasses that store extra content in the same document; it runs only
                // after the histogram element was parsed without an exception.
                OnDeserializeHistogramData(doc);
            }
            catch (Exception e)
            {
                mKernel.OnError(e.Message, e);
                result = null;
            }

            return result;
        }

        protected virtual void OnDeserializeHistogramData(XmlDocument doc)
        {
        }

        /// <summary>
        /// A null node, meaning nothing matched, is logged and yields null. 3D data needs only the
        /// two dimensions. 2D data also carries the operating-class count, the first operating
        /// class index and the flow-rate range.
        /// </summary>
        protected HistogramData ParseHistogramData(XmlNode nodeHistogramData, HistogramType histogramType)
        {
            HistogramData result = null;

            if (nodeHistogramData != null)
            {
                var firstDimensionMax = Util.AttrToInt(nodeHistogramData, "firstDimensionMax");
                var secondOrRestDimensionMax = Util.AttrToInt(nodeHistogramData, "secondOrRestDimensionMax");
                var dataTable = DeserializeDataTable(nodeHistogramData, firstDimensionMax, secondOrRestDimensionMax);

                if (HistogramConfiguration.ChartType == ChartType.Chart3D)
                {
                    result = new HistogramData(dataTable, firstDimensionMax, secondOrRestDimensionMax);
                }
                else
                {
                    var numberOfOperatingClasses = Util.AttrToInt(nodeHistogramData, "numberOfOperatingClasses");
                    var firstOperatingClassIndex = Util.AttrToInt(nodeHistogramData, "firstOperatingPumpClassIndex");
                    // GetParameterValue returns 0 after reporting a read failure, in which case
                    // the range becomes 0 to 0.
                    var ratedFlowRateQ = (float)GetParameterValue(StandardRegisters.RATED_FLOW_RATE);
                    result = new HistogramData(dataTable, firstDimensionMax, secondOrRestDimensionMax, numberOfOperatingClasses, firstOperatingClassIndex, Q_MIN, ratedFlowRateQ);
                }
            }
            else
            {
                string msg = string.Format("Error on deserializing histogram data for histogram type '{0}'. Histogram Dialog has no serialized histogram data for this type.", histogramType);
                mKernel.ErrorLogger.Info(msg);
            }

            return result;
        }

        /// <summary>
        /// Inverse of SerializeHistogramData: a Class index selects the second dimension and a
        /// Value index the first. For example, &lt;Class index="2"&gt;&lt;Value index="5"
        /// value="17"/&gt; sets result[5,2] = 17. Cells with no Value element stay 0. An index at
        /// or beyond the max attributes throws IndexOutOfRangeException, which
        /// DeserializeHistogramData catches.
        /// </summary>
        private long[,] DeserializeDataTable(XmlNode nodeHistogramData, int firstDimensionMax, int secondOrRestDimensionMax)
        {
            long[,] result = new long[firstDimensionMax, secondOrRestDimensionMax];

            XmlNodeList nodeList = nodeHistogramData.SelectNodes("DataTable/Class");
            foreach (XmlNode nodeClass in nodeList)
            {
                var path = "Value";
                XmlNodeList nodeListValues = nodeClass.SelectNodes(path);
                var nodeClassIndex = Util.AttrToInt(nodeClass, "index");
                foreach (XmlNode nodeValue in nodeListValues)
                {
                    var valueIndex = Util.AttrToInt(nodeValue, "index");
                    var value = Util.AttrToInt64(nodeValue, "value");
                    result[valueIndex, nodeClassIndex] = value;
                }
            }

            return result;
        }

        /// <summary>
        /// The return value only says whether the upload started. The data itself arrives later in
        /// OnUploadCompleteHistogramDataFinished.
        /// </summary>
        protected bool UploadHistogramData()
        {
            SetChartStateInfoVisiblity(true);

            // May open a warning dialog listing unknown registers; the upload still goes ahead
            // with the registers that were found.
            var uploadParameters = GetUploadParameters();
            // Each call creates a new loader with its own event subscription.
            var deviceDataloader = CreateDeviceDataLoader(uploadParameters);
            deviceDataloader.UploadCompleteHistogramDataFinished += OnUploadCompleteHistogramDataFinished;
            var res = deviceDataloader.UploadCompleteHistogramData(HistogramConfiguration.IsSelectHistogramTypeRequired);

            if (!res)
            {
                ShowChartNotAvailableText();
            }

            return res;
        }

        /// <summary>
        /// The two constructors differ only in whether an operating pump class count is passed.
        /// </summary>
        private DeviceDataLoader CreateDeviceDataLoader(ArrayList uploadParameters)
        {
            if (HistogramConfiguration.HasFixedNumberOfOperatingPumpClasses)
            {
                int secondOrRestDimensionMax = 0;
                // In this branch HasFixedNumberOfOperatingPumpClasses is true, so the 0 argument
                // is ignored and the configured count is returned.
                var numberOfOperatingClasses = GetNumberOfOperatingPumpClasses(secondOrRestDimensionMax);

                return new DeviceDataLoader(HistogramConfiguration.ParameterHistogramSelection,
                                            HistogramType, mOnlineManager, mKernel, mManager, mOnlineDataset,
                                            uploadParameters, HistogramConfiguration.IndexOfFirstOperatingPumpClass,
                                            numberOfOperatingClasses, HistogramConfiguration.ChartType == ChartType.Chart3D);
            }
            else
            {
                return new DeviceDataLoader(HistogramConfiguration.ParameterHistogramSelection,
                                            HistogramType, mOnlineManager, mKernel, mManager, mOnlineDataset,
                                            uploadParameters,
                                            HistogramConfiguration.IndexOfFirstOperatingPumpClass,
                                            HistogramConfiguration.ChartType == ChartType.Chart3D);
            }
        }

        /// <summary>
        /// The loader may raise this event off the UI thread. BeginInvoke re-posts the same
        /// arguments to the UI thread and returns at once, and the second pass takes the else
        /// branch. Exceptions from the UI-thread part are reported with a localized upload error.
        /// </summary>
        protected virtual void OnUploadCompleteHistogramDataFinished(DeviceDataLoader devicedataloader, bool success, HistogramData histogramData)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new UploadCompleteHistogramDataEventHandler(OnUploadCompleteHistogramDataFinished), new object[] { devicedataloader, success, histogramData });
                }
                else
                {
                    if (!success)
                    {
                        ShowChartNotAvailableText();
                    }
                    else
                    {
                        mHistogramData = histogramData;
                        // Goes through the overridable hook so subclasses can act before the chart
                        // is created.
                        BeforeLoadHistogramControl();
                    }
                }
            }
            catch (Exception ex)
            {
                mKernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DATA"), ex);
            }
        }

        /// <summary>
        /// Default just creates the chart; subclasses can override it to prepare data first.
        /// </summary>
        protected virtual void BeforeLoadHistogramControl()
        {
            LoadHistogramControl();
        }

        /// <summary>
        /// Shared by the upload, project and CSV paths. The 2D and 3D cases build the chart through
        /// the subclass and enable Save and Print. Any other chart type only shows the state label
        /// and raises a warning.
        /// </summary>
        protected void LoadHistogramControl()
        {
            switch (HistogramConfiguration.ChartType)
            {
                case ChartType.Chart2D:
                    CreateHistogram2DControl();
                    SetButtonsEnabled(true);
                    break;
                case ChartType.Chart3D:
                    CreateHistogram3DControl();
                    SetButtonsEnabled(true);
                    break;
                default:
                    labelChartStateInfo.Visible = true;
                    var errMsg = "Histogram chart only for dimension 2 available";
                    mKernel.OnWarning(errMsg);
                    break;
            }
        }

        protected abstract void CreateHistogram2DControl();

        protected abstract void CreateHistogram3DControl();

        /// <summary>
        /// Appends six Q/P register pairs and then the rated pair, in that order. The first
        /// register of each call gives x and the second gives y.
        /// </summary>
        protected virtual void InitCharacteristicCurve()
        {
            mCharacteristicCurve = new Histogram2DCharacteristicCurve();

            AddCurvePoint(StandardRegisters.Q_HYD_DATA_2, StandardRegisters.P_HYD_DATA_2);
            AddCurvePoint(StandardRegisters.Q_HYD_DATA_3, StandardRegisters.P_HYD_DATA_3);
            AddCurvePoint(StandardRegisters.Q_HYD_DATA_4, StandardRegisters.P_HYD_DATA_4);
            AddCurvePoint(StandardRegisters.Q_HYD_DATA_5, StandardRegisters.P_HYD_DATA_5);
            AddCurvePoint(StandardRegisters.Q_HYD_DATA_6, StandardRegisters.P_HYD_DATA_6);
            AddCurvePoint(StandardRegisters.Q_HYD_DATA_7, StandardRegisters.P_HYD_DATA_7);
            AddCurvePoint(StandardRegisters.RATED_HEAD, StandardRegisters.RATED_FLOW_RATE);
        }

        /// <summary>
        /// Both values come from the working dataset copy; a failed read is reported and gives 0
        /// for that coordinate.
        /// </summary>
        protected void AddCurvePoint(StandardRegisters registerXValue, StandardRegisters registerYValue)
        {
            var xValue = GetParameterValue(registerXValue);
            var yValue = GetParameterValue(registerYValue);
            mCharacteristicCurve.Add(new System.Drawing.PointF((float)xValue, (float)yValue));
        }

        /// <summary>
        /// Looks the register up in the manager and reads its display value from mOnlineDataset,
        /// not from the device. Any exception is reported with the register in hex (for example 255
        /// becomes "FF") and 0 is returned.
        /// </summary>
        protected double GetParameterValue(StandardRegisters register)
        {
            try
            {
                var parameter = mManager.GetParameter(register);
                var value = mOnlineDataset.Read(parameter);
                return value.DisplayValueDouble;
            }
            catch (Exception e)
            {
                mKernel.OnError(string.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTGRAMM_ERROR_ON_READING_PARAMETER_VALUE"), ((uint)register).ToString("X")), e);
                return 0;
            }
        }

        /// <summary>
        /// returns a list of parameters to upload
        /// </summary>
        private ArrayList GetUploadParameters()
        {
            // Resolves each configured register number through the manager. Found parameters go to
            // the result; missing ones are collected and reported together in one dialog.
            ArrayList result = new ArrayList();
            ArrayList parametersNotFoundList = new ArrayList();

            foreach (uint uploadParameter in HistogramConfiguration.UploadParameters)
            {
                AddUploadParameter(uploadParameter, ref result, ref parametersNotFoundList);
            }

            if (parametersNotFoundList.Count > 0)
            {
                ShowMessageParametersNotFound(parametersNotFoundList);
            }

            return result;
        }

        /// <summary>
        /// The message has a localized heading, a blank line, and then one register name per line.
        /// </summary>
        private void ShowMessageParametersNotFound(ArrayList parametersNotFoundList)
        {
            if (parametersNotFoundList != null && parametersNotFoundList.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_PARAMETERS_NOT_FOUND"));
                sb.Append(Environment.NewLine);
                foreach (StandardRegisters register in parametersNotFoundList)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(register.ToString());
                }

                mKernel.OnQuanevelWarningDialog(sb.ToString(), Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "MSG_TITLE_WARNING"));
            }
        }

        /// <summary>
        /// Registers the manager cannot resolve go to the not-found list instead of the upload
        /// list.
        /// </summary>
        private void AddUploadParameter(uint register, ref ArrayList uploadParameterList, ref ArrayList parametersNotFoundList)
        {
            var parameter = mManager.GetParameter(register);

            if (parameter != null)
            {
                uploadParameterList.Add(parameter);
            }
            else
            {
                parametersNotFoundList.Add(register);
            }
        }

        protected void ShowChartNotAvailableText()
        {
            this.labelChartStateInfo.Text = Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "LBL_HISTOGRAM_CHART_NOT_AVAILABLE");
        }

        private void LabelChartStateInfo_Parent_Resize(object sender, EventArgs e)
        {
            CenterLabelChartStateInfo();
        }

        /// <summary>
        /// Centers the label in its parent. For example, a 400x300 parent and a 100x20 label give
        /// location (150,140). The Resize handler calls this again whenever the parent changes
        /// size.
        /// </summary>
        protected void CenterLabelChartStateInfo()
        {
            if (labelChartStateInfo.Parent != null)
            {
                var plotLeft = labelChartStateInfo.Parent.Width / 2 - labelChartStateInfo.Width / 2;
                var plotTop = labelChartStateInfo.Parent.Height / 2 - labelChartStateInfo.Height / 2;
                this.labelChartStateInfo.Location = new System.Drawing.Point(plotLeft, plotTop);
                this.labelChartStateInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            }
        }

        /// <summary>
        /// Empty hook; subclasses override it to resize their chart with the panel.
        /// </summary>
        protected virtual void PanelChart_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only Save and Print are switched here; Upload follows the DTM state and Close is left
        /// alone.
        /// </summary>
        private void SetButtonsEnabled(bool isEnabled)
        {
            this.buttonSave.Enabled = this.buttonPrint.Enabled = isEnabled;
        }

        protected void SetChartStateInfoVisiblity(bool isVisible)
        {
            this.labelChartStateInfo.Visible = isVisible;
        }

        private void CloseClickEventhandler(object sender, EventArgs e)
        {
            this.CloseRequest();
        }

        protected virtual void UploadClickEventhandler(object sender, EventArgs e)
        {
            Start();
        }

        /// <summary>
        /// Creates a new dialog on each click and keeps it in the field; the chosen file goes to
        /// LoadCsv.
        /// </summary>
        private void OnButtonLoad_Click(object sender, EventArgs e)
        {
            mOpenFileDialog = new OpenFileDialog();
            mOpenFileDialog.Filter = "CSV (*.csv)|*.csv";
            mOpenFileDialog.DefaultExt = "csv";

            if (mOpenFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                LoadCsv(mOpenFileDialog.FileName);
            }
        }

        /// <summary>
        /// Writes one line per second-dimension index with the first-dimension values
        /// comma-separated and no header. For example, FirstDimensionMax 3 and
        /// SecondOrRestDimensionMax 2 give two lines like "a,b,c". With no data, only an error is
        /// logged and no file is created.
        /// </summary>
        private void SaveCsv(string fileName)
        {
            try
            {
                if (mHistogramData != null)
                {
                    using (StreamWriter sw = new StreamWriter(fileName))
                    {
                        var firstDimensionMax = mHistogramData.FirstDimensionMax;
                        var secondOrRestDimensionMax = mHistogramData.SecondOrRestDimensionMax;
                        for (int i = 0; i < secondOrRestDimensionMax; i++)
                        {
                            var lineValues = new StringBuilder();
                            for (int j = 0; j < firstDimensionMax; j++)
                            {
                                lineValues.Append(mHistogramData.DataTableAllClasses[j, i]);

                                // not after last value
                                if (j < firstDimensionMax - 1)
                                {
                                    lineValues.Append(",");
                                }
                            }

                            sw.WriteLine(lineValues.ToString());
                        }
                    }
                }
                else
                {
                    var msg = "Error: There is no histogram data available for saving.";
                    mKernel.ErrorLogger.Error(msg);
                }
            }
            catch (Exception ex)
            {
                mKernel.OnError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Inverse of SaveCsv. Every line becomes a row, the row count sets the second dimension,
        /// and the column count is taken from the last line only. A shorter row throws
        /// IndexOutOfRangeException and a non-numeric or empty value throws FormatException; both
        /// are reported and mHistogramData keeps its previous value. Extra values in longer rows
        /// are ignored. An empty file gives a 0x0 table.
        /// </summary>
        private void LoadCsv(string fileName)
        {
            try
            {
                ArrayList values = new ArrayList();
                var firstDimensionMax = 0;
                var secondOrRestDimensionMax = 0;

                using (StreamReader sr = new StreamReader(fileName))
                {
                    string line;
                    string[] row = null;
                    while ((line = sr.ReadLine()) != null)
                    {
                        row = line.Split(',');
                        values.Add(row);
                    }

                    if (row != null)
                    {
                        firstDimensionMax = row.Length;
                    }

                    secondOrRestDimensionMax = values.Count;
                }

                long[,] dataTable = new long[firstDimensionMax, secondOrRestDimensionMax];

                int secondOrRestDimensionIndex = 0;
                foreach (string[] line in values)
                {
                    for (int firstDimensionIndex = 0; firstDimensionIndex < firstDimensionMax; firstDimensionIndex++)
                    {
                        dataTable[firstDimensionIndex, secondOrRestDimensionIndex] = Convert.ToInt64(line[firstDimensionIndex]);
                    }

                    secondOrRestDimensionIndex++;
                }

                // 3D data needs only the dimensions. 2D data uses the configured first class index
                // and an operating-class count that is fixed or equal to the row count.
                if (HistogramConfiguration.ChartType == ChartType.Chart3D)
                {
                    mHistogramData = new HistogramData(dataTable, firstDimensionMax, secondOrRestDimensionMax);
                }
                else
                {
                    var ratedFlowRateQ = (float)GetParameterValue(StandardRegisters.RATED_FLOW_RATE);
                    int numberOfOperatingClasses = GetNumberOfOperatingPumpClasses(secondOrRestDimensionMax);
                    mHistogramData = new HistogramData(dataTable, firstDimensionMax, secondOrRestDimensionMax, numberOfOperatingClasses, HistogramConfiguration.IndexOfFirstOperatingPumpClass, Q_MIN, ratedFlowRateQ);
                }

                LoadHistogramControl();
            }
            catch (Exception e)
            {
                mKernel.OnError(e.Message, e);
            }
        }

        /// <summary>
        /// A fixed configuration wins; otherwise every second-dimension class counts as operating.
        /// For example, 12 rows and no fixed count give 12, and a fixed count of 8 gives 8 whatever
        /// the row count.
        /// </summary>
        protected int GetNumberOfOperatingPumpClasses(int secondOrRestDimensionMax)
        {
            if (HistogramConfiguration.HasFixedNumberOfOperatingPumpClasses)
            {
                return HistogramConfiguration.NumberOfOperatingPumpClasses;
            }

            return secondOrRestDimensionMax;
        }

        /// <summary>
        /// Offers only CSV, with "histogram1.csv" as the default name, an overwrite prompt and a
        /// check that the folder exists.
        /// </summary>
        private void OnButtonSave_Click(object sender, EventArgs e)
        {
            mSaveFileDialog = new SaveFileDialog();
            mSaveFileDialog.Filter = "CSV (*.csv)|*.csv";
            mSaveFileDialog.DefaultExt = "csv";
            mSaveFileDialog.FileName = "histogram1";
            mSaveFileDialog.OverwritePrompt = true;
            mSaveFileDialog.CheckPathExists = true;
            mSaveFileDialog.RestoreDirectory = false;
            mSaveFileDialog.ValidateNames = true;

            if (mSaveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveCsv(mSaveFileDialog.FileName);
            }
        }

        private void OnButtonPrint_Click(object sender, EventArgs e)
        {
            OnPrintClick();
        }

        /// <summary>
        /// Printing is left to the subclass, which owns the chart rendering.
        /// </summary>
        protected abstract void OnPrintClick();

        /// <summary>
        /// Indexes 1 to 4 choose an image format, 5 and 6 export through Excel, and 7 goes to
        /// SaveAsChartXml; any other index does nothing. The file name comes from mSaveFileDialog,
        /// so the dialog must have been shown before. Every exception is reported with one generic
        /// message.
        /// </summary>
        private void ExecuteSave(int index)
        {
            ImageFormat format = null;
            try
            {
                switch (index)
                {
                    case 1:
                        format = ImageFormat.Bmp;
                        break;

                    case 2:
                        format = ImageFormat.Gif;
                        break;

                    case 3:
                        format = ImageFormat.Jpeg;
                        break;

                    case 4:
                        format = ImageFormat.Png;
                        break;

                    case 5:
                    case 6:
                        SaveAsExcel(mHistogramData.DataTableAllClasses, mSaveFileDialog.FileName);
                        break;

                    case 7:
                        SaveAsChartXml(mSaveFileDialog.FileName);
                        break;
                }

                // Only indexes 1 to 4 set a format, so the export cases above skip the image save.
                if (format != null)
                {
                    SaveAsImage(format, mSaveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                mKernel.OnError("Error during save operation of histogram ", ex);
            }
        }

        public void SaveAsImage(ImageFormat format, string fileName)
        {
            OnSaveAsImage(format, fileName);
        }

        /// <summary>
        /// The subclass renders its own chart into the given format and file.
        /// </summary>
        protected abstract void OnSaveAsImage(ImageFormat format, string fileName);

        /// <summary>
        /// Starts Excel over COM, writes the table into the first sheet and saves it. Cell bounds
        /// come from mHistogramData, not from the passed array, so the array must be at least that
        /// large. The finally block closes the workbook without saving changes, quits Excel,
        /// releases the COM objects and restores the culture even when saving fails.
        /// </summary>
        public void SaveAsExcel(long[,] dataTable, string fileName)
        {
            Microsoft.Office.Interop.Excel.Application application = null;
            Workbook workbook = null;
            Worksheet worksheet = null;
            CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;

            try
            {
                application = new Microsoft.Office.Interop.Excel.Application();
                // The culture change is undone on the calling thread before this method returns.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US"); // always en-us and not current thread for this save output
                workbook = application.Workbooks.Add(System.Reflection.Missing.Value);
                XlFileFormat excelFileFormat;

                // If the new workbook has no sheets, the file is saved with no data in it.
                if (workbook.Worksheets.Count > 0)
                {
                    worksheet = (Worksheet)workbook.Worksheets[1];

                    for (int y = 0; y < mHistogramData.SecondOrRestDimensionMax; y++)
                    {
                        for (int x = 0; x < mHistogramData.FirstDimensionMax; x++)
                        {
                            // Cells are 1-based, with rows following the second dimension and
                            // columns the first. For example, dataTable[2,0] goes to row 1, column
                            // 3.
                            worksheet.Cells[y + 1, x + 1] = dataTable[x, y];
                        }
                    }
                }

                // The suffix check is case-sensitive, so "DATA.CSV" is saved as an XML spreadsheet
                // rather than as CSV.
                if (fileName.EndsWith(".csv"))
                {
                    excelFileFormat = XlFileFormat.xlCSV;
                }
                else
                {
                    excelFileFormat = XlFileFormat.xlXMLSpreadsheet;
                }

                application.ActiveWorkbook.SaveAs(fileName, excelFileFormat, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, XlSaveAsAccessMode.xlNoChange, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            }
            catch (Exception ex)
            {
                mKernel.OnError("Error during open or save Excel application ", ex);
            }
            finally
            {
                // The workbook is closed before Excel quits, and the COM references are then
                // released from innermost (worksheet) to outermost (application).
                if (workbook != null)
                {
                    workbook.Close(false, null, null);
                }

                if (application != null)
                {
                    application.Workbooks.Close();
                    application.Application.Quit();
                    application.Quit();
                }

                if (worksheet != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
                }

                if (workbook != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                }

                if (application != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(application);
                }

                worksheet = null;
                workbook = null;
                application = null;
                Thread.CurrentThread.CurrentCulture = previousCulture;
                // Save is re-enabled whether or not the export succeeded.
                buttonSave.Enabled = true;
            }
        }

        public void SaveAsChartXml(string fileName)
        {
            // Re-enables the Save button, as the finally block of SaveAsExcel does.
            buttonSave.Enabled = true;
        }

        /// <summary>
        /// Lets subclasses size their chart or printed image to the chart panel.
        /// </summary>
        protected Size GetHistogramSize()
        {
            return panelChart.Size;
        }

        /// <summary>
        /// Removes the handlers attached in OnInit so they no longer fire during release, then
        /// stores the data in the project. The kernel may be null if OnInit never ran, hence the
        /// check.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            this.panelChart.Resize -= PanelChart_Resize;
            this.labelChartStateInfo.Parent.Resize -= LabelChartStateInfo_Parent_Resize;

            if (mKernel != null)
            {
                mKernel.DTMStateChanged -= DTMStateChangedEventhandler;
            }

            SaveHistogrammDataToProject();
        }

        /// <summary>
        /// Routes this release entry point into the same OnPrepareToRelease logic.
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            OnPrepareToRelease();
        }

        /// <summary>
        /// Stores the histogram in XMLData so that a later offline open finds it in
        /// LoadOfflineDataFromProject. If serialization fails, the empty string stored makes that
        /// later open show "not available". The dataset copy is written back in every case.
        /// </summary>
        private void SaveHistogrammDataToProject()
        {
            if (mHistogramData != null)
            {
                mDTMFunction.XMLData = SerializeFunctionContent();
            }

            mOnlineDataset.Save(mManager.InstanceDataSet, true);
        }

        /// <summary>
        /// Wraps one HistogramData element, plus whatever the subclass hook appends, in a Function
        /// element with the function id, then formats the XML. Several HistogramData elements,
        /// which trigger the type filter on load, arise here only through the hook. Any exception
        /// is reported and yields an empty string.
        /// </summary>
        public string SerializeFunctionContent()
        {
            try
            {
                var histogramData = mHistogramData;

                StringBuilder sb = new StringBuilder();

                sb.Append("<Function id=\"" + mDTMFunction.FunctionId + "\">");
                SerializeHistogramData(histogramData, this.HistogramType, ref sb);

                OnSerializeFunctionContent(ref sb);

                sb.Append("</Function>");

                return Util.FormatXMLString(sb.ToString());
            }
            catch (Exception e)
            {
                mKernel.OnError(e.Message, e);
            }

            return string.Empty;
        }

        protected virtual void OnSerializeFunctionContent(ref StringBuilder sb)
        {
        }

        /// <summary>
        /// Writes the header attributes and then one Class per second-dimension index, each holding
        /// one Value per first-dimension index. For example, a 2x1 table gives &lt;Class
        /// index="0"&gt;&lt;Value index="0" value="a"/&gt;&lt;Value index="1"
        /// value="b"/&gt;&lt;/Class&gt;. DeserializeDataTable reads it back the same way.
        /// </summary>
        protected void SerializeHistogramData(HistogramData histogramData, HistogramType histogramType, ref StringBuilder sb)
        {
            sb.Append("<HistogramData");
            sb.Append(" histogramType=\"" + histogramType.ToString() + "\"");
            sb.Append(" firstDimensionMax=\"" + histogramData.FirstDimensionMax.ToString() + "\"");
            sb.Append(" secondOrRestDimensionMax=\"" + histogramData.SecondOrRestDimensionMax.ToString() + "\"");
            // Written for 3D data too; ParseHistogramData reads these two attributes back only for
            // 2D charts.
            sb.Append(" numberOfOperatingClasses=\"" + histogramData.NumberOfOperatingClasses.ToString() + "\"");
            sb.Append(" firstOperatingPumpClassIndex=\"" + histogramData.FirstOperatingPumpClassIndex.ToString() + "\"");
            sb.Append(">");

            sb.Append("<DataTable>");
            for (int secondOrRestDimensionIndex = 0; secondOrRestDimensionIndex < histogramData.SecondOrRestDimensionMax; secondOrRestDimensionIndex++)
            {
                sb.Append("<Class");
                sb.Append(" index=\"" + secondOrRestDimensionIndex.ToString() + "\"");
                sb.Append(">");

                for (int firstDimensionIndex = 0; firstDimensionIndex < histogramData.FirstDimensionMax; firstDimensionIndex++)
                {
                    long value = histogramData.DataTableAllClasses[firstDimensionIndex, secondOrRestDimensionIndex];
                    sb.Append("<Value");
                    sb.Append(" index=\"" + firstDimensionIndex.ToString() + "\"");
                    sb.Append(" value=\"" + value.ToString() + "\"");
                    sb.Append("/>");
                }

                sb.Append("</Class>");
            }

            sb.Append("</DataTable>");
            sb.Append("</HistogramData>");
        }

        /// <summary>
        /// Wired to printDocument.PrintPage in InitializeComponent; subclasses draw the page here.
        /// </summary>
        protected virtual void OnPrintPage(object sender, PrintPageEventArgs ev)
        {
        }
    }
}
