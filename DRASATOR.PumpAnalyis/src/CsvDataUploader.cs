using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Loader;
using DRASATOR.IDTMLib.DtmFunctions.Histogram;
using DRASATOR.LevelControlLib.OCX;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixmetia.ProtocolContract;
using DTMBO = DRASATOR.LevelControlLib.DTMBO;

namespace DRASATOR.PumpAnalyis
{
    /// <summary>
    /// Hilfsklasse zum Hochladen der Daten für den Export einer csv-Datei.
    /// </summary>
    public class CsvDataUploader
    {        
        private readonly DTMBO mBO;
        private readonly IParameterDataSet mEditDataSet;
        private readonly IDeviceConfigLoaderDeviceDtm mDeviceConfigLoader;
        private readonly Dictionary<string, StandardRegisters> mParameters = new Dictionary<string, StandardRegisters>();
        private readonly Dictionary<string, string> mHistogramDataResult = new Dictionary<string, string>();

        private HistogramConfiguration mHistogramConfig;
        private bool mDisposed;
        private IOnlineManager mOnlineManager;
        private IParameterManager mManager;

        /// <summary>
        /// Event zum Signalisieren, dass der Histogramm-Upload abgeschlossen wurde.
        /// </summary>
        public event EventHandler<CsvDataUploadFinishedEventArgs> CsvDataUploadFinished;

        /// <summary>
        /// Erzeugt die Instanz der Klasse und lädt die Histogramm-Konfiguration. The registers are
        /// resolved by name through the device config (DeviceConfig.xml) of the device's firmware.
        /// </summary>
        public CsvDataUploader(DTMBO mBo, IParameterDataSet editDataSet, IDeviceConfigLoaderDeviceDtm deviceConfigLoader)
        {
            mBO = mBo;
            mEditDataSet = editDataSet;
            mDeviceConfigLoader = deviceConfigLoader;

            //Parameter-Manager holen
            mManager = ((ParametersNew)mBO.Kernel.Parameters).ParameterManager;
            mOnlineManager = ((ParametersNew)mBO.Kernel.Parameters).OnlineManager;

            LoadHistogramConfiguration();
        }

        public IEnumerable<string> ParameterNames => mParameters.Keys;

        public IDictionary<string, StandardRegisters> ParameterRegisters => mParameters;

        /// <summary>
        /// The internal id configured for the register in the device config, else the register's
        /// own number (as the older parameter manager maps it); null when the device has none.
        /// </summary>
        public ParameterDescriptor GetParameter(StandardRegisters register) =>
            mManager.GetParameter((int)(mDeviceConfigLoader.GetInternalId(register) ?? (uint)register));

        private void LoadHistogramConfiguration()
        {
            try
            {
                // A load failure is only reported through the kernel, so mHistogramConfig stays
                // null and StartUpload later refuses to run.
                mHistogramConfig = HistogramBaseControl.LoadHistogramConfiguration(mBO, 1010);
            }
            catch (FileNotFoundException exception)
            {
                mBO.Kernel.OnError(string.Format("Histogram configuration couldn't be loaded. Configuration file '{0}' doesn't exist.", exception.FileName), exception);
            }
            catch (Exception exception)
            {
                mBO.Kernel.OnError("Unkown error occured while deserializing histogram configuration.", exception);
            }
        }

        public void Add(string parametername, StandardRegisters parameterRegister)
        {
            mParameters.Add(parametername, parameterRegister);
        }

        public bool StartUpload()
        {
            // The result dictionary is cleared for each new run, but the same instance is handed
            // to the event, so a receiver holding it sees it emptied by the next StartUpload.
            mHistogramDataResult.Clear();

            // If the configuration failed to load, nothing is uploaded and no finished event is
            // raised.
            if (mHistogramConfig == null)
            {
                mBO.Kernel.OnError("Couldn't start parameter and histogram upload, because the histogram configuration is not available.");
                return false;
            }

            // Erster Schritt ist den Flow/Volumen-Upload zu machen, dabei sind die Parameter des Records schon bekannt
            // und können zusätzlich hochgeladen werden, direkt als Parameter und nicht indirekt über die Histogramme.

            // Returns false if the first upload cannot start. In that case the finished event is
            // not raised, so the caller has to react to the return value.
            return UploadHistogramData(HistogramType.FlowVolume, GetUploadParameters(), UploadParameterAndFlowVolumeHistogramDataFinishedEventhandler);
        }

