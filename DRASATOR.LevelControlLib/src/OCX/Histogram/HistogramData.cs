using System;
using System.Collections;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// Contains Histogram data from protocol.
    /// </summary>
    public class HistogramData
    {
        private const int INDEXMINUTES = 0;
        private const int INDEXHOURS = 1;
        private const int INDEXDAYS = 2;
        private const int INDEXMONTHS = 3;
        private const int INDEXYEARS = 4;

        private long[,] mDataTableAllClasses;
        private int mFirstDimensionMax;
        private int mSecondOrRestDimensionMax;

        private ArrayList mHistogramSegments = new ArrayList();
        private ArrayList mPumpOperationClasses = new ArrayList();
        private HistogramClass mPumpStandsStillClass;
        private HistogramClass mPumpErrorClass;

        private int mNumberOfOperatingClasses;
        private int mFirstOperatingPumpClassIndex;
        private readonly float mQMin;
        private readonly float mQMax;


        #region Public Properties

        public long[,] DataTableAllClasses
        {
            get
            {
                return mDataTableAllClasses;
            }
        }

        public int FirstDimensionMax
        {
            get
            {
                return mFirstDimensionMax;
            }
        }

        public int SecondOrRestDimensionMax
        {
            get
            {
                return mSecondOrRestDimensionMax;
            }
        }

        public ArrayList HistogramSegments
        {
            get
            {
                return mHistogramSegments;
            }
        }

        public ArrayList PumpOperationClasses
        {
            get
            {
                return mPumpOperationClasses;
            }
        }

        public HistogramClass PumpStandsStillClass
        {
            get
            {
                return mPumpStandsStillClass;
            }
        }

        public HistogramClass PumpErrorClass
        {
            get
            {
                return mPumpErrorClass;
            }
        }

        public float QMax
        {
            get
            {
                return this.mQMax;
            }
        }

        public int NumberOfOperatingClasses
        {
            get
            {
                return this.mNumberOfOperatingClasses;
            }
        }

        public int FirstOperatingPumpClassIndex
        {
            get
            {
                return this.mFirstOperatingPumpClassIndex;
            }
        }
        #endregion

        /// <summary>
        /// If histogram type is not specified then the default type will be the most common PumpMeter type.
        /// </summary>
        /// <param name="dataTableAllClasses">Data table that should be used in the histogram chart</param>
        /// <param name="firstDimensionMax">Max size of first dimension of the data table.</param>
        /// <param name="secondOrRestDimensionMax">Max size of second or rest dimension of the data table.</param>
        public HistogramData(long[,] dataTableAllClasses, int firstDimensionMax, int secondOrRestDimensionMax)
        {
            mDataTableAllClasses = dataTableAllClasses;
            // This constructor builds no classes, so the class lists stay empty and the class
            // properties stay null.
            mSecondOrRestDimensionMax = secondOrRestDimensionMax;
            mFirstDimensionMax = firstDimensionMax;
        }

        /// <summary>
        /// In oppose to other constructor, please call method CreateHistogramClasses() to create data for operation classes.
        /// </summary>
        /// <param name="dataTableAllClasses">Data table that should be used in the histogram chart</param>
        /// <param name="firstDimensionMax">Max size of first dimension of the data table.</param>
        /// <param name="secondOrRestDimensionMax">Max size of second or rest dimension of the data table.</param>
        /// <param name="numberOfOperatingClasses">Number of pump operation classes.</param>
        /// <param name="firstOperatingPumpClassIndex">Index of the first operation pump class.</param>
        public HistogramData(long[,] dataTableAllClasses, 
            int firstDimensionMax, 
            int secondOrRestDimensionMax,
            int numberOfOperatingClasses,
            int firstOperatingPumpClassIndex,
            float qMin,
            float qMax)
        {
            mDataTableAllClasses = dataTableAllClasses;
            mFirstOperatingPumpClassIndex = firstOperatingPumpClassIndex;
            mQMin = qMin;
            mQMax = qMax;
            mNumberOfOperatingClasses = numberOfOperatingClasses;
            mSecondOrRestDimensionMax = secondOrRestDimensionMax;
            mFirstDimensionMax = firstDimensionMax;
            // Needs a table of at least five rows and NumberOfOperatingClasses + 2 columns;
            // otherwise it throws IndexOutOfRangeException.
            CreateHistogramClasses();
        }

        #region Methods

        /// <summary>
        /// Creates classes with histogram data for process control: pump operating class, standstill class, error class.
        /// </summary>
        private void CreateHistogramClasses()
        {
            mPumpStandsStillClass = CreatePumpStandsStillClass();
            mPumpOperationClasses = CreatePumpOperationClasses();
            mPumpErrorClass = CreatePumpErrorClass();
        }

        /// <summary>
        /// Pump standstill hours.
        /// </summary>
        private HistogramClass CreatePumpStandsStillClass()
        {
            // Column 0 always holds standstill time.
            int pumpStandsStillClassIndex = 0;
            long dataTableMinutes = this.DataTableAllClasses[INDEXMINUTES, pumpStandsStillClassIndex];
            long dataTableHours = this.DataTableAllClasses[INDEXHOURS, pumpStandsStillClassIndex];
            long dataTableDays = this.DataTableAllClasses[INDEXDAYS, pumpStandsStillClassIndex];
            long dataTableMonths = this.DataTableAllClasses[INDEXMONTHS, pumpStandsStillClassIndex];
            long dataTableYears = this.DataTableAllClasses[INDEXYEARS, pumpStandsStillClassIndex];
            float leftBoundary = 0;
            float rightBoundary = 0;
            return new HistogramClass(leftBoundary, rightBoundary, dataTableMinutes, dataTableHours, dataTableDays, dataTableMonths,
                                          dataTableYears);
        }

        private ArrayList CreatePumpOperationClasses()
        {
            ArrayList operationClasses = new ArrayList();
            // 1. Find Q-range for pump operation
            float qMinMaxDelta = this.QMax - this.mQMin;
            // 2. Find width of an operation class
            float operatingClassWidthQ = qMinMaxDelta / this.NumberOfOperatingClasses;
            // Create operation classes
            for (int opClassIndex = FirstOperatingPumpClassIndex; opClassIndex <= NumberOfOperatingClasses; opClassIndex++)
            {
                long miutes = this.DataTableAllClasses[INDEXMINUTES, opClassIndex];
                long hours = this.DataTableAllClasses[INDEXHOURS, opClassIndex];
                long days = this.DataTableAllClasses[INDEXDAYS, opClassIndex];
                long months = this.DataTableAllClasses[INDEXMONTHS, opClassIndex];
                long years = this.DataTableAllClasses[INDEXYEARS, opClassIndex];

                // The first class starts at QMin: index 3 with start 1 and width 5 gives 10 to 15.
                float leftClassBoundaryQ = mQMin + (opClassIndex - this.mFirstOperatingPumpClassIndex) * operatingClassWidthQ;
                float rightClassBoundaryQ = leftClassBoundaryQ + operatingClassWidthQ;

                HistogramClass operationClass = new HistogramClass(leftClassBoundaryQ, rightClassBoundaryQ, miutes, hours, days, months,
                                      years);

                operationClasses.Add(operationClass);
            }
            return operationClasses;
        }
        /// <summary>
        /// Creates data histogram class for time of pump failure.
        /// </summary>
        /// <returns>An instance of class with histogram data</returns>
        private HistogramClass CreatePumpErrorClass()
        {
            // The error class sits in the column just after the last operating class.
            int errorPumpClassIndex = this.NumberOfOperatingClasses + 1;
            long dataTableMinutes = this.DataTableAllClasses[INDEXMINUTES, errorPumpClassIndex];
            long dataTableHours = this.DataTableAllClasses[INDEXHOURS, errorPumpClassIndex];
            long dataTableDays = this.DataTableAllClasses[INDEXDAYS, errorPumpClassIndex];
            long dataTableMonths = this.DataTableAllClasses[INDEXMONTHS, errorPumpClassIndex];
            long dataTableYears = this.DataTableAllClasses[INDEXYEARS, errorPumpClassIndex];
            float leftBoundary = this.QMax;
            // The error class has no upper bound; it covers everything above QMax.
            float rightBoundary = float.MaxValue;
            return new HistogramClass(leftBoundary, rightBoundary, dataTableMinutes, dataTableHours, dataTableDays, dataTableMonths,
                                          dataTableYears);
        }

        /// <summary>
        /// Gets the data table for the chart with the classes beginning at startClassIndex.
        /// </summary>
        /// <param name="numberOfClasses">Number of classes in the chart data table.</param>
        /// <param name="startClassIndex">Index of the first class taken from the histogram data table.</param>
        /// <returns>The data table for the chart.</returns>
        public long[,] GetChartHistogramDataTable(int numberOfClasses, int startClassIndex)
        {
            long[,] dataTable = new long[this.FirstDimensionMax, numberOfClasses];
            for (int dimensionIndex = 0; dimensionIndex < this.FirstDimensionMax; dimensionIndex++)
            {
                int gettedClassIndex = startClassIndex;
                int addingClassIndex = 0;
                // Fills target columns 0 to numberOfClasses − 1 from consecutive source columns
                // beginning at startClassIndex.
                for (; addingClassIndex < numberOfClasses; gettedClassIndex++)
                {
                    dataTable[dimensionIndex, addingClassIndex] = this.DataTableAllClasses[dimensionIndex, gettedClassIndex];
                    addingClassIndex++;
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Gets pump operating time of one pump-operating segment.
        /// </summary>
        /// <param name="segmentIndex">Index of the pump operating segment. Index must be greater or equal zero.</param>
        /// <returns>pump operating time of pump segment in hours or zero</returns>
        public float GetOperatingTimeOfSegment(int segmentIndex)
        {
            float segmentOperatingTime = default(float);
            // Throws ArgumentOutOfRangeException when no segment has been added at that index.
            HistogramSegment histogramSegment = (HistogramSegment)this.HistogramSegments[segmentIndex];
            foreach (HistogramClass histogramClass in this.PumpOperationClasses)
            {
                // The comparisons are strict, so a class whose edge lies exactly on a segment
                // boundary is never counted as fully inside.
                if (histogramClass.LeftBoundary > histogramSegment.LeftBoundary &&
                    histogramClass.RightBoundary < histogramSegment.RightBoundary)
                { // if class boundaries in range of pump operation segment
                    segmentOperatingTime += histogramClass.TotalOperatingTimeInHours;
                }
                else if (histogramClass.LeftBoundary <= histogramSegment.LeftBoundary && histogramClass.RightBoundary > histogramSegment.LeftBoundary)
                {
                    // Share of the class above the segment's left edge: class 10–15 with edge 12
                    // gives 60 %.
                    double percent =
                        (histogramClass.RightBoundary - histogramSegment.LeftBoundary) * 100f / (histogramClass.RightBoundary - histogramClass.LeftBoundary);
                    // Partial shares are rounded to whole hours, while whole classes keep their
                    // fractions.
                    float subSegmentOperatingHours = (float)Math.Round(histogramClass.TotalOperatingTimeInHours * percent / 100d);
                    segmentOperatingTime += subSegmentOperatingHours;
                }
                else if (histogramClass.LeftBoundary < histogramSegment.RightBoundary && histogramClass.RightBoundary >= histogramSegment.RightBoundary)
                {
                    double percent =
                        (histogramSegment.RightBoundary - histogramClass.LeftBoundary) * 100f / (histogramClass.RightBoundary - histogramClass.LeftBoundary);
                    float subSegmentOperatingHours = (float)Math.Round(histogramClass.TotalOperatingTimeInHours * percent / 100d);
                    segmentOperatingTime += subSegmentOperatingHours;
                }
            }
            return segmentOperatingTime;
        }

        /// <summary>
        /// Segment holds pump operating time and boundaries of Q values for each pump operating segment.
        /// </summary>
        /// <param name="leftBoundary">Value<= left boundary of Q range </param>
        /// <param name="rightBoundary">Value >= right boundary of Q range</param>
        public void AddSegment(float leftBoundary, float rightBoundary)
        {
            HistogramSegment histSegment = new HistogramSegment(leftBoundary, rightBoundary);
            mHistogramSegments.Add(histSegment);
        }

        /// <summary>
        /// Adds total of pump operation hours from all pump operation classes
        /// </summary>
        /// <returns>Total pump operation hours.</returns>
        public int GetTotalPumpOperationHours()
        {
            int hours = 0;
            foreach (HistogramClass histogramClass in this.PumpOperationClasses)
            {
                // Each class is cut to whole hours before adding, so the result can be lower than
                // the sum of the float values.
                hours += (int)histogramClass.TotalOperatingTimeInHours;
            }
            return hours;
        }

        /// <summary>
        /// Gets sum of pump operation hours in range of operation classes delimited by startClassIndex and endClassInd.
        /// </summary>
        /// <param name="startClassIndex">Index of first pump operation class that should be used to get operating hours.</param>
        /// <param name="endClassIndex">Index of last pump operation class that should be used to get operating hours.</param>
        /// <returns>Sum of pump operation time in hours done in range of operation classes.</returns>
        public float GetSpecificPumpOperationHours(int startClassIndex, int endClassIndex)
        {
            float specificOperationHours = 0;
            for (int classIndex = startClassIndex; classIndex <= endClassIndex; classIndex++)
            {
                // Indexes refer to the list, where 0 is the first operating class, not to table
                // columns.
                if (classIndex >= 0 && classIndex < this.PumpOperationClasses.Count)
                {
                    HistogramClass histClass = (HistogramClass)this.PumpOperationClasses[classIndex];
                    specificOperationHours += histClass.TotalOperatingTimeInHours;
                }
                else
                {
                    string message =
                        string.Format(
                            "Class index '{0}' is not within the range of pump operation classes count '{1}'. " +
                            "Pump operation time could not be calculated and thus the check for flat curve is not possible.",
                            classIndex, this.PumpOperationClasses.Count);
                    KitLogger.GetErrorLogger().Error(message);
                    throw new Exception(message);
                }
            }
            return specificOperationHours;
        }

        /// <summary>
        /// Gets total pump operating time in years.
        /// </summary>
        public float PumpOperatingTimeInYears
        {
            get
            {
                return GetTimeFromHistogramData(HistogramPumpTime.PumpOperationTime, TimeType.Years);
            }
        }

        /// <summary>
        /// Gets total pump operating time in months.
        /// </summary>
        public float PumpOperatingTimeInMonths
        {
            get
            {
                return GetTimeFromHistogramData(HistogramPumpTime.PumpOperationTime, TimeType.Months);
            }
        }

        /// <summary>
        /// Gets total pump operating time in days.
        /// </summary>
        public float PumpOperatingTimeInDays
        {
            get
            {
                return GetTimeFromHistogramData(HistogramPumpTime.PumpOperationTime, TimeType.Days);
            }
        }

        /// <summary>
        /// Gets total pump operating time in hours.
        /// </summary>
        public float PumpOperatingTimeInHours
        {
            get
            {
                return GetTimeFromHistogramData(HistogramPumpTime.PumpOperationTime, TimeType.Hours);
            }
        }

        /// <summary>
        /// Gets pump standstill time in years.
        /// </summary>
        public float PumpStandstillTimeInYears
        {
            get
            {
                return GetTimeFromHistogramData(HistogramPumpTime.PumpStandStillTime, TimeType.Years);
            }
        }

        /// <summary>
        /// Gets pump standstill time in months.
        /// </summary>
        public float PumpStandstillTimeInMonths
        {
            get
            {
                return GetTimeFromHistogramData(
                    HistogramPumpTime.PumpStandStillTime, TimeType.Months);
            }
        }

        /// <summary>
        /// Gets pump standstill time in days.
        /// </summary>
        public float PumpStandstillTimeInDays
        {
            get
            {
                return GetTimeFromHistogramData(HistogramPumpTime.PumpStandStillTime, TimeType.Days);
            }
        }

        /// <summary>
        /// Gets pump standstill time in hours.
        /// </summary>
        public float PumpStandstillTimeInHours
        {
            get
            {
                return GetTimeFromHistogramData(HistogramPumpTime.PumpStandStillTime, TimeType.Hours);
            }
        }


        private float GetTimeFromHistogramData(HistogramPumpTime histogramDataTime, TimeType timeType)
        {
            // Adds the single unit field only, with no conversion between units, so Hours excludes
            // days, months and years.
            float dataTime = 0;
            switch (histogramDataTime)
            {
                case HistogramPumpTime.PumpOperationTime:
                    foreach (HistogramClass histClass in this.PumpOperationClasses)
                    {
                        switch (timeType)
                        {
                            case TimeType.Years:
                                dataTime += histClass.Years;
                                break;
                            case TimeType.Months:
                                dataTime += histClass.Months;
                                break;
                            case TimeType.Days:
                                dataTime += histClass.Days;
                                break;
                            case TimeType.Hours:
                                dataTime += histClass.Hours;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("timeType");
                        }
                    }
                    break;
                case HistogramPumpTime.PumpStandStillTime:
                    switch (timeType)
                    {
                        case TimeType.Years:
                            dataTime += this.mPumpStandsStillClass.Years;
                            break;
                        case TimeType.Months:
                            dataTime += this.mPumpStandsStillClass.Months;
                            break;
                        case TimeType.Days:
                            dataTime += this.mPumpStandsStillClass.Days;
                            break;
                        case TimeType.Hours:
                            dataTime += this.mPumpStandsStillClass.Hours;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("timeType");
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("histogramDataTime");
            }
            return dataTime;
        }

        public HistogramSegment GetHistogramSegment(int index)
        {
            // Negative indexes pass this check and throw in the indexer.
            if (this.mHistogramSegments != null && this.mHistogramSegments.Count > index)
            {
                return (HistogramSegment)this.mHistogramSegments[index];
            }
            else
            {
                string message = string.Format("Error on getting histogram segment with index '{0}'. Segment does not exist.", index);
                KitLogger.GetErrorLogger().Error(message);
                // Callers get null rather than an exception and must check for it.
                return null;
            }
        }

        #endregion

    }

}
