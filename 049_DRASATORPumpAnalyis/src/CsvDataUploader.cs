using DRASATOR.DTMLib;
using DRASATOR.IDTMLib.DtmFunctions.Histogram;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.OCX;
using DRASATOR.LevelControlLib.OCX.Histogram;
using DRASATOR.LevelControlLib.Parameter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ixmetia.DTMKit.DeviceDescription;
using DTMBO = DRASATOR.LevelControlLib.DTMBO;
using OnlineManager = DRASATOR.LevelControlLib.Parameter.OnlineManager;
using Manager = DRASATOR.LevelControlLib.Parameter.Manager;
using Parameters = DRASATOR.LevelControlLib.Parameter.Parameters;

namespace DRASATOR.PumpAnalyis
{
    /// <summary>
    /// Hilfsklasse zum Hochladen der Daten für den Export einer csv-Datei.
    /// </summary>
    public class CsvDataUploader
    {        
        private readonly DTMBO mBO;
        private readonly ParameterDataSet mEditDataSet;
        private readonly Dictionary<string, StandardRegisters> mParameters = new Dictionary<string, StandardRegisters>();
        private readonly Dictionary<string, string> mHistogramDataResult = new Dictionary<string, string>();

        private HistogramConfiguration mHistogramConfig;
        private OnlineManager mOnlineManager;
        private Manager mManager;
        private DeviceDataLoader mDeviceDataLoaderPressureHead;
        private DeviceDataLoader mDeviceDataLoaderFlowVolume;

        /// <summary>
        /// Event zum Signalisieren, dass der Histogramm-Upload abgeschlossen wurde.
        /// </summary>
        public event EventHandler<CsvDataUploadFinishedEventArgs> CsvDataUploadFinished;

        /// <summary>
        /// Erzeugt die Instanz der Klasse und lädt die Histogramm-Konfiguration.
        /// </summary>
        public CsvDataUploader(DTMBO mBo, ParameterDataSet editDataSet)
        {
            mBO = mBo;
            mEditDataSet = editDataSet;

            //Parameter-Manager holen
            mManager = (Manager)((Parameters)mBO.Kernel.Parameters).Manager;
            mOnlineManager = (OnlineManager)((Parameters)mBO.Kernel.Parameters).OnlineManager;

            LoadHistogramConfiguration();
        }

        public IEnumerable<string> ParameterNames => mParameters.Keys;

        public IDictionary<string, StandardRegisters> ParameterRegisters => mParameters;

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

            // If the configuration failed to load, no loader is created and no finished event is
            // raised.
            if (mHistogramConfig == null)
            {
                mBO.Kernel.OnError("Couldn't start parameter and histogram upload, because the histogram configuration is not available.");
                return false;
            }

            // Erster Schritt ist den Flow/Volumen-Upload zu machen, dabei sind die Parameter des Records schon bekannt
            // und können zusätzlich hochgeladen werden, direkt als Parameter und nicht indirekt über die Histogramme.

            ArrayList uploadParameters = GetUploadParameters();

            mDeviceDataLoaderFlowVolume = CreateDeviceDataLoader(HistogramType.FlowVolume, uploadParameters);
            // The handler is removed before it is added so that a reused loader never calls it
            // twice.
            mDeviceDataLoaderFlowVolume.UploadCompleteHistogramDataFinished -= UploadParameterAndFlowVolumeHistogramDataFinishedEventhandler;
            mDeviceDataLoaderFlowVolume.UploadCompleteHistogramDataFinished += UploadParameterAndFlowVolumeHistogramDataFinishedEventhandler;
            // Returns false if the first upload cannot start. In that case the finished event is
            // not raised, so the caller has to react to the return value.
            return mDeviceDataLoaderFlowVolume.UploadCompleteHistogramData(mHistogramConfig.IsSelectHistogramTypeRequired);
        }