        /// <summary>
        /// The parameters are uploaded first, then (where the configuration asks for it) the
        /// histogram type is written to the select parameter, then the histogram is read. The
        /// return value only says whether the first step was started.
        /// </summary>
        private bool UploadHistogramData(HistogramType histogramType, List<DataObjectDescriptor> uploadParameters, Action<Command, IParameterDataSet> finished)
        {
            Func<bool> read = () => mOnlineManager.ExecuteHighLevelCommand(((IHighLevelCommandFactory)mBO).CreateHighLevelCommand<Histogramm>(mEditDataSet.DeviceInstance.DeviceAddress, IORequest.FromDevice),
                                                                          mEditDataSet, ProgressDisplay.WithProgress, new[] { finished });
            Func<bool> selectAndRead = read;
            if (mHistogramConfig.IsSelectHistogramTypeRequired)
            {
                selectAndRead = () =>
                {
                    var histogramSelectParameter = mManager.GetParameter((int)mHistogramConfig.ParameterHistogramSelection);
                    if (histogramSelectParameter == null)
                    {
                        mBO.Kernel.OnError("Histogram selection parameter not found.");
                        return false;
                    }
                    mEditDataSet.SetValue(histogramSelectParameter.DataObject, (int)histogramType);
                    return mOnlineManager.Download(new[] { histogramSelectParameter.DataObject }, mEditDataSet, ProgressDisplay.WithProgress, new Action<Command, IParameterDataSet>[] { (c, ds) => read() });
                };
            }
            if (uploadParameters.Count == 0)
                return selectAndRead();
            return mOnlineManager.Upload(uploadParameters, mEditDataSet, ProgressDisplay.WithProgress, UploadType.Normal, new Action<Command, IParameterDataSet>[] { (c, ds) => selectAndRead() });
        }

        private List<DataObjectDescriptor> GetUploadParameters()
        {
            // Registers the manager cannot resolve are skipped without a message, so the upload
            // may cover fewer parameters than were added.
            return mParameters.Values.Select(GetParameter).Where(parameter => parameter != null).Select(parameter => parameter.DataObject).ToList();
        }

        private void UploadParameterAndFlowVolumeHistogramDataFinishedEventhandler(Command command, IParameterDataSet dataSet)
        {
            if (mDisposed)
                return;
            try
            {
                // The command's errors are not checked. Whatever histogram data arrives is turned
                // into rows, and a missing table ends in the catch block.
                AddHistogramDataToResultList((Histogramm)command, "TimeFlowHistoClass_");

                // Anschließend noch den Druckhöhen-Histogramm-Datenupload machen
                if (!StartUploadHistogramDataPressureHead()) // Wenn der Upload nicht gestartet werden kann, Abschluss sofort melden
                {
                    // If the second upload cannot start, the flow/volume rows collected so far are
                    // reported right away, so the event always fires once.
                    OnCsvDataUploadFinished(mHistogramDataResult);
                }
            }
            catch (Exception exception)
            {
                mBO.Kernel.ErrorLogger.Error(exception.ToString());
                // On any error the partial result is still reported, so a listener is never left
                // waiting.
                OnCsvDataUploadFinished(mHistogramDataResult);
            }
        }

        private bool StartUploadHistogramDataPressureHead()
        {
            // No parameters are passed here, because the device parameters were already read
            // together with the flow/volume histogram.
            return UploadHistogramData(HistogramType.PressureHead, new List<DataObjectDescriptor>(), UploadPressureHeadHistogramDataFinishedEventhandler);
        }

        private void UploadPressureHeadHistogramDataFinishedEventhandler(Command command, IParameterDataSet dataSet)
        {
            if (mDisposed)
                return;
            try
            {
                AddHistogramDataToResultList((Histogramm)command, "TimeHeadHistoClass_");
            }
            finally
            {
                // Runs in finally, so the finished event fires even if building the rows throws.
                // The exception then still propagates to the online manager that called back.
                OnCsvDataUploadFinished(mHistogramDataResult);
            }
        }

        private void AddHistogramDataToResultList(Histogramm histogramdata, String resultKeyPrefix)
        {
            // Dimension 1 holds the classes and dimension 0 their values. Each class becomes one
            // row, keyed with the prefix and its index, for example "TimeHeadHistoClass_3".
            for (int histogramRowIdx = 0; histogramRowIdx < histogramdata.Data[0].Length; histogramRowIdx++)
            {
                var resultKey = $"{resultKeyPrefix}{histogramRowIdx}";

                var histogramRow = "";
                // Only the first five values of each class are exported. The table must have at
                // least five entries in dimension 0, or indexing throws.
                var dataRowSize = 5;
                for (int dataRowIdx = 0; dataRowIdx < dataRowSize; dataRowIdx++)
                {
                    // The separator is decided by the text built so far, so an empty first value
                    // would leave out one comma and shift the remaining columns.
                    if (!string.IsNullOrEmpty(histogramRow))
                        histogramRow += ",";

                    histogramRow += histogramdata.Data[dataRowIdx][histogramRowIdx].ToString();
                }

                // Add throws on a duplicate key, which happens if this method runs twice with the
                // same prefix during one run.
                mHistogramDataResult.Add(resultKey, histogramRow);
            }
        }

        private void OnCsvDataUploadFinished(Dictionary<string, string> histogramTimeFlowResult)
        {
            CsvDataUploadFinished?.Invoke(this, new CsvDataUploadFinishedEventArgs(histogramTimeFlowResult));
        }

        public void Dispose()
        {
            // falls der Upload noch läuft, werden seine Rückmeldungen nicht mehr verarbeitet
            mDisposed = true;
        }
    }
}
