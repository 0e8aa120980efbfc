/*
 * Fetches a pump-operation histogram from the device and hands it to subscribers as HistogramData
 * through the UploadCompleteHistogramDataFinished event. UploadCompleteHistogramData starts a
 * chain of asynchronous steps, each one started from the completion callback of the step before:
 * optionally uploading extra parameters, optionally downloading the selected histogram type, then
 * reading the histogram. ReadHistogramDimension runs the Histogramm high-level command, and its
 * handler converts the returned table. The device-function handlers instead read the dimension
 * count, the boundaries and each cell one request at a time. Completions on the shared
 * OnlineManager event are matched by per-request GUID strings, and fields carry sizes, indices and
 * counters between callbacks.
 */
namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;

    using System;

    using System.Collections;

    using DRASATOR.IDTMLib.DtmFunctions;

    using DRASATOR.LevelControlLib.Parameter;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.DTMKit.Localisation;
    using Ixmetia.ProtocolContract;
    using DeviceFunction = DRASATOR.LevelControlLib.Parameter.DeviceFunction;
    using HistogramType = DRASATOR.IDTMLib.DtmFunctions.Histogram.HistogramType;
    using Kernel = DRASATOR.DTMLib.Engine.Kernel;
    using Manager = Ixmetia.DTMKit.Localisation.Manager;
    using OnlineManager = DRASATOR.LevelControlLib.Parameter.OnlineManager;
    using ParameterManager = DRASATOR.LevelControlLib.Parameter.Manager;
    using StandardRegisters = DRASATOR.DTMLib.StandardRegisters;

    /// <summary> Loads the histogram data from the device.
    /// </summary>
    public class DeviceDataLoader
    {
        #region Properties

        /// <summary>
        /// Id of the parameter that receives the histogram type; SelectHistogramType looks it up
        /// through mManager.
        /// </summary>
        private readonly uint mHistogramSelectParameterId;
        private readonly HistogramType mHistogramType;
        private readonly OnlineManager mOnlineManager;
        private readonly Kernel mKernel;
        private readonly ParameterManager mManager;
        /// <summary>
        /// Dataset that uploads read into, and from which the select and Qmax values are read and
        /// written.
        /// </summary>
        private readonly ParameterDataSet mOnlineDataset;
        /// <summary>
        /// Dimension count parsed from the dimension response; it is also the Index of the last
        /// HistogramDimension.
        /// </summary>
        private int mDimensionsCount;
        /// <summary>
        /// HistogramDimension entries in order, with Index 1 to mDimensionsCount at list positions
        /// 0 to count - 1.
        /// </summary>
        private ArrayList mHistogramMatrix;
        /// <summary>
        /// List position of the dimension being added to the request frame; it is reset to 0 when a
        /// new frame round starts.
        /// </summary>
        private int mDimentionLoopIndex;
        /// <summary>
        /// Number of cells filled so far; FillHistogramData compares it with the table size to
        /// detect completion.
        /// </summary>
        private int mHistogramDataCounter;
        /// <summary>
        /// GUID of the pending parameter upload; completions with any other Uuid are ignored.
        /// </summary>
        private string mUploadGuid = string.Empty;
        /// <summary>
        /// Rows are the first dimension, and columns are the product of all remaining dimensions.
        /// </summary>
        private long[,] mHistogramDataTable;
        /// <summary>
        /// Both start at 1 so that InitHistogramDataBoundaries can multiply the remaining dimension
        /// sizes into the second value.
        /// </summary>
        private int mFirstDimensionMax = 1;
        private int mSecondOrRestDimensionMax = 1;
        /// <summary>
        /// Next cell to fill: the column advances first, then wraps to 0 while the row advances.
        /// </summary>
        private int mFirstDimensionIndex;
        private int mSecondOrRestDimensionIndex;
        private ArrayList mUploadParameters;
        private string mSelectHistogramGuid;
        /// <summary>
        /// Zero means the class count is taken from the second-or-rest dimension size when the data
        /// is built.
        /// </summary>
        private int mNumberOfOperatingPumpClasses;
        private int mIndexOfFirstOperatingPumpClass;
        private bool mIsSelectHistogramTypeRequired;
        /// <summary>
        /// True builds HistogramData from the table and sizes only; false also passes pump classes
        /// and a Qmin/Qmax range.
        /// </summary>
        private bool mCreate3dHistogramData;
        #endregion
        #region Konstruktor

        /// <summary>
        /// Keeps the caller's first class index and class count as given.
        /// </summary>
        public DeviceDataLoader(uint histogramSelectParameterId, HistogramType histogramType, OnlineManager onlineManager, Kernel kernel, ParameterManager manager, ParameterDataSet onlineDataset, ArrayList uploadParameters, int indexOfFirstOperatingPump, int numberOfFirstOperatingPumpClasses, bool create3dHistogramData)
        {
            mHistogramSelectParameterId = histogramSelectParameterId;
            mIndexOfFirstOperatingPumpClass = indexOfFirstOperatingPump;
            mNumberOfOperatingPumpClasses = numberOfFirstOperatingPumpClasses;
            mUploadParameters = uploadParameters;
            mKernel = kernel;
            mOnlineDataset = onlineDataset;
            mManager = manager;
            mOnlineManager = onlineManager;
            mHistogramType = histogramType;
            mCreate3dHistogramData = create3dHistogramData;
        }

        public DeviceDataLoader(uint histogramSelectParameterId, HistogramType histogramType, OnlineManager onlineManager, Kernel kernel, ParameterManager manager, ParameterDataSet onlineDataset, ArrayList uploadParameters, int numberOfFirstOperatingPumpClasses, bool create3dHistogramData)
        {
            mHistogramSelectParameterId = histogramSelectParameterId;
            mIndexOfFirstOperatingPumpClass = numberOfFirstOperatingPumpClasses;
            // Zero makes CreateHistogramData fill in the class count from the received dimension
            // sizes.
            mNumberOfOperatingPumpClasses = 0;
            mUploadParameters = uploadParameters;
            mKernel = kernel;
            mOnlineDataset = onlineDataset;
            mManager = manager;
            mOnlineManager = onlineManager;
            mHistogramType = histogramType;
            mCreate3dHistogramData = create3dHistogramData;
        }

        #endregion

        #region Methoden
        /// <summary>
        /// Raised with true and the data after a successful load, or with false and null after a
        /// caught exception or errors reported by the high-level command.
        /// </summary>
        public event UploadCompleteHistogramDataEventHandler UploadCompleteHistogramDataFinished;


        /// <summary>
        /// The return value only tells whether the first asynchronous step was started; the
        /// histogram itself arrives through UploadCompleteHistogramDataFinished. The flag is stored
        /// because the upload callback decides the next step from it.
        /// </summary>
        public bool UploadCompleteHistogramData(bool isSelectHistogramTypeRequired)
        {
            mIsSelectHistogramTypeRequired = isSelectHistogramTypeRequired;
            bool result = false;

            // Steps run as upload, then select, then read. For example, with no upload parameters
            // and no select, the histogram is read directly.
            if (mUploadParameters != null && mUploadParameters.Count > 0)
            {
                result = UploadParameters(mUploadParameters);
            }
            else if (mIsSelectHistogramTypeRequired)
            {
                result = SelectHistogramType();
            }
            else
            {
                result = ReadHistogramDimension();
            }
            return result;
        }

        private bool UploadParameters(ArrayList uploadParameters)
        {
            bool result = false;
            // A fresh GUID per upload lets the shared OnlineManager event be filtered to this
            // request.
            mUploadGuid = Guid.NewGuid().ToString();
            // The handler is attached before Upload is called, so the completion cannot arrive
            // before anyone listens.
            mOnlineManager.UpDownloadFinishedEvent += new OnlineManager.UpDownloadFinishedDelegate(OnUploadParametersFinished);
            // A non-null return from Upload counts as started; the outcome comes later through the
            // event.
            if (mOnlineManager.Upload(mUploadGuid, uploadParameters, mOnlineDataset, true, false) != null)
            {
                result = true;
            }
            return result;
        }

        void OnUploadParametersFinished(object sender, UpDownloadFinishedEventArgs e)
        {
            // Completions of other uploads or downloads on the same OnlineManager are ignored and
            // leave this handler attached.
            if (e.Uuid == mUploadGuid)
            {
                // Removing with a new delegate works because delegates to the same method on the
                // same instance compare equal.
                mOnlineManager.UpDownloadFinishedEvent -= new OnlineManager.UpDownloadFinishedDelegate(OnUploadParametersFinished);
                // Continues with the same choice that UploadCompleteHistogramData makes when there
                // is nothing to upload.
                if (mIsSelectHistogramTypeRequired)
                {
                    SelectHistogramType();
                }
                else
                {
                    ReadHistogramDimension();
                }
            }
        }

        /// <summary>
        /// Returns whether the download of the select parameter was started;
        /// OnSelectHistogramTypeFinished then continues with ReadHistogramDimension.
        /// </summary>
        private bool SelectHistogramType()
        {
            bool result = false;
            try
            {
                Parameter histogramSelectParameter = mManager.GetParameter(mHistogramSelectParameterId);

                // A missing parameter is reported through the kernel, and the method returns false
                // without raising the finished event.
                if (histogramSelectParameter == null)
                {
                    mKernel.OnError(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_SELECTION_PARAMETER_NOT_FOUND")));
                    
                    return result;
                }

                ParameterValue histogramSelectParameterValue = mOnlineDataset.Read(histogramSelectParameter);

                // A missing value is only logged, with the slot address in hex, and also returns
                // without the finished event.
                if (histogramSelectParameterValue == null)
                {
                    string msg = string.Format("Error: Parameter value for histogram select parameter '{0}' is null.", histogramSelectParameter.SlotAddress.ToString("x"));
                    mKernel.ErrorLogger.Error(msg);
                    return result;
                }
                // The numeric value of the HistogramType enum is written into the dataset, so the
                // download below carries it.
                histogramSelectParameterValue.SetValue((int)mHistogramType);
                mSelectHistogramGuid = Guid.NewGuid().ToString();

                ArrayList list = new ArrayList();
                list.Add(histogramSelectParameter);
                // Only this one parameter is downloaded, and the handler filters completions on
                // mSelectHistogramGuid.
                mOnlineManager.UpDownloadFinishedEvent += new OnlineManager.UpDownloadFinishedDelegate(OnSelectHistogramTypeFinished);
                result = mOnlineManager.Download(mSelectHistogramGuid, list, mOnlineDataset, false, false, true, false);
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup, the write or the download end the load with a false
                // finished event.
                ShowErrorMessageAndRaiseFinishedEvent(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_SELECTING_HISTOGRAM_TYPE")), ex);
            }
            return result;
        }

        void OnSelectHistogramTypeFinished(object sender, UpDownloadFinishedEventArgs e)
        {
            // As with the upload, only the matching GUID detaches the handler and moves on to
            // reading the histogram.
            if (e.Uuid == mSelectHistogramGuid)
            {
                mOnlineManager.UpDownloadFinishedEvent -= new OnlineManager.UpDownloadFinishedDelegate(OnSelectHistogramTypeFinished);
                ReadHistogramDimension();
            }
        }

        private bool ReadHistogramDimension()
        {
            bool result = false;
            // With this flag true, the Histogramm high-level command is used, and
            // OnReadHistogramHandler receives its result.
            bool useHighLevelCommandHistogramm = true;

            if (!useHighLevelCommandHistogramm)
            {
                try
                {
                    // Starts the device-function path: the dimension count is asked for first, and
                    // its handler then requests the boundaries and cells.
                    DeviceFunction func = new DeviceFunction(FunctionCodes.GET_HISTOGRAM_DIMENSION, mKernel.XMLManager);
                    func.ExecutedEvent += new DeviceFunction.ExecutedDelegate(OnResponseReadHistogramDimension);
                    Job job = mOnlineManager.Command(mKernel.Addresses[0].UserId, func, "xx");
                    if (job != null)
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    ShowErrorMessageAndRaiseFinishedEvent(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DIMENSION")), ex);
                }
            }
            else
            {
                try
                {
                    // The kernel's business object must implement IHighLevelCommandFactory;
                    // otherwise the cast throws and the catch ends the load.
                    Histogramm histogramm = ((IHighLevelCommandFactory)mKernel.BO).CreateHighLevelCommand<Histogramm>();
                    // OnReadHistogramHandler receives the finished command; true here only means
                    // the command was handed over.
                    mOnlineManager.ExecuteHighLevelCommand(histogramm, null, "Dieser Text sollte nicht angezeigt werden", OnReadHistogramHandler);
                    result = true;
                }
                catch (Exception ex)
                {
                    ShowErrorMessageAndRaiseFinishedEvent(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_UNKOWN_ERROR"), ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Each path through this handler raises the finished event once, either directly or
        /// through ShowErrorMessageAndRaiseFinishedEvent.
        /// </summary>
        private void OnReadHistogramHandler(Histogramm histogramCommand)
        {
            HistogramData histogramData = null;
            bool success = true;

            // A null or empty error list counts as success; any error yields a false event with
            // null data.
            if (histogramCommand.Errors == null || histogramCommand.Errors.Count == 0) {
                try {
                    histogramData = CreateHistogramData(histogramCommand);
                }
                catch (Exception ex) {
                    ShowErrorMessageAndRaiseFinishedEvent(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_UNKOWN_ERROR"), ex);
                    // Returning here stops the event from being raised a second time, since the
                    // error path has already raised it with false.
                    return;
                }
                // CreateHistogramData returns null after logging when dimensions or data are
                // missing.
                if (histogramData == null) {
                    success = false;
                }
            }
            else {
                success = false;
            }

            InvokeUploadCompleteHistogramDataFinished(success, histogramData);
        }

        private HistogramData CreateHistogramData(Histogramm histogramCommand)
        {
            // When no class count was given, the second-or-rest dimension size is used, which
            // needs more than one boundary. For example, a SecondOrRestDimensionMax of 8 gives 8
            // classes.
            if (mNumberOfOperatingPumpClasses == 0)
            {
                if (histogramCommand.Boundaries != null && histogramCommand.Boundaries.Count > 1)
                {
                    mNumberOfOperatingPumpClasses = histogramCommand.SecondOrRestDimensionMax;
                }
                else
                {
                    mKernel.ErrorLogger.Error("Number of operating pump classes could not be calculated, because second dimension could not be found in response of high level command Histogramm.");
                    return null;
                }
            }

            // At least one boundary must exist before the command's sizes are copied into the
            // fields used to build HistogramData.
            if (histogramCommand.Boundaries != null && histogramCommand.Boundaries.Count > 0)
            {
                mFirstDimensionMax = histogramCommand.FirstDimensionMax;
                mSecondOrRestDimensionMax = histogramCommand.SecondOrRestDimensionMax;
            }
            else {
                mKernel.ErrorLogger.Error("There is no dimension available in response of high level command Histogramm");
                return null;
            }

            // The table is sized from the jagged data itself, not from the dimension sizes copied
            // just above.
            mHistogramDataTable = ConvertoJaggedArrayToMultiDimensionalArray(histogramCommand.Data);
            if (mHistogramDataTable != null) {
                if (mCreate3dHistogramData)
                {
                    return new HistogramData(mHistogramDataTable, mFirstDimensionMax, mSecondOrRestDimensionMax);
                }
                else
                {
                    // GetQmax may throw when Qmax was uploaded but cannot be read;
                    // OnReadHistogramHandler catches it.
                    float qMax = GetQmax();
                    // The flow range always starts at zero; only the upper bound comes from
                    // GetQmax.
                    float qMin = 0;
                    return new HistogramData(mHistogramDataTable, mFirstDimensionMax, mSecondOrRestDimensionMax, mNumberOfOperatingPumpClasses, mIndexOfFirstOperatingPumpClass, qMin, qMax);
                }
            }
            else
            {
                mKernel.ErrorLogger.Error("There is no histogram data available in response of high level command Histogramm");
                return null;
            }
        }

        private long[,] ConvertoJaggedArrayToMultiDimensionalArray(long[][] jaggedArray)
        {
            // A null array, an empty array or a null first row each give null, which
            // CreateHistogramData turns into a logged failure.
            if (jaggedArray == null || jaggedArray.Length == 0 || jaggedArray[0] == null)
            {
                mKernel.ErrorLogger.Error("Histogram data table from high level response is null.");
                return null;
            }

            // Width is taken from the first row, so longer rows are cut to it. A shorter row
            // throws IndexOutOfRangeException, which the caller's catch turns into a failed load.
            int firstDimensionMax = jaggedArray.GetLength(0);
            int secondDimensionMax = jaggedArray[0].Length;

            long[,] multidimensionalArray = new long[firstDimensionMax, secondDimensionMax];
            for (int i = 0; i < firstDimensionMax; i++)
            {
                for (int j = 0; j < secondDimensionMax; j++)
                {
                    multidimensionalArray[i, j] =jaggedArray[i][j];
                }
            }
            return multidimensionalArray;
        }

        private void OnResponseReadHistogramDimension(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            // Each DeviceFunction serves a single request, so its handler detaches itself first.
            function.ExecutedEvent -= new DeviceFunction.ExecutedDelegate(OnResponseReadHistogramDimension);
            DeviceFunction df = function as DeviceFunction;
            // A reported error goes to the kernel and stops the chain without raising the finished
            // event.
            if (df.XMLResponse.ErrorInfo != null && df.XMLResponse.ErrorInfo.Length > 0)
            {
                mKernel.OnError(string.Format("Input-Frame: {0}, Error-Info: {1}", df.Frame, df.XMLResponse.ErrorInfo));
                return;
            }
            try
            {
                // The response is separated by ';'; field 1 holds the dimension count, and field 0
                // is not read.
                string[] histogramDimensionStr = (function as DeviceFunction).XMLResponse.Data.Split(";".ToCharArray());
                mDimensionsCount = Convert.ToInt32(histogramDimensionStr[1]);

                // Now we know, how lang Histogram Dimension Array is

                DeviceFunction boundariesFunction = new DeviceFunction(FunctionCodes.GET_HISTOGRAM_BOUNDARIES, mKernel.XMLManager);
                // Boundaries are requested only after the count is known, because
                // InitHistogramDimensions reads that many sizes from their response.
                boundariesFunction.ExecutedEvent += new DeviceFunction.ExecutedDelegate(OnResponseCommandHistogramBoundaries);
                mOnlineManager.Command(mKernel.Addresses[0].UserId, boundariesFunction, "xx");
            }
            catch (Exception ex)
            {
                ShowErrorMessageAndRaiseFinishedEvent(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DIMENSION")), ex); 
            }
        }

        private void OnResponseCommandHistogramBoundaries(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            function.ExecutedEvent -= new DeviceFunction.ExecutedDelegate(OnResponseCommandHistogramBoundaries);
            DeviceFunction df = function as DeviceFunction;
            if (df.XMLResponse.ErrorInfo != null && df.XMLResponse.ErrorInfo.Length > 0)
            {
                mKernel.OnError(string.Format("Input-Frame: {0}, Error-Info: {1}", df.Frame, df.XMLResponse.ErrorInfo));
                return;
            }
            try
            {
                // Fields 1 to mDimensionsCount hold the dimension sizes.
                string[] data = (function as DeviceFunction).XMLResponse.Data.Split(";".ToCharArray());
                // Order matters: the dimension list must exist before the table and the progress
                // maximum are sized from it, and all three before any cell is requested.
                InitHistogramDimensions(data);
                InitHistogramDataBoundaries();
                InitProgressBar();

                GetHistogramData(mHistogramMatrix[0] as HistogramDimension, (mDimensionsCount.ToString()) + ";"); // I.E. mDimensionCount = 3 -> 1. Loop = "3;0;1;2" -> Frame = "3;0;"

            }
            catch (Exception ex)
            {
                ShowErrorMessageAndRaiseFinishedEvent(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_BOUNDARIES")), ex); 
            }
        }

        /// <summary>
        /// Builds frames of the form count;pos1;...;posN; by recursing through every dimension but
        /// the last, then sends one request per position of the last dimension. For sizes 2, 3 and
        /// 4, the first round sends "3;0;0;0;" to "3;0;0;3;", the next round starts at "3;0;1;0;",
        /// and the sweep ends after 2 x 3 x 4 = 24 requests.
        /// </summary>
        private void GetHistogramData(HistogramDimension dim, string frameToSend)
        {
            if (dim.Index != mDimensionsCount)
            { // I.E. Not the last dimension in loop
                frameToSend += dim.CurrentLoopPosition.ToString() + ";"; // I.E. mFrameToSend = "3;0;" + "0;" = "3;0;0;"
                mDimentionLoopIndex++;
                GetHistogramData(mHistogramMatrix[mDimentionLoopIndex] as HistogramDimension, frameToSend);
            }
            else
            {
                // Loop without recursion for the last dimension
                for (int i = 0; i < dim.Max; i++)
                {
                    // Request Histogram Data
                    DeviceFunction df = new DeviceFunction(FunctionCodes.GET_HISTOGRAM_DATA, mKernel.XMLManager);
                    // Requests go out without waiting for answers, and responses fill the table in
                    // the order they arrive.
                    df.Frame = frameToSend + dim.CurrentLoopPosition.ToString() + ";";
                    df.ExecutedEvent += new DeviceFunction.ExecutedDelegate(OnResponseCommandHistogramData);
                    mOnlineManager.Command(mKernel.Addresses[0].UserId, df, "xx");

                    // At the end, increase index of last dimension and go through this loop again
                    dim.CurrentLoopPosition++;
                }

                // IF; Index is equal on second last element in histogram matrix 
                // Stop iteration ELSE: Reset first 2 length elements and do it again
                if (IsDimensionDataAvailable(mHistogramMatrix[dim.Index - 2] as HistogramDimension))
                {
                    // The lookup above uses dim.Index - 2, the second-to-last dimension, so at
                    // least two dimensions are expected. The last dimension restarts at 0, and the
                    // frame is rebuilt from dimension 1 with the advanced positions.
                    dim.CurrentLoopPosition = 0;
                    mDimentionLoopIndex = 0;
                    GetHistogramData(mHistogramMatrix[mDimentionLoopIndex] as HistogramDimension, (mDimensionsCount.ToString()) + ";");
                }
            }
        }

        private void OnResponseCommandHistogramData(Ixmetia.DTMKit.DeviceDescription.DeviceFunction function)
        {
            function.ExecutedEvent -= new DeviceFunction.ExecutedDelegate(OnResponseCommandHistogramData);
            DeviceFunction df = function as DeviceFunction;
            if (df.XMLResponse.ErrorInfo != null && df.XMLResponse.ErrorInfo.Length > 0)
            {
                mKernel.OnError(string.Format("Input-Frame: {0}, Error-Info: {1}", df.Frame, df.XMLResponse.ErrorInfo));
                return;
            }
            try
            {
                string[] value = (function as DeviceFunction).XMLResponse.Data.Split(";".ToCharArray());

                // Field 1 of the response is the cell value, and the HistogramData is built only
                // when the last cell arrives.
                if (FillHistogramData(Convert.ToInt64(value[1])))
                {
                    // Made processbar available again for comments
                    if (mHistogramDataCounter == mKernel.Progress.Max) mKernel.Progress.Done();

                    // This overload takes the sizes and the table from the fields set while
                    // handling the boundaries response.
                    HistogramData histogramData = CreateHistogramData();

                    InvokeUploadCompleteHistogramDataFinished(true, histogramData);
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessageAndRaiseFinishedEvent(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DATA")), ex); 
            }
        }

        private HistogramData CreateHistogramData()
        {
            // With no class count given, the second-or-rest size is used; for example, sizes 2, 3
            // and 4 give 12 classes.
            if (mNumberOfOperatingPumpClasses == 0)
            {
                mNumberOfOperatingPumpClasses = mSecondOrRestDimensionMax;
            }

            if (mCreate3dHistogramData)
            {
                return new HistogramData(mHistogramDataTable, mFirstDimensionMax, mSecondOrRestDimensionMax);
            }
            else
            {
                // May throw when Qmax was uploaded but cannot be read; the catch in
                // OnResponseCommandHistogramData reports it.
                float qMax = GetQmax();
                float qMin = 0;
                return new HistogramData(mHistogramDataTable, mFirstDimensionMax, mSecondOrRestDimensionMax, mNumberOfOperatingPumpClasses, mIndexOfFirstOperatingPumpClass, qMin, qMax);
            }
        }

        /// <summary>
        /// Returns 0 unless Qmax was among the uploaded parameters. In that case its display value
        /// is read from the online dataset, and a missing parameter or value throws with the
        /// register number in hex.
        /// </summary>
        private float GetQmax()
        {
            float qmax = 0;
            if (IsQmaxInUploadParameters())
            {
                Parameter qmaxParameter = mManager.GetParameter(StandardRegisters.ManagementLimitQmax);
                ParameterValue qmaxValue = null;
                if (qmaxParameter != null)
                {
                    qmaxValue = mOnlineDataset.Read(qmaxParameter);
                    if (qmaxValue != null)
                    {
                        qmax = (float)qmaxValue.DisplayValueDouble;
                    }
                }

                if (qmaxParameter == null || qmaxValue == null)
                {
                    throw new Exception(string.Format(Manager.GetResString(Config.DefaultResource + "ERR_TEXT_HISTGRAMM_PARAMETER_NOT_FOUND"), ((int)StandardRegisters.ManagementLimitQmax).ToString("x")));
                }
            }
            return qmax;
        }

        /// <summary>
        /// True only when upload parameters exist and contain the Qmax parameter object returned by
        /// the manager; ArrayList.Contains compares with Equals.
        /// </summary>
        private bool IsQmaxInUploadParameters()
        {
            bool result = false;
            if (mUploadParameters != null && mUploadParameters.Count > 0)
            {
                Parameter qmaxParameter = mManager.GetParameter(StandardRegisters.ManagementLimitQmax);
                if (qmaxParameter != null)
                {
                    result = mUploadParameters.Contains(qmaxParameter);
                }
            }
            return result;
        }

        /// <summary>
        /// Advances positions like an odometer: the given dimension steps by one, and on overflow
        /// it resets to 0 and carries into the dimension before it. It returns false only when
        /// dimension 1 overflows. With sizes 2 and 3, dimension 2 goes to 1 and then 2; it then
        /// resets while dimension 1 goes to 1; the next overflow of dimension 1 stops the sweep.
        /// </summary>
        private bool IsDimensionDataAvailable(HistogramDimension d)
        {
            d.CurrentLoopPosition++;

            if (d.CurrentLoopPosition >= d.Max)
            {
                if (d.Index == 1)
                {
                    return false; // Stop this loop if nowhere are more element left (because increase the first and last dim)
                }
                else
                {
                    d.CurrentLoopPosition = 0; // Reset current element and increase previous dimension position
                    // Index is 1-based and the list 0-based, so Index - 2 is the previous
                    // dimension.
                    return IsDimensionDataAvailable(mHistogramMatrix[d.Index - 2] as HistogramDimension);
                }
            }
            // If code reach this statement, there are items left so do not stop iterating
            return true;
        }

        /// <summary>
        /// Returns true once the cell count reaches rows × columns; for example, a 2 × 12 table is
        /// complete after the 24th value. Progress is reported with the count from before the
        /// increment.
        /// </summary>
        private bool FillHistogramData(long value)
        {
            mHistogramDataTable[mFirstDimensionIndex, mSecondOrRestDimensionIndex] = value;
            mKernel.Progress.OnProgress(mHistogramDataCounter, "Reading Histogram Data");
            mHistogramDataCounter++;

            // Row-major fill: columns run from 0 to mSecondOrRestDimensionMax - 1, then the next
            // row starts.
            if (mSecondOrRestDimensionIndex != (mSecondOrRestDimensionMax - 1))
            {
                mSecondOrRestDimensionIndex++;
            }
            else
            {
                mFirstDimensionIndex++;
                mSecondOrRestDimensionIndex = 0;
            }

            if (mHistogramDataCounter == mFirstDimensionMax * mSecondOrRestDimensionMax)
            {
                return true;
            }
            else return false;
        }

        private void InitHistogramDimensions(string[] response)
        {
            // Field 0 is skipped; fields 1 to mDimensionsCount each build one dimension, whose
            // 1-based Index matches its field number.
            mHistogramMatrix = new ArrayList(mDimensionsCount);
            HistogramDimension hd = null;
            for (int i = 1; i <= mDimensionsCount; i++)
            {
                hd = new HistogramDimension(Convert.ToInt32(response[i]));
                hd.Index = i;
                mHistogramMatrix.Add(hd);
            }
        }

        /// <summary>
        /// The first dimension gives the row count, and all others multiply into the column count;
        /// for example, sizes 2, 3 and 4 give a 2 × 12 table.
        /// </summary>
        private void InitHistogramDataBoundaries()
        {
            for (int i = 0; i < mHistogramMatrix.Count; i++)
            {
                if (i == 0)
                {
                    mFirstDimensionMax = (mHistogramMatrix[i] as HistogramDimension).Max;
                }
                else
                {
                    mSecondOrRestDimensionMax *= (mHistogramMatrix[i] as HistogramDimension).Max;
                }
            }
            mHistogramDataTable = new long[mFirstDimensionMax, mSecondOrRestDimensionMax];
        }

        private void InitProgressBar()
        {
            // The progress maximum is the product of all sizes, equal to the table's cell count,
            // so the last data response can mark progress done.
            int maximum = 1;
            foreach (HistogramDimension hd in mHistogramMatrix)
            {
                maximum *= hd.Max;
            }
            mKernel.Progress.Max = maximum;
        }

        private void InvokeUploadCompleteHistogramDataFinished(bool success, HistogramData histogramData)
        {
            // Copying the delegate into a local first means a handler removed between the null
            // check and the call causes no NullReferenceException.
            UploadCompleteHistogramDataEventHandler customEventHandler = UploadCompleteHistogramDataFinished;
            if (customEventHandler != null)
            {
                customEventHandler(this, success, histogramData);
            }
        }

        /// <summary>
        /// Appends the exception message on a new line when it has text, reports through the
        /// kernel, and ends the load with a false event and null data.
        /// </summary>
        private void ShowErrorMessageAndRaiseFinishedEvent(string error, Exception ex)
        {
            if (ex != null && ex.Message != null && ex.Message.Length > 0)
            {
                error = error + Environment.NewLine + ex.Message;
            }

            // Show Error
            mKernel.OnError(error, ex);

            // Set stop loading becaus of error
            InvokeUploadCompleteHistogramDataFinished(false, null);
        }
        #endregion
    }
}