        private DeviceDataLoader CreateDeviceDataLoader(HistogramType histogramType, ArrayList uploadParameters = null)
        {
            if (uploadParameters == null)
                uploadParameters = new ArrayList();

            if (mHistogramConfig.HasFixedNumberOfOperatingPumpClasses)
            {
                // This condition is always true inside this branch, so the count of operating pump
                // classes is always taken from the configuration here.
                int operatingPumpClasses = mHistogramConfig.HasFixedNumberOfOperatingPumpClasses ? mHistogramConfig.NumberOfOperatingPumpClasses : 0;
                return new DeviceDataLoader(mHistogramConfig.ParameterHistogramSelection, histogramType, mOnlineManager, (DRASATOR.DTMLib.Engine.Kernel)mBO.Kernel, mManager, mEditDataSet, uploadParameters,
                                            mHistogramConfig.IndexOfFirstOperatingPumpClass, operatingPumpClasses, mHistogramConfig.ChartType == ChartType.Chart3D);
            }

            return new DeviceDataLoader(mHistogramConfig.ParameterHistogramSelection, histogramType, mOnlineManager, (DRASATOR.DTMLib.Engine.Kernel)mBO.Kernel, mManager, mEditDataSet, uploadParameters,
                                        mHistogramConfig.IndexOfFirstOperatingPumpClass, mHistogramConfig.ChartType == ChartType.Chart3D);
        }

        private ArrayList GetUploadParameters()
        {
            ArrayList upParams = new ArrayList();

            // Registers the manager cannot resolve are skipped without a message, so the upload
            // may cover fewer parameters than were added.
            foreach (var parameterRegister in mParameters.Values)
            {
                var parameter = mManager.GetParameter(parameterRegister);
                if (parameter != null)
                    upParams.Add(parameter);
            }

            return upParams;
        }

        private void UploadParameterAndFlowVolumeHistogramDataFinishedEventhandler(DeviceDataLoader devicedataloader, bool success, HistogramData histogramdata)
        {
            // Unsubscribes first, so a late or repeated completion from this loader does not start
            // the pressure-head step again.
            devicedataloader.UploadCompleteHistogramDataFinished -= UploadParameterAndFlowVolumeHistogramDataFinishedEventhandler;

            try
            {
                // The success flag is not checked. Whatever histogram data arrives is turned into
                // rows, and a null result ends in the catch block.
                AddHistogramDataToResultList(histogramdata, "TimeFlowHistoClass_");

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
            mDeviceDataLoaderPressureHead = CreateDeviceDataLoader(HistogramType.PressureHead);
            mDeviceDataLoaderPressureHead.UploadCompleteHistogramDataFinished -= UploadPressureHeadHistogramDataFinishedEventhandler;
            mDeviceDataLoaderPressureHead.UploadCompleteHistogramDataFinished += UploadPressureHeadHistogramDataFinishedEventhandler;
            return mDeviceDataLoaderPressureHead.UploadCompleteHistogramData(mHistogramConfig.IsSelectHistogramTypeRequired);
        }

        private void UploadPressureHeadHistogramDataFinishedEventhandler(DeviceDataLoader devicedataloader, bool success, HistogramData histogramdata)
        {
            devicedataloader.UploadCompleteHistogramDataFinished -= UploadPressureHeadHistogramDataFinishedEventhandler;

            try
            {
                AddHistogramDataToResultList(histogramdata, "TimeHeadHistoClass_");
            }
            finally
            {
                // Runs in finally, so the finished event fires even if building the rows throws.
                // The exception then still propagates to the loader.
                OnCsvDataUploadFinished(mHistogramDataResult);
            }
        }

        private void AddHistogramDataToResultList(HistogramData histogramdata, String resultKeyPrefix)
        {
            // Dimension 1 holds the classes and dimension 0 their values. Each class becomes one
            // row, keyed with the prefix and its index, for example "TimeHeadHistoClass_3".
            for (int histogramRowIdx = 0; histogramRowIdx < histogramdata.DataTableAllClasses.GetLength(1); histogramRowIdx++)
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

                    histogramRow += histogramdata.DataTableAllClasses[dataRowIdx, histogramRowIdx].ToString();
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
            // falls der Upload noch läuft, den Event-Handler vorsichtshalber abmelden
            if (mDeviceDataLoaderPressureHead != null)
                mDeviceDataLoaderPressureHead.UploadCompleteHistogramDataFinished -= UploadPressureHeadHistogramDataFinishedEventhandler;

            // falls das auch noch nicht abgeschlossen wurde, den Event-Handler vorsichtshalber abmelden
            if (mDeviceDataLoaderFlowVolume != null)
                mDeviceDataLoaderFlowVolume.UploadCompleteHistogramDataFinished -= UploadParameterAndFlowVolumeHistogramDataFinishedEventhandler;
        }
    }
}
