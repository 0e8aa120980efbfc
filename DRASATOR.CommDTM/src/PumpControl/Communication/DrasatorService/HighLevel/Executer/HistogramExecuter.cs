/*
 * Uploads a multi-dimensional histogram from the pump and stores it on a Histogramm command.
 * ExecuteCore first asks for the dimension count and then the per-dimension boundaries. It builds
 * one HistogramDimension per dimension and sizes a two-dimensional buffer: rows are the first
 * dimension, columns are all remaining dimensions combined. ReadHistogramData then walks every
 * index combination like an odometer, sending one GET_HISTOGRAM_DATA request per cell, and
 * FillHistogramData stores each value in arrival order. All reading state lives in instance
 * fields, so it is reset at the start of every execution, and the buffer is finally copied into a
 * jagged array on the command.
 */
using Ixmetia.IDTMKit;
using Ixmetia.ProtocolContract;
using Ixmetia.Common.DateTimeHelper;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.LevelControlLib.OCX.Histogram;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib;
using System;
using System.Collections;
using System.Collections.Generic;
using CommandLoco = Ixmetia.ProtocolContract.Command;
using ErrorLoco = Ixmetia.ProtocolContract.Error;
using ParaLoco = Ixmetia.ProtocolContract.Parameter;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    public class HistogramExecuter: HighLevelCommandExecuterDrasatorModbus
    {
        #region Fields
        /// <summary>
        /// Row count of the data buffer, taken from the first dimension's Max in
        /// InitHistogramDataBoundaries.
        /// </summary>
        private int mFirstDimensionMax = 1;
        /// <summary>
        /// Column count, the product of the Max of every dimension after the first. It must start
        /// at 1 because InitHistogramDataBoundaries multiplies into it.
        /// </summary>
        private int mSecondOrRestDimensionMax = 1;
        private int mDimensionsCount;
        /// <summary>
        /// HistogramDimension objects in dimension order, with Index 1 at list position 0.
        /// </summary>
        private ArrayList mHistogramMatrix;
        private long[,] mHistogramData;
        /// <summary>
        /// List position of the dimension ReadHistogramData is currently descending into. It is
        /// reset to 0 whenever a new combination of outer positions starts.
        /// </summary>
        private int mDimentionLoopIndex;
        /// <summary>
        /// Row where FillHistogramData writes the next value. It advances only after a full row of
        /// columns has been written.
        /// </summary>
        private int mFirstDimensionIndex;
        /// <summary>
        /// Column where FillHistogramData writes the next value. It advances first and wraps to 0
        /// at the end of a row.
        /// </summary>
        private int mSecondOrRestDimensionIndex;
        /// <summary>
        /// Number of values stored so far. It equals rows times columns once every cell is filled.
        /// </summary>
        private int mHistogramDataCounter;
        /// <summary>
        /// Copied from the command at the start of each execution. OnAfterIOExecuted reports
        /// progress only while it is true.
        /// </summary>
        private bool mShowProgress;
        private const string mProgressbarText = "Reading Histogram Data";
        #endregion

        #region Constructor
        public HistogramExecuter(LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
            : base(lowLevelIOWrapper, kernel)
        {

        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Runs the whole upload inside one try, so a failure is recorded on the command's Errors
        /// instead of propagating. The order matters: the count must be known before boundaries can
        /// be mapped to dimensions, and the buffer must be sized before any value is stored.
        /// </summary>
        protected override void ExecuteCore(CommandLoco highLevelCommand, ProtocolSettings protocolSettings)
        {
            Histogramm histogramCommnad = highLevelCommand as Histogramm;
            if (histogramCommnad != null)
            {
                try
                {
                    // Fields survive from a previous execution on the same instance, so indexes,
                    // counters and the running column product must return to their defaults first.
                    this.ResetClassVariablesBackToDefault();
                    mShowProgress = highLevelCommand.ShowProgress;
                    if(mShowProgress)
                    {
                        // Progress events from the low-level wrapper are forwarded only for this
                        // run; the finally block removes the handler again.
                        this.LowLevelIOWrapper.AfterIOExecuted += new AfterIOExecutedDelegate(OnAfterIOExecuted);
                    }
                    mDimensionsCount = ReadDimensionCount(protocolSettings, histogramCommnad.DeviceAddress);
                    histogramCommnad.DimensionsCount = mDimensionsCount;

                    // Stored on the command as read, before InitHistogramDimensions uses its first
                    // DimensionsCount entries.
                    histogramCommnad.Boundaries = ReadBoundaries(protocolSettings, highLevelCommand.DeviceAddress);
                    InitHistogramDimensions(mDimensionsCount, histogramCommnad.Boundaries);
                    InitHistogramDataBoundaries();

                    // Starts at the first dimension with a frame prefix of the dimension count and
                    // ';'. Each dimension then appends its position, e.g. for two dimensions the
                    // request is "2;" followed by two ';'-terminated positions.
                    ReadHistogramData(mHistogramMatrix[0] as HistogramDimension, mDimensionsCount.ToString() + ";", protocolSettings, highLevelCommand.DeviceAddress);
                    if (mHistogramData == null)
                    {
                        string errorMessage = string.Format(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DATA"));
                        ErrorLoco error = new ErrorLoco();
                        error.ErrorMessage = errorMessage;
                        highLevelCommand.Errors.Add(error);
                    }
                    // Rows of the result are first-dimension positions. Each row holds
                    // SecondOrRestDimensionMax values, one per combination of the remaining
                    // dimensions.
                    histogramCommnad.Data = ConvertMultiDimensionalArrayToJaggedArray(mHistogramData);
                    histogramCommnad.FirstDimensionMax = mFirstDimensionMax;
                    histogramCommnad.SecondOrRestDimensionMax = mSecondOrRestDimensionMax;
                }
                catch (IOResponseException ioResponseException)
                {
                    // No-response failures are passed to the base class's handling.
                    base.HandleNoResponseException(highLevelCommand, ioResponseException);
                }
                catch (HighLevelExecuterException highLevelExecuterException)
                {
                    // Raised by the read helpers when a response frame reports an error. The frame
                    // goes into the command error and the full exception text into the log.
                    ErrorLoco error = this.CreateErrorCommand(highLevelCommand, highLevelExecuterException.ProtocolResponseFrame, highLevelExecuterException.Message);
                    highLevelCommand.Errors.Add(error);
                    mKernel.ErrorLogger.Error(highLevelExecuterException.ToString());
                }
                catch (Exception exception)
                {
                    // Anything else, such as a field Convert cannot parse or a boundaries list
                    // shorter than the dimension count, is logged with its full text, while only
                    // the message reaches the command.
                    string errorMessage = string.Format("Unkonwn error in HistogramExecuter while trying to read histogram data:\n{0}", exception.ToString());
                    mKernel.ErrorLogger.Error(errorMessage);
                    ErrorLoco error = new ErrorLoco();
                    error.ErrorMessage = exception.Message;
                    highLevelCommand.Errors.Add(error);
                }
                finally
                {
                    // Runs on every path, including the one where ShowProgress was false and no
                    // handler was added.
                    this.LowLevelIOWrapper.AfterIOExecuted -= new AfterIOExecutedDelegate(OnAfterIOExecuted);
                }

            }
            else
            {
                // A command of another type is only logged; nothing is added to its Errors.
                string errorMessage = "Error on casting the highlevel Command as Histogramm command.";
                mKernel.ErrorLogger.Error(errorMessage);
            }
        }

        /// <summary>
        /// Copies a [rows, columns] array into one separate array per row, all of equal length,
        /// e.g. a 4x6 buffer becomes 4 arrays of 6 values each.
        /// </summary>
        private long[][] ConvertMultiDimensionalArrayToJaggedArray(long[,] multiDimensionalArray)
        {

            int xDimension = multiDimensionalArray.GetLength(0);
            int yDimension = multiDimensionalArray.GetLength(1);

            long[][] jaggedArray = new long[xDimension][];

            for (int x = 0; x < xDimension; x++)
            {
                long[] yDimensionArray = new long[yDimension];
                for (int y = 0; y < yDimension; y++)
                {
                    long value = multiDimensionalArray[x, y];
                    yDimensionArray[y] = value;
                }

                jaggedArray[x] = yDimensionArray;
            }
            return jaggedArray;
        }
        #endregion

        #region Methods
        private void ResetClassVariablesBackToDefault()
        {
            //Histrogram variables
            mDimensionsCount = 0;
            mHistogramMatrix = null;
            mFirstDimensionMax = 1;
            mSecondOrRestDimensionMax = 1;
            mHistogramData = null;

            //reading process helpers
            mDimentionLoopIndex = 0;
            mFirstDimensionIndex = 0;
            mSecondOrRestDimensionIndex = 0;
            mHistogramDataCounter = 0;
            mShowProgress = false;
        }

        /// <summary>
        /// Sends GET_HISTOGRAM_DIMENSION with an empty payload and parses only the first
        /// ';'-separated field of the answer as the count; further fields are ignored. A frame
        /// error throws HighLevelExecuterException.
        /// </summary>
        private int ReadDimensionCount(ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            ProtocolResponseFrame protocolResponseFrame = this.LowLevelIOWrapper.ExecuteCommand(FunctionCodes.GET_HISTOGRAM_DIMENSION, string.Empty, protocolSettings, deviceAddressOfCurrentRequest);
            string[] dimensionResult = null;
            if (String.IsNullOrEmpty(protocolResponseFrame.Error))
            {
                dimensionResult = protocolResponseFrame.Data.Split(";".ToCharArray());
            }
            else
            {
                string errorMessage = string.Format(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DIMENSION"));
                throw new HighLevelExecuterException(protocolResponseFrame, errorMessage);
            }
            return Convert.ToInt32(dimensionResult[0]);
        }

        /// <summary>
        /// Sends GET_HISTOGRAM_BOUNDARIES and converts every ';'-separated field to an int, keeping
        /// device order. boundariesResult stays null only when the frame reports an error, which
        /// becomes a HighLevelExecuterException.
        /// </summary>
        private List<int> ReadBoundaries(ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            ProtocolResponseFrame protocolResponseFrame = this.LowLevelIOWrapper.ExecuteCommand(FunctionCodes.GET_HISTOGRAM_BOUNDARIES, string.Empty, protocolSettings, deviceAddressOfCurrentRequest);
            string[] boundariesResult = null;
            if (String.IsNullOrEmpty(protocolResponseFrame.Error))
            {
                boundariesResult = protocolResponseFrame.Data.Split(";".ToCharArray());
            }
            List<int> boundaries = new List<int>();
            if (boundariesResult != null)
            {
                foreach (string boundeText in boundariesResult)
                {
                    boundaries.Add(Convert.ToInt32(boundeText));
                }
            }
            else
            {
                string errorMessage = string.Format( mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_BOUNDARIES"));
                throw new HighLevelExecuterException(protocolResponseFrame, errorMessage);
            }
            return boundaries;
        }

        /// <summary>
        /// Creates one HistogramDimension per dimension from boundaries[0] to
        /// boundaries[dimensionsCount-1], numbered from 1. ReadHistogramData and
        /// IsDimensionDataAvailable rely on this numbering to find the last and previous dimension.
        /// </summary>
        private void InitHistogramDimensions(int dimensionsCount, List<int> boundaries)
        {
            mHistogramMatrix = new System.Collections.ArrayList(dimensionsCount);
            HistogramDimension histogramDimensionHelper = null;
            for (int i = 1; i <= dimensionsCount; i++)
            {
                histogramDimensionHelper = new HistogramDimension(boundaries[i - 1]);
                histogramDimensionHelper.Index = i;
                mHistogramMatrix.Add(histogramDimensionHelper);
            }
        }

        /// <summary>
        /// Derives the buffer shape, e.g. dimensions with Max 4, 3 and 2 give 4 rows and 3*2 = 6
        /// columns, a 4x6 buffer holding all 24 cells.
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
            mHistogramData = new Int64[mFirstDimensionMax, mSecondOrRestDimensionMax];
        }

        /// <summary>
        /// Product of all dimension Max values, which equals the number of data requests a full
        /// read sends; with Max 4, 3 and 2 it is 24.
        /// </summary>
        private int GetProgressMax()
        {
            int progressMax = 1;
            foreach (HistogramDimension dimension in mHistogramMatrix)
            {
                progressMax *= dimension.Max;
            }
            return progressMax;
        }

        /// <summary>
        /// Recursive enumeration. A non-last dimension appends its current position to the frame
        /// and hands off to the next dimension. The last dimension sends one request per position,
        /// then asks IsDimensionDataAvailable to advance the previous dimension, carrying further
        /// back on overflow. If a new combination exists, it restarts from the first dimension with
        /// a fresh prefix.
        /// </summary>
        private void ReadHistogramData(HistogramDimension dim,
             string frameToSend, ProtocolSettings protocolSettings, int deviceAddressOfCurrentRequest)
        {
            if (dim.Index != mDimensionsCount)
            {
                // The frame grows as count;p1;p2;...; with one position per dimension.
                frameToSend = frameToSend + dim.CurrentLoopPosition.ToString() + ";";
                mDimentionLoopIndex++;
                this.ReadHistogramData(mHistogramMatrix[mDimentionLoopIndex] as HistogramDimension, frameToSend, protocolSettings, deviceAddressOfCurrentRequest);
            }
            else
            {
                for (int i = 0; i < dim.Max; i++)
                {
                    // Final frame, e.g. "2;1;0;" for first-dimension position 1 and last-dimension
                    // position 0 in a two-dimensional histogram.
                    string valueReadingCommand = frameToSend + dim.CurrentLoopPosition.ToString() + ";";
                    ProtocolResponseFrame protocolResponseFrame = this.LowLevelIOWrapper.ExecuteCommand(FunctionCodes.GET_HISTOGRAM_DATA, 
                        valueReadingCommand, protocolSettings, deviceAddressOfCurrentRequest);
                    // Advanced before the response is checked, so the position already matches the
                    // next request.
                    dim.CurrentLoopPosition += 1;
                    string[] dimensionResult = protocolResponseFrame.Data.Split(";".ToCharArray());
                    // Only the first field of a successful answer is stored. An error aborts the
                    // whole upload with HighLevelExecuterException.
                    if (String.IsNullOrEmpty(protocolResponseFrame.Error))
                    {
                        this.FillHistogramData(Convert.ToInt64(dimensionResult[0]));
                    }
                    else
                    {
                        string errorMessage = string.Format(mKernel.Localization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_HISTOGRAMM_ERROR_ON_UPLOADING_DATA"));
                        throw new HighLevelExecuterException(protocolResponseFrame, errorMessage);
                    }
                }
                //check all other dimensions
                if (dim.Index > 1 && IsDimensionDataAvailable(mHistogramMatrix[dim.Index - 2] as HistogramDimension) == true)
                {
                    // The last dimension restarts at 0 for the next combination of outer
                    // positions.
                    dim.CurrentLoopPosition = 0;
                    mDimentionLoopIndex = 0;
                    ReadHistogramData(mHistogramMatrix[mDimentionLoopIndex] as HistogramDimension, mDimensionsCount.ToString() + ";", protocolSettings, deviceAddressOfCurrentRequest);
                }
            }
        }

        /// <summary>
        /// Stores one value at the current cell and advances row-major: after
        /// SecondOrRestDimensionMax values the column wraps to 0 and the row moves on. E.g. with 6
        /// columns, the seventh value lands at [1,0]. Returns true once rows times columns values
        /// have been stored.
        /// </summary>
        private bool FillHistogramData(Int64 value)
        {
            mHistogramData[mFirstDimensionIndex, mSecondOrRestDimensionIndex] = value;
            mHistogramDataCounter++;

            if (mSecondOrRestDimensionIndex != mSecondOrRestDimensionMax - 1)
            {
                mSecondOrRestDimensionIndex++;
            }
            else
            {
                mFirstDimensionIndex++;
                mSecondOrRestDimensionIndex = 0;
            }
            //espace the loop
            if (mHistogramDataCounter == (mFirstDimensionMax * mSecondOrRestDimensionMax))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Advances dimension d by one and reports whether it still has a position left. On
        /// overflow it resets d to 0 and carries into the dimension before it, at list position
        /// Index - 2. Overflow of dimension 1 means every combination has been read.
        /// </summary>
        private bool IsDimensionDataAvailable(HistogramDimension d)
        {
            d.CurrentLoopPosition += 1;
            if (d.CurrentLoopPosition < d.Max)
            {
                return true;
            }
            else
            {
                if (d.Index != 1)
                {
                    d.CurrentLoopPosition = 0;
                    return IsDimensionDataAvailable(mHistogramMatrix[d.Index - 2] as HistogramDimension);
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Forwards the wrapper's progress values to the base progress bar under a fixed caption.
        /// </summary>
        private void OnAfterIOExecuted(object sender, AfterIOExecutedEventArgs e)
        {
            if (mShowProgress)
            {
                base.PerformProgressBarValue(e.CurrentProgressValue, e.ProgressMax, mProgressbarText);
            }
        }
        #endregion
    }
}
